using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using System.Windows.Input;
using System.Xml;
using MVVMFramework;
using FenveRia.Contracts;
using Dalvevio.Cryptography;
using SensorCommunication.Contracts;
using FenveRia.ViewModels.ConfigurationViewModels;
using FenveRia.ViewModels.DatabasePersistenceService;
using FenveRia.ViewModels.Helpers;
using FenveRia.ViewModels.NavigationTreeView;
using FenveRia.ViewModels.SensorConfig;
using FenveRia.ViewModels.SensorDisplay;
using FenveRia.ViewModels.SensorManagementDisplay;
using FenveRia.ViewModels.SensorSetup;
using FenveRia.ViewModels.TrendingAndLogging;
using FenveRia.ViewModels.XML;

namespace FenveRia.ViewModels
{
    /// <summary>
    /// The client's shell: the database proxy, the navigation tree and the open workspaces. It
    /// answers the requests that the tree items and the screens send through the mediator.
    /// </summary>
    public class MainWindowViewModel : WorkspaceViewModel
    {
        private DataPersistenceClient dataProxy;
        private NavigationBaseNode navigationRoot;
        private WorkspaceViewModel activeWorkspace;
        private bool enableRemoteSites = Properties.Settings.Default.EnableRemoteSites;

        public MainWindowViewModel()
            : base(AccessLevelState.PUBLIC)
        {
            Workspaces = new ObservableCollection<WorkspaceViewModel>();
            MediatorProperty.Register(this);
            if (!FenveRiaResourcesXML.ResourceFileExists())
                FenveRiaResourcesXML.CreateResourcesFile();
            ResetRequest(string.Empty);
        }

        /// <summary>
        /// Raised when the application should close.
        /// </summary>
        public event EventHandler RequestClose;

        public ObservableCollection<WorkspaceViewModel> Workspaces { get; private set; }

        /// <summary>
        /// The root of the navigation tree, built when first read after a change.
        /// </summary>
        public NavigationBaseNode NavigationRoot
        {
            get
            {
                if (navigationRoot == null)
                    navigationRoot = LoadNavigationTree();
                return navigationRoot;
            }
        }

        /// <summary>
        /// The workspace in front; colleagues hear of every change.
        /// </summary>
        public WorkspaceViewModel ActiveWorkspace
        {
            get { return activeWorkspace; }
            set
            {
                if (activeWorkspace == value)
                    return;
                activeWorkspace = value;
                OnPropertyChanged("ActiveWorkspace");
                MediatorProperty.NotifyColleagues("ActiveWorkspaceChanged", activeWorkspace);
            }
        }

        public ICommand CloseWorkspaceCommand
        {
            get { return new RelayCommand(param => ViewModelRequestClose((WorkspaceViewModel)param)); }
        }

        public ICommand CloseCommand
        {
            get { return new RelayCommand(param => { if (RequestClose != null) RequestClose(this, EventArgs.Empty); }); }
        }

        /// <summary>
        /// Drops the navigation tree, so that it is built again for the current user's access
        /// level, settings and connection.
        /// </summary>
        private void RefreshNavigationTree()
        {
            navigationRoot = null;
            OnPropertyChanged("NavigationRoot");
        }

        private NavigationBaseNode LoadNavigationTree()
        {
            NavigationBaseNode root = new NavigationBaseNode(UserAccessLevel);
            root.Children.Clear();
            NavigationTreeViewItem[] sections =
            {
                new NavigationSensorSetupViewModel(root, dataProxy, false, UserAccessLevel),
                new NavigationHeadLiveDisplayTreeViewItem(root, dataProxy, false, UserAccessLevel),
                new NavigationTrendAndLogviewModel(root, dataProxy, false, UserAccessLevel),
                new NavigationSensorManagementTreeViewItem(root, dataProxy, false, UserAccessLevel, enableRemoteSites),
                new NavigationDatabaseTreeViewItem(root, dataProxy, true, UserAccessLevel),
                new NavigationDataAnalysisTreeViewItem(root, dataProxy, UserAccessLevel),
                new NavigationOptionsMenuTreeViewItem(root, dataProxy, false, UserAccessLevel),
                new NavigationUserAccountsTreeViewItem(root, dataProxy, UserAccessLevel)
            };
            foreach (NavigationTreeViewItem section in sections)
            {
                section.EnableRemoteSites = enableRemoteSites;
                section.UpdateLanguages();
                root.Children.Add(section);
            }
            foreach (BookmarkXML bookmark in FenveRiaResourcesXML.GetAllBookmarks())
                root.Children.Add(new NavigationBookmarkTreeviewItem(root, dataProxy, bookmark.Name, bookmark, false, UserAccessLevel));
            return root;
        }

        #region Mediator messages
        [MediatorMessageSink("ViewModelRequest", ParameterType = typeof(WorkspaceViewModel))]
        public void ViewModelRequest(WorkspaceViewModel workspace)
        {
            if (!Workspaces.Contains(workspace))
                Workspaces.Add(workspace);
            ActiveWorkspace = workspace;
        }

        [MediatorMessageSink("ViewModelRequestClose", ParameterType = typeof(WorkspaceViewModel))]
        public void ViewModelRequestClose(WorkspaceViewModel workspace)
        {
            if (!Workspaces.Remove(workspace))
                return;
            if (ActiveWorkspace == workspace)
                ActiveWorkspace = Workspaces.LastOrDefault();
            MediatorProperty.NotifyColleagues("ViewModelClosed", workspace);
        }

        /// <summary>
        /// Checks the user against the database, with the password encrypted as user management
        /// stores it, and gives the tree and the workspaces the user's level; an unknown user or a
        /// wrong password (as the logout's default user) gets the public level.
        /// </summary>
        [MediatorMessageSink("UserLogon", ParameterType = typeof(User))]
        public void UserLogon(User user)
        {
            User stored = dataProxy.GetUserByUserName(user.UserName).FirstOrDefault();
            UserAccessLevel = stored != null && stored.Password == user.Password.ToSecureString().EncryptString() ? (AccessLevel)stored.AccessLevel : AccessLevelState.PUBLIC;
            RefreshNavigationTree();
            foreach (WorkspaceViewModel workspace in Workspaces)
            {
                workspace.UserAccessLevel = UserAccessLevel;
                workspace.UpdateAccessLevel();
            }
        }

        [MediatorMessageSink("RefreshTreeRequest", ParameterType = typeof(NavigationTreeViewItem))]
        public void RefreshTreeRequest(NavigationTreeViewItem item)
        {
            RefreshNavigationTree();
        }

        [MediatorMessageSink("EnableRemoteConnections", ParameterType = typeof(bool))]
        public void EnableRemoteConnections(bool enable)
        {
            enableRemoteSites = enable;
            RefreshNavigationTree();
        }

        /// <summary>
        /// Connects to the database service the settings name (again, after they changed) and
        /// rebuilds the tree on that connection.
        /// </summary>
        [MediatorMessageSink("ResetRequest", ParameterType = typeof(string))]
        public void ResetRequest(string message)
        {
            Properties.Settings settings = Properties.Settings.Default;
            string address = "http://" + settings.ServiceAddress + ":" + settings.DatabaseConnectionPort + "/FenveRia/Services";
            if (settings.DatabaseLocalConnectionType == LocalConnectionEndpointType.WSHttpConnection)
                dataProxy = new DataPersistenceClient(BindingHelper.CreateSecureMessageBinding(), new EndpointAddress(new Uri(address + "/secure"), EndpointIdentity.CreateDnsIdentity(settings.DatabaseDNSIdentity)));
            else
                dataProxy = new DataPersistenceClient(BindingHelper.CreateBasicBinding(), new EndpointAddress(address));
            RefreshNavigationTree();
        }

        /// <summary>
        /// Opens the configuration screen of a serial or USB adapter, or of a Lantronix Ethernet
        /// adapter (a new one when the request comes from the network node).
        /// </summary>
        [MediatorMessageSink("ConfigureAdapterRequest", ParameterType = typeof(NavigationTreeViewItem))]
        public void ConfigureAdapterRequest(NavigationTreeViewItem adapter)
        {
            NavigationEndpointTreeViewItem endpoint = adapter as NavigationEndpointTreeViewItem;
            NavigationSensorNetworkTreeViewItem network = adapter as NavigationSensorNetworkTreeViewItem ?? adapter.GetParentOfType<NavigationSensorNetworkTreeViewItem>();
            if (network.IsEthernetAdapter)
                ViewModelRequest(new EthernetAdapterConfigurationViewModel(endpoint == null ? new LantronixEthernetDevice() : null, network.NetworkProxy, adapter, endpoint != null));
            else
                ViewModelRequest(new AdpaterConfigurationViewModel(endpoint.SensorProxy, adapter));
        }

        [MediatorMessageSink("DeleteBookmark", ParameterType = typeof(NavigationBookmarkTreeviewItem))]
        public void DeleteBookmark(NavigationBookmarkTreeviewItem bookmark)
        {
            FenveRiaResourcesXML.DeleteBookmark(bookmark);
            NavigationRoot.Children.Remove(bookmark);
        }

        [MediatorMessageSink("DeleteLiveDisplay", ParameterType = typeof(NavigationLiveDisplayTreeViewItem))]
        public void DeleteLiveDisplay(NavigationLiveDisplayTreeViewItem display)
        {
            ViewModelRequestClose(display.ViewModelToRequest);
        }

        [MediatorMessageSink("DeleteSensorManagementDisplay", ParameterType = typeof(NavigationSensorManagementDisplayTreeViewItem))]
        public void DeleteSensorManagementDisplay(NavigationSensorManagementDisplayTreeViewItem display)
        {
            ViewModelRequestClose(FindSensorManagementDisplay(display.Name));
        }

        /// <summary>
        /// Opens, or brings forward, the sensor management display saved under this name.
        /// </summary>
        [MediatorMessageSink("AddSensorManagementDisplayFromXML", ParameterType = typeof(string))]
        public void AddSensorManagementDisplayFromXML(string name)
        {
            ViewModelRequest(FindSensorManagementDisplay(name) ?? new SensorManagementDisplayViewModel(name, UserAccessLevel));
        }

        /// <summary>
        /// Opens the live display whose saved sensor parameters its tree item sends.
        /// </summary>
        [MediatorMessageSink("LoadSensorParameters", ParameterType = typeof(List<SensorParameterXML>))]
        public void LoadSensorParameters(List<SensorParameterXML> parameters)
        {
            foreach (NavigationLiveDisplayTreeViewItem display in NavigationRoot.FindChildNodesByName(parameters.Select(p => p.LiveDisplayName).FirstOrDefault()).OfType<NavigationLiveDisplayTreeViewItem>())
                ViewModelRequest(display.ViewModelToRequest);
        }

        /// <summary>
        /// A live display that was renamed: its workspace takes the new name.
        /// </summary>
        [MediatorMessageSink("RefreshLiveDisplayRequest", ParameterType = typeof(NavigationLiveDisplayTreeViewItem))]
        public void RefreshLiveDisplayRequest(NavigationLiveDisplayTreeViewItem display)
        {
            display.ViewModelToRequest.DisplayName = display.DisplayName;
        }

        /// <summary>
        /// A sensor management display that was renamed (its item still has the old name): its
        /// workspace takes the new name.
        /// </summary>
        [MediatorMessageSink("RefreshSensorManagementDisplayRequest", ParameterType = typeof(NavigationSensorManagementDisplayTreeViewItem))]
        public void RefreshSensorManagementDisplayRequest(NavigationSensorManagementDisplayTreeViewItem display)
        {
            WorkspaceViewModel workspace = FindSensorManagementDisplay(display.Name);
            if (workspace != null)
                workspace.DisplayName = display.DisplayName;
        }

        /// <summary>
        /// A sensor parameter ticked or unticked in the tree goes into, or out of, the live display
        /// it sits under, or else the trend.
        /// </summary>
        [MediatorMessageSink("EditDisplay", ParameterType = typeof(NavigationSensorDisplayTreeViewItem))]
        public void EditDisplay(NavigationSensorDisplayTreeViewItem item)
        {
            NavigationLiveDisplayTreeViewItem liveDisplay = item.GetParentOfType<NavigationLiveDisplayTreeViewItem>();
            if (liveDisplay != null)
            {
                ViewModelRequest(liveDisplay.ViewModelToRequest);
                ((SensorDisplayViewModel)liveDisplay.ViewModelToRequest).AddDisplay(item);
                return;
            }
            RemoteTrendingAndLoggingViewModel trend = Workspaces.OfType<RemoteTrendingAndLoggingViewModel>().FirstOrDefault() ?? new RemoteTrendingAndLoggingViewModel(UserAccessLevel, dataProxy);
            ViewModelRequest(trend);
            trend.AddItem(item);
        }

        /// <summary>
        /// The Sensor Configuration Editor: the sensor in a backup file the user picks opens
        /// offline and editable, with no site, endpoint or sensor link.
        /// </summary>
        [MediatorMessageSink("AddSrFromXML", ParameterType = typeof(string))]
        public void AddSrFromXML(string message)
        {
            Microsoft.Win32.OpenFileDialog dlg = SensorDetailsViewModel.BackupFileDialog();
            if (dlg.ShowDialog() == false)
                return;
            XmlDocument doc = new XmlDocument() { XmlResolver = null };
            doc.Load(dlg.FileName);
            string decimalSeparator = SensorDetailsViewModel.BackupDecimalSeparator(doc);
            SensorConfiguration sensor = new SensorConfiguration();
            foreach (XmlNode node in doc.DocumentElement.SelectSingleNode("/DalvevioSensorBackup/ConfigurationData").ChildNodes)
            {
                try
                {
                    if (node.NodeType != XmlNodeType.Comment)
                        SensorDetailsViewModel.SetBackupValue(sensor, node, decimalSeparator);
                }
                catch
                { }
            }
            ViewModelRequest(new SensorSetupViewModel(Guid.Empty, null, sensor, dataProxy, null, true, true, UserAccessLevel));
        }

        /// <summary>
        /// The sensor parameters a trend or display bookmark holds are ticked in the tree and go
        /// into the workspace the bookmark just opened; a parameter whose sensor is not in the
        /// tree is skipped.
        /// </summary>
        [MediatorMessageSink("AddSensorLogTrendFromBookmark", ParameterType = typeof(NavigationBookmarkTreeviewItem))]
        public void AddSensorLogTrendFromBookmark(NavigationBookmarkTreeviewItem bookmark)
        {
            List<NavigationSensorDisplayTreeViewItem> items = NavigationRoot.FindCheckedChildNodes(true).Concat(NavigationRoot.FindCheckedChildNodes(false)).OfType<NavigationSensorDisplayTreeViewItem>().ToList();
            SensorDisplayViewModel display = ActiveWorkspace as SensorDisplayViewModel;
            foreach (SensorParameterXML parameter in bookmark.Bookmark.SensorParameters)
            {
                NavigationSensorDisplayTreeViewItem item = items.FirstOrDefault(i => i.SensorToView.ID == parameter.SensorID && i.LogGroupToDisplay == parameter.LogGroupToDisplay
                    && i.TypeOfDisplay == parameter.LiveParameterTypeToDisplay && i.ParameterName == parameter.ParameterName);
                if (item == null)
                    continue;
                item.IsChecked = true;
                if (display != null)
                    display.AddDisplay(item);
                else
                    ((RemoteTrendingAndLoggingViewModel)ActiveWorkspace).AddItem(item);
            }
        }

        /// <summary>
        /// A sensor ticked or unticked under a sensor management display goes into, or out of,
        /// that display.
        /// </summary>
        [MediatorMessageSink("EditSensorManagementDisplay", ParameterType = typeof(NavigationSelectableSensorTreeViewItem))]
        public void EditSensorManagementDisplay(NavigationSelectableSensorTreeViewItem item)
        {
            AddSensorManagementDisplayFromXML(item.GetParentOfType<NavigationSensorManagementDisplayTreeViewItem>().Name);
            ((SensorManagementDisplayViewModel)ActiveWorkspace).AddDisplay(item);
        }
        #endregion

        private SensorManagementDisplayViewModel FindSensorManagementDisplay(string name)
        {
            return Workspaces.OfType<SensorManagementDisplayViewModel>().FirstOrDefault(w => w.DisplayName == name);
        }
    }
}
