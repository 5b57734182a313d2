/*
 * Lets an engineering-level user read and change the database service's endpoint settings: the two
 * HTTP endpoints' ports and enabled flags, the DNS identity, and service credentials. The
 * constructor loads the current values through the injected data-persistence proxy, and the get
 * commands can rebuild that proxy first, either plainly or after a logon dialog. Saving runs on a
 * BackgroundWorker that writes the settings through the database proxy, then stops and starts the
 * service through a separate configuration-service client. It also updates local application
 * settings when the edited server is this client's own service address. Progress and a localized
 * error string flow back to bound properties, and mediator messages can swap the proxy or start
 * the service again.
 */
using System;
using System.ComponentModel;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Windows;
using System.Resources;
using Infralution.Localization.Wpf;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Security;
using Dalvevio.Cryptography;

using MVVMFramework;

namespace FenveRia.ViewModels.ConfigurationViewModels
{
#region FenveRia Database server configuration

    /// <summary>
    /// DatabaseProxy is reassigned by SetupProxy and ChangeConnectionProxyRequest, so every later
    /// read or save uses whichever proxy was set last.
    /// </summary>
    public class DatabaseServerViewModel : WorkspaceViewModel
    {

        #region DatabaseServerViewModel Constructor

        /// <summary>
        /// The proxy must already carry an endpoint with a binding, since its binding name is read
        /// at once. The initial read uses that proxy as given, and a failed read sets
        /// ErrorInformation instead of throwing out of the constructor.
        /// </summary>
        public DatabaseServerViewModel(FenveRia.ViewModels.DatabasePersistenceService.DataPersistenceClient proxy)
            : base(AccessLevel.Engineering)
        {
            DatabaseProxy = proxy;
            // The save compares ServerAddress with this same setting to decide whether local
            // settings change, and uses it to build the configuration-service URI.
            ServerAddress = ViewModels.Properties.Settings.Default.ServiceAddress;

            if (DatabaseProxy.Endpoint.Binding.Name == "BasicHttpBinding")
            {
                GetConfiguration(false, false);
            }
            else
            {
                GetConfiguration(false, true);
            }
            
            // Progress reporting must be on, or the ReportProgress calls in DoWork and
            // RestartDatabaseService would throw. The handlers are wired before any
            // SetConfiguration call can start the worker.
            bgwSaveSettings = new BackgroundWorker();
            bgwSaveSettings.WorkerReportsProgress = true;
            bgwSaveSettings.DoWork +=new DoWorkEventHandler(bgwSaveSettings_DoWork);
            bgwSaveSettings.ProgressChanged +=new ProgressChangedEventHandler(bgwSaveSettings_ProgressChanged);
            bgwSaveSettings.RunWorkerCompleted +=new RunWorkerCompletedEventHandler(bgwSaveSettings_RunWorkerCompleted);

            ErrorInformation=string.Empty;

            // Registration lets the mediator route the RestartDatabaseService and
            // ChangeConnectionProxyRequest messages to the sink methods below.
            MediatorProperty.Register(this);
	    }



        #endregion DatabaseServerViewModel Constructor

        #region Properties bound to user interface

        #region Display properties bound to user interface
        
        /// <summary>
        /// Holds text such as "50%" while a save runs, and is cleared to empty when the worker
        /// completes.
        /// </summary>
        public string CompletionPercentage
        {
            get { return completionPercentage; }
            set { completionPercentage = value; OnPropertyChanged("CompletionPercentage"); }
        }

        public string ServerAddress
        {
            get { return serverAddress; }
            set { serverAddress = value; OnPropertyChanged("ServerAddress"); }
        }

        public string UserName
        {
            get
            {
                return userName;
            }
            set
            {
                userName = value;
                OnPropertyChanged("UserName");
            }
        }


        /// <summary>
        /// A plain auto-property with no change notification. It is set here only by the secure
        /// path of SetupProxy, and the save converts it with ToInsecureString when building the
        /// settings it sends.
        /// </summary>
        public SecureString SecurePassword { get; set; }

        
        public int BasicHttpDatabasePort
        {
            get { return basicHttpDatabasePort; }
            set { basicHttpDatabasePort = value; OnPropertyChanged("BasicHttpDatabasePort"); }
        }

        public bool BasicHttpConnectionEnabled
        {
            get
            {
                return basicHttpConnectionEnabled;
            }
            set
            {
                basicHttpConnectionEnabled = value;
                OnPropertyChanged("BasicHttpConnectionEnabled");
            }
        }

        public int WSHttpDatabasePort
        {
            get
            {
                return wsHttpDatabasePort;
            }
            set
            {
                wsHttpDatabasePort = value;
                OnPropertyChanged("WSHttpDatabasePort");
            }
        }

        public string DNSIdentity
        {
            get { return dnsIdentity; }
            set { dnsIdentity = value; OnPropertyChanged("DNSIdentity"); }
        }

        public bool WSHttpConnectionEnabled
        {
            get
            {
                return wsHttpConnectionEnabled;
            }
            set
            {
                wsHttpConnectionEnabled = value;
                OnPropertyChanged("WSHttpConnectionEnabled");
            }
        }

        /// <summary>
        /// Flipped by EditUserSettingsCommand.
        /// </summary>
        public bool UserSettingsEnabled
        {
            get { return userSettingsEnabled; }
            set { userSettingsEnabled = value; OnPropertyChanged("UserSettingsEnabled"); }
        }

        #endregion Display properties bound to user interface

        #region Commands Bound to user Interface

        public System.Windows.Input.ICommand EditUserSettingsCommand
        {
            get
            {
                // Each read of the property returns a new RelayCommand, and no can-execute
                // predicate is passed for this one.
                return new RelayCommand(param => EnableUserSettings());
            }
        }

        public System.Windows.Input.ICommand GetConfigurationCommand
        {
            get
            {
                // Rebuilds a plain proxy from ServerAddress and BasicHttpDatabasePort before
                // reading, and is gated by IsValidConfiguration.
                return new RelayCommand(
                    param => GetConfiguration(true,false),
                    param => IsValidConfiguration
                    );
            }
        }

        public System.Windows.Input.ICommand GetSecureConfigurationCommand
        {
            get
            {
                // Rebuilds the proxy through the logon dialog and message-secured binding before
                // reading.
                return new RelayCommand(
                    param => GetConfiguration(true, true),
                    param => IsValidConfiguration
                    );
            }
        }

        public System.Windows.Input.ICommand SetConfigurationCommand
        {
            get
            {
                // Starts the background save, with the same gate as the get commands.
                return new RelayCommand(
                    param => SetConfiguration(),
                    param => IsValidConfiguration
                    );
            }
        }

        /// <summary>
        /// True when at least one endpoint is enabled. With both flags false, the get and set
        /// commands are disabled.
        /// </summary>
        private Boolean IsValidConfiguration
        {
            get
            {
                return (WSHttpConnectionEnabled || basicHttpConnectionEnabled);
            }
        }
        #endregion Commands bound to user Interface

        #endregion Properties bound to user interface

        #region Background thread methods

        /// <summary>
        /// Runs on the worker thread. e.Result ends as an empty string on success or as a message
        /// that RunWorkerCompleted copies into ErrorInformation.
        /// </summary>
        void bgwSaveSettings_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = string.Empty;
            bgwSaveSettings.ReportProgress(0);

            // Blocks a save that would disable the endpoint the current proxy talks through on
            // that same host. For example, a proxy on BasicHttpBinding whose ListenUri host equals
            // ServerAddress, with BasicHttpConnectionEnabled false, returns UpdateFailedText and
            // sends nothing. If ServerAddress names another host, the check passes.
            if(  (DatabaseProxy.Endpoint.Binding.Name == "BasicHttpBinding" 
                    && !BasicHttpConnectionEnabled
                    && ServerAddress == DatabaseProxy.Endpoint.ListenUri.Host)
                ||
                (DatabaseProxy.Endpoint.Binding.Name == "WSHttpBinding"
                    && !WSHttpConnectionEnabled
                    && ServerAddress == DatabaseProxy.Endpoint.ListenUri.Host) )
            {
                e.Result = rm.GetString("UpdateFailedText", CultureManager.UICulture);
                return;
            }

            try
            {
                // Starts from the server's current settings, so any fields not overwritten below
                // keep their server values.
                FenveRia.Contracts.EndpointConnectionSettings endpointConfiguration = DatabaseProxy.GetServerConfiguration();
                endpointConfiguration.BasicHttpConnectionEnabled = BasicHttpConnectionEnabled;
                endpointConfiguration.BasicHttpDatabaseServicePort = BasicHttpDatabasePort;
                endpointConfiguration.WSHttpConnectionEnabled = WSHttpConnectionEnabled;
                endpointConfiguration.WSHttpDatabaseServicePort = WSHttpDatabasePort;
                endpointConfiguration.DNSIdentity = DNSIdentity;
                endpointConfiguration.UserName = UserName;
                endpointConfiguration.Password = SecurePassword.ToInsecureString();

                bgwSaveSettings.ReportProgress(10);

                // create configuration proxy
                try
                {
                    // The configuration binding allows sends up to 23 hours, an unbounded receive,
                    // and two minutes each to open and close.
                    BasicHttpBinding binding = Helpers.BindingHelper.CreateBasicBinding();
                    binding.SendTimeout = new TimeSpan(23, 0, 0);
                    binding.ReceiveTimeout = TimeSpan.MaxValue;
                    binding.OpenTimeout = new TimeSpan(0, 2, 0);
                    binding.CloseTimeout = new TimeSpan(0, 2, 0);

                    EndpointAddress endptAddr = new EndpointAddress(
                        new Uri("http://" + ServerAddress + ":" + Properties.Settings.Default.ConfigurationServicePort + "/FenveRia/Services"),
                        EndpointIdentity.CreateDnsIdentity(Properties.Settings.Default.ConfigurationServiceDNSIdentity));

                    configProxy = new ServiceConfigurationProxy.FenveRiaServiceManagerClient(binding, endptAddr);
                    configProxy.ChannelFactory.CreateChannel();

                    try
                    {
                        // The connection is tested before anything changes, so an unreachable
                        // configuration service leaves the server settings untouched and yields
                        // LogInFailedTitleText.
                        configProxy.TestConnection();

                        bgwSaveSettings.ReportProgress(20);
                        // Online
                        DatabaseProxy.SetServerConfiguration(endpointConfiguration);
                        bgwSaveSettings.ReportProgress(30);
                        configProxy.StopDatabaseService();
                        bgwSaveSettings.ReportProgress(50);
                        configProxy.StartDatabaseService();
                        bgwSaveSettings.ReportProgress(70);

                        e.Result = string.Empty;

                        // Local settings change only when the edited server is this client's
                        // configured service address. The stored port follows
                        // DatabaseLocalConnectionType, and any other type leaves the port as it
                        // was. Progress reaches 100 only in this branch; otherwise it stops at 70
                        // until completion clears it.
                        if (Properties.Settings.Default.ServiceAddress == ServerAddress)
                        {
                            switch (Properties.Settings.Default.DatabaseLocalConnectionType)
                            {
                                case Helpers.LocalConnectionEndpointType.BasicHttpConnection:
                                    Properties.Settings.Default.DatabaseConnectionPort = BasicHttpDatabasePort;
                                    break;
                                case Helpers.LocalConnectionEndpointType.WSHttpConnection:
                                    Properties.Settings.Default.DatabaseConnectionPort = WSHttpDatabasePort;
                                    break;
                            }
                            Properties.Settings.Default.DatabaseDNSIdentity = DNSIdentity;
                            Properties.Settings.Default.Save();
                            bgwSaveSettings.ReportProgress(100);
                        }

						// The worker thread cannot notify UI-bound colleagues directly. Invoke
						// marshals the ResetRequest broadcast to the dispatcher and blocks the
						// worker until it finishes.
						Application.Current.Dispatcher.Invoke(
							new Action(() =>
							{
								MediatorProperty.NotifyColleagues("ResetRequest", string.Empty);
							}));
                    }
                    catch (Exception)
                    {
                        // Any failure from the test through the restart and reset gives this same
                        // text.
                        e.Result = rm.GetString("LogInFailedTitleText", CultureManager.UICulture);

                    }
                }
                catch
                {
                    e.Result = rm.GetString("LogInFailedTitleText", CultureManager.UICulture);
                }
            }
            catch (Exception ex)
            {
                // The exception message is tried as a resource key. When no resource matches,
                // GetString returns null and the raw message is shown.
                e.Result = rm.GetString(ex.Message,CultureManager.UICulture) ?? ex.Message;
            }
        }

        /// <summary>
        /// BackgroundWorker raises this on the thread that started it, so the bound property is set
        /// there; for example, 30 becomes "30%".
        /// </summary>
        void bgwSaveSettings_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            CompletionPercentage = e.ProgressPercentage.ToString() + "%";
        }

        void bgwSaveSettings_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // An empty result clears any earlier error text.
            ErrorInformation = e.Result.ToString();
            CompletionPercentage = string.Empty;
        }

        #endregion Background thread methods

        #region Modeless dialog methods

        /// <summary>
        /// Replaces DatabaseProxy, either with a plain client or with a message-secured client
        /// built from the logon dialog's answers.
        /// </summary>
        private void SetupProxy(bool secureConnection = false)
        {
            if (!secureConnection)
            {
                BasicHttpBinding serverBinding = Helpers.BindingHelper.CreateBasicBinding();
                EndpointAddress serverEnpointAddress = new EndpointAddress(
                    new Uri("http://" + ServerAddress + ":" + BasicHttpDatabasePort + "/FenveRia/Services/"));

                DatabaseProxy = new FenveRia.ViewModels.DatabasePersistenceService.DataPersistenceClient(serverBinding, serverEnpointAddress);
            }
            else
            {
                FenveRia.Contracts.Site site = new FenveRia.Contracts.Site();
                site.Host = ServerAddress;
                // This fixed port is handed to the logon dialog along with the host.
                site.WSHttpNetworkDiscoveryPort = 8771;

                // launch logon dialog box asking for LAN logon credentials.
                ViewModels.Dialogs.EndpointLogonViewModel vm =
                    new ViewModels.Dialogs.EndpointLogonViewModel(site);

                Window connectionDialog = new Window
                {
                    Title = rm.GetString("DatabaseServerLogOnText", CultureManager.UICulture),
                    Content = vm,
                    ShowInTaskbar = false,
                    Topmost = true,
                    ResizeMode = ResizeMode.NoResize,
                    Owner = Application.Current.MainWindow,
                    SizeToContent = SizeToContent.WidthAndHeight
                };

                // When the view model requests closing, setting DialogResult closes the modal
                // window. ShowDialog blocks until the window closes, and the code after it runs
                // whatever the result, using whatever the view model holds.
                vm.OnRequestClose += (s, e) => connectionDialog.DialogResult = true;

                connectionDialog.ShowDialog();

                // create target endpoint
                WSHttpBinding serverBinding = Helpers.BindingHelper.CreateSecureMessageBinding();
                serverBinding.Security.Message.ClientCredentialType = MessageCredentialType.UserName;

                // The address comes from the dialog's IPAddress and Port rather than
                // ServerAddress, while the expected DNS identity comes from the current
                // DNSIdentity property.
                EndpointAddress serverEndpointAddress = new EndpointAddress(
                    new Uri("http://" + vm.IPAddress + ":" + vm.Port + "/FenveRia/Services/secure"),
                    EndpointIdentity.CreateDnsIdentity(DNSIdentity));

                DatabaseProxy = new FenveRia.ViewModels.DatabasePersistenceService.DataPersistenceClient(serverBinding, serverEndpointAddress);

                // Manually configure the server certificate
                ClientCredentials clientCredentials = new ClientCredentials();
                clientCredentials.UserName.UserName = vm.UserName;
                clientCredentials.UserName.Password = vm.SecurePassword.ToInsecureString();
                clientCredentials.ServiceCertificate.Authentication.CertificateValidationMode = System.ServiceModel.Security.X509CertificateValidationMode.None;
                clientCredentials.ServiceCertificate.Authentication.RevocationMode = X509RevocationMode.NoCheck;

                // The existing ClientCredentials behavior is removed first because the endpoint's
                // behavior collection is keyed by type and rejects a second instance.
                DatabaseProxy.Endpoint.Behaviors.RemoveAll<ClientCredentials>();
                DatabaseProxy.Endpoint.Behaviors.Add(clientCredentials);

                DatabaseProxy.ChannelFactory.CreateChannel();

                // Copies the dialog's credentials into this view model so the next save sends them
                // to the server.
                SecurePassword = vm.SecurePassword;
                UserName = vm.UserName;
            }
        }

        /// <summary>
        /// setupProxyRequired selects whether the proxy is rebuilt first, and secureConnection
        /// selects which kind.
        /// </summary>
        private void GetConfiguration(bool setupProxyRequired, bool secureConnection)
        {
            ErrorInformation=string.Empty;

            if (setupProxyRequired)
            {
                // This call sits outside the try, so an exception from SetupProxy reaches the
                // caller instead of setting ErrorInformation.
                SetupProxy(secureConnection);
            }

            try
            {
                // Each bound field is overwritten from the server's answer, raising change
                // notifications one by one.
                FenveRia.Contracts.EndpointConnectionSettings endpointConfiguration = DatabaseProxy.GetServerConfiguration();

                BasicHttpConnectionEnabled = endpointConfiguration.BasicHttpConnectionEnabled;
                BasicHttpDatabasePort = endpointConfiguration.BasicHttpDatabaseServicePort;
                WSHttpConnectionEnabled = endpointConfiguration.WSHttpConnectionEnabled;
                WSHttpDatabasePort = endpointConfiguration.WSHttpDatabaseServicePort;
                DNSIdentity = endpointConfiguration.DNSIdentity;
            }
            catch
            {
                // On failure, any fields not yet assigned keep their previous values.
                ErrorInformation=rm.GetString("UpdateFailedText",CultureManager.UICulture);
            }
        }

        private void SetConfiguration()
        {
            ErrorInformation = string.Empty;
            // RunWorkerAsync throws while the worker is busy, so a repeated click during a save is
            // ignored.
            if (!bgwSaveSettings.IsBusy)
            {
                bgwSaveSettings.RunWorkerAsync();
            }
        }

        #endregion Modeless dialog methods

        #region Modeless dialog flags


        /// <summary>
        /// Each call inverts the flag, so two clicks return it to its first value.
        /// </summary>
        private void EnableUserSettings()
        {
            UserSettingsEnabled = !UserSettingsEnabled;
        }

        #endregion Modeless dialog flags

        #region Mediated event handers

        /// <summary>
        /// Starts the database service at the host of the first site returned for "Local Machine",
        /// using a fresh configuration-service client, and reports 10% through the save worker.
        /// </summary>
        [MediatorMessageSinkAttribute("RestartDatabaseService", ParameterType = typeof(string))]
        public void RestartDatabaseService(string Message)
        {

            SecureString secureStringPassword;
            string server;

            secureStringPassword = new SecureString();
            server = string.Empty;

            bgwSaveSettings.ReportProgress(10);

            // Indexing [0] needs at least one site in the result; an empty result throws here.
            FenveRia.Contracts.Site thisSite =
            DatabaseProxy.GetCompanySites("Local Machine")[0];

            BasicHttpBinding binding = Helpers.BindingHelper.CreateBasicBinding();

            EndpointAddress endptAddr = new EndpointAddress(
                new Uri("http://" + thisSite.Host + ":" + Properties.Settings.Default.ConfigurationServicePort + "/FenveRia/Services"),
                EndpointIdentity.CreateDnsIdentity(Properties.Settings.Default.ConfigurationServiceDNSIdentity));

            configProxy = new ServiceConfigurationProxy.FenveRiaServiceManagerClient(binding, endptAddr);

            configProxy = new ServiceConfigurationProxy.FenveRiaServiceManagerClient(binding, endptAddr);

            ClientCredentials clientCredentials = new ClientCredentials();
            clientCredentials.UserName.UserName = server;
            clientCredentials.UserName.Password = secureStringPassword.ToInsecureString();
            clientCredentials.ServiceCertificate.Authentication.CertificateValidationMode = System.ServiceModel.Security.X509CertificateValidationMode.None;
            clientCredentials.ServiceCertificate.Authentication.RevocationMode = X509RevocationMode.NoCheck;

            configProxy.Endpoint.Behaviors.RemoveAll<ClientCredentials>();
            configProxy.Endpoint.Behaviors.Add(clientCredentials);

            // The channel is created before the call, matching the sequence used in the save.
            configProxy.ChannelFactory.CreateChannel();

            configProxy.StartDatabaseService();
        }

        /// <summary>
        /// Swaps in the proxy from the message without reloading the bound fields; the next get or
        /// save goes through the new proxy.
        /// </summary>
        [MediatorMessageSinkAttribute("ChangeConnectionProxyRequest", ParameterType = typeof(LocalConnectionSettings))]
        public void ChangeConnectionProxyRequest(LocalConnectionSettings localConnectionSettings)
        {
            // set view configuration
            DatabaseProxy = localConnectionSettings.DatabaseProxy;
        }
        #endregion Mediated event handers

        #region Private variables and constants

        /// <summary>
        /// This is replaced by SetupProxy and mediator messages, and is read by both the UI-thread
        /// and worker-thread paths.
        /// </summary>
        FenveRia.ViewModels.DatabasePersistenceService.DataPersistenceClient DatabaseProxy;
        /// <summary>
        /// The save and RestartDatabaseService each assign a new client here before use.
        /// </summary>
        ServiceConfigurationProxy.FenveRiaServiceManagerClient configProxy;

        /// <summary>
        /// Every user-facing text in this view model is looked up here with the current UI culture.
        /// </summary>
        private readonly ResourceManager rm = new ResourceManager(
            "FenveRia.ViewModels.Resources.LanguageStrings",
            Assembly.GetExecutingAssembly());

        private BackgroundWorker bgwSaveSettings;

        private string completionPercentage;
        private string serverAddress;
        private string userName;
        private int basicHttpDatabasePort;
        private bool basicHttpConnectionEnabled;
        private int wsHttpDatabasePort;
        private string dnsIdentity;
        private bool wsHttpConnectionEnabled;
        private bool userSettingsEnabled;

        #endregion Private variables and constants
    }
#endregion FenveRia Database server configuration
}
