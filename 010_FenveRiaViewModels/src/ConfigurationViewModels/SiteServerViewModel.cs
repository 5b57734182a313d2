/*
 * Backs a workspace for viewing and changing one site server's endpoint settings: enabled
 * connection types, ports, DNS identity and credentials. Initialize builds a network-connections
 * client for the site, choosing the binding from the connection type the site record enables, then
 * loads the server's current settings into the bindable properties. UpdateCommand hands the edited
 * values to a BackgroundWorker. The worker pushes the values to the server and restarts the sensor
 * communications service through a separately built configuration client. It writes the new ports
 * into every stored site with the same host and, for the site currently logged into, into the
 * application settings. It then rebuilds the proxies, notifies the navigation tree and returns a
 * result string that RunWorkerCompleted turns into an error message or a close request.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Security;
using System.ComponentModel;
using System.ServiceModel;
using System.ServiceModel.Description;
using FenveRia.Contracts;
using FenveRia.ViewModels.NavigationTreeView;
using FenveRia.ViewModels.DatabasePersistenceService;
using FenveRia.ViewModels.NetworkConnectionsServiceProxy;
using FenveRia.ViewModels.ServiceConfigurationProxy;
using FenveRia.ViewModels.Dialogs;
using FenveRia.ViewModels.Helpers;
using MVVMFramework;
using Dalvevio.Cryptography;
using SensorCommunication.Contracts;
using EndpointConnectionSettings = SensorCommunication.Contracts.EndpointConnectionSettings;
using FenveRia.ViewModels.Properties;
using Infralution.Localization.Wpf;
using System.Resources;
using System.Reflection;

namespace FenveRia.ViewModels.ConfigurationViewModels
{
    /// <summary>
    /// Requires the Admin access level through the base constructor. networkProxy stays null until
    /// Initialize runs, for example through GotFocusCommand, so Initialize must have built a client
    /// before an update can reach the server.
    /// </summary>
    public class SiteServerViewModel : WorkspaceViewModel
    {
		#region Fields

        /// <summary>
        /// Logon view model for the edited endpoint. Its SiteInformation is the site record edited
        /// here, and its IPAddress, Port and credentials address the secure connection built in
        /// Initialize.
        /// </summary>
        private readonly EndpointLogonViewModel endpointConnnection;
        private readonly DataPersistenceClient dataProxy;
        /// <summary>
        /// Replaced on every Initialize call. The update path uses whichever client was built last,
        /// and afterwards the same instance is handed to the navigation item.
        /// </summary>
        private NetworkConnectionsClient networkProxy;
	    /// <summary>
	    /// Built fresh on each update against the site's host and the configured
	    /// configuration-service port. It is used only to stop and start the sensor communications
	    /// service.
	    /// </summary>
	    private FenveRiaServiceManagerClient configProxy;
        /// <summary>
        /// Taken from the logon view model at construction. Its Host selects which stored sites an
        /// update rewrites and which host the configuration client targets.
        /// </summary>
        private Site siteItem;
        private NavigationSiteTreeViewItem navSite;
        /// <summary>
        /// Runs the update off the UI thread and reports progress so UpdateProgress moves from 10
        /// to 80 during the steps. Its IsBusy flag gates CanSave.
        /// </summary>
        private BackgroundWorker bgwUpdate;

        /// <summary>
        /// Localized strings; the failure text shown after an update comes from here in the current
        /// UI culture.
        /// </summary>
        private ResourceManager rm = new ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", Assembly.GetExecutingAssembly());

        /// <summary>
        /// These values mirror the server's EndpointConnectionSettings: Initialize fills them from
        /// the server and an update sends them back as a new settings object.
        /// </summary>
        private string dnsIdentity;
            private bool basicHttpConnectionEnabled;
            private bool wsHttpConnectionEnabled;
            private int basicHttpNetworkDiscoveryPort;
            private int wsHttpNetworkDiscoveryPort;
            private int basicHttpSensorCommunicationPort;
            private int wsHttpSensorCommunicationPort;
        private string username;
        /// <summary>
        /// Held as a SecureString and converted to plain text only when a settings object is built.
        /// </summary>
        private SecureString password;
        private bool userSettingsEnabled;
        private bool isUpdating;
        private int updateProgress;
		/// <summary>
		/// Created on first access so bindings always receive the same command instance.
		/// </summary>
		private ICommand _updateSiteCommand;
        private RelayCommand gotFocusCommand;
		#endregion // Fields
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the SiteServerViewModel.
        /// </summary>
        public SiteServerViewModel(NavigationSiteTreeViewItem navigationSiteItem, EndpointLogonViewModel endpointToEdit, DataPersistenceClient DatabaseProxy) : base(MVVMFramework.AccessLevel.Admin)
        {
            // The constructor only stores references and wires the worker. It makes no network
            // call, so the properties keep default values until Initialize runs.
            this.endpointConnnection = endpointToEdit;
            this.dataProxy = DatabaseProxy;
            this.siteItem = endpointConnnection.SiteInformation;
            this.DisplayName = endpointConnnection.SiteInformation.SiteName;
            this.navSite = navigationSiteItem;
            
            this.bgwUpdate = new BackgroundWorker()
            {
                WorkerSupportsCancellation = true,
                WorkerReportsProgress = true
            };
            // Handlers are attached once here. BackgroundWorker raises ProgressChanged and
            // RunWorkerCompleted on the thread that called RunWorkerAsync when that thread has a
            // synchronization context, as the WPF UI thread does.
            this.bgwUpdate.DoWork += bgwUpdate_DoWork;
            this.bgwUpdate.ProgressChanged += bgwUpdate_ProgressChanged;
            this.bgwUpdate.RunWorkerCompleted += bgwUpdate_RunWorkerCompleted;
        }

        

        /// <summary>
        /// Runs after DoWork ends. e.Result is the empty string on success and the localized
        /// failure text otherwise, so ErrorInformation becomes either empty or the message.
        /// </summary>
        void bgwUpdate_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            IsUpdating = false;
            ErrorInformation = e.Result.ToString();
            UpdateProgress = 0;
            // Makes WPF re-query CanExecute. CanSave depends on bgwUpdate.IsBusy, which changed
            // without any user input that would trigger a re-query, so without this the update
            // buttons could stay disabled.
            CommandManager.InvalidateRequerySuggested();
            // The workspace asks to close only after a successful run, so a failure stays visible.
            if (string.IsNullOrEmpty(e.Result as string))
                MediatorProperty.NotifyColleagues<WorkspaceViewModel>("ViewModelRequestClose", this);
        }

        /// <summary>
        /// Receives the percentages reported by DoWork (10, 20, 40, 60, 80). The completed handler
        /// puts the value back to 0.
        /// </summary>
        void bgwUpdate_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.UpdateProgress = e.ProgressPercentage;
        }

        /// <summary>
        /// Performs the update on the worker thread and lets no exception escape. Any failure
        /// inside the try block becomes the localized message in e.Result, while success sets
        /// e.Result to an empty string.
        /// </summary>
        void bgwUpdate_DoWork(object sender, DoWorkEventArgs e)
        {
            // Snapshot of the edited properties taken at the start, so later edits do not change
            // what is sent. The SecureString is turned into the plain string the settings object
            // carries.
            var settings = new EndpointConnectionSettings()
            {
                DNSIdentity = this.DNSIdentity,
                BasicHttpConnectionEnabled = this.BasicHttpConnectionEnabled,
                BasicHttpNetworkDiscoveryPort = this.BasicHttpNetworkDiscoveryPort,
                BasicHttpSensorCommunicationPort = this.BasicHttpSensorCommunicationPort,
                WSHttpConnectionEnabled = this.WSHttpConnectionEnabled,
                WSHttpNetworkDiscoveryPort = this.WSHttpNetworkDiscoveryPort,
                WSHttpSensorCommunicationPort = this.WSHttpSensorCommunicationPort,
                UserName = this.UserName,
                Password = StringCryptography.ToInsecureString(SecurePassword)
            };

            //report intial progress
            this.bgwUpdate.ReportProgress(10);
            try
            {
                var configClient = BindingHelper.CreateBasicBinding();
                var configAddress = new System.ServiceModel.EndpointAddress(new Uri("http://" + siteItem.Host + ":" + Settings.Default.ConfigurationServicePort + "/FenveRia/Services"), EndpointIdentity.CreateDnsIdentity(Settings.Default.ConfigurationServiceDNSIdentity));
                configProxy = new FenveRiaServiceManagerClient(configClient, configAddress);
                // The returned channel is not kept; the calls below go through configProxy itself.
                configProxy.ChannelFactory.CreateChannel();

                this.bgwUpdate.ReportProgress(20);
                // Uses the network client from the last Initialize. If none was built, the field
                // is null, and the resulting exception lands in the catch and produces the failure
                // message.
                this.networkProxy.SetServerConfiguration(settings);
                this.bgwUpdate.ReportProgress(40);
                // The service is stopped and then started so it runs with the settings just
                // stored. A failure in either call skips all the local updates below.
                this.configProxy.StopSensorCommunicationsService();
                this.bgwUpdate.ReportProgress(60);
                this.configProxy.StartSensorCommunicationsService();
                this.bgwUpdate.ReportProgress(80);
                //update the current settings so next time the server is opened the user sees the correct settings
                //find the current site settings
                foreach (Company comp in dataProxy.GetAllCompanies())
                {
                    foreach (Site aSite in dataProxy.GetCompanySites(comp.CompanyName))
                    {
                        if (aSite.Host == siteItem.Host)
                        {
                            //Update the site settings locally and in the data source to ensure that next time user logs in these are the new settings
                            ApplyEndpointSettings(aSite, settings);
                            dataProxy.UpdateOrAddSite(aSite);

                            //now if this is the site that is currently logged into we need to update the application settings to reflect the new connection settings
                            if (aSite.Host == Settings.Default.ServiceAddress)
                            {
                                // Only the port pair for the local connection type is copied. For
                                // WSHttpConnection, the WSHttp discovery and sensor ports are
                                // taken. Any other value leaves both local ports untouched while
                                // DNSIdentity is still saved.
                                switch (Settings.Default.LocalConnectionType)
                                {
                                    case LocalConnectionEndpointType.BasicHttpConnection:
                                        Settings.Default.LocalConnectionNetworkDiscoveryPort = aSite.BasicHttpNetworkDiscoveryPort;
                                        Settings.Default.LocalConnectionSensorCommsPort = aSite.BasicHttpSensorCommunicationPort;
                                        break;
                                    case LocalConnectionEndpointType.WSHttpConnection:
                                        Settings.Default.LocalConnectionNetworkDiscoveryPort = aSite.WSHttpNetworkDiscoveryPort;
                                        Settings.Default.LocalConnectionSensorCommsPort = aSite.WSHttpSensorCommunicationPort;
                                        break;
                                }

                                Settings.Default.DNSIdentity = aSite.DNSIdentity;
                                Settings.Default.Save();
                            }
                        }
                    }
                }

                // Cleared on the worker thread; the completed handler later overwrites it with
                // e.Result anyway.
                ErrorInformation = null;

                //update the remote proxy used at navigation level: the site takes the new settings
                //and the proxy is built again on its new address
                ApplyEndpointSettings(siteItem, settings);
                // Runs before this view model's Initialize, which reads the logon view model's
                // SiteInformation, IPAddress, Port and credentials to build the new network
                // client.
                endpointConnnection.Initialize();
                // Rebuilds networkProxy and reloads the properties from the server. Its own errors
                // are swallowed, so a failure here still ends in a success result.
                Initialize();
                // The rebuilt client is handed to the navigation item before listeners are told
                // its credentials changed.
                navSite.NetworkProxy = networkProxy;
                MediatorProperty.NotifyColleagues<NavigationSiteTreeViewItem>("SensorCommsCredentialsChanged", navSite);
                // The empty string is the success signal that RunWorkerCompleted checks before
                // requesting close.
                e.Result = "";
            }
            catch (Exception)
            {
                // Any exception, from the network, the data store or Settings.Save, yields the
                // same generic message. Steps completed before the failure are not undone.
                e.Result = rm.GetString("LogInFailedTitleText", CultureManager.UICulture);
            }
        }
        #endregion // Constructor

        #region Public Properties

        /// <summary>
        /// Like every property below, the setter raises PropertyChanged unconditionally, even when
        /// the value is unchanged.
        /// </summary>
        public string DNSIdentity 
        {
            get
            {
                return this.dnsIdentity;
            }
            set
            {
                dnsIdentity = value;
                base.OnPropertyChanged("DNSIdentity");
            }
        }
        public bool BasicHttpConnectionEnabled
        {
            get
            {
                return this.basicHttpConnectionEnabled;
            }
            set
            {
                basicHttpConnectionEnabled = value;
                base.OnPropertyChanged("BasicHttpConnectionEnabled");
            }
        }
        public bool WSHttpConnectionEnabled
        {
            get
            {
                return this.wsHttpConnectionEnabled;
            }
            set
            {
                wsHttpConnectionEnabled = value;
                base.OnPropertyChanged("WSHttpConnectionEnabled");
            }
        }
        public int BasicHttpNetworkDiscoveryPort
        {
            get
            {
                return this.basicHttpNetworkDiscoveryPort;
            }
            set
            {
                basicHttpNetworkDiscoveryPort = value;
                base.OnPropertyChanged("BasicHttpNetworkDiscoveryPort");
            }
        }
        public int WSHttpNetworkDiscoveryPort 
        {
            get
            {
                return this.wsHttpNetworkDiscoveryPort;
            }
            set
            {
                wsHttpNetworkDiscoveryPort = value;
                base.OnPropertyChanged("WSHttpNetworkDiscoveryPort");
            }
        }
        public int BasicHttpSensorCommunicationPort 
        {
            get
            {
                return this.basicHttpSensorCommunicationPort;
            }
            set
            {
                basicHttpSensorCommunicationPort = value;
                base.OnPropertyChanged("BasicHttpSensorCommunicationPort");
            }
        }
        public int WSHttpSensorCommunicationPort 
        {
            get
            {
                return this.wsHttpSensorCommunicationPort;
            }
            set
            {
                wsHttpSensorCommunicationPort = value;
                base.OnPropertyChanged("WSHttpSensorCommunicationPort");
            }
        }
        public string UserName 
        {
            get
            {
                return this.username;
            }
            set
            {
                username = value;
                this.OnPropertyChanged("UserName");
            }
        }
        public SecureString SecurePassword 
        {
            get
            {
                return this.password;
            }
            set
            {
                this.password = value;
                this.OnPropertyChanged("Password");
            }
        
        }
        /// <summary>
        /// Toggled by EditUserSettingsCommand; nothing else in this class sets it.
        /// </summary>
        public bool UserSettingsEnabled 
        {
            get
            {
                return this.userSettingsEnabled;
            }
            set
            {
                this.userSettingsEnabled = value;
                this.OnPropertyChanged("UserSettingsEnabled");
            }
        }
        /// <summary>
        /// Set to true just before the worker starts and back to false in the completed handler.
        /// </summary>
        public bool IsUpdating 
        {
            get
            {
                return this.isUpdating;
            }
            set
            {
                this.isUpdating = value;
                this.OnPropertyChanged("IsUpdating");
            }
        }
        public int UpdateProgress 
        {
            get
            {
                return this.updateProgress;
            }
            set
            {
                this.updateProgress = value;
                this.OnPropertyChanged("UpdateProgress");
            }
        }

        /// <summary>
        /// A new RelayCommand is created on every get. It can execute only under CanSave: at least
        /// one connection type enabled and no update running.
        /// </summary>
        public ICommand EditUserSettingsCommand
        {
            get
            {
                return new RelayCommand(param => this.EnableUserSettings(), param => this.CanSave);
            }
        }
        
        private void EnableUserSettings()
        {
            this.UserSettingsEnabled = !this.UserSettingsEnabled;
        }

        public ICommand UpdateCommand
        {
            get
            {
                if (_updateSiteCommand == null)
                {
                    // IsUpdating is raised before the worker starts. CanSave guards this with
                    // IsBusy because RunWorkerAsync throws InvalidOperationException while the
                    // worker is already running.
                    _updateSiteCommand = new RelayCommand(param => {
                            this.IsUpdating = true;
                            bgwUpdate.RunWorkerAsync();
                        },
                        param => this.CanSave);
                }
                return _updateSiteCommand;
            }
        }

		/// <summary>
        /// Returns true if this object's Save command can execute.
        /// </summary>
        public bool CanSave
        {
            get 
            {
                // Example: with both connection flags false, this returns false whatever the
                // worker state, so at least one connection type must stay enabled to send
                // settings.
                if (!this.WSHttpConnectionEnabled && !this.BasicHttpConnectionEnabled)
                {
                    return false;
                }
                if (this.bgwUpdate.IsBusy)
                {
                    return false;
                }
                return true;
            }
        }

        public ICommand GotFocusCommand
        {
            get
            {
                if (gotFocusCommand == null)
                {
                    // Each focus event re-runs Initialize, which on success overwrites the edited
                    // flags, ports and DNS identity with the server's values; UserName and
                    // SecurePassword are not touched.
                    gotFocusCommand = new RelayCommand(param => this.Initialize());
                }
                return gotFocusCommand;
            }
        }
        #endregion // Public Properties

        #region Public Methods
        /// <summary>
        /// Picks the binding from the site record. BasicHttp wins when both flags are set, WSHttp
        /// builds a secure client with credentials, and when neither is set it falls back to the
        /// same basic client. Every exception is swallowed, leaving the properties at their
        /// previous values.
        /// </summary>
        public void Initialize()
        {
            // This local hides the siteItem field and reads the logon view model's current
            // SiteInformation instead.
            var siteItem = this.endpointConnnection.SiteInformation;

            try
            {
                EndpointConnectionSettings currentSettings;
                if (siteItem.BasicHttpConnectionEnabled)
                {
                    var releaseNetworkBinding = BindingHelper.CreateBasicBinding();
                    var address = new EndpointAddress(new Uri("http://" + siteItem.Host + ":" + siteItem.BasicHttpNetworkDiscoveryPort + "/SensorCommunication/Services/"));
                    this.networkProxy = new NetworkConnectionsClient(releaseNetworkBinding, address);
                }
                else if(siteItem.WSHttpConnectionEnabled)
                {
                    var releaseNetworkBinding = BindingHelper.CreateSecureMessageBinding();
                    var endpoint = EndpointIdentity.CreateDnsIdentity(siteItem.DNSIdentity);
                    // The secure address uses the logon view model's IPAddress and Port rather
                    // than the site's host and WSHttp ports. The site's DNSIdentity is the
                    // expected service identity.
                    var address = new EndpointAddress(new Uri("http://" + endpointConnnection.IPAddress + ":" + this.endpointConnnection.Port + "/SensorCommunication/Services/secure"), endpoint);
                    this.networkProxy = new NetworkConnectionsClient(releaseNetworkBinding, address);

                    //and its credentials
                    ClientCredentials userCredentials = new ClientCredentials();
                    userCredentials.UserName.UserName = endpointConnnection.UserName;
                    // Credentials come from the logon view model, not from the UserName and
                    // SecurePassword properties edited in this workspace.
                    userCredentials.UserName.Password = StringCryptography.ToInsecureString(endpointConnnection.SecurePassword);

                    userCredentials.ServiceCertificate.Authentication.RevocationMode = System.Security.Cryptography.X509Certificates.X509RevocationMode.NoCheck;

                    // An endpoint's behavior collection holds at most one item per type, and
                    // adding a second of the same type throws, so any existing ClientCredentials
                    // is removed first.
                    this.networkProxy.Endpoint.Behaviors.RemoveAll<ClientCredentials>();
                    this.networkProxy.Endpoint.Behaviors.Add(userCredentials);

                    this.networkProxy.ChannelFactory.CreateChannel();
                }
                else
                {
                    var releaseNetworkBinding = BindingHelper.CreateBasicBinding();
                    var address = new EndpointAddress(new Uri("http://" + siteItem.Host + ":" + siteItem.BasicHttpNetworkDiscoveryPort + "/SensorCommunication/Services/"));
                    this.networkProxy = new NetworkConnectionsClient(releaseNetworkBinding, address);
                }

                // This is the only call here that talks to the server. If it throws, networkProxy
                // has already been replaced by the new client, but no property changes.
                currentSettings = this.networkProxy.GetServerConfiguration();
                this.DNSIdentity = currentSettings.DNSIdentity;
                this.BasicHttpConnectionEnabled = currentSettings.BasicHttpConnectionEnabled;
                this.BasicHttpNetworkDiscoveryPort = currentSettings.BasicHttpNetworkDiscoveryPort;
                this.BasicHttpSensorCommunicationPort = currentSettings.BasicHttpSensorCommunicationPort;
                this.WSHttpConnectionEnabled = currentSettings.WSHttpConnectionEnabled;
                this.WSHttpNetworkDiscoveryPort = currentSettings.WSHttpNetworkDiscoveryPort;
                this.WSHttpSensorCommunicationPort = currentSettings.WSHttpSensorCommunicationPort;
            }
            catch (Exception)
            {
                //do nothing
            }
        }
        /// <summary>
        /// Copies the ports and DNS identity of the settings sent to the server into a site record
        /// </summary>
        private static void ApplyEndpointSettings(Site site, EndpointConnectionSettings settings)
        {
            // The enabled flags, user name and password are not copied, so a site record keeps its
            // previous connection-type flags.
            site.WSHttpNetworkDiscoveryPort = settings.WSHttpNetworkDiscoveryPort;
            site.WSHttpSensorCommunicationPort = settings.WSHttpSensorCommunicationPort;

            site.BasicHttpNetworkDiscoveryPort = settings.BasicHttpNetworkDiscoveryPort;
            site.BasicHttpSensorCommunicationPort = settings.BasicHttpSensorCommunicationPort;
            site.DNSIdentity = settings.DNSIdentity;
        }

        /// <summary>
        /// Update the settings on this site
        /// </summary>
        private void UpdateSite()
        {
            // Synchronous variant of the worker's update: the same steps without progress reports.
            // On success it requests closing directly without rebuilding the proxy or re-applying
            // settings to siteItem, so navSite receives the client from the last Initialize.
            var settings = new EndpointConnectionSettings()
            {
                DNSIdentity = this.DNSIdentity,
                BasicHttpConnectionEnabled = this.BasicHttpConnectionEnabled,
                BasicHttpNetworkDiscoveryPort = this.BasicHttpNetworkDiscoveryPort,
                BasicHttpSensorCommunicationPort = this.BasicHttpSensorCommunicationPort,
                WSHttpConnectionEnabled = this.WSHttpConnectionEnabled,
                WSHttpNetworkDiscoveryPort = this.WSHttpNetworkDiscoveryPort,
                WSHttpSensorCommunicationPort = this.WSHttpSensorCommunicationPort,
                UserName = this.UserName,
                Password = StringCryptography.ToInsecureString(SecurePassword)
            };
            
            try
            {
                var configClient = BindingHelper.CreateBasicBinding();
                var configAddress = new System.ServiceModel.EndpointAddress(new Uri("http://" + siteItem.Host + ":" + Settings.Default.ConfigurationServicePort + "/FenveRia/Services"), EndpointIdentity.CreateDnsIdentity(Settings.Default.ConfigurationServiceDNSIdentity));
                configProxy = new FenveRiaServiceManagerClient(configClient, configAddress);
                configProxy.ChannelFactory.CreateChannel();

                this.networkProxy.SetServerConfiguration(settings);
                this.configProxy.StopSensorCommunicationsService();
                this.configProxy.StartSensorCommunicationsService();

                //update the current settings so next time the server is opened the user sees the correct settings

                //find the current site settings
                foreach (Company comp in dataProxy.GetAllCompanies())
                {
                    foreach (Site aSite in dataProxy.GetCompanySites(comp.CompanyName))
                    {
                        if (aSite.Host == siteItem.Host)
                        {
                            //Update the site settings locally and in the data source to ensure that next time user logs in these are the new settings
                            ApplyEndpointSettings(aSite, settings);
                            dataProxy.UpdateOrAddSite(aSite);

                            //now if this is the site that is currently logged into we need to update the application settings to reflect the new connection settings
                            if (aSite.Host == Settings.Default.ServiceAddress)
                            {
                                switch (Settings.Default.LocalConnectionType)
                                {
                                    case LocalConnectionEndpointType.BasicHttpConnection:
                                        Settings.Default.LocalConnectionNetworkDiscoveryPort = aSite.BasicHttpNetworkDiscoveryPort;
                                        Settings.Default.LocalConnectionSensorCommsPort = aSite.BasicHttpSensorCommunicationPort;
                                        break;
                                    case LocalConnectionEndpointType.WSHttpConnection:
                                        Settings.Default.LocalConnectionNetworkDiscoveryPort = aSite.WSHttpNetworkDiscoveryPort;
                                        Settings.Default.LocalConnectionSensorCommsPort = aSite.WSHttpSensorCommunicationPort;
                                        break;
                                }
                                
                                Settings.Default.DNSIdentity = aSite.DNSIdentity;
                                Settings.Default.Save();
                            }
                        }
                    }
                }

                ErrorInformation = null;

                //update the remote proxy used at navigation level
                navSite.NetworkProxy = networkProxy;
                MediatorProperty.NotifyColleagues<NavigationSiteTreeViewItem>("SensorCommsCredentialsChanged", navSite);
                MediatorProperty.NotifyColleagues<WorkspaceViewModel>("ViewModelRequestClose", this);
            }
            catch (Exception)
            {
                // A failure only sets ErrorInformation, so the workspace stays open with the
                // message.
                ErrorInformation = rm.GetString("LogInFailedTitleText", CultureManager.UICulture);
            }
        }
        #endregion // Public Methods
		#region Dispose

        /// <summary>
        /// Child classes can override this method to perform 
        /// clean-up logic, such as removing event handlers.
        /// </summary>
        protected override void OnDispose()
        {
            try
            {
                // networkProxy is null if Initialize never built a client. That exception and any
                // exception from closing are swallowed, and the finally block still runs the base
                // cleanup.
                networkProxy.Close();
            }
            catch
            {
                //do nothing
            }
            finally
            {
                base.OnDispose();
            }
        }

        #endregion
    }
}
