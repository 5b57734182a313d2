/*
 * Renames a sensor-management display from the navigation tree. It mirrors the live-display editor
 * step for step. The constructor takes the title and the starting editable name from the tree
 * item. On update, the old name, still held in DisplayName, locates the entry in the XML
 * resources. The new name then goes to the item's DisplayName, this workspace's title, a
 * RefreshSensorManagementDisplayRequest broadcast and, last, the item's Name.
 */
using System;
using System.Windows.Input;
using FenveRia.ViewModels.NavigationTreeView;
using FenveRia.ViewModels.XML;
using MVVMFramework;

namespace FenveRia.ViewModels.Database
{
    public class EditSensorManagementDisplayViewModel : WorkspaceViewModel
    {
        public EditSensorManagementDisplayViewModel(NavigationSensorManagementDisplayTreeViewItem SensorManagementDisplayItem)
            : base(AccessLevel.Customer)
        {
            DisplayName = SensorManagementDisplayItem.Name;

            SensorManagementDisplayToEdit = SensorManagementDisplayItem;

            SensorManagementDisplayName = DisplayName;
        }

        NavigationSensorManagementDisplayTreeViewItem SensorManagementDisplayToEdit { get; set; }

        /// <summary>
        /// Each read builds a fresh command, so its CanExecute always reads the current name.
        /// </summary>
        public ICommand UpdateSensorManagementDisplayCommand
        {
            get
            {
                return new RelayCommand(param => UpdateSensorManagementDisplay(), param => CanUpdateSensorManagementDisplay);
            }
        }

        private string sensorManagementDisplayName;
        public string SensorManagementDisplayName
        {
            get
            {
                return sensorManagementDisplayName;
            }
            set
            {
                sensorManagementDisplayName = value;

                OnPropertyChanged("SensorManagementDisplayName");

                // Without this requery the update button could stay disabled or enabled after the
                // name changes between empty and non-empty.
                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// Only emptiness is checked, so any non-empty name is accepted, including one identical to
        /// the current name.
        /// </summary>
        public Boolean CanUpdateSensorManagementDisplay
        {
            get
            {
                if (String.IsNullOrEmpty(SensorManagementDisplayName))
                {
                    return false;
                }

                return true;
            }
        }

        private void UpdateSensorManagementDisplay()
        {
            // Must run before DisplayName is overwritten, because DisplayName is the old name used
            // to find the entry.
            FenveRiaResourcesXML.RenameSensorManagementDisplay(DisplayName, SensorManagementDisplayName);

            ((ViewModelBase)SensorManagementDisplayToEdit).DisplayName = SensorManagementDisplayName;

            DisplayName = SensorManagementDisplayName;

            MediatorProperty.NotifyColleagues("RefreshSensorManagementDisplayRequest", SensorManagementDisplayToEdit);

            // Updated after the refresh message, so listeners see the new DisplayName while Name
            // still holds the old name.
            SensorManagementDisplayToEdit.Name = SensorManagementDisplayName;
        }
    }
}
