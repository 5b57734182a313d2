/*
 * Represents one sensor endpoint in the navigation tree, such as a COM port, USB device or
 * Ethernet adapter address, and fills its children with sensor nodes. On construction it builds
 * WCF proxies from the owning site's settings (plain HTTP, or a secure message binding) and a
 * local HydroLink for the address. Expanding the node either copies sensor children from a
 * matching endpoint in another tree or starts bgwLoadChildren, which probes the address through
 * the sensor service. That worker's completion starts bgwAddSensorConfigs, which turns the shared
 * sensors list into SensorConfiguration objects and tree nodes. It then broadcasts
 * AddSensorsToTreeRequest so matching endpoints elsewhere copy them. Adapter baud-rate settings
 * are read and written through the FenveRiaResources XML, and mediator messages keep credentials,
 * clearing and disconnection in step across trees.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Windows;
using System.Windows.Input;
using System.Xml;
using HydroLinkProtocol;
using FenveRia.ViewModels.NetworkConnectionsServiceProxy;
using FenveRia.ViewModels.SensorNetworkServiceProxy;
using MVVMFramework;
using SensorClass;
using SensorCommunication.Contracts;
using Dalvevio.WPF.Controls.Models;
using System.Resources;
using System.Reflection;
using Infralution.Localization.Wpf;
using FenveRia.ViewModels.Helpers;
using FenveRia.ViewModels.XML;
using System.Diagnostics;
using System.Net;
using FenveRia.Contracts;
using HelperClasses;

namespace FenveRia.ViewModels.NavigationTreeView
{
    /// <summary>
    /// Children are NavigationSensorTreeViewItem nodes, or NavigationSelectableSensorTreeViewItem
    /// nodes when an ancestor is a NavigationSensorManagementTreeViewItem; most methods below
    /// choose the node type by that ancestor test.
    /// </summary>
    public class NavigationEndpointTreeViewItem : NavigationTreeViewItem
    {
        #region Fields

        //Resource Manager to access String Resources
        private ResourceManager rm = new System.Resources.ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", System.Reflection.Assembly.GetExecutingAssembly());

        /// <summary>
        /// Static and shared by all instances; each instance builds its resources XML path from it
        /// when constructed.
        /// </summary>
        private static string datapath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)+"\\Dalvevio\\FenveRia_NET";
        /// <summary>
        /// Adapter entries under /FenveRiaResources/EthernetAdapters are loaded from and saved back
        /// to this file by RemoveAdapter.
        /// </summary>
        private string fenveRiaResources = datapath + "\\FenveRiaResources.xml";

        /// <summary>
        /// Starts as the parent sensor-network node's proxy and is replaced by a private secure
        /// proxy when the site uses WSHttp. A search uses it to list COM port and USB device names
        /// before probing.
        /// </summary>
        private NetworkConnectionsClient networkProxy;

        /// <summary>
        /// The SensorNetworkServiceClient proxy
        /// </summary>
        public SensorNetworkServiceClient sensorNetworkProxy;

        /// <summary>
        /// Each command is created on the first read of its property and then cached, so bindings
        /// always receive the same instance.
        /// </summary>
        private RelayCommand searchNetworkCommand;
        private RelayCommand configureAdapterCommand;
        private RelayCommand removeAdapterCommand;

        private ObservableCollection<SensorConfiguration> sensorList;
        /// <summary>
        /// Local HydroLink for this address. The constructor, the AddKnown methods and the search
        /// worker each overwrite it, and every Sensor built afterwards shares the current instance.
        /// </summary>
        private HydroLink thisConnection;
        /// <summary>
        /// Result of the latest probe. bgwLoadChildren_DoWork or the AddKnown methods replace it,
        /// and bgwAddSensorConfigs_DoWork and its progress handler read it, so a search must finish
        /// before configs are built from it.
        /// </summary>
        private List<HydroLink.SensorInfo> sensors;
        private bool isExpanded;
        /// <summary>
        /// Probes the address for sensors; its completion handler starts bgwAddSensorConfigs only
        /// on success.
        /// </summary>
        private BackgroundWorker bgwLoadChildren;
        private BackgroundWorker bgwAddSensorConfigs;
        /// <summary>
        /// Progress text shown while bgwLoadChildren runs; the completion handler empties it.
        /// </summary>
        string sensorSearchAddress;
        /// <summary>
        /// Address the endpoint was created with. Name picks up suffixes such as the offline text
        /// and progress counts, so connections, XML lookups and name restores all use this value
        /// instead.
        /// </summary>
        private string originalName;
        #endregion

        #region Constructors

        /// <summary>
        /// SetupProxy runs first because it walks the parent chain set up by the base constructor
        /// and must leave sensorNetworkProxy ready before any search. SearchOnExpand decides
        /// whether first expansion may copy or search for children.
        /// </summary>
        public NavigationEndpointTreeViewItem(NavigationSensorNetworkTreeViewItem parent, string EndpointName, bool searchOnExpand, AccessLevel RequiredAccessLevel)
            : base(parent, true, false,RequiredAccessLevel)
        {
            SetupProxy();
            Name = EndpointName;
            OriginalName = Name;

            SearchOnExpand = searchOnExpand;

            // Both workers report progress so their handlers can update SensorSearchAddress and
            // Name while work is running.
            this.bgwLoadChildren = new BackgroundWorker() { WorkerReportsProgress = true };
            this.bgwLoadChildren.DoWork += new DoWorkEventHandler(this.bgwLoadChildren_DoWork);
            this.bgwLoadChildren.ProgressChanged += new ProgressChangedEventHandler(bgwLoadChildren_ProgressChanged);
            this.bgwLoadChildren.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgwLoadChildren_RunWorkerCompleted);

            this.bgwAddSensorConfigs = new BackgroundWorker() { WorkerReportsProgress = true };
            this.bgwAddSensorConfigs.DoWork += new DoWorkEventHandler(this.bgwAddSensorConfigs_DoWork);
            this.bgwAddSensorConfigs.ProgressChanged += new ProgressChangedEventHandler(bgwAddSensorConfigs_ProgressChanged);
            this.bgwAddSensorConfigs.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgwAddSensorConfigs_RunWorkerCompleted);

            // The local HydroLink starts at 9600 baud. The search and add methods rebuild it later
            // from the saved adapter's rate.
            if (GetParentOfType<NavigationSensorNetworkTreeViewItem>() != null)
            {
                HydroLink.IfaceType ifType = GetParentOfType<NavigationSensorNetworkTreeViewItem>().InterfaceType;
                thisConnection = new HydroLink(new HydroLink.CommObject() { Address = OriginalName, InterfaceType = ifType, BaudRate = HydroLink.BaudRate.Baud9600 });
            }

        }

        /// <summary>
        /// Chooses the sensor-service proxy from the site's connection flags. For the local
        /// connection, application settings decide the flags and ports, and they overwrite the
        /// values on the shared Site object.
        /// </summary>
        public void SetupProxy()
        {
            // The plain-HTTP case keeps the parent network's discovery proxy;
            // SetupSecureConnection replaces it when WSHttp is on.
            networkProxy = GetParentOfType<NavigationSensorNetworkTreeViewItem>().NetworkProxy;
            NavigationSiteTreeViewItem thisSiteNavItem = GetParentOfType<NavigationSiteTreeViewItem>();
            Site thisSite = thisSiteNavItem.SiteItem;

            if (thisSiteNavItem.IsLocalConnectionText(thisSite.SiteName))
            {
                switch (Properties.Settings.Default.LocalConnectionType)
                {
                    // Only the BasicHttp choice copies ports from settings; the WSHttp choice
                    // keeps whatever WSHttp ports the site already holds.
                    case Helpers.LocalConnectionEndpointType.BasicHttpConnection:
                        thisSite.BasicHttpConnectionEnabled = true;
                        thisSite.WSHttpConnectionEnabled = false;
                        thisSite.BasicHttpNetworkDiscoveryPort = Properties.Settings.Default.LocalConnectionNetworkDiscoveryPort;
                        thisSite.BasicHttpSensorCommunicationPort = Properties.Settings.Default.LocalConnectionSensorCommsPort;
                        break;

                    case Helpers.LocalConnectionEndpointType.WSHttpConnection:
                        thisSite.BasicHttpConnectionEnabled = false;
                        thisSite.WSHttpConnectionEnabled = true;
                        break;
                }
            }

            // If neither flag is set, no sensor proxy is built here and sensorNetworkProxy stays
            // null.
            if (thisSite.BasicHttpConnectionEnabled)
            {
                BasicHttpBinding binding = BindingHelper.CreateBasicBinding();
                // A discovery port of 0 is replaced by 8732 on the Site object, so later readers
                // of the site see the filled-in value.
                if (thisSite.BasicHttpNetworkDiscoveryPort == 0)
                {
                    thisSite.BasicHttpNetworkDiscoveryPort = 8732;
                }
                EndpointAddress startingAddress = new EndpointAddress(new Uri("http://" + thisSite.Host + ":" + thisSite.BasicHttpSensorCommunicationPort + "/SensorCommunication/Services/"));
                sensorNetworkProxy = new SensorNetworkServiceClient(binding, startingAddress);
            }
            else if (thisSite.WSHttpConnectionEnabled)
            {
                SetupSecureConnection();
            }
        }

        /// <summary>
        /// Builds secure proxies for both services on the site host. The discovery service uses
        /// WSHttpNetworkDiscoveryPort and the sensor service uses WSHttpSensorCommunicationPort,
        /// both under /SensorCommunication/Services/secure with the site's DNS identity and one
        /// shared WSHttpBinding. SensorCommsCredentialsChanged also calls it so that new
        /// credentials take effect.
        /// </summary>
        public void SetupSecureConnection()
        {
            NavigationSiteTreeViewItem thisSiteNavItem = GetParentOfType<NavigationSiteTreeViewItem>();
            Site thisSite = thisSiteNavItem.SiteItem;
            WSHttpBinding binding = BindingHelper.CreateSecureMessageBinding();

            //If secure enabled we need to setup the network discovery proxy
            EndpointAddress startingAddress = new EndpointAddress(new Uri("http://" + thisSite.Host + ":" + thisSite.WSHttpNetworkDiscoveryPort + "/SensorCommunication/Services/secure"), EndpointIdentity.CreateDnsIdentity(thisSite.DNSIdentity));
            // Replaces the parent-supplied discovery proxy for this endpoint only; the parent
            // network node keeps its own.
            networkProxy = new NetworkConnectionsClient(binding, startingAddress);
            // Credentials come from the site node's own proxy. The endpoint's default
            // ClientCredentials is removed first because the keyed-by-type behavior collection
            // rejects a second behavior of the same type.
            ClientCredentials networkProxyClientCredentials = thisSiteNavItem.NetworkProxy.ClientCredentials;
            networkProxy.Endpoint.Behaviors.RemoveAll<ClientCredentials>();
            networkProxy.Endpoint.Behaviors.Add(networkProxyClientCredentials);
            // Creating a channel opens the channel factory with the credentials just set; the
            // returned channel itself is not kept.
            networkProxy.ChannelFactory.CreateChannel();

            //Create another secure connection for the sensor communication
            startingAddress = new EndpointAddress(new Uri("http://" + thisSite.Host + ":" + thisSite.WSHttpSensorCommunicationPort + "/SensorCommunication/Services/secure"), EndpointIdentity.CreateDnsIdentity(thisSite.DNSIdentity));
            // The sensor proxy reuses the same binding and the same credentials object as the
            // discovery proxy.
            sensorNetworkProxy = new SensorNetworkServiceClient(binding, startingAddress);
            sensorNetworkProxy.Endpoint.Behaviors.RemoveAll<ClientCredentials>();
            sensorNetworkProxy.Endpoint.Behaviors.Add(networkProxyClientCredentials);
            sensorNetworkProxy.ChannelFactory.CreateChannel();

            string name = this.Name;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Search command which looks for sensors on this endpoint.
        /// This is called when the user clicks the search option in the context menu.
        /// </summary>
        public ICommand SearchNetworkCommand
        {
            get
            {
                if (this.searchNetworkCommand == null)
                    this.searchNetworkCommand = new RelayCommand(delegate(object param) { SearchEndpoint(); });

                return this.searchNetworkCommand;
            }
        }

        #region Configure Adapter
        /// <summary>
        /// Always enabled, because CanConfigure returns true.
        /// </summary>
        public ICommand ConfigureAdapterCommand
        {
            get
            {
                if (this.configureAdapterCommand == null)
                    this.configureAdapterCommand = new RelayCommand(delegate(object param) { ConfigureAdapter(); }, delegate(object param) { return CanConfigure; });

                return this.configureAdapterCommand;
            }
        }
       
        public bool CanConfigure
        {
            get
            {
              return true;
            }
        }
       
        /// <summary>
        /// Passes this node through the mediator; the sink registered for ConfigureAdapterRequest
        /// does the actual configuring.
        /// </summary>
        public void ConfigureAdapter()
        {
            MediatorProperty.NotifyColleagues<NavigationTreeViewItem>(MediatorMessages.ConfigureAdapterRequest, this);
        }
        #endregion
        #region Remove Adapter
        public ICommand RemoveAdapterCommand
        {
            get
            {
                if (this.removeAdapterCommand == null)
                    this.removeAdapterCommand = new RelayCommand(delegate(object param) { RemoveAdapter(); }, delegate(object param) { return true; });

                return this.removeAdapterCommand;
            }
        }
        
        /// <summary>
        /// Deletes every saved EthernetAdapter entry whose SiteID equals the owning site's ID and
        /// whose Address equals OriginalName, then saves the file and removes this node from its
        /// parent. SiteID is compared as text with the GUID's default ToString form. Load and save
        /// errors are not caught here.
        /// </summary>
        private void RemoveAdapter()
        {
            Guid parentID = GetParentOfType<NavigationSiteTreeViewItem>().SiteItem.ID;
            
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.Load(fenveRiaResources);
            XmlNodeList adapters = xmlDocument.SelectNodes("/FenveRiaResources/EthernetAdapters/EthernetAdapter");
            if (adapters != null)
            {
                foreach (XmlNode a in adapters)
                {
                    // Both conditions must hold, so an entry with the same address under another
                    // site is kept.
                    if (a["SiteID"].InnerText == parentID.ToString() && a["Address"].InnerText == OriginalName)
                    {
                        a.ParentNode.RemoveChild(a);
                    }
                }
            }
            // The file is rewritten even when no entry matched.
            xmlDocument.Save(fenveRiaResources);
            // The node leaves the tree whether or not an XML entry was found.
            this.Parent.Children.Remove(this);
        }
        #endregion

        /// <summary>
        /// Set by the constructor. When false, first expansion removes the placeholder child but
        /// neither copies nor searches, leaving the node empty.
        /// </summary>
        public bool SearchOnExpand
        {
            get;
            set;
        }

        public SensorNetworkServiceClient SensorProxy
        {
            get { return sensorNetworkProxy; }
        }

        /// <summary>
        /// Returns all Sensors
        /// </summary>
        public ObservableCollection<SensorConfiguration> SensorList
        {
            // Created empty on first read, so callers get a usable collection unless a setter
            // assigns null.
            get
            {
                if (sensorList == null)
                    sensorList = new ObservableCollection<SensorConfiguration>();
                return sensorList;
            }
            set
            {
                // Replacing the collection raises SensorList so bound views switch to the new
                // instance.
                sensorList = value;

                //Notify UI of property change
                OnPropertyChanged("SensorList");
            }
        }

        /// <summary>
        /// Delegates to the parent sensor-network node, which must exist.
        /// </summary>
        public bool IsEthernetAdapter
        {
            get 
            {
                return GetParentOfType<NavigationSensorNetworkTreeViewItem>().IsEthernetAdapter;
            }
        }

        public string OriginalName
        {
            get
            {
                return originalName;
            }
            set
            {
                originalName = value;
                //Notify UI of property change
                OnPropertyChanged("OriginalName");
            }
        }

        /// <summary>
        /// The setter raises no change notification.
        /// </summary>
        public HydroLink ThisConnection
        {
            get
            {
                return thisConnection;
            }
            set
            {
                thisConnection = value;
            }
        }

        /// <summary>
        /// Setting true expands every ancestor and, on the first expansion while the dummy
        /// placeholder child is present, fills the children. It first looks for the same endpoint
        /// under another main tree with the same company and site; if one is found its sensors are
        /// copied as new nodes, otherwise a live search starts. Any exception marks the name
        /// offline and traces the details.
        /// </summary>
        public override bool IsExpanded
        {
            set
            {
                try
                {
                    if (value != this.isExpanded)
                    {
                        this.isExpanded = value;
                        this.OnPropertyChanged("IsExpanded");
                    }

                    // Expand all the way up to the root.
                    if (this.isExpanded && this.Parent != null)
                        this.Parent.IsExpanded = true;

                    // Lazy load the child items, if necessary.
                    if (this.HasDummyChild)
                    {
                        // The placeholder goes before anything is added, so LoadChildrenInThread
                        // sees an empty Children and may start.
                        this.Children.Clear();

                        TreeViewItemViewModel correctParent = null;
                        
                        // Candidates are all nodes under the base with this display Name, which
                        // can include this node itself and copies in other views.
                        List<TreeViewItemViewModel> tempList = GetParentOfType<NavigationBaseNode>().FindChildNodesByName(this.Name);
                        TreeViewItemViewModel thisBaseChild = GetNodeBelowBase();

                        foreach (var candidateNode in tempList)
                        {
                            Type thisType = ((NavigationTreeViewItem)candidateNode).GetNodeBelowBase().GetType();
                            // Skips candidates in the same branch below the base as this node,
                            // judged by the type of their first node under the base.
                            if (((NavigationTreeViewItem)candidateNode).GetNodeBelowBase().GetType() != thisBaseChild.GetType())
                            {
                                TreeViewItemViewModel companyParent = candidateNode.GetParentOfType<NavigationCompanyTreeViewItem>();
                                TreeViewItemViewModel siteParent = candidateNode.GetParentOfType<NavigationSiteTreeViewItem>();
                                TreeViewItemViewModel mainParent = candidateNode.GetParentOfType<NavigationMainTreeViewItem>();

                                // A candidate lacking a company, site or main ancestor throws on
                                // .Name and is skipped by the empty catch.
                                try
                                {
                                    // A match must share company and site names but sit under a
                                    // main node with a different name, e.g. Company X > Site Y >
                                    // COM3 under one main node and the same path under another.
                                    if (companyParent.Name == GetParentOfType<NavigationCompanyTreeViewItem>().Name && siteParent.Name ==
                                        GetParentOfType<NavigationSiteTreeViewItem>().Name && mainParent.Name !=
                                        GetParentOfType<NavigationMainTreeViewItem>().Name)
                                    {
                                        // The first matching candidate wins; later ones are not
                                        // examined.
                                        correctParent = candidateNode;

                                        break;
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }

                        // With SearchOnExpand false nothing more happens, and the node stays empty
                        // after the placeholder was cleared.
                        if (SearchOnExpand)
                        {
                            if (correctParent == null)
                            {
                                // No copy source exists, so the hardware is searched.
                                // LoadChildrenInThread starts only if the node is expanded,
                                // Children is empty and the worker is idle.
                                LoadChildrenInThread();
                                
                            }
                            else
                            {
                                foreach (var child in correctParent.Children)
                                {
                                    // Outside the sensor management tree every copied child
                                    // becomes a plain sensor node; inside it, a selectable node.
                                    // Source nodes of either type are accepted.
                                    if (GetParentOfType<NavigationSensorManagementTreeViewItem>() == null)
                                    {
                                        if (child is NavigationSelectableSensorTreeViewItem)
                                        {
                                            NavigationSensorTreeViewItem node =
                                                new NavigationSensorTreeViewItem(this,
                                                    (child as NavigationSelectableSensorTreeViewItem).SensorToView,
                                                    IsOfflineConnection, UserAccessLevel);
                                            this.Children.Add(node);
                                        }
                                        else
                                        {
                                            // A child of neither sensor type makes the 'as' cast
                                            // null, so reading SensorToView throws and the catch
                                            // skips that child.
                                            try
                                            {
                                                NavigationSensorTreeViewItem node =
                                                    new NavigationSensorTreeViewItem(this,
                                                        (child as NavigationSensorTreeViewItem).SensorToView,
                                                        IsOfflineConnection, UserAccessLevel);
                                                this.Children.Add(node);
                                            }
                                            catch (Exception)
                                            {
                                                //continue...
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Selectable copies take the sensor configuration, this
                                        // node as parent and the user access level, without the
                                        // offline flag.
                                        if (child is NavigationSelectableSensorTreeViewItem)
                                        {
                                            NavigationSelectableSensorTreeViewItem node =
                                                new NavigationSelectableSensorTreeViewItem(
                                                    (child as NavigationSelectableSensorTreeViewItem).SensorToView,
                                                    this, UserAccessLevel);
                                            this.Children.Add(node);
                                        }
                                        else
                                        {
                                            try
                                            {
                                                NavigationSelectableSensorTreeViewItem node =
                                                    new NavigationSelectableSensorTreeViewItem(
                                                    (child as NavigationSensorTreeViewItem).SensorToView, this,
                                                        UserAccessLevel);
                                                this.Children.Add(node);
                                            }
                                            catch (Exception)
                                            {
                                                //continue...
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure anywhere in expansion leaves the node marked offline instead of
                    // reaching the binding that set the property.
                    Name = Name + " - " + rm.GetString("OfflineText");
                    Trace.WriteLine(ex.Message);
                    Trace.WriteLine(ex.TargetSite);
                    Trace.WriteLine(ex.StackTrace);
                    Trace.WriteLine(ex.InnerException);
                    Trace.WriteLine(ex.Data);
                    Trace.Flush();
                }
            }

            get { return this.isExpanded; }
        }

        public string SensorSearchAddress
        {
            get
            {
                return sensorSearchAddress;
            }
            set
            {
                sensorSearchAddress = value;
                // Raised so the progress text shown beside the node refreshes.
                OnPropertyChanged("SensorSearchAddress");
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Run the search to find children on this endpoint
        /// </summary>
        public void LoadChildrenInThread()
        {
            // Runs only when the node is expanded, has no children and the worker is idle.
            // RunWorkerAsync throws if the worker is already busy.
            if (IsExpanded && this.Children.Count() == 0 && !this.bgwLoadChildren.IsBusy)
            {    
                // Restoring originalName drops any offline suffix left by an earlier failed
                // search.
                Name = originalName;
                bgwLoadChildren.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Runs the search
        /// </summary>
        public void SearchEndpoint()
        {
            // Unlike LoadChildrenInThread, this runs regardless of expansion or existing children.
            // The completion handler clears children in most trees before rebuilding them.
            if (!this.bgwLoadChildren.IsBusy)
            {
                Name = originalName;
                bgwLoadChildren.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Queries one sensor address on this endpoint, adjusts the baud rate and returns the
        /// matching tree node. The node is new when the sensor ID is not yet in SensorList,
        /// otherwise it is the existing child with that ID. Returns null when the sensor does not
        /// answer or any step throws.
        /// </summary>
        public NavigationSensorTreeViewItem AddKnownSensor(Int32 SensorAddress)
        {
            try
            {
                Guid parentID = GetParentOfType<NavigationSiteTreeViewItem>().SiteItem.ID;
                HydroLink.IfaceType cType = GetParentOfType<NavigationSensorNetworkTreeViewItem>().InterfaceType;            
                Adapter savedAdapter = FenveRiaResourcesXML.GetAdapter(cType, OriginalName, parentID);

                Site thisSite = GetParentOfType<NavigationSiteTreeViewItem>().SiteItem;
                NavigationSensorNetworkTreeViewItem thisSensorNetworkItem = GetParentOfType<NavigationSensorNetworkTreeViewItem>();

                // Create a fenveria connection
                if (savedAdapter == null)
                {
                    //Use standard baud rate
                    this.thisConnection = sensorNetworkProxy.CreateHydroLink(new HydroLink.CommObject() { Address = OriginalName, InterfaceType = cType, BaudRate = HydroLink.BaudRate.Baud9600 });
                }
                else
                {
                    //Use Stored baud rate
                    this.thisConnection = sensorNetworkProxy.CreateHydroLink(new HydroLink.CommObject() { Address = OriginalName, InterfaceType = cType, BaudRate = (HydroLink.BaudRate)savedAdapter.BaudRate });
                }

                // The local link object is always rebuilt from the saved adapter's rate, or 9600
                // baud when none is saved, after the service link is created.
                thisConnection = new HydroLink(new HydroLink.CommObject() { Address = OriginalName, InterfaceType = cType, BaudRate = savedAdapter == null ? HydroLink.BaudRate.Baud9600 : (HydroLink.BaudRate)savedAdapter.BaudRate });

                //Get Sensor Info
                HydroLink.SensorInfo? sensor = sensorNetworkProxy.GetSensorInfo(Name, SensorAddress, 1000);

                //Initialist sensor list
                sensors = new List<HydroLink.SensorInfo>();

                // GetSensorInfo is called here with a 1000 ms timeout, and a null reply ends the
                // method with null. A reply without a firmware version is retried up to three more
                // times, and the last reply is kept even if it still lacks one.
                if (sensor != null)
                {
                    //Incase the result is in the wrong format
                    for (int i = 0; (sensor.Value.FirmwareVersion == null) && (i < 3); i++)
                    {
                        sensor = sensorNetworkProxy.GetSensorInfo(Name, SensorAddress, 1000);
                    }
                    //Add sensor
                    sensors.Add(sensor.Value);
                }
                else
                {
                    return null;
                }
               
                // Without a saved adapter, a default one with BaudRate 2 is used in memory only;
                // this method does not write it to the XML.
                Adapter ThisAdapter = FenveRiaResourcesXML.GetAdapter(thisSensorNetworkItem.InterfaceType, OriginalName, thisSite.ID) ?? new Adapter(){ Address=OriginalName, BaudRate=2, DHCP=true, ExternalAdapter=true, Gateway="0.0.0.0", Port=10001 };
                //Do Search for Auto Detect Baud Rate
                bool baudRateSet = true;
                
                // Baud-rate rule: a stored value of 0 becomes 1 only if every probed sensor's
                // firmware text contains HS0102, else 2. A nonzero value is forced to 2 when any
                // sensor lacks HS0102 and is otherwise kept. For example, stored 0 and one sensor
                // whose firmware contains HS0102 gives 1; any other firmware gives 2.
                if (ThisAdapter.BaudRate == 0)
                {
                    foreach (HydroLink.SensorInfo sensorInfo in sensors)
                    {
                        if ((sensorInfo.FirmwareVersion == null) || (!sensorInfo.FirmwareVersion.Contains("HS0102")))
                        {
                            baudRateSet = false;
                            break;
                        }
                    }
                    if (baudRateSet)
                    {
                        ThisAdapter.BaudRate = 1;
                    }
                    else
                    {
                        ThisAdapter.BaudRate = 2;
                    }
                }
                //Otherwise check to see if the adaptor was set to auto but a standard HS0102 has been added afterwards
                else
                {
                    foreach (HydroLink.SensorInfo sensorInfo in sensors)
                    {
                        if (!sensorInfo.FirmwareVersion.Contains("HS0102"))
                        {
                            baudRateSet = false;
                            break;
                        }
                    }
                    if (!baudRateSet)
                    {
                        ThisAdapter.BaudRate = 2;
                    }
                }
                // The chosen rate is sent to the service for this address; this method does not
                // save it back to the XML.
                sensorNetworkProxy.SetBaudRate(OriginalName, (HydroLink.BaudRate)ThisAdapter.BaudRate);

                Sensor thisSensor = new Sensor(thisConnection, sensor.Value, 3000);
                
                //Add to sensor config
                SensorConfiguration sensorConfig = new SensorConfiguration(thisSensor);
                
                NavigationSensorTreeViewItem node = new NavigationSensorTreeViewItem(this, sensorConfig, IsOfflineConnection, UserAccessLevel);

                // Duplicates are detected by sensor ID. The add is marshalled to the application
                // dispatcher, so this method may be called from a worker thread.
                if (SensorList.FirstOrDefault(x => x.ID == thisSensor.ID) == null)
                {
                    SensorList.Add(sensorConfig);
                    Application.Current.Dispatcher.Invoke((Action)(() => Children.Add(node)), null);
                }
                else
                {
                    // For a sensor already listed, the freshly built node is dropped and the
                    // matching child is returned instead.
                    foreach (NavigationSensorTreeViewItem child in Children)
                    {
                        if (child.SensorToView.ID == thisSensor.ID)
                        {
                            node = child;
                            break;
                        }
                    }
                }
                return node;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Builds a selectable sensor node from a sensor-management display record cached in the
        /// XML, without querying the device. Returns null when no adapter is saved for this
        /// endpoint and site. Exceptions are not caught, so lookup failures reach the caller.
        /// </summary>
        public NavigationSelectableSensorTreeViewItem AddKnownSelectableSensor(String SensorManagementDisplayName, String SensorID)
        {
            
             Guid parentID = GetParentOfType<NavigationSiteTreeViewItem>().SiteItem.ID;
            HydroLink.IfaceType cType = GetParentOfType<NavigationSensorNetworkTreeViewItem>().InterfaceType;            
            Adapter savedAdapter = FenveRiaResourcesXML.GetAdapter(cType, OriginalName, parentID);

            Site thisSite = GetParentOfType<NavigationSiteTreeViewItem>().SiteItem;
            NavigationSensorNetworkTreeViewItem thisSensorNetworkItem = GetParentOfType<NavigationSensorNetworkTreeViewItem>();

            // Create a fenveria connection
            if (savedAdapter == null)
            {
                //Use standard baud rate
                this.thisConnection = sensorNetworkProxy.CreateHydroLink(new HydroLink.CommObject() { Address = OriginalName, InterfaceType = cType, BaudRate = HydroLink.BaudRate.Baud9600 });
            }
            else
            {
                //Use Stored baud rate
                this.thisConnection = sensorNetworkProxy.CreateHydroLink(new HydroLink.CommObject() { Address = OriginalName, InterfaceType = cType, BaudRate = (HydroLink.BaudRate)savedAdapter.BaudRate });
            }
            
            try
            {
                // When no adapter is saved, reading savedAdapter.BaudRate throws and the catch
                // falls back to 9600 baud.
                this.thisConnection = new HydroLink(new HydroLink.CommObject() { Address = OriginalName, InterfaceType = cType, BaudRate = (HydroLink.BaudRate)savedAdapter.BaudRate });
            }
            catch
            {
                this.thisConnection = new HydroLink(new HydroLink.CommObject() { Address = OriginalName, InterfaceType = cType, BaudRate = HydroLink.BaudRate.Baud9600 });
            }
            sensors = new List<HydroLink.SensorInfo>();
            
            // The display record supplies ID, address, firmware, name and product type; the sensor
            // itself is not contacted.
            SensorManagementDisplayXML display = FenveRiaResourcesXML.GetSensorManagementDisplaySensor(SensorManagementDisplayName, SensorID);

            HydroLink.SensorInfo sensor = new HydroLink.SensorInfo()
            {
                SensorID = display.SensorID,
                Address = display.SensorAddress ,
                FirmwareVersion = display.FirmwareVersion,
                Name = display.SensorName,
                ProductType = display.ProductType
            };

            sensors.Add(sensor);

            Adapter ThisAdapter = FenveRiaResourcesXML.GetAdapter(thisSensorNetworkItem.InterfaceType, OriginalName, thisSite.ID);

            //Do Search for Auto Detect Baud Rate
            if (ThisAdapter != null)
            {
                bool baudRateSet = true;

                // Same baud-rate rule as AddKnownSensor, applied to the single cached sensor. The
                // result changes only the in-memory Adapter object.
                if (ThisAdapter.BaudRate == 0)
                {
                    foreach (HydroLink.SensorInfo sensorInfo in sensors)
                    {
                        if (!sensorInfo.FirmwareVersion.Contains("HS0102"))
                        {
                            baudRateSet = false;
                            break;
                        }
                    }
                    if (baudRateSet)
                    {
                        ThisAdapter.BaudRate = 1;
                    }
                    else
                    {
                        ThisAdapter.BaudRate = 2;
                    }
                }
                //Otherwise check to see if the adapter was set to auto but a standard HS0102 has been added afterwards
                else
                {
                    foreach (HydroLink.SensorInfo sensorInfo in sensors)
                    {
                        if ((sensorInfo.FirmwareVersion == null) || (!sensorInfo.FirmwareVersion.Contains("HS0102")))
                        {
                            baudRateSet = false;
                            break;
                        }
                    }
                    if (!baudRateSet)
                    {
                        ThisAdapter.BaudRate = 2;
                    }
                }

                Sensor thisSensor = new Sensor(thisConnection, sensor, 3000);

                //Add to sensor config
                SensorConfiguration sensorConfig = new SensorConfiguration(thisSensor);

                NavigationSelectableSensorTreeViewItem node = new NavigationSelectableSensorTreeViewItem(sensorConfig, this, UserAccessLevel);


                // Duplicates are found by sensor ID, and the existing selectable child is returned
                // when one is present.
                if (SensorList.FirstOrDefault(x => x.ID == thisSensor.ID) == null)
                {
                    SensorList.Add(sensorConfig);
                    Application.Current.Dispatcher.Invoke((Action)(() => Children.Add(node)), null);
                }
                else
                {
                    foreach (NavigationSelectableSensorTreeViewItem child in Children)
                    {
                        if (child.SensorToView.ID == thisSensor.ID)
                        {
                            node = child;
                            break;
                        }
                    }
                }
                return node;
            }
            return null;
        }

        /// <summary>
        /// Performs Search for child items on Endpoint Types
        /// </summary>
        private void bgwLoadChildren_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread, and every path sets e.Result. It is true when the address
            // exists and probing completed. It is false, with the offline text appended to Name,
            // when the address is missing, the fast search returns null, or anything throws.
            try
            {
                // Progress 0 makes the progress handler show the generic searching text.
                this.bgwLoadChildren.ReportProgress(0);

                bool isOffline = false;

                // Emptied before probing so bgwAddSensorConfigs rebuilds the list from fresh
                // results.
                SensorList.Clear();

                Guid parentID = GetParentOfType<NavigationSiteTreeViewItem>().SiteItem.ID;
                HydroLink.IfaceType cType = GetParentOfType<NavigationSensorNetworkTreeViewItem>().InterfaceType;
                // The first search of an endpoint persists a default adapter entry; later searches
                // use the stored rate.
                Adapter savedAdapter = FenveRiaResourcesXML.GetAdapter(cType, OriginalName, parentID);

                //If Adapter doesnt exist yet, add it with default settings (9600 baud fixed)
                if (savedAdapter == null)
                {
                    //Use standard baud rate
                    this.thisConnection = sensorNetworkProxy.CreateHydroLink(new HydroLink.CommObject() { Address = OriginalName, InterfaceType = cType, BaudRate = HydroLink.BaudRate.Baud9600 });
                    // The in-memory default mirrors the saved entry, so the local HydroLink below
                    // can always be built from savedAdapter.
                    savedAdapter = new Adapter(){ Address=OriginalName, BaudRate=2, DHCP=true, ExternalAdapter=true, Gateway="0.0.0.0", Port=10001 };
                    // Also needed because GetAdapter is read again after probing, and it would
                    // otherwise find no entry for a new endpoint.
                    FenveRiaResourcesXML.AddAdapter(parentID, OriginalName, cType, true, XML.BaudRate.Baud9600, false, "0.0.0.0");
                }
                else
                {
                    // An error creating the service link at the stored rate is ignored and the
                    // search goes on.
                    try
                    {
                        //Use Stored baud rate
                        this.thisConnection = sensorNetworkProxy.CreateHydroLink(new HydroLink.CommObject() { Address = OriginalName, InterfaceType = cType, BaudRate = (HydroLink.BaudRate)savedAdapter.BaudRate });
                    }
                    catch (Exception)
                    {
                    }
                }

                //Use Stored baud rate
                this.thisConnection = new HydroLink(new HydroLink.CommObject() { Address = OriginalName, InterfaceType = cType, BaudRate = (HydroLink.BaudRate)savedAdapter.BaudRate });
                sensors = new List<HydroLink.SensorInfo>();

                Site thisSite = GetParentOfType<NavigationSiteTreeViewItem>().SiteItem;
                NavigationSensorNetworkTreeViewItem thisSensorNetworkItem = GetParentOfType<NavigationSensorNetworkTreeViewItem>();

                //If we are on Ethernet we need to setup the baud rates
                IPAddress address;
                string ipAddress = string.Empty;
                // An Ethernet address is reduced to the text before its first colon and resolved
                // through DNS when it is not a literal IP. The first resolved address is then used
                // with port 10001. Other interface types use OriginalName as is. Either way the
                // rate is forced to 9600 for the probe.
                if (thisConnection.ChannelType == HydroLink.IfaceType.Ethernet)
                {
                    if (!IPAddress.TryParse(OriginalName.Split(':')[0], out address))
                    {
                        // Throws if DNS returns no addresses; the outer catch then reports the
                        // endpoint offline.
                        address = Dns.GetHostAddresses(OriginalName.Split(':')[0])[0];
                    }
                    ipAddress = address.ToString() + ":10001";
                    sensorNetworkProxy.SetBaudRate(ipAddress, HydroLink.BaudRate.Baud9600);
                }
                else
                {                    
                    sensorNetworkProxy.SetBaudRate(OriginalName, HydroLink.BaudRate.Baud9600);
                    ipAddress = OriginalName;
                }
                // COM and USB endpoints must appear in the discovery service's current name lists,
                // or they are treated as offline without probing. Ethernet endpoints skip this
                // check.
                bool addressExist = true;
                if (thisConnection.ChannelType == HydroLink.IfaceType.ComPort)
                {
                    if (!networkProxy.GetComPortNames().Contains(ipAddress))
                    {
                        addressExist = false;
                    }
                }
                if (thisConnection.ChannelType == HydroLink.IfaceType.USB)
                {
                    if (!networkProxy.GetUSBDeviceNames().Contains(ipAddress))
                    {
                        addressExist = false;
                    }
                }
                
                if (addressExist)
                {
                    // Perform fast search
                    HydroLink.SensorInfo[] searchResult = sensorNetworkProxy.FastSearch(ipAddress, 1500);
                    // The fast search returns candidate sensors within 1500 ms; null means no
                    // usable reply and ends the search as offline.
                    if (searchResult == null)
                    {
                        e.Result = false;
                        this.Name = this.Name + " - " + rm.GetString("OfflineText");
                        return;
                    }
                    foreach (HydroLink.SensorInfo sensor in searchResult)
                    {
                        // A result with address 0, or an address that does not answer
                        // GetSensorInfo, invalidates the whole fast search. The partial list is
                        // dropped below and a full scan runs.
                        if (sensor.Address == 0)
                        {
                            // Specified locations were not found so need a full search
                            isOffline = true;
                            break;
                        }

                        HydroLink.SensorInfo? thisSensor2 = sensorNetworkProxy.GetSensorInfo(ipAddress, sensor.Address, 3000);
                        if (thisSensor2 != null)
                        {
                            sensors.Add(thisSensor2.Value);
                        }
                        else
                        {
                            isOffline = true;
                        }
                    }

                    if (isOffline)
                    {
                        // Clearing makes the count zero, which is what triggers the full scan.
                        sensors.Clear();
                    }

                    // Only do full search if the fast search found no sensors

                    if (sensors.Count() == 0)
                    {
                        // Allow the sensor to reply at 9600 baud
                        for (Int32 i = 1; i <= 16; i++)
                        {
                            // Full scan: addresses 1 to 16 are each queried with a 3000 ms
                            // timeout, retrying up to three times while the firmware version is
                            // missing. The address number is reported as progress, and a failure
                            // at one address is swallowed so the scan goes on.
                            try
                            {
                                HydroLink.SensorInfo? thisSensor = sensorNetworkProxy.GetSensorInfo(ipAddress, i, 3000);
                                if (thisSensor != null)
                                {
                                    //Incase the result is in the wrong format
                                    for (int j = 0; (thisSensor.Value.FirmwareVersion == null) && (j < 3); j++)
                                    {
                                        thisSensor = sensorNetworkProxy.GetSensorInfo(ipAddress, i, 3000);
                                    }
                                    sensors.Add(thisSensor.Value);
                                }
                                bgwLoadChildren.ReportProgress(i);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    // The adapter is read again because this search may have just added it. A null
                    // result throws, and the catch reports the endpoint offline.
                    Adapter ThisAdapter = FenveRiaResourcesXML.GetAdapter(thisSensorNetworkItem.InterfaceType, OriginalName, thisSite.ID);
                    //Do Search for Auto Detect Baud Rate
                    bool baudRateSet = true;

                    // Same rule as AddKnownSensor. A stored 0 becomes 1 only when every found
                    // sensor reports HS0102 firmware, and an empty list counts as all, so finding
                    // no sensors also gives 1. Any other firmware gives 2.
                    if (ThisAdapter.BaudRate == 0)
                    {
                        foreach (HydroLink.SensorInfo thisSensor in sensors)
                        {
                            if ((thisSensor.FirmwareVersion == null) || (!thisSensor.FirmwareVersion.Contains("HS0102")))
                            {
                                baudRateSet = false;
                                break;
                            }
                        }
                        if (baudRateSet)
                        {
                            ThisAdapter.BaudRate = 1;
                        }
                        else
                        {
                            ThisAdapter.BaudRate = 2;
                        }
                    }
                    //Otherwise check to see if the adaptor was set to auto but a standard HS0102 has been added afterwards
                    else
                    {
                        foreach (HydroLink.SensorInfo thisSensor in sensors)
                        {
                            // In this branch, sensors without a SensorID are ignored when looking
                            // for non-HS0102 firmware.
                            if (thisSensor.SensorID != null)
                            {
                                if (!thisSensor.FirmwareVersion.Contains("HS0102"))
                                {
                                    baudRateSet = false;
                                    break;
                                }
                            }
                        }
                        if (!baudRateSet)
                        {
                            ThisAdapter.BaudRate = 2;
                        }
                    }                    
                    // The rate is applied under OriginalName, while an Ethernet probe used the
                    // resolved IP form.
                    sensorNetworkProxy.SetBaudRate(OriginalName, (HydroLink.BaudRate)ThisAdapter.BaudRate);
                    e.Result = true;
                }
                else
                {
                    e.Result = false;
                    this.Name = this.Name + " - " + rm.GetString("OfflineText");                    
                }
            }
            catch (Exception)
            {
                e.Result = false;
                this.Name = Name + " - " + rm.GetString("OfflineText");
            }
        }

        /// <summary>
        /// Progress 0 shows the generic searching text. Any other value is the address being
        /// scanned, e.g. 5 shows the searching-address text followed by 5.
        /// </summary>
        void bgwLoadChildren_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage == 0)
            {
                SensorSearchAddress = string.Format(" {0}", rm.GetString("SearchingText"));
            }
            else
            {
                SensorSearchAddress = string.Format("{0} {1} {2}", " ", rm.GetString("SearchingAddressText"), e.ProgressPercentage.ToString());
            }
        }

        /// <summary>
        /// On success, trees other than sensor management and live display drop their existing
        /// children before bgwAddSensorConfigs rebuilds them. Those two trees keep theirs and rely
        /// on the pruning at the end of bgwAddSensorConfigs_DoWork.
        /// </summary>
        void bgwLoadChildren_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            SensorSearchAddress = "";

            // A false result leaves the children untouched and starts nothing further.
            if ((bool)e.Result)
            {
                if ((GetParentOfType<NavigationSensorManagementTreeViewItem>() == null) && (GetParentOfType<NavigationLiveDisplayTreeViewItem>() == null))
                {
                    Children.Clear();
                }
                
                if (!bgwAddSensorConfigs.IsBusy)
                {
                    bgwAddSensorConfigs.RunWorkerAsync();
                }
            }
        }

        /// <summary>
        /// For each probed sensor, reports 1-based progress, wraps it in a SensorConfiguration on
        /// the shared HydroLink and registers it with the site's data service if unknown. It then
        /// adds a node of the type that fits this tree, unless a child with the same sensor ID
        /// already exists. Tree changes go through the dispatcher because this runs on a worker
        /// thread.
        /// </summary>
        private void bgwAddSensorConfigs_DoWork(object sender, DoWorkEventArgs e)
        {
            if (sensors != null)
            {
                Int32 i = 0;
                foreach (HydroLink.SensorInfo sensorInfo in sensors)
                {
                    i++;
                    bgwAddSensorConfigs.ReportProgress(i);
                    SensorConfiguration sensorConfig = new SensorConfiguration(new Sensor(thisConnection, sensorInfo, 3000));

                    SensorList.Add(sensorConfig);

                    NavigationSiteTreeViewItem thisSite = GetParentOfType<NavigationSiteTreeViewItem>();
                    
                    // Only configurations the data service does not know are added, so stored
                    // settings for known sensors are not overwritten here.
                    if (thisSite.DataProxy.GetSensorConfig(sensorConfig.ID) == null)
                    {
                        thisSite.DataProxy.UpdateOrAddSensorConfiguration(thisSite.SiteItem.ID, sensorConfig);
                    }

                    if (GetParentOfType<NavigationSensorManagementTreeViewItem>() != null)
                    {
                        NavigationSelectableSensorTreeViewItem node =
                            new NavigationSelectableSensorTreeViewItem(sensorConfig, this, UserAccessLevel);
                        // Duplicates are found by sensor ID among the current children; the loop
                        // does not stop at the first match.
                        bool alreadyAdded = false;

                        foreach (NavigationSelectableSensorTreeViewItem child in Children)
                        {
                            if (child.SensorToView.ID == sensorConfig.ID)
                            {
                                alreadyAdded = true;
                            }
                        }

                        if (!alreadyAdded)
                        {
                            Application.Current.Dispatcher.Invoke((Action)(() => { Children.Add(node); SensorList.Add(node.SensorToView); }), null);
                        }
                    }
                    else
                    {
                        NavigationSensorTreeViewItem node = new NavigationSensorTreeViewItem(this, sensorConfig,
                            IsOfflineConnection, UserAccessLevel);
                        bool alreadyAdded = false;

                        foreach (NavigationSensorTreeViewItem child in Children)
                        {
                            if (child.SensorToView.ID == sensorConfig.ID)
                            {
                                alreadyAdded = true;
                            }
                        }

                        if (!alreadyAdded)
                        {
                            Application.Current.Dispatcher.Invoke((Action)(() => { Children.Add(node); SensorList.Add(node.SensorToView); }), null);
                        }
                    }
                }
            }

            // After adding, any child whose sensor ID is not in SensorList is removed unless
            // FindCheckedChildNodes(true) reports nodes for it. For example, with children A and
            // B, a search that found only A, and nothing returned for B, B is removed.
            List<TreeViewItemViewModel> nodesToRemove;

            if (GetParentOfType<NavigationSensorManagementTreeViewItem>() != null)
            {
                nodesToRemove = Children.Where(s => !SensorList.Any(s2 => s2.ID == (s as NavigationSelectableSensorTreeViewItem).SensorToView.ID)).ToList();
            }
            else
            {
                nodesToRemove = Children.Where(s => !SensorList.Any(s2 => s2.ID == (s as NavigationSensorTreeViewItem).SensorToView.ID)).ToList();
            }

            foreach (TreeViewItemViewModel sensorNode in nodesToRemove)
            {
                if (sensorNode.FindCheckedChildNodes(true).Count == 0)
                {
                    Application.Current.Dispatcher.Invoke((Action)(() => this.Children.Remove(sensorNode)), null);
                }
            }
        }

        /// <summary>
        /// Shows progress in Name as originalName followed by i/total, e.g. COM3 2/5 for the second
        /// of five sensors.
        /// </summary>
        void bgwAddSensorConfigs_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke((Action)(() => Name = originalName + " " + e.ProgressPercentage.ToString() + "/" + sensors.Count.ToString()), null);
        }

        /// <summary>
        /// Restores the plain name, then broadcasts this node so endpoints on the same path in
        /// other trees copy its children (see AddSensorsToTreeRequest). A failure in that broadcast
        /// shows a message box instead of propagating.
        /// </summary>
        void bgwAddSensorConfigs_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Name = originalName;

            try
            {
                this.MediatorProperty.NotifyColleagues(MediatorMessages.AddSensorsToTreeRequest, this);
            }
            catch (Exception)
            {
                MessageBox.Show(rm.GetString("NavigationTreeUpdateFailed"), "", MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            // Under a sensor management display, sensors cached for that display at this endpoint
            // but missing from SensorList are still added as selectable nodes, built from the
            // cached details without contacting the device.
            NavigationSensorManagementDisplayTreeViewItem displayNode = GetParentOfType<NavigationSensorManagementDisplayTreeViewItem>();

            if (displayNode != null)
            { 
                List<SensorManagementDisplayXML> cachedSensors = FenveRiaResourcesXML.GetSensorManagementDisplaySensors(displayNode.Name);

                foreach (SensorManagementDisplayXML display in cachedSensors)
                {
                    if (display.EndpointAddress == originalName && (SensorList.FirstOrDefault(x => x.ID == display.SensorID) == null))
                    {
                        HydroLink.SensorInfo sensor = new HydroLink.SensorInfo()
                        {
                            Name = display.SensorName,
                            ProductType = display.ProductType,
                            FirmwareVersion = display.FirmwareVersion,
                            SensorID = display.SensorID,
                            Address = display.SensorAddress
                        };

                        NavigationSelectableSensorTreeViewItem node = new NavigationSelectableSensorTreeViewItem(new SensorConfiguration(new Sensor(thisConnection, sensor, 3000)),this, UserAccessLevel) { };

                        Children.Add(node);
                    }
                }
            }
        }

        
        protected override void OnDispose()
        {
            // Closes the service-side HydroLink under the current Name before base disposal.
            sensorNetworkProxy.CloseHydroLink(Name);
            base.OnDispose();
        }
        #endregion

        #region Mediator Calls

        /// <summary>
        /// Rebuilds the secure proxies only for endpoints under the site whose credentials changed,
        /// and only when that site uses WSHttp.
        /// </summary>
        [MediatorMessageSink(MediatorMessages.SensorCommsCredentialsChanged, ParameterType = typeof(NavigationSiteTreeViewItem))]
        public void SensorCommsCredentialsChanged(NavigationSiteTreeViewItem nodeToUpdate)
        {
            NavigationSiteTreeViewItem thisSiteNavItem = GetParentOfType<NavigationSiteTreeViewItem>();
            
            // If the credentials belong to this site only then update the proxy
            if (thisSiteNavItem.SiteItem.ID == nodeToUpdate.SiteItem.ID && thisSiteNavItem.SiteItem.WSHttpConnectionEnabled)
            {
                SetupSecureConnection();
            }
        }

        /// <summary>
        /// Clears the children of same-named endpoints in other workspaces; endpoints in the
        /// sender's own workspace are left alone.
        /// </summary>
        [MediatorMessageSink(MediatorMessages.ClearSensorsRequest, ParameterType = typeof(NavigationTreeViewItem))]
        public void ClearSensorRequest(NavigationTreeViewItem nodeToAdd)
        {
            if (WorkspaceID != nodeToAdd.WorkspaceID)
            {
                if (Name == nodeToAdd.Name)
                {
                    Children.Clear();
                }
            }
        }

        /// <summary>
        /// Removes, on the UI thread, every child whose Name contains both the sensor's address
        /// text and its name. For example, address 3 and name Probe remove a child named "Probe
        /// (3)".
        /// </summary>
        [MediatorMessageSink(MediatorMessages.DisconnectSensorRequest, ParameterType = typeof(SensorConfiguration))]
        public void DisconnectSensorRequest(SensorConfiguration nodeToRemove)
        {
            Application.Current.Dispatcher.Invoke((Action)(() => { Children.Remove(x => x.Name != null && x.Name.Contains(nodeToRemove.SensorAddress.ToString()) && x.Name.Contains(nodeToRemove.SensorName)); }), null);
        }

        /**
         *   1
         *  / \
         *  2  3 <-- Sensor Manager tree structure
         * / \   \
         * 4 5   6 <-- Live Display structure
         *
         *  NavigationEndpointTreeViewItem.AddSensorsToTreeRequest(NavigationEndpointTreeViewItem nodeToUpdate)
         *  is receiving 4 and trying to update it with the sensors in 6
         */

        [MediatorMessageSink(MediatorMessages.AddSensorsToTreeRequest, ParameterType = typeof(NavigationEndpointTreeViewItem))]
        public void AddSensorsToTreeRequest(NavigationEndpointTreeViewItem nodeToUpdate)
        {
            // Copies the sender's sensor children into this node when both endpoints share names
            // on every level up to just below their main nodes, but those main nodes differ. For
            // example, with Main S > C > T > N > COM3 and Main L > C > T > N > COM3, all names
            // match, S differs from L, and the copy happens. This snapshot of the old children is
            // used at the end to disconnect sensors that are no longer shown.
            List<TreeViewItemViewModel> sensorsToRemove = Children.ToList();

            TreeViewItemViewModel sourceNode = nodeToUpdate;
            TreeViewItemViewModel destinationNode = this;

            bool reachedBase = false;

            // Both nodes climb one level per step in parallel, and the walk stops early at the
            // first differing name.
            while (!(sourceNode.Parent is NavigationMainTreeViewItem) && !reachedBase)
            {
                if (sourceNode.Name != destinationNode.Name)
                {
                    reachedBase = true;
                    break;
                }

                sourceNode = sourceNode.Parent;
                destinationNode = destinationNode.Parent;
            }

            // Equal main names mean the sender is in this same tree, often this node itself, so
            // nothing is copied.
            if (!reachedBase && sourceNode.Parent.Name != destinationNode.Parent.Name)
            {
                // Existing children are replaced outright; the snapshot above still holds them for
                // the disconnect pass.
                Children.Clear();

                foreach (TreeViewItemViewModel child in nodeToUpdate.Children)
                {
                    // Node type follows this tree: selectable nodes under sensor management, plain
                    // sensor nodes elsewhere.
                    if (GetParentOfType<NavigationSensorManagementTreeViewItem>() != null)
                    {
                        if (child is NavigationSelectableSensorTreeViewItem)
                        {
                            NavigationSelectableSensorTreeViewItem node =
                                new NavigationSelectableSensorTreeViewItem(
                                    (child as NavigationSelectableSensorTreeViewItem).SensorToView, this,
                                    UserAccessLevel);
                            Children.Add(node);
                        }
                        else
                        {
                            try
                            {
                                NavigationSelectableSensorTreeViewItem node =
                                    new NavigationSelectableSensorTreeViewItem(
                                        (child as NavigationSensorTreeViewItem).SensorToView, this,
                                        UserAccessLevel);
                                Children.Add(node);
                            }
                            catch (Exception)
                            {
                                //continue...
                            }
                        }
                    }
                    else
                    {
                        if (child is NavigationSelectableSensorTreeViewItem)
                        {
                            NavigationSensorTreeViewItem node =
                                new NavigationSensorTreeViewItem(this,
                                    (child as NavigationSelectableSensorTreeViewItem).SensorToView,
                                    IsOfflineConnection, UserAccessLevel);

                            // Online copies get the localized loading text appended to their name.
                            if (!IsOfflineConnection)
                                node.Name += "..." + rm.GetString("LoadingText", CultureManager.UICulture);

                            Children.Add(node);
                        }
                        else
                        {
                            try
                            {
                                NavigationSensorTreeViewItem node =
                                    new NavigationSensorTreeViewItem(this,
                                        (child as NavigationSensorTreeViewItem).SensorToView,
                                        IsOfflineConnection, UserAccessLevel);

                                if (!IsOfflineConnection)
                                    node.Name += "..." + rm.GetString("LoadingText", CultureManager.UICulture);

                                Children.Add(node);
                            }
                            catch (Exception)
                            {
                                //continue...
                            }
                        }
                    }
                }

                // Old plain sensor nodes whose sensor ID is no longer in SensorList are announced
                // through DisconnectSensorRequest. This class handles that message by removing
                // children named after the sensor.
                foreach (TreeViewItemViewModel node in sensorsToRemove)
                {
                    if (!(node is NavigationSelectableSensorTreeViewItem))
                    {
                        NavigationSensorTreeViewItem navItem = node as NavigationSensorTreeViewItem;

                        if (navItem != null && (SensorList.FirstOrDefault(x => x.ID == navItem.SensorToView.ID) == null) && navItem.SensorToView != null)
                        {
                            MediatorProperty.NotifyColleagues(MediatorMessages.DisconnectSensorRequest, navItem.SensorToView);
                        }
                    }
                }
            }
        }

        #endregion

    }
}
