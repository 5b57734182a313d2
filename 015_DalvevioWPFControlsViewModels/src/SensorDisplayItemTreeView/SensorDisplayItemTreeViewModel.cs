/*
 * Builds a tree of sensors for selection, with one top-level item per configured sensor, each
 * expanding into its log options. The root view model wraps the items in a
 * SynchronizedSelectableList, places them all in Available, and remembers the last non-null
 * selected node. Every sensor item receives the same LogVariables collection from the trend
 * marshal, and LoadChildren creates its children from that shared collection.
 */
using SensorCommunication.Contracts;
using Dalvevio.WPF.Controls.Models;
using MVVMFramework;
using System.Collections.ObjectModel;
using SensorCommunication.SensorLogging;

namespace Dalvevio.WPF.Controls.ViewModels.SensorDisplayItemTreeView
{
    public class SensorDisplayItemTreeViewModel : TreeViewItemViewModel
    {
        public SensorDisplayItemTreeViewModel(SensorTrendMarshal availableTrends, ObservableCollection<SensorConfiguration> listToDisplay, AccessLevel RequiredAccessLevel): base(null, true, RequiredAccessLevel, null)
        {
            SensorList = new SynchronizedSelectableList<SensorTreeViewItem>();

            // Keeps the order of listToDisplay; an empty list gives an empty Available list.
            foreach(SensorConfiguration s in listToDisplay)
            {
                SensorList.Available.Add(new SensorTreeViewItem(s, availableTrends.LogVariables, RequiredAccessLevel));
            }
        }

        /// <summary>
        /// Leaves SensorList null.
        /// </summary>
        public SensorDisplayItemTreeViewModel() : base()
        {

        }

        public SynchronizedSelectableList<SensorTreeViewItem> SensorList
        {
            get;
            private set;
        }

        private object selectedTreeViewItem;
        public object SelectedTreeViewItem
        {
            get { return selectedTreeViewItem; }
            set
            {
                // Null is ignored, so clearing the tree's selection keeps the previously selected
                // node; setting the same value again raises no notification.
                if (this.selectedTreeViewItem != value)
                {
                    if (value != null)
                    {
                        this.selectedTreeViewItem = value;
                        OnPropertyChanged("SelectedTreeViewItem");
                    }
                }
            }
        }
        


    }

    public class SensorTreeViewItem : TreeViewItemViewModel
    {

        private SensorConfiguration _sensor;
        public SensorConfiguration Sensor
        {
            get { return _sensor; }
            set
            {
                this._sensor = value;
                OnPropertyChanged("Sensor");
            }
        }

        public override string Name
        {
            // Reads Sensor, so a sensor must be set; address 3 and name "Pump" give "3: Pump".
            get { return Sensor.SensorAddress.ToString() + ": " + Sensor.SensorName; }
        }

        public string SensorID
        {
            get { return Sensor.ID; }
        }

        public ObservableCollection<LogOptions> LogOptionsAvailable { get; set; }


        public SensorTreeViewItem(SensorConfiguration sensorToAdd, ObservableCollection<LogOptions> logOptionsAvailable, AccessLevel RequiredAccessLevel) : base(null, true, RequiredAccessLevel, null)
        {
            this.Sensor = sensorToAdd;
            this.LogOptionsAvailable = logOptionsAvailable;
        }

        public override void LoadChildren()
        {
            foreach (LogOptions l in LogOptionsAvailable)
            {
                // Adds one LogOptionsItem per option, passing this item as the parent along with
                // its UserAccessLevel.
                this.Children.Add(new LogOptionsItem(l, this, UserAccessLevel));
            }
        }

    }


}
