using System.Windows.Input;
using DrWPF.Windows.Data;
using FenveRia.ViewModels.NavigationTreeView;
using FenveRia.ViewModels.SensorNetworkServiceProxy;
using FenveRia.ViewModels.XML;
using static HydroLinkProtocol.HydroLink;
using MVVMFramework;
using System;
using Infralution.Localization.Wpf;
using System.Reflection;
using System.Resources;
using SensorCommunication.Contracts;
using SensorClass;

namespace FenveRia.ViewModels.ConfigurationViewModels
{
    /// <summary>
    /// View model for a serial adapter; it sets its baud rate in the resources file and on the
    /// sensor network service.
    /// </summary>
    public class AdpaterConfigurationViewModel : WorkspaceViewModel
    {
        #region Class Properties
        private IfaceType typeOfAdapter;
        private int selectedBaudRate;
        private ObservableDictionary<int, string> baudRates;
        private Guid siteLocation;
        private readonly SensorNetworkServiceClient sensorNetworkProxy;
        private static ResourceManager rm = new ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", Assembly.GetExecutingAssembly());
        #endregion

        #region Public Properties

        /// <summary>
        /// Property holds the type of network interface of which the sensor network is installed on.
        /// </summary>
        public IfaceType TypeOfAdapter
        {
            get
            {
                return typeOfAdapter;
            }
            set
            {
                typeOfAdapter = value;
                OnPropertyChanged("TypeOfAdapter");
            }
        }

        /// <summary>
        /// Property is a key representation of the currently selected baudrate
        /// </summary>
        public int SelectedBaudRate
        {
            get
            {
                return selectedBaudRate;
            }
            set
            {
                selectedBaudRate = value;
                OnPropertyChanged("SelectedBaudRate");
            }
        }

        /// <summary>
        /// Property holds a list of baudrates per available key.
        /// </summary>
        public ObservableDictionary<int, string> BaudRates
        {
            get
            {
                return baudRates;
            }
            set
            {
                baudRates = value;
                OnPropertyChanged("BaudRates");
            }
        }
        #endregion


        #region Commands
        /// <summary>
        /// Command to handle the loaded event of a usercontrol.
        /// </summary>
        public ICommand LoadedCommand
        {
            get
            {
                // A new command is created on every read of this property.
                return new RelayCommand(param => InitializeParameters());
            }
        }

        /// <summary>
        /// Command to handle the updating of the serial port.
        /// </summary>
        public ICommand UpdateAdapterCommand
        {
            get
            {
                return new RelayCommand(param => UpdateAdapter());
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor of the view model with an input of the location of the serial adapter.
        /// </summary>
        /// <param name="adapterLocation">The Treeview item which holds the current serial port and which sensor network type it holds and in which site it resides.</param>
        public AdpaterConfigurationViewModel(SensorNetworkServiceClient SensorNetworkProxy , NavigationTreeViewItem adapterLocation)
            : base(AccessLevel.Engineer)
        {
            BaudRates = new ObservableDictionary<int, string>();
            siteLocation = adapterLocation.GetParentOfType<NavigationSiteTreeViewItem>().SiteItem.ID;
            // The tree item name is also the adapter key in the resources file and the HydroLink
            // name on the service.
            DisplayName = adapterLocation.Name;
            sensorNetworkProxy = SensorNetworkProxy;
            TypeOfAdapter = adapterLocation.GetParentOfType<NavigationSensorNetworkTreeViewItem>().InterfaceType;

            // Keys match the stored baud rate values; 0 means automatic detection.
            BaudRates.Add(3, "4800");
            BaudRates.Add(2, "9600");
            BaudRates.Add(1, "19200");
            BaudRates.Add(0, rm.GetString("AutoDetectText", CultureManager.UICulture));
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Helper method to initialize the view-model.
        /// </summary>
        private void InitializeParameters()
        {   
            // Assumes an entry exists for this name and site; a missing entry throws here.
            var adapter = XML.FenveRiaResourcesXML.GetAdapter(TypeOfAdapter,DisplayName, siteLocation);
            SelectedBaudRate = adapter.BaudRate;
        }

        private void UpdateAdapter()
        {
            var adapter = XML.FenveRiaResourcesXML.GetAdapter(TypeOfAdapter, DisplayName, siteLocation);
            adapter.BaudRate = SelectedBaudRate;
            // Saved before the service call, so the file keeps the choice even if the service call
            // fails.
            XML.FenveRiaResourcesXML.SetAdapter(TypeOfAdapter, DisplayName, siteLocation, adapter, false);

            if (sensorNetworkProxy.CheckHydroLink(DisplayName) == null)
            {
                // A new HydroLink is not created with automatic detection (0) and starts at key 2
                // (9600); the saved file keeps 0.
                if (adapter.BaudRate == 0)
                {
                    adapter.BaudRate = 2;
                }
               
                sensorNetworkProxy.CreateHydroLink(new CommObject { Address = adapter.Address, BaudRate = (HydroLinkProtocol.HydroLink.BaudRate)adapter.BaudRate, InterfaceType = TypeOfAdapter });
            }

            // The key is cast directly to the BaudRate enum, so the dictionary keys must match its
            // values.
            sensorNetworkProxy.SetBaudRate(DisplayName, (HydroLinkProtocol.HydroLink.BaudRate)adapter.BaudRate);
        }
        #endregion
    }
}
