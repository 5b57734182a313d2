using FenveRia.ViewModels.Messaging;
using Dalvevio.WPF.Controls.Models;
using MVVMFramework;

namespace FenveRia.ViewModels.NavigationTreeView
{
    /// <summary>
    /// Leaf node that only names a workspace to open; it never loads children.
    /// </summary>
    public class NavigationTerminationTreeViewItem : NavigationTreeViewItem
    {
        #region Constructor
        /// <summary>
        /// Loads a navigation tree item that doesn't have children, this is so 
        /// we know where to stop in trying to get children on the treeview
        /// </summary>
        /// <param name="parent">Parent item</param>
        public NavigationTerminationTreeViewItem(NavigationTreeViewItem parent, string itemName, WorkspaceViewModel viewModelToRequest, bool isOffLineConnection, AccessLevel RequiredAccessLevel)
            : base(parent, true, isOffLineConnection, RequiredAccessLevel, viewModelToRequest)
        {
            // DisplayName mirrors Name at construction only; later Name changes do not update it.
            Name = itemName;
            this.DisplayName = Name;
            ViewModelToRequest = viewModelToRequest;
        }

        #endregion
    }
}
