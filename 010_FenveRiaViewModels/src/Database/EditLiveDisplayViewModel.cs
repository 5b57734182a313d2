/*
 * Renames a live display shown in the navigation tree. The constructor seeds the editable name
 * from the tree item. The update command renames the entry in the XML resources, sets the item's
 * display name and this workspace's title, broadcasts a refresh, and then sets the item's Name.
 * Until the rename, DisplayName keeps the old name, which serves as the lookup key.
 */
using System;
using System.Windows.Input;
using FenveRia.ViewModels.NavigationTreeView;
using FenveRia.ViewModels.XML;
using MVVMFramework;

namespace FenveRia.ViewModels.Database
{
    public class EditLiveDisplayViewModel : WorkspaceViewModel
    {
        public EditLiveDisplayViewModel(NavigationLiveDisplayTreeViewItem LiveDisplayItem)
            : base(AccessLevel.Customer)
        {
            DisplayName = LiveDisplayItem.Name;

            LiveDisplayToEdit = LiveDisplayItem;

            LiveDisplayName = DisplayName;
        }

        NavigationLiveDisplayTreeViewItem LiveDisplayToEdit { get; set; }

        /// <summary>
        /// A new RelayCommand is created on every read rather than cached.
        /// </summary>
        public ICommand UpdateLiveDisplayCommand
        {
            get
            {
                return new RelayCommand(param => UpdateLiveDisplay(), param => CanUpdateLiveDisplay);
            }
        }

        private string liveDisplayName;
        public string LiveDisplayName
        {
            get
            {
                return liveDisplayName;
            }
            set
            {
                liveDisplayName = value;

                OnPropertyChanged("LiveDisplayName");

                // Makes WPF re-run CanExecute so the update button follows the empty-name rule
                // while typing.
                CommandManager.InvalidateRequerySuggested();
            }
        }

        public Boolean CanUpdateLiveDisplay
        {
            get
            {
                if (String.IsNullOrEmpty(LiveDisplayName))
                {
                    return false;
                }

                return true;
            }
        }

        private void UpdateLiveDisplay()
        {
            // DisplayName still holds the previous name here, so this call must come before
            // DisplayName is reassigned.
            FenveRiaResourcesXML.RenameLiveDisplay(DisplayName, LiveDisplayName);

            ((ViewModelBase)LiveDisplayToEdit).DisplayName = LiveDisplayName;

            DisplayName = LiveDisplayName;

            MediatorProperty.NotifyColleagues("RefreshLiveDisplayRequest", LiveDisplayToEdit);

            // Set after the refresh message, so listeners see the new DisplayName while Name is
            // still the old one.
            LiveDisplayToEdit.Name = LiveDisplayName;
        }
    }
}
