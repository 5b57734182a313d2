/*
 * Tree node view model for one site under a company node. It connects to the sensor communication
 * service through either a plain HTTP proxy or a WS-HTTP proxy with credentials. Online, its
 * children are three sensor network nodes; offline, they are sensor nodes loaded from the database
 * on a background worker. LoadChildren calls SetupProxy, which can loop through logon dialogs
 * until a test call succeeds or the user gives up, and the LogonSuccessful flag it sets decides
 * whether children are built. Login and Logout switch the LoginRequired/LogoutRequired pair and
 * broadcast "SensorCommsCredentialsChanged", so the same site under another main node follows and
 * can reuse these credentials. Mediator sinks also refresh the name, add new sensors and swap the
 * database proxy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using FenveRia.Contracts;
using System.Resources;
using System.Reflection;
using MVVMFramework;
using Dalvevio.WPF.Controls.Models;
using System.Net;
using HydroLinkProtocol;
using SensorCommunication.Contracts;
using FenveRia.ViewModels.Database;
using System.Windows.Controls;
using FenveRia.ViewModels.Helpers;
using FenveRia.ViewModels.NetworkConnectionsServiceProxy;
using System.ComponentModel;
using System.ServiceModel;
using Dalvevio.Cryptography;
using System.Globalization;
using FenveRia.ViewModels.ConfigurationViewModels;
using System.ServiceModel.Description;
using System.ServiceModel.Security;
using FenveRia.ViewModels.DatabasePersistenceService;
using FenveRia.ViewModels.Dialogs;
using Infralution.Localization.Wpf;

namespace FenveRia.ViewModels.NavigationTreeView
{
    /// <summary>
    /// Site Tree View Model
    /// </summary>
    public class NavigationSiteTreeViewItem : NavigationTreeViewItem
    {
        /// <summary>
        /// Site item of this node
        /// </summary>
        private Site siteItem;
        /// <summary>
        /// Data Proxy
        /// </summary>
        private DataPersistenceClient dataProxy;
        /// <summary>
        /// Network Proxy
        /// </summary>
        private NetworkConnectionsClient networkProxy;
        /// <summary>
        /// Is the original name of this item
        /// </summary>
        private string originalName = string.Empty;
        /// <summary>
        /// The background worker to load the children senors
        /// </summary>
        private System.ComponentModel.BackgroundWorker bgwLoadChildren;
        /// <summary>
        /// Have we logged on to the sensor communication service?
        /// </summary>
        private bool LogonSuccessful = false;
        /// <summary>
        /// Backing field for LoginRequired; set in the constructor and flipped by Login, Logout and
        /// a successful WS-HTTP logon in SetupProxy.
        /// </summary>
        private bool loginRequired;
        /// <summary>
        /// Backing field for LogoutRequired; it is always set to the opposite of loginRequired when
        /// either changes through Login, Logout or SetupProxy.
        /// </summary>
        private bool logoutRequired;
        /// <summary>
        /// Sensor list filled by the offline branch of LoadChildren and read by
        /// bgwLoadChildren_DoWork on the worker thread, so it must be assigned before
        /// RunWorkerAsync is called.
        /// </summary>
        private SensorConfiguration[] sensors;
        /// <summary>
        /// Shared by every instance; each lookup passes a culture, so the same key can be read in
        /// the current UI language or, in IsLocalConnectionText, in every supported language.
        /// </summary>
        private static ResourceManager rm = new ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", System.Reflection.Assembly.GetExecutingAssembly());
        /// <summary>
        /// Written by bgwLoadChildren_DoWork before the first progress report and read by
        /// bgwLoadChildren_ProgressChanged to build the "current/total" suffix on the name.
        /// </summary>
        private int totalChildrenToAdd;
        /// <summary>
        /// True by default, so LoadChildren may reuse another node's proxy; Login overrides it for
        /// a single LoadChildren call and then restores true.
        /// </summary>
        private bool searchForOtherNodes = true;


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="site">Site to base node on</param>
        /// <param name="parent">Parent of node</param>
        /// <param name="client">Database proxy</param>
        public NavigationSiteTreeViewItem(Site site, NavigationCompanyTreeViewItem parent, DataPersistenceClient client, bool remoteSites, bool isOffLineConnection, AccessLevel RequiredAccessLevel)
            : base(parent, true, isOffLineConnection, RequiredAccessLevel)
        {
            // The site and proxy are stored before anything else because UpdateLanguages and the
            // login checks below read them.
            siteItem = site;
            dataProxy = client;
            Name = site.SiteName;
            // originalName keeps the name without the loading or progress suffixes that
            // LoadChildren and the worker append to Name.
            originalName = Name;
            EnableRemoteSites = remoteSites;
            // Called after originalName is set, so a local connection named in any supported
            // language is renamed to the text of the current UI culture.
            UpdateLanguages();

            // Online sites need a login when they are the local connection and the settings choose
            // WS-HTTP, or when the site itself has WS-HTTP enabled; otherwise loginRequired keeps
            // its default false.
            if (!isOffLineConnection)
            {
                if (((IsLocalConnectionText(originalName) && Properties.Settings.Default.LocalConnectionType == Helpers.LocalConnectionEndpointType.WSHttpConnection)) || siteItem.WSHttpConnectionEnabled)
                {
                    LoginRequired = true;
                }
            }
            else
            {
                //Offline connection doesn't need logged in
                LoginRequired = false;
            }
            // The worker and its handlers are created once here and reused by every offline load;
            // WorkerReportsProgress must be true or ReportProgress in DoWork would throw.
            bgwLoadChildren = new System.ComponentModel.BackgroundWorker() { WorkerReportsProgress = true };
            bgwLoadChildren.DoWork += new DoWorkEventHandler(bgwLoadChildren_DoWork);
            bgwLoadChildren.ProgressChanged += new ProgressChangedEventHandler(bgwLoadChildren_ProgressChanged);
            bgwLoadChildren.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgwLoadChildren_RunWorkerCompleted);
        }

        /// <summary>
        /// Gets the network proxy
        /// </summary>
        public NetworkConnectionsClient NetworkProxy
        {
            // Other nodes for the same site read this proxy in LoadChildren to copy its
            // ClientCredentials, so replacing it also changes what they receive.
            get { return this.networkProxy; }
            set { this.networkProxy = value; }
        }

        /// <summary>
        /// Update the languages available for this node
        /// </summary>
        public override void UpdateLanguages()
        {
            // Only a name equal to the local connection text in some language is rewritten; for
            // example, a node named in German becomes the English text once the UI culture is
            // English, and ordinary site names are left alone.
            if (IsLocalConnectionText(this.originalName))
            {
                // originalName is updated as well as Name, so later IsLocalConnectionText checks
                // and progress suffixes use the new text.
                originalName = rm.GetString("LocalConnectionText", CultureManager.UICulture);
                Name = originalName;
            }
        }

        /// <summary>
        /// Gets the data proxy
        /// </summary>
        public DataPersistenceClient DataProxy
        {
            // Read-only here, but ChangeConnectionProxyRequest can replace the underlying field
            // when the local connection changes.
            get { return this.dataProxy; }
        }

        /// <summary>
        /// Gets the site this tree node refers to
        /// </summary>
        public Site SiteItem
        {
            get { return this.siteItem; }
            set { this.siteItem = value; }
        }

        /// <summary>
        /// Delete site request
        /// </summary>
        public ICommand DeleteSiteCommand
        {
            get
            {
                // Each read builds a new RelayCommand with no CanExecute, so the command is always
                // enabled and DeleteSite does its own checks.
                return new RelayCommand(param => this.DeleteSite());
            }
        }

        /// <summary>
        /// Edit site request
        /// </summary>
        public ICommand EditSiteCommand
        {
            get
            {
                return new RelayCommand(param => this.EditSite());
            }
        }

        /// <summary>
        /// Edit site request
        /// </summary>
        public ICommand EditSiteServerCommand
        {
            get
            {
                // Unlike the other commands, this one is enabled only when the user's access level
                // is Configuration or higher.
                return new RelayCommand(param => this.EditSiteServer(), param => this.UserAccessLevel >= AccessLevel.Configuration);
            }
        }


        /// <summary>
        /// The login command.
        /// </summary>
        public ICommand LoginCommand
        {
            get
            {
                // Broadcasts the change but turns off the search for other nodes, so a login from
                // this command never borrows another node's credentials.
                return new RelayCommand(param => this.Login(true, false));
            }
        }

        /// <summary>
        /// Gets or sets if a login is required
        /// </summary>
        public bool LoginRequired
        {
            get { return this.loginRequired; }
            set 
            {
                loginRequired = value;
                // Raising the change lets bound menu items show or hide the login option.
                OnPropertyChanged("LoginRequired");
            }
        }

        /// <summary>
        /// The logout command.
        /// </summary>
        public ICommand LogoutCommand
        {
            get
            {
                // Logout(true) also broadcasts, so copies of this site under other main nodes log
                // out as well.
                return new RelayCommand(param => this.Logout(true));
            }
        }

        /// <summary>
        /// Gets or sets if a logout is required
        /// </summary>
        public bool LogoutRequired
        {
            get { return this.logoutRequired; }
            set 
            {
                logoutRequired = value;
                OnPropertyChanged("LogoutRequired");
            }
        }

        /// <summary>
        /// Checks if a string is a local connection name
        /// </summary>
        /// <param name="textToCheck"></param>
        /// <returns></returns>
        public bool IsLocalConnectionText(string textToCheck)
        {
            // Every Language value is turned into a CultureInfo from its enum name, so each name
            // must be a culture name CultureInfo accepts; the first exact, case-sensitive match
            // returns true.
            foreach (Language lang in Enum.GetValues(typeof(Language)))
            {
                if (rm.GetString("LocalConnectionText", new System.Globalization.CultureInfo(lang.ToString())) == textToCheck)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Delete selected node
        /// </summary>
        private void DeleteSite()
        {
            // Nothing is deleted unless the user answers Yes.
            if (MessageBox.Show(rm.GetString("AreYouSureText", CultureManager.UICulture), rm.GetString("ConfirmationText", CultureManager.UICulture), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                // The local connection site is never deleted; the user gets the no-modification
                // message instead.
                if (!IsLocalConnectionText(SiteItem.SiteName))
                {
                    // The company is fetched by ID, and its sites are then counted by company
                    // name.
                    Company com = dataProxy.GetCompanyByID(SiteItem.CompanyID);
                    // Deletion needs at least two sites, so the company is never left without one.
                    // Sensors are fetched by company and original site name and removed from the
                    // bottom up: points, then calibrations, then the sensor, and the site last.
                    if (dataProxy.GetCompanySites(com.CompanyName).Count() > 1) //and we can only delete sites if there is more than one
                    {
                        //We only delete connections if this isn't the local connections

                        //Get sensors
                        SensorConfiguration[] sensors = dataProxy.GetSensors(Parent.Name, originalName);
                        //Loop round all sensors

                        for (int i = 0; i < sensors.Count(); i++)
                        {
                            //Get calibrations
                            Calibration[] cals = dataProxy.GetCalibrationsForSensor(sensors[i].ID);

                            // Points are deleted before their calibration, and customer sensor
                            // calibrations are handled the same way below; only the
                            // CustomerCalibration type is fetched for that second pass.
                            for (int k = 0; k < cals.Count(); k++)
                            {
                                //Delete points for this calibration
                                dataProxy.DeleteAllPointsForCalibration(cals[k].ID);

                                //Delete the calibration
                                dataProxy.DeleteCalibration(cals[k].ID);

                            }

                            //Get sensor calibrations for this sensor
                            Calibration[] scals = dataProxy.GetSensorCalibrationForSensor(sensors[i].ID, (int)SensorCalibrationType.CustomerCalibration);

                            // Same points-before-calibration order as the loop above, applied to
                            // the sensor calibrations of this sensor.
                            for (int l = 0; l < scals.Count(); l++)
                            {
                                //Delete points for this calibration
                                dataProxy.DeleteAllPointsForSensorCalibration(scals[l].ID);

                                //Delete the calibration
                                dataProxy.DeleteSensorCalibration(scals[l].ID);

                            }
                            //delete sensor
                            dataProxy.DeleteSensorConfiguration(sensors[i].ID);
                        }

                        //Persist the deleted node
                        dataProxy.DeleteSite(SiteItem.ID);
                        //This is required to update the sites collection on the companys
                        base.MediatorProperty.NotifyColleagues<NavigationTreeViewItem>("DeleteSiteRequest", this);
                        //Dispose of our node 
                        Dispose();
                    }
                    else
                    {
                        // Reached when the company has one site or fewer; nothing has been deleted
                        // at this point.
                        MessageBox.Show(rm.GetString("MinimumOneSiteRequired", CultureManager.UICulture));
                    }
                }
                else
                {
                    // Reached for the local connection; the database is not touched.
                    MessageBox.Show(rm.GetString("NoRecordModificationText", CultureManager.UICulture));
                }
            }
        }

        /// <summary>
        /// Edits a site
        /// </summary>
        private void EditSite()
        {
            // Goes through the base RequestViewModel, which broadcasts "ViewModelRequest" with a
            // new SiteViewModel for this site ID.
            RequestViewModel(new SiteViewModel(SiteItem.ID, DataProxy));
        }
        /// <summary>
        /// Edits the server
        /// </summary>
        private void EditSiteServer()
        {
            // The logon view model is handed to SiteServerViewModel at the end, whether or not its
            // dialog was shown.
            EndpointLogonViewModel logon = null;

            // The WS-HTTP discovery port is defaulted before the logon view model is built, so the
            // model is created from a site with a non-zero port.
            if (SiteItem.WSHttpNetworkDiscoveryPort == 0)
                SiteItem.WSHttpNetworkDiscoveryPort = 8734;


            logon = new EndpointLogonViewModel(SiteItem);

            // The remaining zero ports are filled from the local connection settings after the
            // logon view model was built from the site.
            if (SiteItem.BasicHttpNetworkDiscoveryPort == 0)
                SiteItem.BasicHttpNetworkDiscoveryPort = Properties.Settings.Default.LocalConnectionNetworkDiscoveryPort;
            if (SiteItem.BasicHttpSensorCommunicationPort == 0)
                SiteItem.BasicHttpSensorCommunicationPort = Properties.Settings.Default.LocalConnectionSensorCommsPort;
            if (SiteItem.WSHttpNetworkDiscoveryPort == 0)
                SiteItem.WSHttpNetworkDiscoveryPort = Properties.Settings.Default.LocalConnectionNetworkDiscoveryPort;
            if (SiteItem.WSHttpSensorCommunicationPort == 0)
                SiteItem.WSHttpSensorCommunicationPort = Properties.Settings.Default.LocalConnectionSensorCommsPort;

            // For the local connection, the enabled flags are forced to match the configured
            // connection type, so only one mode is on.
            if (IsLocalConnectionText(SiteItem.SiteName))
            {
                switch (Properties.Settings.Default.LocalConnectionType)
                {
                    case LocalConnectionEndpointType.WSHttpConnection:
                        {
                            SiteItem.WSHttpConnectionEnabled = true;
                            SiteItem.BasicHttpConnectionEnabled = false;
                        }

                        break;
                    case LocalConnectionEndpointType.BasicHttpConnection:
                        {
                            SiteItem.WSHttpConnectionEnabled = false;
                            SiteItem.BasicHttpConnectionEnabled = true;
                        }
                        break;
                }
            }


            // The logon dialog is shown only when plain HTTP is off, that is, when the site uses
            // the credentialed WS-HTTP endpoint.
            if (SiteItem.BasicHttpConnectionEnabled == false)
            {
                Window connectionDialog = new Window
                {
                    Title = rm.GetString("SensorCommunicationServiceLogonText", CultureManager.UICulture),
                    Content = logon,
                    ShowInTaskbar = false,
                    //Activate when show in task is false
                    Topmost = true,
                    ResizeMode = ResizeMode.NoResize,
                    Owner = Application.Current.MainWindow,
                    SizeToContent = SizeToContent.WidthAndHeight
                };
                // Setting DialogResult on a modal window closes it, so the logon view model's
                // close request ends ShowDialog.
                logon.OnRequestClose += (s, e) => connectionDialog.DialogResult = true;
                // Blocks until the logon view model asks to close or the user closes the window.
                connectionDialog.ShowDialog();
            }
            //Send message with site
            base.MediatorProperty.NotifyColleagues("ViewModelRequest", new SiteServerViewModel(this, logon, this.dataProxy));
        }


        /// <summary>
        /// Loads a secure channel
        /// </summary>
        /// <param name="credentials"></param>
        /// <remarks>
        /// WARNING! We only do this because the DNS identity has become invalid.
        /// </remarks>
        private void CreateSecureChannel(ClientCredentials credentials)
        {
            // Builds a WS-HTTP proxy to the site's host and WS-HTTP discovery port under
            // ".../secure", with an endpoint identity taken from the site's DNSIdentity.
            WSHttpBinding secureBinding = BindingHelper.CreateSecureMessageBinding();
            PermissiveCertificatePolicy.Enact("CN=DalvevioTest");
            EndpointAddress endpoint = new EndpointAddress(new Uri("http://" + SiteItem.Host + ":" + SiteItem.WSHttpNetworkDiscoveryPort.ToString() + "/SensorCommunication/Services/secure"),
                EndpointIdentity.CreateDnsIdentity(SiteItem.DNSIdentity));

            networkProxy = new NetworkConnectionsClient(secureBinding, endpoint);

            // The endpoint behaviours collection holds one item per type, so the default
            // ClientCredentials is removed before the given one is added.
            networkProxy.Endpoint.Behaviors.RemoveAll<ClientCredentials>();
            networkProxy.Endpoint.Behaviors.Add(credentials);
            // A channel is created from the factory with these credentials in place; the returned
            // channel is not kept, and later calls go through networkProxy.
            networkProxy.ChannelFactory.CreateChannel();
        }

        /// <summary>
        /// Sets up the proxy
        /// </summary>
        /// <param name="credentials">Credentials to use</param>
        private void SetupProxy(ClientCredentials credentials = null)
        {
            // For the local connection, the enabled flags follow the configured type; the plain
            // HTTP choice also takes both ports from the settings.
            if (IsLocalConnectionText(SiteItem.SiteName))
            {
                switch (Properties.Settings.Default.LocalConnectionType)
                {
                    case LocalConnectionEndpointType.WSHttpConnection:
                        {
                            SiteItem.BasicHttpConnectionEnabled = false;
                            SiteItem.WSHttpConnectionEnabled = true;
                        }
                        break;
                    case LocalConnectionEndpointType.BasicHttpConnection:
                        {
                            SiteItem.BasicHttpConnectionEnabled = true;
                            SiteItem.WSHttpConnectionEnabled = false;
                            SiteItem.BasicHttpNetworkDiscoveryPort = Properties.Settings.Default.LocalConnectionNetworkDiscoveryPort;
                            SiteItem.BasicHttpSensorCommunicationPort = Properties.Settings.Default.LocalConnectionSensorCommsPort;
                        }
                        break;
                }
            }

            // A site with neither mode enabled is switched to plain HTTP and saved through the
            // data proxy, so the branch below always has a mode to use.
            if (!SiteItem.BasicHttpConnectionEnabled && !SiteItem.WSHttpConnectionEnabled)
            {
                SiteItem.BasicHttpConnectionEnabled = true;
                DataProxy.UpdateOrAddSite(SiteItem);
            }

            // Plain HTTP uses no credentials, and LogonSuccessful is set to true without any call
            // to the service.
            if (SiteItem.BasicHttpConnectionEnabled == true)
            {
                var binding = BindingHelper.CreateBasicBinding();

                // A zero discovery port defaults to 8732 and is written back into the site object.
                if (SiteItem.BasicHttpNetworkDiscoveryPort == 0)
                {
                    SiteItem.BasicHttpNetworkDiscoveryPort = 8732;
                }

                EndpointAddress endpoint = new EndpointAddress(new Uri("http://" + SiteItem.Host + ":" + SiteItem.BasicHttpNetworkDiscoveryPort.ToString() + "/SensorCommunication/Services/"));
                networkProxy = new NetworkConnectionsClient(binding, endpoint);
                LogonSuccessful = true;
            }
            else if (SiteItem.WSHttpConnectionEnabled == true)
            {
                // Repeats until a probe call succeeds or a break gives up. If LogonSuccessful is
                // already true, the loop is skipped and the existing proxy is kept.
                while (LogonSuccessful != true)
                {
                    // A fresh logon view model is built from the site on every pass; its address
                    // and port are used for the endpoint below.
                    EndpointLogonViewModel logon = new EndpointLogonViewModel(SiteItem);
                    // Passed-in credentials, such as those copied from another node, skip the
                    // dialog; the dialog appears only when none are available.
                    if (credentials == null)
                    {
                        Window connectionDialog = new Window
                        {
                            Title = rm.GetString("SensorCommunicationServiceLogonText", CultureManager.UICulture),
                            Content = logon,
                            ShowInTaskbar = false,
                            //Activate when show in task is false
                            Topmost = true,
                            ResizeMode = ResizeMode.NoResize,
                            Owner = Application.Current.MainWindow,
                            SizeToContent = SizeToContent.WidthAndHeight
                        };
                        logon.OnRequestClose += (s, e) => connectionDialog.DialogResult = true;
                        connectionDialog.ShowDialog();
                    }
                    else
                    {
                        logon.Dispose();
                    }
                    try
                    {
                        //Create credentials 
                        if (credentials == null)
                        {
                            // Credentials are built from the dialog's user name and password; the
                            // SecureString password is converted to a plain string for
                            // ClientCredentials.
                            credentials = new ClientCredentials();
                            credentials.UserName.UserName = logon.UserName;
                            credentials.UserName.Password = logon.SecurePassword.ToInsecureString();
                            credentials.ServiceCertificate.Authentication.CertificateValidationMode = X509CertificateValidationMode.None;
                            credentials.ServiceCertificate.Authentication.RevocationMode = System.Security.Cryptography.X509Certificates.X509RevocationMode.NoCheck;
                        }

                        WSHttpBinding secureBinding = BindingHelper.CreateSecureMessageBinding();
                        // The address and port come from the logon view model, not from the site's
                        // Host and port fields.
                        EndpointAddress endpoint = new EndpointAddress(new Uri("http://" + logon.IPAddress + ":" + logon.Port + "/SensorCommunication/Services/secure"),
                            EndpointIdentity.CreateDnsIdentity(SiteItem.DNSIdentity));
                        PermissiveCertificatePolicy.Enact("CN=DalvevioTest");

                        networkProxy = new NetworkConnectionsClient(secureBinding, endpoint);

                        // The default ClientCredentials behaviour is removed first because the
                        // behaviours collection allows only one item of each type.
                        networkProxy.Endpoint.Behaviors.RemoveAll<ClientCredentials>();
                        networkProxy.Endpoint.Behaviors.Add(credentials);

                        networkProxy.ChannelFactory.CreateChannel();

                        try
                        {
                            // GetComPortNames is the logon probe: if it returns, the credentials
                            // were accepted. ToList forces the result to be read.
                            networkProxy.GetComPortNames().ToList();
                            // On success, the flags switch so the UI offers logout instead of
                            // login.
                            LogonSuccessful = true;
                            this.LogoutRequired = true;
                            this.LoginRequired = false;
                        }
                        catch (Exception)
                        {
                            // On failure with a user name, the user can retry; No ends the loop
                            // with LogonSuccessful false, and Yes clears the credentials so the
                            // next pass shows the dialog. A null user name ends the loop without
                            // asking.
                            LogonSuccessful = false;

                            //Login failed
                            if (credentials.UserName.UserName != null)
                            {
                                if (MessageBox.Show(rm.GetString("LogInFailedRetryText", CultureManager.UICulture), rm.GetString("LogInFailedTitleText", CultureManager.UICulture), MessageBoxButton.YesNo) == MessageBoxResult.No)
                                {
                                    break;
                                }
                                else
                                {
                                    //Remove our credentials so we can try again
                                    credentials = null;
                                }
                            }
                            else
                            {
                                //The user might not have put there credentials
                                //in so we just exit
                                break;
                            }
                        }
                    }
                    catch
                    {
                        // Any exception while building the credentials or proxy ends the loop as a
                        // failed logon.
                        LogonSuccessful = false;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Expands this node
        /// </summary>
        public override void LoadChildren()
        {
            // Set to a matching node for the same site under another main node; when that node
            // holds a proxy, its credentials are reused.
            TreeViewItemViewModel siteNode = null;

            //We should check if we already have a networkProxy for this same Site
            List<TreeViewItemViewModel> sites = GetParentOfType<NavigationBaseNode>().FindChildNodesByName(originalName);

            //loop nodes
            if (searchForOtherNodes)
            {
                // The first node with the same name whose company name matches this node's company
                // but whose main node name differs is taken; nodes that throw during the parent
                // lookups are skipped.
                foreach (TreeViewItemViewModel site in sites)
                {
                    TreeViewItemViewModel _parent = site.GetParentOfType<NavigationCompanyTreeViewItem>();
                    try
                    {
                        //comparison 
                        if ((_parent).Name == this.GetParentOfType<NavigationCompanyTreeViewItem>().Name &&
                            site.GetParentOfType<NavigationMainTreeViewItem>().Name != this.GetParentOfType<NavigationMainTreeViewItem>().Name)
                        {
                            //If both the sites are on the same company but not the same database
                            siteNode = site;
                            // Only the first match is used.
                            break;
                        }
                    }
                    catch
                    {
                    }
                }
            }

            // This node sets up its own proxy when no match was found, the match has no proxy yet,
            // or the node is offline.
            if ((siteNode == null ||
                    ((NavigationSiteTreeViewItem)siteNode).NetworkProxy == null) ||
                    (IsOfflineConnection))
            {
                // Online nodes call SetupProxy, which may show logon dialogs. Offline nodes count
                // as logged on and need no service proxy.
                if (IsOfflineConnection != true)
                    SetupProxy();
                else
                    LogonSuccessful = true;

                // Children are rebuilt only after a successful logon; otherwise the node collapses
                // at the else branch.
                if (LogonSuccessful == true)
                {
                    // Clearing first means a repeated expand or reload does not duplicate
                    // children.
                    Children.Clear();

                    if (base.IsOfflineConnection == false)
                    {
                        // Online sites always get three network nodes, one each for the Unknown,
                        // Serial and Socket interface types.
                        base.Children.Add(new NavigationSensorNetworkTreeViewItem(this, HydroLink.IfaceType.Unknown, UserAccessLevel));
                        base.Children.Add(new NavigationSensorNetworkTreeViewItem(this, HydroLink.IfaceType.Serial, UserAccessLevel));
                        base.Children.Add(new NavigationSensorNetworkTreeViewItem(this, HydroLink.IfaceType.Socket, UserAccessLevel));
                    }
                    else
                    {
                        // The local offline site is read with fixed names ("Local Machine", "Local
                        // Connections") rather than its localised display name, and "...Loading"
                        // is appended to Name until the load ends.
                        if (IsLocalConnectionText(originalName))
                        {
                            try
                            {
                                this.Name = this.Name + "..." + rm.GetString("LoadingText", CultureManager.UICulture);
                                sensors = dataProxy.GetSensors("Local Machine", "Local Connections");
                            }
                            catch
                            {
                                // A failed read leaves sensors null, so no background load starts
                                // and the node stays empty.
                                sensors = null;
                            }
                        }
                        else
                        {
                            try
                            {
                                sensors = dataProxy.GetSensors(Parent.Name, originalName);
                            }
                            catch
                            {
                                // Other offline sites are read by company name and original site
                                // name; a failure also leaves sensors null.
                                sensors = null;
                            }
                        }
                        // The worker starts only if it is idle, so a second expand while loading
                        // does not start another load.
                        if (sensors != null)
                        {
                            //Asyncronously load
                            if (!bgwLoadChildren.IsBusy)
                                bgwLoadChildren.RunWorkerAsync();
                        }
                    }
                }
                else
                {
                    // Collapsing after a failed or cancelled logon keeps the tree from showing an
                    // unloaded node as open.
                    this.IsExpanded = false;
                }
            }
            else
            {
                // Passing the matching node's ClientCredentials makes SetupProxy skip the logon
                // dialog on its first pass.
                ClientCredentials credentials = ((NavigationSiteTreeViewItem )siteNode).NetworkProxy.ClientCredentials;
                SetupProxy(credentials);
                // Online nodes get the same three network children as in the branch above.
                if (IsOfflineConnection != true)
                {
                    Children.Clear();
                    Children.Add(new NavigationSensorNetworkTreeViewItem(this, HydroLink.IfaceType.Unknown, UserAccessLevel));
                    Children.Add(new NavigationSensorNetworkTreeViewItem(this, HydroLink.IfaceType.Serial, UserAccessLevel));
                    base.Children.Add(new NavigationSensorNetworkTreeViewItem(this, HydroLink.IfaceType.Socket, UserAccessLevel));
                }

            }
        }

        /// <summary>
        /// Asyncronous work to download the sensors
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bgwLoadChildren_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a worker thread, so each child is added through the dispatcher; the UI-bound
            // Children collection is changed only on the UI thread.
            try
            {
                int current = 0;
                // The total is set before the first progress report, so the label never shows a
                // stale count.
                totalChildrenToAdd = sensors.Count();
                foreach (SensorConfiguration sensor in sensors)
                {
                    current++;
                    // The progress value is the 1-based sensor count, not a percentage; with 10
                    // sensors, the third report makes the label "Name 3/10".
                    bgwLoadChildren.ReportProgress(current);
                    // Invoke waits for each add, so children appear in the same order as the
                    // sensor array.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        Children.Add(new NavigationSensorTreeViewItem(this, sensor, IsOfflineConnection, this.UserAccessLevel));
                    }));
                }

                // Any exception ends the load silently, keeping the children added so far; the
                // name is restored here and again in RunWorkerCompleted.
                Name = originalName;
            }

            catch
            {
            }
        }
        /// <summary>
        /// Progress handlers can run on the thread that started the worker, and the dispatcher call
        /// makes sure Name changes on the UI thread either way.
        /// </summary>
        void bgwLoadChildren_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                // Shows the count loaded so far against the total, for example "Site 4/12".
                Name = originalName + " " +  e.ProgressPercentage.ToString() + "/" + totalChildrenToAdd.ToString();
            }));
        }

        /// <summary>
        /// Removes any loading or progress suffix once the worker finishes, including after an
        /// exception in DoWork.
        /// </summary>
        void bgwLoadChildren_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Name = originalName;
        }

        /// <summary>
        /// Login runs a full LoadChildren; the search flag applies to that one call only and is
        /// then reset to its default of true.
        /// </summary>
        public void Login(bool sendMessage = true, bool enableSearchForNodes = false)
        {
            searchForOtherNodes = enableSearchForNodes;
            LoadChildren();
            searchForOtherNodes = true;
            // The flags change only when logon succeeded; after a failure the login option stays
            // available.
            if (LogonSuccessful == true)
            {
                LoginRequired = false;
                LogoutRequired = true;
            }
            // The broadcast lets other nodes for the same site follow; they receive it with
            // sendMessage false, so the message does not bounce back.
            if (sendMessage == true)
            {
                MediatorProperty.NotifyColleagues("SensorCommsCredentialsChanged", this);
            }
        }

        /// <summary>
        /// Logout resets the flags, clears the children and collapses the node, so the next expand
        /// has to log on again.
        /// </summary>
        public void Logout(bool sendMessage = true)
        {
            LoginRequired = true;
            LogoutRequired = false;
            LogonSuccessful = false;
            Children.Clear();
            this.IsExpanded = false;
            // The proxy is replaced by a secure one with empty ClientCredentials, so other nodes
            // that copy this node's credentials no longer receive the old user.
            CreateSecureChannel(new ClientCredentials());

            if (sendMessage == true)
            {
                MediatorProperty.NotifyColleagues("SensorCommsCredentialsChanged", this);
            }
        }

        #region Mediator
        /// <summary>
        /// Request notifying of update to sensor communication credentials
        /// </summary>
        /// <param name="nodeToUpdate"></param>
        [MediatorMessageSink("SensorCommsCredentialsChanged", ParameterType = typeof(NavigationSiteTreeViewItem))]
        public void SensorCommsCredentialsChanged(NavigationSiteTreeViewItem nodeToUpdate)
        {
            //Pull our main node
            TreeViewItemViewModel mainNode = GetParentOfType<NavigationMainTreeViewItem>();
            // Both main nodes are looked up so that copies of the same site in a different tree
            // branch can be told apart from the sender.
            TreeViewItemViewModel updateMainNode = nodeToUpdate.GetParentOfType<NavigationMainTreeViewItem>();

            // Only a node for the same site ID under a different main node reacts; the sender and
            // other sites ignore the message.
            if (SiteItem.ID == nodeToUpdate.SiteItem.ID && mainNode != updateMainNode)
            {
                // The sender has logged out, so this copy logs out too, without broadcasting
                // again.
                if (nodeToUpdate.LoginRequired == true)
                {
                    Logout(false);
                }

                // The sender has logged in; enabling the search lets LoadChildren find the sender
                // and reuse its credentials without showing a dialog.
                if (nodeToUpdate.LogoutRequired == true)
                {
                    Login(false, true);
                }
            }
        }
        /// <summary>
        /// Notify that the sensors need updating
        /// </summary>
        /// <param name="nodeToUpdate"></param>
        [MediatorMessageSink("UpdateSensorDetailsRequest", ParameterType = typeof(SensorConfiguration))]
        public void UpdateSensorDetailsRequest(SensorConfiguration nodeToUpdate)
        {
            // Only offline nodes reload, because their children come from the database.
            if (IsOfflineConnection)
            {
                // The site is read again so that a node whose site has been deleted does not
                // reload.
                Site site = dataProxy.GetSiteByID(SiteItem.ID);
                if (site != null)
                {
                    // The reload runs on the UI thread because it changes Children and Name, and
                    // the message may arrive from another thread.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        //Load the children of this node of view
                        this.LoadChildren();
                    }));
                }
            }
        }

        /// <summary>
        /// Notify that the site object has been updated
        /// </summary>
        /// <param name="nodeToUpdate"></param>
        [MediatorMessageSink("UpdateSiteRequest", ParameterType = typeof(Site))]
        public void UpdateSiteRequest(Site nodeToUpdate)
        {
            // Runs on the UI thread because Name is bound to the view.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                //Is this the node that requested being updated
                if (this.SiteItem.ID == nodeToUpdate.ID)
                {
                    // Name and originalName are replaced together, so later lookups by name and
                    // the progress suffixes use the new site name.
                    this.SiteItem = nodeToUpdate;
                    this.Name = SiteItem.SiteName;
                    originalName = Name;
                }
            }));
        }

        /// <summary>
        /// Rebuilds sensors node state
        /// </summary>
        /// <param name="nodeToUpdate"></param>
        [MediatorMessageSink("AddSensorsToTreeRequest", ParameterType = typeof(NavigationEndpointTreeViewItem))]
        public void AddSensorsToTreeRequest(NavigationEndpointTreeViewItem nodeToUpdate)
        {
            //We are offline connection since we must have a database proxy
            if (GetParentOfType<NavigationDatabaseTreeViewItem>() != null)
            {
                //We know we are an offline connection now.
                Site site = nodeToUpdate.GetParentOfType<NavigationSiteTreeViewItem>().SiteItem;
                // The sender's company and site are taken from its ancestors; only a node with the
                // same company ID and site ID reacts.
                Company com = nodeToUpdate.GetParentOfType<NavigationCompanyTreeViewItem>().CompanyItem;

                //Can assume there is a NavigationCompanyTreeViewItem in the logic tree

                if (((NavigationCompanyTreeViewItem)this.Parent).CompanyItem.ID == com.ID &&
                    this.SiteItem.ID == site.ID)
                {
                    //The reason we rebuild the sensors like this and not through the constructor of
                    //NavigationSiteTreeViewItem is to preserve state of the children and the selected item.

                    //Add new sensors
                    foreach (SensorConfiguration sens in nodeToUpdate.SensorList)
                    {
                        // Each incoming sensor is looked up among the existing children by sensor
                        // ID, which assumes every child is a sensor node. Missing sensors are
                        // appended and none are removed; for example, children {1,2} with list
                        // {2,3} gain sensor 3.
                        bool sensorFound = false;
                        // Existing children stay as they are, which keeps their expanded and
                        // selected state.
                        foreach (TreeViewItemViewModel child in Children)
                        {
                            //If the sensor is found in our list don't re-add it
                            if (((NavigationSensorTreeViewItem)child).SensorToView.ID == sens.ID)
                            {
                                // The sensor already has a node, so it is skipped.
                                sensorFound = true;
                                break;
                            }
                        }
                        // Sensors added here are always created as offline nodes.
                        if (sensorFound == false)
                        {
                            //we don't add the sensor without the sites
                            this.Children.Add(new NavigationSensorTreeViewItem(this, sens, true, UserAccessLevel));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Change the data proxy
        /// </summary>
        /// <param name="localConnectionSettings"></param>
        [MediatorMessageSink("ChangeConnectionProxyRequest", ParameterType = typeof(LocalConnectionSettings))]
        public void ChangeConnectionProxyRequest(LocalConnectionSettings localConnectionSettings)
        {

            //We have to update our reference for the dataProxy as the local connection changes in the tree view
            dataProxy = localConnectionSettings.DatabaseProxy;

        }
        #endregion
    }
}
