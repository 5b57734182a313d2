using FenveRia.ViewModels.Helpers;
using FenveRia.ViewModels.NavigationTreeView;
using FenveRia.ViewModels.NetworkConnectionsServiceProxy;
using FenveRia.ViewModels.XML;
using static HydroLinkProtocol.HydroLink;
using MVVMFramework;
using SensorCommunication.Contracts;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Input;
using Infralution.Localization.Wpf;
using System.Threading;
using DrWPF.Windows.Data;
using System.Xml.Linq;
using SensorClass;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Text;

namespace FenveRia.ViewModels.ConfigurationViewModels
{
    /// <summary>
    /// View model for one Ethernet adapter; it edits either the settings of a local adapter found
    /// by discovery or only the address and baud rate of an external one.
    /// </summary>
    public class EthernetAdapterConfigurationViewModel : WorkspaceViewModel
    {
        #region Class Properties
        private bool isLoading;
        private bool isStaticIPSelected;
        private string ipGateWay;
        private int portNumber;
        private string subNetMask;
        private int selectedBaudRate;
        private ObservableDictionary<int, string> baudRates;
        private NetworkConnectionsClient networkProxy;
        private BackgroundWorker bgwLoadSettings;
        private LantronixEthernetDevice device;
        private Adapter adapter;
        private Guid siteLocation;
        private RelayCommand updateAdapterCommand;
        private ICommand loadedCommand;   
        private bool isExternalAdapter;
        private string externalAdapterIPAddress;
        private string adapterIPAddress;
        /// <summary>
        /// Field initializers run in textual order, so datapath is still null here; the path
        /// resolves to just "\FenveRiaResources.xml" unless the static field is declared above this
        /// one.
        /// </summary>
        private string fenveRiaResources = datapath + "\\FenveRiaResources.xml";
        private static ResourceManager rm = new ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", Assembly.GetExecutingAssembly());
        /// <summary>
        /// Shared data folder under ProgramData, the same for every user on the machine.
        /// </summary>
        private static string datapath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\SensorVendor\\FenveRia_NET";
        #endregion

        #region Public Properties

        public bool IsConnected { get; set; }

        /// <summary>
        /// Property indicates if the form is in the process of loading.
        /// </summary>
        public bool IsLoading
        {
            get
            {
                return isLoading;
            }
            set
            {
                isLoading = value;
                OnPropertyChanged("IsLoading");
            }
        }

        /// <summary>
        /// Property indicates that the current adapter is connected externally
        /// </summary>
        public bool IsExternalAdapter
        {
            get
            {
                return isExternalAdapter;
            }
            set
            {
                // Turning external mode off reloads the live settings through
                // InitializeParameters, which only starts when connected and the worker is idle.
                isExternalAdapter = value;
                if (!isExternalAdapter)
                {
                    InitializeParameters();
                }
                OnPropertyChanged("IsExternalAdapter");
            }
        }

        /// <summary>
        /// Property indicates that the adapter is set to use a static ip or DHCP
        /// </summary>
        public bool IsStaticIPSelected
        {
            get
            {
                return isStaticIPSelected;
            }
            set
            {
                isStaticIPSelected = value;
                OnPropertyChanged("IsStaticIPSelected");
            }
        }

        /// <summary>
        /// Property holds the external adapter ip address
        /// </summary>
        public string ExternalAdapterIPAddress
        {
            get
            {
                return externalAdapterIPAddress;
            }
            set
            {
                externalAdapterIPAddress = value;
                OnPropertyChanged("ExternalAdapterIPAddress");
            }
        }

        /// <summary>
        /// Property holds the adapter ip address
        /// </summary>
        public string AdapterIPAddress
        {
            get
            {
                return adapterIPAddress;
            }
            set
            {
                adapterIPAddress = value;
                OnPropertyChanged("AdapterIPAddress");
            }
        }

        /// <summary>
        /// Property holds the adapter port number
        /// </summary>
        public int PortNumber
        {
            get
            {
                return portNumber;
            }
            set
            {
                portNumber = value;
                OnPropertyChanged("PortNumber");
            }
        }

        /// <summary>
        /// Property holds the adapter ip address gateway
        /// </summary>
        public string IPGateWay
        {
            get
            {
                return ipGateWay;
            }
            set
            {
                ipGateWay = value;
                OnPropertyChanged("IPGateWay");
            }
        }

        /// <summary>
        /// Property holds the adapter ip address Subnet Mask.
        /// </summary>
        public string SubnetMask
        {
            get
            {
                return subNetMask;
            }
            set
            {
                subNetMask = value;
                OnPropertyChanged("SubnetMask");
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
        /// Command to handle updating the adapter.
        /// </summary>
        public ICommand UpdateAdapterCommand
        {
            get
            {
                // Created once and cached so the bound button keeps the same command instance.
                return updateAdapterCommand ?? (updateAdapterCommand = new RelayCommand(param => UpdateAdapter(), param => CanUpdateAdapter));
            }
        }

        /// <summary>
        /// Command to handle the loaded event of a usercontrol.
        /// </summary>
        public ICommand LoadedCommand
        {
            get
            {
                if (loadedCommand == null)
                {
                    loadedCommand = new RelayCommand(param => InitializeParameters(), param => true);
                }
                return loadedCommand;
            }
        }

        /// <summary>
        /// Condition, if the adapter can be updated.
        /// </summary>
        public bool CanUpdateAdapter
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Updates the device.
        /// </summary>
        public void UpdateAdapter()
        {
            if (IsExternalAdapter)
            {
                // An external adapter is only recorded locally and never sent a configuration
                // command; its port and gateway are fixed and DHCP is off.
                LantronixEthernetDevice newAdapter = new LantronixEthernetDevice
                    {
                         Address = ExternalAdapterIPAddress,
                         Port = 10001,
                         DHCP = false,
                         Gateway = "0.0.0.0",
                         BaudRate = SelectedBaudRate,
                    };

                XML.FenveRiaResourcesXML.SetAdapter(IfaceType.LantronixEthernet, newAdapter.Address + ":" + newAdapter.Port, siteLocation, newAdapter, IsExternalAdapter);

                DisplayName = newAdapter.Address + ":" + newAdapter.Port;
                // Listeners receive the new "address:port" name together with the device so they
                // can rename the tree item.
                MediatorProperty.NotifyColleagues("LantronixDeviceUpdated", new KeyValuePair<string, LantronixEthernetDevice>(DisplayName,newAdapter));
            }
            else
            {
                // Assigns the field directly, so no IsLoading change notification is raised when
                // an update starts.
                isLoading = true;
                // assign a command object with the updated configuration data
                LantronixEthernetDevice newAddress = new LantronixEthernetDevice
                {
                    Address = AdapterIPAddress,
                    Port = PortNumber,
                    DHCP = !IsStaticIPSelected,
                    Gateway = IPGateWay,
                    BaudRate = SelectedBaudRate,
                };
                
                // load the current configuration file.
                XDocument.Load(fenveRiaResources);

                // get a list of current lantronix devices
                List<LantronixEthernetDevice> devices = networkProxy.GetLocalLantronixEthernetIPAddresses().Distinct(new LantronixDeviceComparer()).ToList();
                
                // equalize new address configuration with the current one if some members are empty
                if (device.Address == null)
                {
                    // When the current device has no address, the edited values become the
                    // reference used to fill any gaps below.
                    device = newAddress;
                }
                if (newAddress.Address == null)
                {
                    // Empty fields in the edit are filled from the current device, so an untouched
                    // field keeps its present value.
                    newAddress.Address = device.Address;
                }
                // A port of 0 counts as not set.
                if (newAddress.Port == 0)
                {
                    newAddress.Port = device.Port;
                }
                if (newAddress.Gateway == null)
                {
                    newAddress.Gateway = device.Gateway;
                }

                // first, issue the update command.
                if (networkProxy.ConfigureLantronixEthernetDevice(device.Address.Split(':')[0], newAddress))
                {
                    BackgroundWorker bgwUpdate = new BackgroundWorker();
                    bgwUpdate.DoWork += (s, e) =>
                    {
                        // pause the thread, to give the adapter time to change ip addresses when using a DHCP adapter.
                        Thread.Sleep(5000);

                        // get the new list of Lantronix adapters, loop the differing one
                        e.Result = networkProxy.GetLocalLantronixEthernetIPAddresses().Except(devices, new LantronixDeviceComparer()).ToList();
                    };
                    bgwUpdate.RunWorkerCompleted += (s, e) =>
                    {
                        List<LantronixEthernetDevice> newDevices = (List<LantronixEthernetDevice>)e.Result;

                        // In the event of configuring a static address, the discovery packet will revert to the original IP address.
                        // assign the updated configuration as the response.
                        if (newDevices.Count() == 0)
                        {
                            // Nothing new was discovered, so the requested configuration is recorded
                            // instead.
                            newDevices = new List<LantronixEthernetDevice>();
                            newDevices.Add(newAddress);
                        }

                        // Check if the device is LAN connected or connected directly. To discern we check for the presence of ":"
                        if (device.Address.Contains(":"))
                        {
                            // The stored address already carries ":port", so it is used as the key as
                            // it stands and the entry is marked external.
                            XML.FenveRiaResourcesXML.SetAdapter(IfaceType.LantronixEthernet, device.Address, siteLocation, newDevices.First(), true);
                        }
                        else
                        {
                            // Without a port in the stored address, the key is built as
                            // "address:port".
                            XML.FenveRiaResourcesXML.SetAdapter(IfaceType.LantronixEthernet, device.Address+":"+device.Port, siteLocation, newDevices.First(), false);
                        }

                        // Sends the old DisplayName before it is replaced, so listeners can find the
                        // entry to rename.
                        MediatorProperty.NotifyColleagues("LantronixDeviceUpdated", new KeyValuePair<string, LantronixEthernetDevice>(DisplayName, newDevices.First()));
                        DisplayName = newDevices.First().Address + ":" + newDevices.First().Port;
                        // Later updates compare against and address the device as it now is.
                        device = newDevices.First();
                        IsLoading = false;
                        ErrorInformation = string.Empty;
                    };
                    bgwUpdate.RunWorkerAsync();
                }
                else
                {
                    // update failed, reset gui and report back.
                    AdapterIPAddress = device.Address;
                    // On failure the form fields go back to the last known device values;
                    // IsLoading is not cleared on this path.
                    IsStaticIPSelected = !device.DHCP;
                    PortNumber = (int)device.Port;
                    IPGateWay = device.Gateway;
                    ErrorInformation = rm.GetString("UpdateFailedText", CultureManager.UICulture);
                } 
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor with an input of a Lantronix Configuration Device. This device holds the networking settings of the currently configured Lantronix adapter.
        /// </summary>
        /// <param name="DeviceToModify">the configuration of the adapter.</param>
        public EthernetAdapterConfigurationViewModel(LantronixEthernetDevice DeviceToModify, NetworkConnectionsClient NetworkProxy, NavigationTreeViewItem adapterLocation, bool isConnected)
            : base(AccessLevel.Engineer)
        {
            // Without a device, the settings come from the resources file entry named after the
            // tree item in its site; adapter stays null otherwise.
            if (DeviceToModify == null)
            {
                var networkSite = adapterLocation.GetParentOfType<NavigationSiteTreeViewItem>();
                adapter = XML.FenveRiaResourcesXML.GetAdapter(IfaceType.LantronixEthernet, adapterLocation.Name, networkSite.SiteItem.ID);
                device = new LantronixEthernetDevice
                {
                    Address = adapter.Address,
                    BaudRate = adapter.BaudRate,
                    DHCP = adapter.DHCP,
                    Gateway = adapter.Gateway,
                    Port = adapter.Port,
                };
                DisplayName = adapterLocation.Name;
            }
            else
            {
                DisplayName = DeviceToModify.Address + ":" + DeviceToModify.Port;
                device = DeviceToModify;
            }

            networkProxy = NetworkProxy;
            BaudRates = new ObservableDictionary<int, string>();
            // Both the tree item and its site ancestor must exist, or the cast and member access
            // throw.
            siteLocation = adapterLocation.GetParentOfType<NavigationSiteTreeViewItem>().SiteItem.ID;

            // Keys are the values stored and sent as the baud rate; 0 means automatic detection.
            BaudRates.Add(3, "4800");
            BaudRates.Add(2, "9600");
            BaudRates.Add(1, "19200");
            BaudRates.Add(0, rm.GetString("AutoDetectText", CultureManager.UICulture));

            // initialize the async worker
            bgwLoadSettings = new BackgroundWorker() { WorkerReportsProgress = true };
            bgwLoadSettings.DoWork += new DoWorkEventHandler(bgwLoadSettings_DoWork);
            bgwLoadSettings.ProgressChanged += new ProgressChangedEventHandler(bgwLoadSettings_ProgressChanged);
            bgwLoadSettings.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgwLoadSettings_RunWorkerCompleted);

            isLoading = false;

            IsConnected = isConnected;

            // External adapters are shown at key 2 (9600) with their stored address, and no live
            // settings are loaded for them.
            if (adapter != null && adapter.ExternalAdapter)
            {
                IsExternalAdapter = true;
                // Overwrites any stored baud rate for an external adapter.
                SelectedBaudRate = 2;
                ExternalAdapterIPAddress = device.Address;
            }
        }
        #endregion

        #region Worker
        /// <summary>
        /// Runs on the UI thread after the lookup. A null result, meaning the device was not found,
        /// ends up in the catch and falls back to the stored values.
        /// </summary>
        private void bgwLoadSettings_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                LantronixEthernetDevice result = (LantronixEthernetDevice)e.Result;
                AdapterIPAddress = result.Address;
                PortNumber = Convert.ToInt32(result.Port);
                IPGateWay = result.Gateway;
                IsStaticIPSelected = !result.DHCP;
                SelectedBaudRate = result.BaudRate;
                IsLoading = false;
            }
            catch
            {
                AdapterIPAddress = device.Address.Split(':')[0];
                IsStaticIPSelected = !device.DHCP;
                PortNumber = (int)device.Port;
                IPGateWay = device.Gateway;
                ErrorInformation = rm.GetString("UpdateFailedText", CultureManager.UICulture);
                IsLoading = false;
            }
        }

        private void bgwLoadSettings_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// Runs off the UI thread; it finds the discovered device whose address matches the host
        /// part of the stored address.
        /// </summary>
        private void bgwLoadSettings_DoWork(object sender, DoWorkEventArgs e)
        {
            List<SensorCommunication.Contracts.LantronixEthernetDevice> newDevices = networkProxy.GetLocalLantronixEthernetIPAddresses().ToList();
            e.Result = newDevices.FirstOrDefault(x => x.Address == device.Address.Split(':')[0]);
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Helper method to initialize the view-model.
        /// </summary>
        private void InitializeParameters()
        {
            // Loading is skipped while a load is running or when not connected; external adapters
            // are never loaded.
            if (!bgwLoadSettings.IsBusy && IsConnected)
            {
                if(adapter == null)
                {
                    IsLoading = true;
                    bgwLoadSettings.RunWorkerAsync();
                }
                else if (adapter != null && !IsExternalAdapter)
                {
                    IsLoading = true;
                    bgwLoadSettings.RunWorkerAsync();
                }
            }
        }
        #endregion
        
    }
}
