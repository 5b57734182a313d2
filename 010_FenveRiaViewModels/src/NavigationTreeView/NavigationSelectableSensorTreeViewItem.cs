/*
 * Check-box tree node for one sensor, whose edit command sends the node itself as an
 * EditSensorManagementDisplay mediator message.
 */
using FenveRia.Contracts;
using MVVMFramework;
using System.Windows.Input;
using Dalvevio.WPF.Controls.Models;
using System.Resources;
using System.Reflection;
using SensorCommunication.Contracts;

namespace FenveRia.ViewModels.NavigationTreeView
{
    public class NavigationSelectableSensorTreeViewItem : CheckBoxTreeViewItemViewModel
    {
        private SensorConfiguration sensorToView;
        ResourceManager rm = new ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", Assembly.GetExecutingAssembly());

        /// <summary>
        /// The name is address, colon, sensor name: address 5 and name Tank give 5:Tank.
        /// SensorToDisplay must not be null, since the base call reads it.
        /// </summary>
        public NavigationSelectableSensorTreeViewItem(SensorConfiguration SensorToDisplay, NavigationTreeViewItem Parent, AccessLevel RequiredAccessLevel)
            : base(SensorToDisplay.SensorAddress.ToString() + ":" + SensorToDisplay.SensorName, Parent, RequiredAccessLevel)
        {
            DisplayName = Name;
            SensorToView = SensorToDisplay;
        }

        public SensorConfiguration SensorToView { get { return sensorToView; } set { sensorToView = value; } }

        public ICommand EditDisplayCommand
        {
            get
            {
                return new RelayCommand(param => EditDisplay());
            }
        }

        void EditDisplay()
        {
            // Passing this lets the receiver reach SensorToView and the rest of the node's state
            // directly.
            MediatorProperty.NotifyColleagues<NavigationSelectableSensorTreeViewItem>("EditSensorManagementDisplay", this);
        }
    }
}
