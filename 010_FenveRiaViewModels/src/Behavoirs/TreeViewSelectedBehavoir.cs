using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows;
using FenveRia.ViewModels.NavigationTreeView;
using FenveRia.Contracts;


namespace FenveRia.ViewModels.Behavoirs
{
	/// <summary>
    /// Description of TreeViewSelectedBehavoir.
	/// This class extends the functionality of the TreeView for single left mouse clicks for items that don't have children 
    /// without this class, only right clicks would work on the items with no children.
	/// </summary>
	public static class TreeViewSelectedBehavoir
	{
        /// <summary>
        /// Defaults to false, so the left-click handler is attached only once the property is set
        /// true.
        /// </summary>
        public static readonly DependencyProperty SelectItemOnLeftClickProperty =
            DependencyProperty.RegisterAttached("SelectItemOnLeftClick", typeof(bool), typeof(TreeViewSelectedBehavoir), new UIPropertyMetadata(false, OnSelectItemOnLeftClickChanged));

        public static bool GetSelectItemOnLeftClick(DependencyObject d)
        {
            return (bool)d.GetValue(SelectItemOnLeftClickProperty);
        }

		public static void SetSelectItemOnLeftClick(DependencyObject d, bool value)
        {
			d.SetValue(SelectItemOnLeftClickProperty, value);
		}

		static void OnSelectItemOnLeftClickChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			bool value = (bool)e.NewValue;
            // Only a TreeView gets the handler; on any other element the value is stored but does
            // nothing.
            TreeView selectorTreeView = d as TreeView;
            if (selectorTreeView != null)
            {
                if (value)
                {
                    // The tunnelling Preview event reaches the TreeView before the clicked item
                    // handles the click. The callback runs only when the value changes, so setting
                    // true twice subscribes once.
                    selectorTreeView.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(OnPreviewMouseLeftButtonDown);
                }
                else
                {
                    // A new delegate to the same static method compares equal, so this removes the
                    // earlier subscription.
                    selectorTreeView.PreviewMouseLeftButtonDown -= new MouseButtonEventHandler(OnPreviewMouseLeftButtonDown);
                }
            }
		}

        /// <summary>
        /// This function forces the single left mouse button click on the tree view item with no children to respond in the same manner as right clicks do
        /// to load the corresponding viewModel.
        /// </summary>
        /// <param name="sender">TreeView</param>
        /// <param name="e">Args used to find the selected item in the tree view.</param>
        static void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // OriginalSource is the innermost element hit, such as text inside the item, so walk
            // up to its item. The result is null when the click is outside any item. e.Handled
            // stays false, so normal selection still happens.
            TreeViewItem treeViewItem = VisualUpwardSearch(e.OriginalSource as DependencyObject);

            // ensure the event was fired by an item that has no sub-items &
            // has it's datacontext assigned as a navigationtreeviewitem
            if (treeViewItem != null && treeViewItem.DataContext is NavigationTreeViewItem)
            {
                    NavigationTreeViewItem item = (NavigationTreeViewItem)treeViewItem.DataContext;

                    // This is an exact type match, so subclasses fall through to the
                    // ViewModelToRequest branch.
                    if (treeViewItem.DataContext.GetType() == typeof(NavigationSensorConfigEditorTreeViewItem))
                    {
                        // This sensor treeview item inditcates a sensor that is recorded in the FenveRia database but not yet added to the navigation panel
                        // in this example, we want to update the FenveRia database with the latest configuration definition from the Sensor definition file
                        // on the computer & update it to the sensor itself.
                        item.MediatorProperty.NotifyColleagues("AddSrFromXML", string.Empty);
                        return;
                    }
                    else if (treeViewItem.DataContext.GetType() == typeof(NavigationLogoutTreeViewItem))
                    {

                        // Logging out is done as a logon of a PUBLIC-access user with a new ID
                        // each time.
                        User user = new User
                        {
                            ID = Guid.NewGuid(),
                            UserName = "defaultUser",
                            AccessLevel = (int)AccessLevelState.PUBLIC,
                            Password = String.Empty
                        };
                    
                        item.MediatorProperty.NotifyColleagues("UserLogon", user);
                        return;
                    }
                    else if (treeViewItem.DataContext.GetType() == typeof(NavigationSensorManagementDisplayTreeViewItem))
                    {
                        // This type never requests a view model, even when ViewModelToRequest is
                        // set.
                        item.MediatorProperty.NotifyColleagues("AddSensorManagementDisplayFromXML", ((NavigationSensorManagementDisplayTreeViewItem)treeViewItem.DataContext).Name);  
                    }
                
                    else if (item.ViewModelToRequest != null)
                    {
                        item.RequestViewModel();
                    }
            }
        }

        /// <summary>
        /// Gets a reference to the item that fired the event
        /// </summary>
        /// <param name="source">Dependency object that fired the event.</param>
        /// <returns>Reference to the item that fired the event.</returns>
        public static TreeViewItem VisualUpwardSearch(DependencyObject source)
        {
            while (source != null && !(source is TreeViewItem))
                source = VisualTreeHelper.GetParent(source);

            return source as TreeViewItem;
        }
	}
}
