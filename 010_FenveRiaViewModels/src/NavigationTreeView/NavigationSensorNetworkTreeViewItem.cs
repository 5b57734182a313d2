/*
 * Shows one adapter type (serial, Ethernet or USB) of a site as a tree node and lists the
 * endpoints found through a network proxy as child endpoint nodes. Expanding the node or running
 * the refresh command starts a background worker. DoWork fills the shared endpoints list and
 * records unseen adapters in the resources XML store. ProgressChanged sets a searching status, and
 * RunWorkerCompleted turns the list into children. The proxy starts as the parent site's and is
 * replaced by a secure, node-owned one when a credentials message for the same site arrives, and
 * disposal aborts only that node-owned proxy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using FenveRia.Contracts;
using FenveRia.ViewModels.Helpers;
using FenveRia.ViewModels.NetworkConnectionsServiceProxy;
using FenveRia.ViewModels.XML;
using Dalvevio.WPF.Controls.Models;
using MVVMFramework;
using SensorCommunication.Contracts;

namespace FenveRia.ViewModels.NavigationTreeView
{
    /// <summary>
    /// Representes an adapter that can connect to sensors.
    /// </summary>
    public class NavigationSensorNetworkTreeViewItem : NavigationTreeViewItem
    {
        #region Fields
        /// <summary>
        /// Source of the localized node names, the offline text and the searching status text.
        /// </summary>
        private ResourceManager rm = new ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", Assembly.GetExecutingAssembly());

        /// <summary>
        /// Static, so it is computed once per type; the resources XML path below is built from it.
        /// </summary>
        private static string datapath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\" + @"Dalvevio\FenveRia_NET";

        /// <summary>
        /// Read only by the Ethernet branch of DoWork, both to check that the store loads and to
        /// read its EthernetAdapter nodes.
        /// </summary>
        private string fenveRiaResources = datapath + @"\" + @"FenveRiaResources.xml";

        /// <summary>
        /// Selects the proxy query both load paths run, the localized node name, and whether the
        /// add-adapter command is enabled.
        /// </summary>
        private HydroLinkProtocol.HydroLink.IfaceType interfaceType;

        /// <summary>
        /// Starts as the parent site's proxy; SetupSecureConnection swaps in one owned by this
        /// node, which is why OnDispose compares it with the site's proxy before aborting.
        /// </summary>
        private NetworkConnectionsClient networkProxy;

        /// <summary>
        /// One worker per node, so a load requested while one is running is dropped by the IsBusy
        /// guard, not queued.
        /// </summary>
        private BackgroundWorker bgwLoadChildren;

        private RelayCommand refreshNetworksCommand;

        private RelayCommand addAdapterCommand;

        /// <summary>
        /// Written by DoWork on the worker thread, turned into children by RunWorkerCompleted, and
        /// renamed in place by UpdateLantronixDevice.
        /// </summary>
        private List<string> endpoints = new List<string>();

        /// <summary>
        /// Filled from stored XML entries and/or network discovery in the Ethernet branch; its
        /// getter creates it on first read.
        /// </summary>
        private List<LantronixEthernetDevice> lantronixEthernetDevices;

        /// <summary>
        /// Set by ProgressChanged while a search runs and reset to empty when the worker completes.
        /// </summary>
        private string searchStatus;
        #endregion

        #region Constructors
        /// <summary>Creates an instance of <see cref="NavigationSensorNetworkTreeViewItem"/></summary>
        /// <param name="parent">Parent of the instance</param>
        /// <param name="interfaceTypeToUse">Adapter type to use for the connection</param>
        /// <param name="RequiredAccessLevel">Required access level to view this navigation tree node</param>
        public NavigationSensorNetworkTreeViewItem(NavigationSiteTreeViewItem parent, HydroLinkProtocol.HydroLink.IfaceType interfaceTypeToUse, AccessLevel RequiredAccessLevel)
            : base(parent, true, false, RequiredAccessLevel)
        {
            // Registration lets the mediator deliver messages to the MediatorMessageSink methods
            // below and carries AddAdapter's notification.
            this.MediatorProperty.Register(this);
            this.interfaceType = interfaceTypeToUse;
            // Shares the site's proxy until a secure connection replaces it.
            this.networkProxy = parent.NetworkProxy;

            // Must run after interfaceType is assigned, since the name is chosen by a switch on
            // it.
            UpdateLanguages();

            // WorkerReportsProgress must be true, because the Ethernet branch calls
            // ReportProgress, which throws InvalidOperationException otherwise.
            bgwLoadChildren = new BackgroundWorker() { WorkerReportsProgress = true, };
            bgwLoadChildren.DoWork += new DoWorkEventHandler(this.bgwLoadChildren_DoWork);
            bgwLoadChildren.ProgressChanged += new ProgressChangedEventHandler(this.bgwLoadChildren_ProgressChanged);
            bgwLoadChildren.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.bgwLoadChildren_RunWorkerCompleted);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Update languages in viewmodels
        /// </summary>
        public override void UpdateLanguages()
        {
            // An interface type outside the three handled cases shows "--" as the node name.
            switch (InterfaceType)
            {
                case HydroLinkProtocol.HydroLink.IfaceType.RS232:
                    Name = rm.GetString("SerialPortsText", Infralution.Localization.Wpf.CultureManager.UICulture);
                    break;
                case HydroLinkProtocol.HydroLink.IfaceType.ETHERNET:
                    Name = rm.GetString("EthernetText", Infralution.Localization.Wpf.CultureManager.UICulture);
                    break;
                case HydroLinkProtocol.HydroLink.IfaceType.USB:
                    Name = rm.GetString("USBDeviceText", Infralution.Localization.Wpf.CultureManager.UICulture);
                    break;
                default:
                    Name = "--";
                    break;
            }
        }
        #endregion

        #region Properties
        #region Commands
        /// <summary>Gets the command used to refresh the network entries in the tree view node.</summary>
        public System.Windows.Input.ICommand RefreshNetworkCommand
        {
            get
            {
                if (refreshNetworksCommand == null)
                {
                    // Passes true as newSearch, so the Ethernet branch skips the stored list and
                    // queries the network again.
                    refreshNetworksCommand = new RelayCommand(param =>
                    {
                        this.LoadChildrenInThread(true);
                    },
                    param => true);
                }
                return refreshNetworksCommand;
            }
        }

        /// <summary>Gets the command to add a lantronix ethernet balancer</summary>
        public System.Windows.Input.ICommand AddAdapterCommand
        {
            get
            {
                if (addAdapterCommand == null)
                {
                    addAdapterCommand = new RelayCommand(param =>
                    {
                        this.AddAdapter();
                    },
                    param =>
                    {
                        // The add-adapter command is enabled only on Ethernet nodes, matching
                        // IsEthernetAdapter.
                        if (this.InterfaceType != HydroLinkProtocol.HydroLink.IfaceType.ETHERNET)
                        {
                            return false;
                        }
                        else 
                        {
                            return true;
                        }
                    });
                }
                return addAdapterCommand;
            }
        }
        #endregion
        /// <summary>Gets/Sets the interface type that this view model represents</summary>
        public HydroLinkProtocol.HydroLink.IfaceType InterfaceType
        {
            get
            {
                return interfaceType;
            }
            set
            {
                interfaceType = value;
                OnPropertyChanged("InterfaceType");
            }
        }

        /// <summary>
        /// Gets/Sets the network proxy
        /// </summary>
        public NetworkConnectionsClient NetworkProxy
        {
            get
            {
                return networkProxy;
            }
            set
            {
                networkProxy = value;
            }
        }

        /// <summary>
        /// Lantronix ethernet devices
        /// </summary>
        public List<LantronixEthernetDevice> LantronixEthernetDevices
        {
            // The getter never returns null, so callers can count or add without checking.
            get { 
                if(lantronixEthernetDevices == null)
                    lantronixEthernetDevices =  new List<LantronixEthernetDevice>(); 
                 
                return lantronixEthernetDevices; 
            }
            // Only the setter raises a change notification; the getter's lazy creation does not.
            set { lantronixEthernetDevices = value; OnPropertyChanged("LantronixEthernetDevices"); }
        }

        /// <summary>Gets a value indicating whether the node is expanded in the tree view</summary>
        public override bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                // Notifies only on a real change, though the parent expansion and loading steps
                // below run on every set.
                if (value != _isExpanded)
                {
                    _isExpanded = value;
                    OnPropertyChanged("IsExpanded");
                }

                // Expand all the way up to the root.
                if (_isExpanded && Parent != null)
                {
                    Parent.IsExpanded = true;
                }

                // Load the children if this node has a dummy child
                if (this.HasDummyChild)
                {
                    // The placeholder child is removed and a background load started; because this
                    // sits outside the expanded check, collapsing also loads while the placeholder
                    // remains.
                    this.Children.Clear();
                    LoadChildrenInThread();
                }
            }
        }

        /// <summary>
        /// Status of the search for adapters
        /// </summary>
        public string SearchStatus
        {
            get { return searchStatus; }
            set { searchStatus = value; OnPropertyChanged("SearchStatus"); }
        }

        /// <summary>
        /// Checks wether the interface type is ethernet or not.
        /// </summary>
        public bool IsEthernetAdapter
        {
            get
            {
                if (InterfaceType != HydroLinkProtocol.HydroLink.IfaceType.ETHERNET)
                    return false;
                else
                    return true;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Loads the children of this node based on the interface type
        /// </summary>
        public override void LoadChildren()
        {
            // Select the appropriate interface type to load
            List<string> endpointNames = new List<string>();
            // Synchronous variant that runs on the calling thread and adds children directly,
            // without touching the XML store or the shared endpoints list.
            switch (InterfaceType)
            {
                case HydroLinkProtocol.HydroLink.IfaceType.RS232:
                    endpointNames = networkProxy.GetComPortNames().ToList();
                    break;
                case HydroLinkProtocol.HydroLink.IfaceType.ETHERNET:
                    // Replaces the device list; addresses are de-duplicated below, so two devices
                    // at one address give a single child.
                    LantronixEthernetDevices = networkProxy.GetLocalLantronixEthernetIPAddresses().ToList();
                    endpointNames.Clear();

                    foreach (var ethernetDevice in LantronixEthernetDevices)
                    {
                        if(!endpointNames.Contains(ethernetDevice.Address))
                            endpointNames.Add(ethernetDevice.Address);
                    }
                    break;
                case HydroLinkProtocol.HydroLink.IfaceType.USB:
                    endpointNames = networkProxy.GetUSBDeviceNames().ToList();
                    break;
                default:
                    endpointNames = new List<string>();
                    break;
            }

            // Add  the too the children collection as a new view model
            foreach (string name in endpointNames)
            {
                // Each endpoint name becomes a child carrying this node's user access level.
                Children.Add(new NavigationEndpointTreeViewItem(this, name, true, this.UserAccessLevel));
            }
        }

        /// <summary>
        /// Loads the childer of this node in a separate thread so the gui does not hang on big search query's
        /// </summary>
        public void LoadChildrenInThread(bool newSearch = false)
        {
            // When a load is already running the call is ignored; otherwise children are cleared
            // first so the completion handler does not append to stale entries.
            if (!bgwLoadChildren.IsBusy)
            {
                Children.Clear();
                // newSearch reaches DoWork as e.Argument and only the Ethernet branch reads it.
                bgwLoadChildren.RunWorkerAsync(newSearch);
            }
        }

        /// <summary>
        /// Creates a screen for the user to add an lantronix ethernet adapter to the application
        /// </summary>
        public void AddAdapter()
        {
            // Whoever handles ConfigureAdapterRequest through the mediator receives this node and
            // shows the configuration screen.
            this.MediatorProperty.NotifyColleagues("ConfigureAdapterRequest", (NavigationTreeViewItem) this);
        }

        /// <summary>
        /// Sets up a secure connection to the FenveRia service
        /// </summary>
        public void SetupSecureConnection()
        {
            Site site = GetParentOfType<NavigationSiteTreeViewItem>().SiteItem;

            WSHttpBinding binding = BindingHelper.CreateSecureMessageBinding();
            EndpointAddress secureDiscoveryServiceEndpointAddress = new EndpointAddress(new Uri("http://" + site.Host + ":" + site.WSHttpNetworkDiscoveryPort + "/SensorCommunication/Services/secure"),
                EndpointIdentity.CreateDnsIdentity(site.DNSIdentity));
            NetworkProxy = new NetworkConnectionsClient(binding, secureDiscoveryServiceEndpointAddress);
            // The direct cast assumes the immediate parent is a site node, while GetParentOfType
            // above may search further up.
            var clientCredentials = ((NavigationSiteTreeViewItem)Parent).NetworkProxy.ClientCredentials;
            // Endpoint behaviors are a KeyedByTypeCollection, which throws on a second
            // ClientCredentials, so the default one is removed before the parent's is added.
            NetworkProxy.Endpoint.Behaviors.RemoveAll<ClientCredentials>();
            NetworkProxy.Endpoint.Behaviors.Add(clientCredentials);
            NetworkProxy.ChannelFactory.CreateChannel();

        }

        /// <summary>
        /// Updates the credentials for the proxy
        /// </summary>
        /// <param name="nodeToUpdate">Node that had its secure credentials changed</param>
        [MediatorMessageSink("SensorCommsCredentialsChanged", ParameterType = typeof(NavigationSiteTreeViewItem))]
        public void SensorCommsCredentialsChanged(NavigationSiteTreeViewItem nodeToUpdate)
        {
            // Reacts only when the changed site has this node's site ID and has WSHttp connections
            // enabled.
            NavigationSiteTreeViewItem thisItem = GetParentOfType<NavigationSiteTreeViewItem>();
            if (thisItem.SiteItem.ID == nodeToUpdate.SiteItem.ID && thisItem.SiteItem.WSHttpConnectionEnabled)
            {
                SetupSecureConnection();
            }
        }

        /// <summary>
        /// Checks the xml config if there already are sensornetwork items that are lantronix ethernet devices before
        /// it checks the network 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bgwLoadChildren_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread, so the blocking proxy calls below do not hold up the UI.
            Site site = GetParentOfType<NavigationSiteTreeViewItem>().SiteItem;
            // Select the appropriate interface type to load
            switch (InterfaceType)
            {
                case HydroLinkProtocol.HydroLink.IfaceType.RS232:
                    try
                    {
                        try
                        {
                            // Sorts by the number after the first three characters, e.g. COM10 and
                            // COM2 become COM2, COM10; ToList forces the sort inside the try, so a
                            // name without a number falls back to the unsorted list.
                            endpoints = networkProxy.GetComPortNames().Distinct().OrderBy(x => Convert.ToInt32(x.Substring(3))).ToList();
                        }
                        catch
                        {
                            // The fallback queries the proxy a second time.
                            endpoints = networkProxy.GetComPortNames().Distinct().ToList();
                        }

                        foreach (var comPort in endpoints)
                        {
                            // A port not yet stored for this site is recorded with default
                            // settings at 9600 baud.
                            if (FenveRiaResourcesXML.GetAdapter(HydroLinkProtocol.HydroLink.IfaceType.RS232, comPort, site.ID) == null)
                            {
                                FenveRiaResourcesXML.AddAdapter(site.ID, comPort, HydroLinkProtocol.HydroLink.IfaceType.RS232, false, BaudRate.Baud9600, false, "0.0.0.0");
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Any failure, including an unreachable proxy, leaves a single child
                        // showing the offline text.
                        endpoints = new List<string>();
                        endpoints.Add(rm.GetString("OfflineText", Infralution.Localization.Wpf.CultureManager.UICulture));
                    }
                    break;
                case HydroLinkProtocol.HydroLink.IfaceType.ETHERNET:
                    // Raises ProgressChanged so the searching status appears while the stored list
                    // and the network are read.
                    bgwLoadChildren.ReportProgress(1);
                    List<XmlNode> ethernetAdaptersInDB = new List<XmlNode>();
                    Guid siteID = GetParentOfType<NavigationSiteTreeViewItem>().SiteItem.ID;

                    foreach (XmlNode node in FenveRiaResourcesXML.GetAdapters(HydroLinkProtocol.HydroLink.IfaceType.ETHERNET))
                    {
                        // Matches a stored adapter to this site by comparing its SiteID text with
                        // the Guid's default string form.
                        if (node["SiteID"].InnerText == siteID.ToString())
                        {
                            ethernetAdaptersInDB.Add(node);
                            if (LantronixEthernetDevices == null)
                                LantronixEthernetDevices = new List<LantronixEthernetDevice>();

                            // Convert.ToBoolean throws on DHCP text other than true/false; outside
                            // a try here, the error reaches RunWorkerCompleted as e.Error.
                            LantronixEthernetDevices.Add(new LantronixEthernetDevice(node["Address"].InnerText, Convert.ToBoolean(node["DHCP"].InnerText)));
                        }
                    }

                    // check if there already are ethernet devices in the database
                    if (!(bool)e.Argument && LantronixEthernetDevices.Count() > 0)
                    {
                        foreach (XmlNode node in ethernetAdaptersInDB)
                        {
                            endpoints.Add(node["Address"].InnerText);
                        }
                            
                        return;
                    }

                    // search for new/refresh ethernet devices
                    LantronixEthernetDevices = networkProxy.GetLocalLantronixEthernetIPAddresses().Distinct(new LantronixDeviceComparer()).ToList();
                    endpoints.Clear();

                    // try catch to see if the database has been created
                    try
                    {
                        // A store that is missing or does not parse sends control to the catch,
                        // which shows the offline entry.
                        XDocument xdoc = System.Xml.Linq.XDocument.Load(fenveRiaResources);

                        foreach (LantronixEthernetDevice ethernetDevice in LantronixEthernetDevices)
                        {
                            // Devices found on the network but not stored for this site are
                            // recorded with their baud rate, DHCP and gateway; each is listed by
                            // its ToString form.
                            if (FenveRiaResourcesXML.GetEthernetAdapter(ethernetDevice.ToString(), site.ID) == null)
                            {
                                FenveRiaResourcesXML.AddAdapter(site.ID, ethernetDevice.ToString(), HydroLinkProtocol.HydroLink.IfaceType.ETHERNET, true, (BaudRate)ethernetDevice.BaudRate, ethernetDevice.DHCP, ethernetDevice.Gateway);
                            }

                            endpoints.Add(ethernetDevice.ToString());
                        }

                        XmlDocument xmlDoc = new XmlDocument();
                        xmlDoc.Load(fenveRiaResources);

                        // Stored addresses for this site that the network did not report are still
                        // listed, added with DHCP false.
                        foreach (XmlNode node in xmlDoc.SelectNodes("/FenveRiaResources/EthernetAdapters/EthernetAdapter"))
                        {
                            if (!LantronixEthernetDevices.Any(x => x.ToString() == node["Address"].InnerText))
                            {
                                if (site.ID.ToString() == node["SiteID"].InnerText)
                                {
                                    LantronixEthernetDevices.Add(new LantronixEthernetDevice(node["Address"].InnerText, false));
                                    endpoints.Add(node["Address"].InnerText);
                                }
                            }
                        }
                    }
                    catch
                    {
                        endpoints = new List<string>();
                        endpoints.Add(rm.GetString("OfflineText", Infralution.Localization.Wpf.CultureManager.UICulture));
                    }
                    break;
                case HydroLinkProtocol.HydroLink.IfaceType.USB:
                    try
                    {
                        endpoints = networkProxy.GetUSBDeviceNames().ToList();
                        // Blank device names are dropped before they are stored or shown.
                        endpoints.RemoveAll(x => x == string.Empty);
                        foreach (var usbDevice in endpoints)
                        {
                            if (FenveRiaResourcesXML.GetAdapter(HydroLinkProtocol.HydroLink.IfaceType.USB, usbDevice, site.ID) == null)
                            {
                                FenveRiaResourcesXML.AddAdapter(site.ID, usbDevice, HydroLinkProtocol.HydroLink.IfaceType.USB, false, BaudRate.Baud9600, false, "0.0.0.0");
                            }
                        }
                    }
                    catch
                    {
                        endpoints = new List<string>();
                        endpoints.Add(rm.GetString("OfflineText", Infralution.Localization.Wpf.CultureManager.UICulture));
                    }
                    break;
                default:
                    endpoints = new List<string>();
                    break;
            }
        }

        /// <summary>
        /// Sets the new name on the edited adapter
        /// </summary>
        /// <param name="nodeToEdit"></param>
        [MVVMFramework.MediatorMessageSink("LantronixDeviceUpdated", ParameterType = typeof(KeyValuePair<string, LantronixEthernetDevice>))]
        public void UpdateLantronixDevice(KeyValuePair<string, LantronixEthernetDevice> nodeToEdit)
        {
            // Acts only on Ethernet nodes whose endpoint list holds the old name, so other nodes
            // receiving the same message ignore it.
            if (InterfaceType == HydroLinkProtocol.HydroLink.IfaceType.ETHERNET && endpoints.Contains(nodeToEdit.Key))
            {
                // The child's name is the key itself, or the key followed by a space and a status
                // such as the offline text or search progress; a longer address is not a match.
                NavigationEndpointTreeViewItem endpoint = (NavigationEndpointTreeViewItem)Children.FirstOrDefault(x => x.Name == nodeToEdit.Key || x.Name.StartsWith(nodeToEdit.Key + " "));

                if (endpoint != null)
                {
                    endpoint.OriginalName = nodeToEdit.Value.Address + ":" + nodeToEdit.Value.Port;
                    endpoint.Name = endpoint.OriginalName;

                    int index = endpoints.FindIndex(x => x == nodeToEdit.Key);
                    // The index is found because Contains was checked above; later updates must
                    // use this new name as their key.
                    endpoints[index] = endpoint.Name;
                }
            }
        }

        void bgwLoadChildren_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // An exception thrown in DoWork arrives here as e.Error and is shown as a single
                // offline child.
                if (e.Error != null)
                {
                    endpoints = new List<string>();
                    endpoints.Add(rm.GetString("OfflineText", Infralution.Localization.Wpf.CultureManager.UICulture));
                }

                foreach (string name in endpoints)
                {
                    Children.Add(new NavigationEndpointTreeViewItem(this, name, true, this.UserAccessLevel));
                }

                // Clears the status that ProgressChanged set.
                SearchStatus = "";
            }
            catch (Exception ex)
            {
                // No culture is passed here, so the offline text follows the thread's current UI
                // culture, not the CultureManager one.
                Name += " - " + rm.GetString("OfflineText");

                System.Diagnostics.Trace.WriteLine(ex.Message);
                System.Diagnostics.Trace.WriteLine(ex.TargetSite);
                System.Diagnostics.Trace.WriteLine(ex.StackTrace);
                System.Diagnostics.Trace.WriteLine(ex.InnerException);
                System.Diagnostics.Trace.WriteLine(ex.Data);
                System.Diagnostics.Trace.Flush();
            }
        }

        void bgwLoadChildren_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The leading space separates the status from the node name when both are displayed.
            SearchStatus = " " + rm.GetString("SearchingForAdaptersText");
        }

        /// <summary>Performs optional clean-up actions before the object is destroyed</summary>
        protected override void OnDispose()
        {
            NavigationSiteTreeViewItem siteNode = Parent as NavigationSiteTreeViewItem;
            // A proxy shared with the parent site is left for the site node to close; one this
            // node created, or any proxy when the parent is not a site node, is aborted.
            if (networkProxy != null && (siteNode == null || networkProxy != siteNode.NetworkProxy))
                networkProxy.Abort();

            if (Children != null)
            {
                // Children are disposed with the node so their own clean-up runs.
                foreach (TreeViewItemViewModel child in Children)
                {
                    child.Dispose();
                }
            }
        }

        #endregion
    }
}
