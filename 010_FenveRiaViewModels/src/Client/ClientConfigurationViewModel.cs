/*
 * Backs a client settings screen that edits the database endpoint (address, binding type, port,
 * DNS identity), the sensor communication endpoint, the language, remote sites and display
 * options, and writes them back. The constructor reads the database server configuration through
 * the supplied proxy and logs on to the sensor communication service. It then seeds the bound
 * properties from the stored user settings. The connection-type setters copy ports from those two
 * server snapshots, so the snapshots must exist before the setters run. Saving runs on a
 * BackgroundWorker that tests new clients, shows logon dialogs through the dispatcher, optionally
 * pushes credentials to both services, then persists settings and announces the new clients
 * through the mediator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Diagnostics;
using FenveRia.ViewModels.Database;
using FenveRia.ViewModels.DatabasePersistenceService;
using System.IO;
using System.Xml;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Windows;
using System.ServiceProcess;
using MVVMFramework;
using System.ComponentModel;
using System.Windows.Input;
using System.Globalization;
using DrWPF.Windows.Data;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Dalvevio.WPF.Controls;
using FenveRia.ViewModels.ServiceConfigurationProxy;
using FenveRia.ViewModels.NetworkConnectionsServiceProxy;
using System.Resources;
using Infralution.Localization.Wpf;
using System.Reflection;
using FenveRia.Contracts;
using FenveRia.ViewModels.Helpers;
using FenveRia.ViewModels.Dialogs;

namespace FenveRia.ViewModels.Client
{
    /// <summary>
    /// The class passes AccessLevel.None to the base and then assigns the caller's required level
    /// to UserAccessLevel in the constructor. Property setters raise OnPropertyChanged with literal
    /// names, so renaming a property means changing its string as well.
    /// </summary>
    public class ClientConfigurationViewModel : WorkspaceViewModel
    {
        /// <summary>
        /// Every localized caption and error text in this class is looked up here with
        /// CultureManager.UICulture, so texts follow the culture chosen through SelectedLanguage
        /// rather than the thread default at construction.
        /// </summary>
        ResourceManager rm = new System.Resources.ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", System.Reflection.Assembly.GetExecutingAssembly());
        private const int SERVICE_START_TIMEOUT = 10000;
        /// <summary>
        /// The caller hands in this database client, which serves the initial server configuration
        /// read. A successful v2 save replaces it with the test client that passed the save's
        /// checks.
        /// </summary>
        private DataPersistenceClient databaseProxy;
        /// <summary>
        /// This sensor communication client is created during constructor logon, and its
        /// configuration fills sensorNetworkSettings. A successful save swaps in testNetworkProxy.
        /// </summary>
        private NetworkConnectionsClient networkProxy;
        /// <summary>
        /// These candidate clients are built during a save from the values on screen. They become
        /// databaseProxy and networkProxy only after every step of the v2 save has succeeded,
        /// because each failure returns before the swap.
        /// </summary>
        private DataPersistenceClient testDataProxy;
        private NetworkConnectionsClient testNetworkProxy;
        /// <summary>
        /// Holds a snapshot of the database server's endpoint configuration, and
        /// DatabaseLocalConnectionType copies its ports and DNS identity. If the fetch throws, a
        /// freshly constructed instance stands in, so ports taken from it are whatever that type
        /// holds by default.
        /// </summary>
        private EndpointConnectionSettings dataProxySettings;
        /// <summary>
        /// Set once a probe call on the sensor communication client returns. When it is false, the
        /// constructor uses an empty sensor configuration instead of querying the service.
        /// </summary>
        private bool LogonSuccessful;

        [DllImport("wevtapi.dll", EntryPoint = "EvtExportLog", 
                                        CharSet = CharSet.Auto, 
                                        SetLastError = true)]
        private static extern bool EvtExportLog(
                System.IntPtr sessionHandle,
                string path,
                string query,
                string targetPath,
                [MarshalAs(UnmanagedType.I4)] EventExportLogFlags flags);

        [FlagsAttribute]
        private enum EventExportLogFlags : int
        {
            ChannelPath = 0x1,
            LogFilePath = 0x2,
            TolerateQueryErrors = 0x1000
        }


        /// <summary>
        /// Holds the sensor communication server configuration read after logon.
        /// LocalConnectionType copies its discovery port, sensor port and DNS identity for the
        /// chosen binding.
        /// </summary>
        private SensorCommunication.Contracts.EndpointConnectionSettings sensorNetworkSettings;
        /// <summary>
        /// Runs the save sequence off the UI thread. Its progress reports drive
        /// CompletionPercentage, and its completion sets ErrorInformation.
        /// </summary>
        private BackgroundWorker bgwSaveSettings;
        /// <summary>
        /// Runs the event-log export. CanSaveEventLog keeps the export command disabled while this
        /// worker is busy.
        /// </summary>
        private BackgroundWorker bgwCreateEventLogReport;
        /// <summary>
        /// Maps each binding type to its localized label. UpdateLanguages rebuilds it whenever the
        /// language changes.
        /// </summary>
        private ObservableDictionary<LocalConnectionEndpointType, string> databaseConnectionTypes;
        /// <summary>
        /// Configuration service client, which ConnectToConfigService recreates before each
        /// event-log export.
        /// </summary>
        private ServiceConfigurationProxy.FenveRiaServiceManagerClient configProxy;

        string completionPercentage;
        bool enableRemoteSites;
        bool persistLiveDisplay;
        int graphLineThickness;
        bool secureConnectionSetup;
        string serverAddress;
        ICommand gotFocuCommand;
        ICommand _saveCommand;
        string userName;
        string password;
        ICommand useLocalDatabaseCommand;
        ICommand _createEventLogReportCommand;
        Database.Language selectedLanguage;
        string versionNumber;
        int databaseConnectionPort;
        LocalConnectionEndpointType databaseLocalConnectionType;
        string databaseDnsIdentity;
        int localConnectionNetworkDiscoveryPort;
        int localConnectionSensorCommsPort;
        LocalConnectionEndpointType localConnectionType;
        string dnsIdentity;

        /// <summary>
        /// With a WSHttp sensor connection type stored, construction blocks on modal logon dialogs
        /// until a probe call succeeds. It therefore has to run on the UI thread, with
        /// Application.Current.MainWindow available as owner. If GetServerConfiguration on
        /// dataProxy fails, the failure is tolerated.
        /// </summary>
        public ClientConfigurationViewModel(DataPersistenceClient dataProxy, AccessLevel RequiredAccessLevel) : base(AccessLevel.None)
        {
 
            DisplayName = rm.GetString("ClientConfigurationText", CultureManager.UICulture);
            // Must be created before SelectedLanguage is assigned below. That setter calls
            // UpdateLanguages, which clears and refills this dictionary and would otherwise meet a
            // null reference.
            DatabaseConnectionTypes = new ObservableDictionary<LocalConnectionEndpointType, string>();
            
            UserAccessLevel = RequiredAccessLevel;

            var _lang = CultureInfo.CurrentCulture.IetfLanguageTag.Split('-')[0];
            VersionNumber = "HS0099 v" + Assembly.GetExecutingAssembly().GetName().Version.ToString();

            databaseProxy = dataProxy;
            try
            {
                
                // Must run before SelectedLanguage is assigned, because UpdateLanguages sets
                // DatabaseLocalConnectionType and that setter reads ports from dataProxySettings.
                // Any exception leaves a default settings object instead, so construction goes on
                // without the database service.
                dataProxySettings = databaseProxy.GetServerConfiguration();
            }
            catch { dataProxySettings = new EndpointConnectionSettings(); }

            // Assigning the language applies the culture to CultureManager and the current thread,
            // saves settings and rebuilds the connection-type labels. As a result, DisplayName and
            // the dictionary are written a second time here.
            SelectedLanguage = FenveRia.ViewModels.Properties.Settings.Default.UserLanguage;
            
            // Prefills the site for the logon dialog with the stored address, discovery port and
            // DNS identity. The secure endpoint identity is built from this stored DNS identity
            // even if the address or port is edited in the dialog.
            Site site = new Site();
            site.Host = Properties.Settings.Default.ServiceAddress;
            site.WSHttpNetworkDiscoveryPort = Properties.Settings.Default.LocalConnectionNetworkDiscoveryPort;
            site.DNSIdentity = Properties.Settings.Default.DNSIdentity;

            #region "Log In Sensor Communications
            
            try
            {
                // BasicHttp logon needs no dialog. The client targets the stored address and
                // discovery port, and GetComPortNames serves only as a reachability probe. If the
                // probe throws, the outer catch clears LogonSuccessful.
                if (Properties.Settings.Default.LocalConnectionType == LocalConnectionEndpointType.BasicHttpConnection)
                {
                    BasicHttpBinding basicHttpBinding = BindingHelper.CreateBasicBinding();

                    EndpointAddress endpointAddress = new EndpointAddress(
                        new Uri("http://" + Properties.Settings.Default.ServiceAddress
                                            + ":" + Properties.Settings.Default.LocalConnectionNetworkDiscoveryPort + "/SensorCommunication/Services/"), new System.ServiceModel.Channels.AddressHeader[0]);
                    
                    networkProxy = new NetworkConnectionsClient(basicHttpBinding, endpointAddress);
                    networkProxy.GetComPortNames();
                    LogonSuccessful = true;
                }
                else if (Properties.Settings.Default.LocalConnectionType == LocalConnectionEndpointType.WSHttpConnection)
                {
                    // Repeats the logon dialog until a probe succeeds. If a confirmed dialog's
                    // probe call fails, the loop shows the dialog again. An error while building
                    // the client ends the loop with LogonSuccessful false.
                    while (!LogonSuccessful)
                    {
                        EndpointLogonViewModel view = new EndpointLogonViewModel(site);
                        Window connectionDialog = new Window 
                        { 
                            Title = rm.GetString("SensorCommunicationServiceLogonText", CultureManager.UICulture), 
                            Content = view, 
                            ShowInTaskbar = false, 
                            Topmost = true, 
                            ResizeMode = ResizeMode.NoResize, 
                            Owner = Application.Current.MainWindow, 
                            SizeToContent = SizeToContent.WidthAndHeight 
                        };

                        // The logon view closes itself by raising OnRequestClose. Setting
                        // DialogResult to true closes the modal window and makes ShowDialog return
                        // true, while closing the window any other way yields false or null.
                        view.OnRequestClose += (s, e) => connectionDialog.DialogResult = true;

                        //check results
                        bool? result = connectionDialog.ShowDialog();

                        // Only an explicit true counts as confirmation; false and null both fall
                        // to the message-and-shutdown branch.
                        if (result == true)
                        {
                            try
                            {
                                ClientCredentials clientCredentials = new ClientCredentials();
                                clientCredentials.UserName.UserName = view.UserName;
                                // The secure password from the dialog becomes a plain string here,
                                // because the user-name credential takes a string.
                                clientCredentials.UserName.Password = Dalvevio.Cryptography.StringCryptography.ToInsecureString(view.SecurePassword);
                                // The service certificate is accepted without chain validation or
                                // a revocation lookup. Every secure logon in this class applies
                                // these same two settings.
                                clientCredentials.ServiceCertificate.Authentication.CertificateValidationMode = System.ServiceModel.Security.X509CertificateValidationMode.None;
                                clientCredentials.ServiceCertificate.Authentication.RevocationMode = System.Security.Cryptography.X509Certificates.X509RevocationMode.NoCheck;

                                WSHttpBinding wsHttpBinding = BindingHelper.CreateSecureMessageBinding();

                                // The address uses the IP and port typed into the dialog, but the
                                // DNS identity comes from the stored settings through site. If
                                // that identity does not match what the service presents, opening
                                // the secure channel fails.
                                EndpointAddress endpointAddress = new EndpointAddress(new Uri("http://" + view.IPAddress + ":" + view.Port + "/SensorCommunication/Services/secure"), EndpointIdentity.CreateDnsIdentity(site.DNSIdentity), new System.ServiceModel.Channels.AddressHeader[0]);

                                networkProxy = new NetworkConnectionsClient(wsHttpBinding, endpointAddress);

                                // Endpoint behaviors are keyed by type, so adding a second
                                // ClientCredentials without removing the default one would throw.
                                // The swap must also happen before CreateChannel opens the
                                // factory.
                                networkProxy.Endpoint.Behaviors.RemoveAll<ClientCredentials>();
                                networkProxy.Endpoint.Behaviors.Add(clientCredentials);

                                networkProxy.ChannelFactory.CreateChannel();

                                try
                                {
                                    // ToList forces the returned port names to be enumerated.
                                    // Success marks the logon as done; a failure is swallowed so
                                    // the loop shows the dialog again.
                                    networkProxy.GetComPortNames().ToList();
                                    LogonSuccessful = true;
                                }
                                catch { }
                            }
                            catch
                            {
                                LogonSuccessful = false;
                                break;
                            }
                        }
                        else
                        {
                            // A dismissed dialog is treated as a refusal to log on: a localized
                            // message is shown and the application is asked to shut down.
                            MessageBox.Show(rm.GetString("InvalidUsernamePasswordTerminateText", CultureManager.UICulture), rm.GetString("InvalidUsernamePasswordTitleText", CultureManager.UICulture));
                            Application.Current.Shutdown();
                        }
                    }
                }
            }
            catch { LogonSuccessful = false;  }

            #endregion

            try
            {

                // After a successful logon, the sensor service's own configuration is read.
                // Without a logon, or if that read throws, a default configuration stands in, so
                // LocalConnectionType below still has an object to copy ports from.
                if (LogonSuccessful)
                {
                    sensorNetworkSettings = networkProxy.GetServerConfiguration();
                }
                else
                {
                    sensorNetworkSettings = new SensorCommunication.Contracts.EndpointConnectionSettings();
                }                
            }
            catch (Exception ex)
            {
                sensorNetworkSettings = new SensorCommunication.Contracts.EndpointConnectionSettings();
            }

            // Seeds the bound properties from stored settings, and the order matters.
            // DatabaseLocalConnectionType overwrites DatabaseConnectionPort for both known types,
            // and also DatabaseDnsIdentity for WSHttp, using the server snapshot. The stored port
            // therefore survives only for a type that matches neither case.
            ServerAddress = FenveRia.ViewModels.Properties.Settings.Default.ServiceAddress;
            DatabaseDnsIdentity = FenveRia.ViewModels.Properties.Settings.Default.DatabaseDNSIdentity;
            DatabaseConnectionPort = FenveRia.ViewModels.Properties.Settings.Default.DatabaseConnectionPort;
            DatabaseLocalConnectionType = FenveRia.ViewModels.Properties.Settings.Default.DatabaseLocalConnectionType;

            // LocalConnectionType likewise overwrites both sensor ports from
            // sensorNetworkSettings. DNSIdentity is assigned after it, so the stored sensor
            // identity replaces the server's identity.
            LocalConnectionNetworkDiscoveryPort = FenveRia.ViewModels.Properties.Settings.Default.LocalConnectionNetworkDiscoveryPort;
            LocalConnectionSensorCommsPort = FenveRia.ViewModels.Properties.Settings.Default.LocalConnectionSensorCommsPort;
            LocalConnectionType = FenveRia.ViewModels.Properties.Settings.Default.LocalConnectionType;
            DNSIdentity = FenveRia.ViewModels.Properties.Settings.Default.DNSIdentity;

            // The EnableRemoteSites setter reads the database settings XML file and decides
            // SecureConnectionSetup. The two display options write straight back into the settings
            // object.
            EnableRemoteSites = FenveRia.ViewModels.Properties.Settings.Default.EnableRemoteSites;
            PersistLiveDisplay = FenveRia.ViewModels.Properties.Settings.Default.PersistLiveDisplay;
            GraphLineThickness = FenveRia.ViewModels.Properties.Settings.Default.GraphLineThickness;


            // WorkerReportsProgress must be true, otherwise ReportProgress inside the save routine
            // throws InvalidOperationException.
            bgwSaveSettings = new BackgroundWorker();
            bgwSaveSettings.WorkerReportsProgress = true;
            
            // SaveCommand runs bgwSaveSettings_DoWork_v2 through this handler. Progress and
            // completion come back through the two handlers below.
            bgwSaveSettings.DoWork += new DoWorkEventHandler(bgwSaveSettings_DoWork_v2); 
            bgwSaveSettings.ProgressChanged += new ProgressChangedEventHandler(bgwSaveSettings_ProgressChanged);
            bgwSaveSettings.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgwSaveSettings_RunWorkerCompleted);

            bgwCreateEventLogReport = new BackgroundWorker();
            bgwCreateEventLogReport.WorkerReportsProgress = true;

            // The export routine runs on a worker thread and marshals only the save-file dialog to
            // the UI thread.
            bgwCreateEventLogReport.DoWork += new DoWorkEventHandler(bgwCreateEventLogReport_DoWork);
            bgwCreateEventLogReport.ProgressChanged += new ProgressChangedEventHandler(bgwCreateEventLogReport_ProgressChanged);
            bgwCreateEventLogReport.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgwCreateEventLogReport_RunWorkerCompleted);
        }



        #region Public Properties

        /// <summary>
        /// Keyed by binding type, so each localized label pairs with the enum value that
        /// DatabaseLocalConnectionType takes. Replacing the whole dictionary raises a change
        /// notification, whereas UpdateLanguages edits it in place.
        /// </summary>
        public ObservableDictionary<LocalConnectionEndpointType, string> DatabaseConnectionTypes
        {
            get
            {
                return databaseConnectionTypes;
            }
            set
            {
                databaseConnectionTypes = value;
                OnPropertyChanged("DatabaseConnectionTypes");
            }
        }

        /// <summary>
        /// Points to the shared application-data folder that holds the services' XML settings; the
        /// path is built once when the type is initialised.
        /// </summary>
        static string datapath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Dalvevio\\FenveRia_NET";

        /// <summary>
        /// Read by the EnableRemoteSites setter. UseLocalDatabase builds the same folder path again
        /// on its own.
        /// </summary>
        static string databaseSettingsFile = datapath + "\\DatabaseServiceSettings.xml";

        /// <summary>
        /// Holds the last progress value as text, for example 40 followed by a percent sign, and is
        /// reset to empty when the save finishes.
        /// </summary>
        public string CompletionPercentage { get { return completionPercentage; } set { completionPercentage = value; OnPropertyChanged("CompletionPercentage"); } }
        /// <summary>
        /// Turning remote sites on decides whether credentials must be entered before saving. For
        /// example, a settings file with an empty Username element gives SecureConnectionSetup
        /// true. A missing file, a missing element or a non-empty name gives false, and turning the
        /// option off always clears it.
        /// </summary>
        public bool EnableRemoteSites 
        { 
            get 
            { 
                return enableRemoteSites; 
            } 
            set 
            { 
                enableRemoteSites = value;
                if (value == true)
                {
                    //Check the database settings, if they do not work then enable the security settings.
                    XmlDocument document = new XmlDocument();
                    // Clearing the resolver stops Load from fetching any external DTD or entity
                    // the file refers to.
                    document.XmlResolver = null;
                    XmlNode usernameNode = null;
                    if (File.Exists(databaseSettingsFile))
                    {
                        // A malformed file makes Load throw out of the setter after the field has
                        // already changed but before any change notification is raised.
                        document.Load(databaseSettingsFile);
                        usernameNode = document.DocumentElement.SelectSingleNode("/DatabaseServiceSetup/Accounts/Username");
                    }
                    // Holds the Username element's text, or null when the file or element is
                    // absent; the check that follows looks only at emptiness.
                    string storedPassword = usernameNode != null ? usernameNode.InnerText : null;

                    if (usernameNode != null && string.IsNullOrEmpty(storedPassword))// All we are trying to work out here is whether to enable the password\username settings, that is it
                    {
                        SecureConnectionSetup = true;
                    }
                    else
                    {
                        SecureConnectionSetup = false;
                    }
                }
                else
                {
                    SecureConnectionSetup = false;
                }

                OnPropertyChanged("EnableRemoteSites");
                // Re-evaluates command CanExecute so SaveCommand picks up the new CanSave result.
                CommandManager.InvalidateRequerySuggested();
            } 
        }
       
        /// <summary>
        /// Both setters write straight into the settings object without calling Save. The values
        /// are persisted the next time settings are saved, for example by the SelectedLanguage
        /// setter or a completed save.
        /// </summary>
        public bool PersistLiveDisplay { get { return persistLiveDisplay; } set { persistLiveDisplay = value; FenveRia.ViewModels.Properties.Settings.Default.PersistLiveDisplay = value; OnPropertyChanged("PersistLiveDisplay"); } }
        public int GraphLineThickness { get { return graphLineThickness; } set { graphLineThickness = value; FenveRia.ViewModels.Properties.Settings.Default.GraphLineThickness = value; OnPropertyChanged("GraphLineThickness"); } }
        /// <summary>
        /// When true, CanSave requires a user name and a password, and the save pushes them to both
        /// services. A v2 save that writes credentials successfully sets it back to false.
        /// </summary>
        public bool SecureConnectionSetup { get { return secureConnectionSetup; } set { secureConnectionSetup = value; OnPropertyChanged("SecureConnectionSetup"); } }
        /// <summary>
        /// Rebuilds captions in the current UI culture by clearing and refilling the dictionary in
        /// place. DatabaseLocalConnectionType is then set again from stored settings, which
        /// discards an unsaved type choice and re-derives the port, and for WSHttp the DNS
        /// identity, from dataProxySettings.
        /// </summary>
        public override void UpdateLanguages()
        {
            DisplayName = rm.GetString("ClientConfigurationText", CultureManager.UICulture);
            
            DatabaseConnectionTypes.Clear();
            DatabaseConnectionTypes.Add(LocalConnectionEndpointType.BasicHttpConnection, rm.GetString("LocalConnectionEndpointType_BasicHttpConnection", CultureManager.UICulture));
            DatabaseConnectionTypes.Add(LocalConnectionEndpointType.WSHttpConnection, rm.GetString("LocalConnectionEndpointType_WSHttpConnection", CultureManager.UICulture));
            DatabaseLocalConnectionType = FenveRia.ViewModels.Properties.Settings.Default.DatabaseLocalConnectionType;
        }
        public string ServerAddress { get { return serverAddress; } set { serverAddress = value; OnPropertyChanged("ServerAddress"); } }

        #endregion
        

        #region Commands

        public ICommand GotFocusCommand
        {
            get
            {
                if (gotFocuCommand == null)
                {
                    gotFocuCommand = new RelayCommand((param) => this.GotFocus(), (param) => true);
                }

                return gotFocuCommand;
            }
        }

        /// <summary>
        /// Created lazily and cached. The IsBusy check stops RunWorkerAsync from throwing while a
        /// save is still running, because CanSave does not look at the worker.
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    _saveCommand = new RelayCommand((param) =>
                    {
                        if (!bgwSaveSettings.IsBusy) bgwSaveSettings.RunWorkerAsync();
                    }, (param) => this.CanSave);
                }

                return _saveCommand;
            }
        }

        /// <summary>
        /// For example, with remote sites on and credentials required, a user name with an empty
        /// password gives false. With either flag off, the answer is true whatever the fields hold.
        /// </summary>
        public bool CanSave
        {
            get
            {
                if (this.EnableRemoteSites && this.SecureConnectionSetup)
                {
                    if (string.IsNullOrEmpty(this.UserName) || string.IsNullOrEmpty(this.Password))
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Keeps the export command disabled while an export runs. CommandManager re-queries this
        /// only when requery is invalidated, as the export routine does at its end.
        /// </summary>
        public bool CanSaveEventLog
        {
            get
            {
                return !bgwCreateEventLogReport.IsBusy;
            }
        }

        /// <summary>
        /// Both setters invalidate requery because CanSave reads these values.
        /// </summary>
        public string UserName { get { return userName; } set { userName = value; OnPropertyChanged("UserName"); CommandManager.InvalidateRequerySuggested(); } }
        public string Password { get { return password; } set { password = value; OnPropertyChanged("Password"); CommandManager.InvalidateRequerySuggested(); } }

        /// <summary>
        /// Created once on first use and reused; it runs UseLocalDatabase on the thread that
        /// invokes the command.
        /// </summary>
        public ICommand UseLocalDatabaseCommand
        {
            get
            {
                if (useLocalDatabaseCommand == null)
                {
                    useLocalDatabaseCommand = new RelayCommand((param) => this.UseLocalDatabase());
                }

                return useLocalDatabaseCommand;
            }
        }

        /// <summary>
        /// Created lazily. Execution checks IsBusy again because RunWorkerAsync on a busy worker
        /// throws.
        /// </summary>
        public ICommand CreateEventLogReportCommand
        {
            get
            {
                if (_createEventLogReportCommand == null)
                {
                    _createEventLogReportCommand = new RelayCommand((param) =>
                    {
                        if (!bgwCreateEventLogReport.IsBusy) bgwCreateEventLogReport.RunWorkerAsync();
                    }, (param) => this.CanSaveEventLog);
                }

                return _createEventLogReportCommand;
            }
        }

        #endregion

        #region Language Settings        

        /// <summary>
        /// The language value's string form is used as a culture name. If CultureInfo does not
        /// recognise it, the constructor throws before any culture, setting or label changes.
        /// </summary>
        public Database.Language SelectedLanguage
        {
            get
            {
                return selectedLanguage;
            }
            set
            {
                selectedLanguage = value;
                Infralution.Localization.Wpf.CultureManager.UICulture = new CultureInfo(selectedLanguage.ToString());
                // NumberFormatInfo.CurrentInfo is read while the thread still has its previous
                // culture. The new UI culture therefore keeps the old number formatting, and the
                // thread's CurrentCulture then takes that combined culture.
                Infralution.Localization.Wpf.CultureManager.UICulture.NumberFormat = NumberFormatInfo.CurrentInfo;
                System.Threading.Thread.CurrentThread.CurrentUICulture = Infralution.Localization.Wpf.CultureManager.UICulture;
                System.Threading.Thread.CurrentThread.CurrentCulture = Infralution.Localization.Wpf.CultureManager.UICulture;
                // Saves pending settings, but this setter never writes the language to
                // UserLanguage; that happens only during a successful save. The constructor reads
                // the stored value back through this setter.
                FenveRia.ViewModels.Properties.Settings.Default.Save();

                // Refreshes the localized texts after the culture switch so they load in the new
                // language.
                UpdateLanguages();
                OnPropertyChanged("SelectedLanguage");
            }
        }

        #endregion

        #region Database

        public string VersionNumber { get { return versionNumber; } set { versionNumber = value; OnPropertyChanged("VersionNumber"); } }

        public int DatabaseConnectionPort { get { return databaseConnectionPort; } set { databaseConnectionPort = value; OnPropertyChanged("DatabaseConnectionPort"); } }

        /// <summary>
        /// Choosing a binding type copies the matching port from the server snapshot. For example,
        /// selecting WSHttp sets DatabaseConnectionPort to WSHttpDatabaseServicePort and
        /// DatabaseDnsIdentity to the snapshot's DNSIdentity, while selecting BasicHttp changes
        /// only the port. Any other value changes neither.
        /// </summary>
        public LocalConnectionEndpointType DatabaseLocalConnectionType
        {
            get
            {
                return databaseLocalConnectionType;
            }
            set
            {
                databaseLocalConnectionType = value;
                switch (databaseLocalConnectionType)
                {
                    case LocalConnectionEndpointType.BasicHttpConnection:
                        DatabaseConnectionPort = dataProxySettings.BasicHttpDatabaseServicePort;
                        break;
                    case LocalConnectionEndpointType.WSHttpConnection:
                        DatabaseConnectionPort = dataProxySettings.WSHttpDatabaseServicePort;
                        DatabaseDnsIdentity = dataProxySettings.DNSIdentity;
                        break;
                }
                OnPropertyChanged("DatabaseLocalConnectionType");
            }
        }

        public string DatabaseDnsIdentity 
        { 
            get 
            { 
                return databaseDnsIdentity; 
            } 
            set 
            { 
                databaseDnsIdentity = value; OnPropertyChanged("DatabaseDnsIdentity"); 
            } 
        }
        #endregion

        #region Network

        public int LocalConnectionNetworkDiscoveryPort { get { return localConnectionNetworkDiscoveryPort; } set { localConnectionNetworkDiscoveryPort = value; OnPropertyChanged("LocalConnectionNetworkDiscoveryPort"); } }

        public int LocalConnectionSensorCommsPort { get { return localConnectionSensorCommsPort; } set { localConnectionSensorCommsPort = value; OnPropertyChanged("LocalConnectionSensorCommsPort"); } }

        /// <summary>
        /// Choosing a binding type copies both sensor ports from sensorNetworkSettings, and for
        /// WSHttp also its DNS identity. For example, BasicHttp takes BasicHttpNetworkDiscoveryPort
        /// and BasicHttpSensorCommunicationPort and leaves DNSIdentity unchanged.
        /// </summary>
        public LocalConnectionEndpointType LocalConnectionType
        {
            get
            {
                return localConnectionType;
            }
            set
            {
                localConnectionType = value;
                switch (localConnectionType)
                {
                    case LocalConnectionEndpointType.BasicHttpConnection:
                        LocalConnectionNetworkDiscoveryPort = sensorNetworkSettings.BasicHttpNetworkDiscoveryPort;
                        LocalConnectionSensorCommsPort = sensorNetworkSettings.BasicHttpSensorCommunicationPort;
                        break;
                    case LocalConnectionEndpointType.WSHttpConnection:
                        LocalConnectionNetworkDiscoveryPort = sensorNetworkSettings.WSHttpNetworkDiscoveryPort;
                        LocalConnectionSensorCommsPort = sensorNetworkSettings.WSHttpSensorCommunicationPort;
                        DNSIdentity = sensorNetworkSettings.DNSIdentity;
                        break;
                }
                OnPropertyChanged("LocalConnectionType");
            }
        }

        
        /// <summary>
        /// Filled from settings, from the server snapshot or from the local settings file. The save
        /// routines in this class do not store it in the settings object.
        /// </summary>
        public string DNSIdentity { get { return dnsIdentity; } set { dnsIdentity = value; OnPropertyChanged("DNSIdentity"); } }
        #endregion
        
        

        #region Event Handlers

        public void GotFocus()
        { 
        }

        

        #endregion

        #region Private Methods

        private void StartService(ServiceController service)
        {
            try
            {
                TimeSpan timeout = TimeSpan.FromMilliseconds(SERVICE_START_TIMEOUT);
                service.Start();
                service.WaitForStatus(ServiceControllerStatus.Running, timeout);
            }
            catch { }
        }

        private void StopService(ServiceController service)
        {
            try
            {
                TimeSpan timeout = TimeSpan.FromMilliseconds(SERVICE_START_TIMEOUT);
                service.Stop();
                service.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
            }
            catch {}
        }

        private void bgwSaveSettings_DoWork(object sender, DoWorkEventArgs e)
        {
            bool result = false;
            e.Result = string.Empty;

            #region "Save Database variables"
            bgwSaveSettings.ReportProgress(10);

            EndpointConnectionSettings dataSettings = databaseProxy.GetServerConfiguration();

            if (SecureConnectionSetup)
            {
                dataSettings.UserName = UserName;
                dataSettings.Password = Password;
                dataSettings.BasicHttpConnectionEnabled = true;
                dataSettings.WSHttpConnectionEnabled = true;
            }
            else
            {
                dataSettings.UserName = null;
                dataSettings.Password = null;
            }

            databaseProxy.SetServerConfiguration(dataSettings);

            bgwSaveSettings.ReportProgress(20);

            if (SecureConnectionSetup)
            {
                SensorCommunication.Contracts.EndpointConnectionSettings networkSettings = networkProxy.GetServerConfiguration();

                networkSettings.UserName = UserName;
                networkSettings.Password = Password;
                networkSettings.BasicHttpConnectionEnabled = true;
                networkSettings.WSHttpConnectionEnabled = true;

                networkProxy.SetServerConfiguration(networkSettings);
            }

            Site localSite = (from x in databaseProxy.GetCompanySites("Local Machine")
                              where x.SiteName == "Local Connections"
                              select x).FirstOrDefault();

            localSite.Host = ServerAddress;
            bool connected = false;

            //If a communications type has not been specified then default to a value
            if (!localSite.BasicHttpConnectionEnabled && !localSite.WSHttpConnectionEnabled)
            {
                localSite.BasicHttpConnectionEnabled = true;
                localSite.WSHttpConnectionEnabled = true;
                localSite.BasicHttpNetworkDiscoveryPort = 8732;
                localSite.WSHttpNetworkDiscoveryPort = 8734;
                localSite.DNSIdentity = "DalvevioTest";
            }

            if (DatabaseLocalConnectionType == LocalConnectionEndpointType.BasicHttpConnection)
            {
                try
                {
                    BasicHttpBinding basicHttpBinding = BindingHelper.CreateBasicBinding();
                    EndpointAddress endpointAddress = new EndpointAddress(new Uri("http://" + ServerAddress + ":" + DatabaseConnectionPort + "/FenveRia/Services"), EndpointIdentity.CreateDnsIdentity(DatabaseDnsIdentity), new System.ServiceModel.Channels.AddressHeader[0]);

                    testDataProxy = new DataPersistenceClient(basicHttpBinding, endpointAddress);
                    testDataProxy.ChannelFactory.CreateChannel();
                    testDataProxy.GetAllCompanies();
                    
                    try
                    {
                        //Update the local config file over the network
                        BasicHttpBinding binding = BindingHelper.CreateBasicBinding();
                        EndpointAddress address = new EndpointAddress(new Uri("http://" + localSite.Host + ":" + localSite.BasicHttpNetworkDiscoveryPort + "/SensorCommunication/Services/"), new System.ServiceModel.Channels.AddressHeader[0]);

                        networkProxy = new NetworkConnectionsClient(binding, address);
                        networkProxy.RestartServiceConfigurationService();
                        connected = true;                        
                    }
                    catch 
                    {                        
                        connected = false;
                    }

                    if (!connected)
                    {
                        bool dialogResult = false;
                        EndpointLogonViewModel view = new EndpointLogonViewModel(localSite);

                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            Window connectionDialog = new Window
                            {
                                Title = rm.GetString("SensorCommunicationServiceLogonText", CultureManager.UICulture),
                                Content = view,
                                ShowInTaskbar = false,
                                Topmost = true,
                                ResizeMode = ResizeMode.NoResize,
                                Owner = Application.Current.MainWindow,
                                SizeToContent = SizeToContent.WidthAndHeight
                            };

                            view.OnRequestClose += (s, ev) => connectionDialog.DialogResult = true;

                            //check results
                            dialogResult = connectionDialog.ShowDialog().GetValueOrDefault();
                        }));

                        if (dialogResult)
                        {
                            try
                            {
                                ClientCredentials clientCredentials = new ClientCredentials();
                                clientCredentials.UserName.UserName = view.UserName;
                                clientCredentials.UserName.Password = Dalvevio.Cryptography.StringCryptography.ToInsecureString(view.SecurePassword);
                                clientCredentials.ServiceCertificate.Authentication.CertificateValidationMode = System.ServiceModel.Security.X509CertificateValidationMode.None;
                                clientCredentials.ServiceCertificate.Authentication.RevocationMode = System.Security.Cryptography.X509Certificates.X509RevocationMode.NoCheck;

                                WSHttpBinding wsHttpBinding = BindingHelper.CreateSecureMessageBinding();

                                EndpointAddress secureEndpointAddress = new EndpointAddress(new Uri("http://" + view.IPAddress + ":" + view.Port + "/SensorCommunication/Services/secure"), EndpointIdentity.CreateDnsIdentity(localSite.DNSIdentity), new System.ServiceModel.Channels.AddressHeader[0]);

                                networkProxy = new NetworkConnectionsClient(wsHttpBinding, secureEndpointAddress);

                                networkProxy.Endpoint.Behaviors.RemoveAll<ClientCredentials>();
                                networkProxy.Endpoint.Behaviors.Add(clientCredentials);

                                networkProxy.ChannelFactory.CreateChannel();

                                networkProxy.RestartServiceConfigurationService();

                                connected = true;
                            }
                            catch(Exception ex)
                            {
                                connected = false;                                
                            }
                        }
                    }

                }
                catch(Exception ex)
                {                    
                    connected = false;
                }
            }
            else if (DatabaseLocalConnectionType == LocalConnectionEndpointType.WSHttpConnection)
            {
                #region "TRY TO CONNECT TO DATABASE TO GET SENSOR COMMUNICATION DETAILS"
                if (LocalConnectionType == LocalConnectionEndpointType.BasicHttpConnection)
                {
                    try
                    {
                        BasicHttpBinding basicHttpBinding = BindingHelper.CreateBasicBinding();
                        EndpointAddress endpointAddress = new EndpointAddress(new Uri("http://" + localSite.Host + ":" + localSite.BasicHttpNetworkDiscoveryPort + "/SensorCommunication/Services/"), new System.ServiceModel.Channels.AddressHeader[0]);

                        networkProxy = new NetworkConnectionsClient(basicHttpBinding, endpointAddress);
                        networkProxy.RestartServiceConfigurationService();

                        try
                        {
                            WSHttpBinding wsHttpBinding = BindingHelper.CreateSecureMessageBinding();
                            EndpointAddress endPointAddress = new EndpointAddress(new Uri("http://" + ServerAddress + ":" + DatabaseConnectionPort + "/FenveRia/Services/secure"), EndpointIdentity.CreateDnsIdentity(DatabaseDnsIdentity), new System.ServiceModel.Channels.AddressHeader[0]);
                            
                            wsHttpBinding.Security.Message.ClientCredentialType = MessageCredentialType.UserName;                            
                            localSite.WSHttpNetworkDiscoveryPort = DatabaseConnectionPort;
                            while (!connected)
                            {                                     
                                EndpointLogonViewModel view = new EndpointLogonViewModel(localSite);

                                try
                                {
                                    bool dialogResult = false;
                                    Application.Current.Dispatcher.Invoke(new Action(() =>
                                    {
                                        Window connectionDialog = new Window
                                        {
                                            Title = rm.GetString("DatabaseServerLogOnText", CultureManager.UICulture),
                                            Content = view,
                                            ShowInTaskbar = false,
                                            Topmost = true,
                                            ResizeMode = ResizeMode.NoResize,
                                            Owner = Application.Current.MainWindow,
                                            SizeToContent = SizeToContent.WidthAndHeight
                                        };

                                        view.OnRequestClose += (s, ev) => connectionDialog.DialogResult = true;

                                        //check results
                                        dialogResult = connectionDialog.ShowDialog().GetValueOrDefault();
                                    }));


                                    if (dialogResult)
                                    {
                                        try
                                        {
                                            ClientCredentials clientCredentials = new ClientCredentials();
                                            clientCredentials.UserName.UserName = view.UserName;
                                            clientCredentials.UserName.Password = Dalvevio.Cryptography.StringCryptography.ToInsecureString(view.SecurePassword);
                                            clientCredentials.ServiceCertificate.Authentication.CertificateValidationMode = System.ServiceModel.Security.X509CertificateValidationMode.None;
                                            clientCredentials.ServiceCertificate.Authentication.RevocationMode = System.Security.Cryptography.X509Certificates.X509RevocationMode.NoCheck;

                                            try
                                            {
                                                testDataProxy = new DataPersistenceClient(wsHttpBinding, endPointAddress);
                                                testDataProxy.Endpoint.Behaviors.RemoveAll<ClientCredentials>();
                                                testDataProxy.Endpoint.Behaviors.Add(clientCredentials);

                                                testDataProxy.ChannelFactory.CreateChannel();

                                                testDataProxy.GetAllCompanies();
                                                connected = true;
                                            }
                                            catch (Exception ex)
                                            {
                                                connected = false;
                                                break;
                                            }                           
                                        }
                                        catch (Exception ex)
                                        {
                                            connected = false;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        connected = false;
                                        break;
                                    }
                                }
                                catch
                                {
                                    connected = false;
                                    break;
                                }
                            }
                        }
                        catch(Exception exc)
                        {
                            System.Diagnostics.Trace.WriteLine(exc.Message);
                            System.Diagnostics.Trace.WriteLine(exc.StackTrace);
                            System.Diagnostics.Trace.Flush();
                            connected = false;
                        }
                    }
                    catch(Exception exc)
                    {
                        System.Diagnostics.Trace.WriteLine(exc.Message);
                        System.Diagnostics.Trace.WriteLine(exc.StackTrace);
                        System.Diagnostics.Trace.Flush();
                        connected = false;
                    }
                }
                #endregion
                else
                {
                    while (!connected)
                    {
                        EndpointLogonViewModel view = new EndpointLogonViewModel(localSite);

                        try
                        {
                            bool dialogResult = false;
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    Window connectionDialog = new Window
                                    {
                                        Title = rm.GetString("SensorCommunicationServiceLogonText", CultureManager.UICulture),
                                        Content = view,
                                        ShowInTaskbar = false,
                                        Topmost = true,
                                        ResizeMode = ResizeMode.NoResize,
                                        Owner = Application.Current.MainWindow,
                                        SizeToContent = SizeToContent.WidthAndHeight
                                    };

                                    view.OnRequestClose += (s, ev) => connectionDialog.DialogResult = true;

                                    //check result
                                    dialogResult = connectionDialog.ShowDialog().GetValueOrDefault();
                                }));                            

                            if (dialogResult)
                            {
                                try
                                {
                                    bool innerDialogResult = false;
                                    WSHttpBinding wsHttpBinding = BindingHelper.CreateSecureMessageBinding();
                                    EndpointAddress endPointAddress = new EndpointAddress(new Uri("http://" + ServerAddress + ":" + DatabaseConnectionPort + "/FenveRia/Services/secure"), EndpointIdentity.CreateDnsIdentity(DatabaseDnsIdentity), new System.ServiceModel.Channels.AddressHeader[0]);
                                    wsHttpBinding.Security.Message.ClientCredentialType = MessageCredentialType.UserName;

                                    localSite.WSHttpNetworkDiscoveryPort = DatabaseConnectionPort;

                                    Application.Current.Dispatcher.Invoke(new Action(() =>
                                    {
                                        Window connectionDialog = new Window
                                        {
                                            Title = rm.GetString("DatabaseServerLogOnText", CultureManager.UICulture),
                                            Content = view,
                                            ShowInTaskbar = false,
                                            Topmost = true,
                                            ResizeMode = ResizeMode.NoResize,
                                            Owner = Application.Current.MainWindow,
                                            SizeToContent = SizeToContent.WidthAndHeight
                                        };

                                        view.OnRequestClose += (s, ev) => connectionDialog.DialogResult = true;

                                        //check result
                                        innerDialogResult = connectionDialog.ShowDialog().GetValueOrDefault();
                                    }));

                                    if (innerDialogResult)
                                    {
                                        try
                                        {
                                            ClientCredentials clientCredentials = new ClientCredentials();
                                            clientCredentials.UserName.UserName = view.UserName;
                                            clientCredentials.UserName.Password = Dalvevio.Cryptography.StringCryptography.ToInsecureString(view.SecurePassword);
                                            clientCredentials.ServiceCertificate.Authentication.CertificateValidationMode = System.ServiceModel.Security.X509CertificateValidationMode.None;
                                            clientCredentials.ServiceCertificate.Authentication.RevocationMode = System.Security.Cryptography.X509Certificates.X509RevocationMode.NoCheck;

                                            try
                                            {
                                                testDataProxy = new DataPersistenceClient(wsHttpBinding, endPointAddress);
                                                testDataProxy.Endpoint.Behaviors.RemoveAll<ClientCredentials>();
                                                testDataProxy.Endpoint.Behaviors.Add(clientCredentials);

                                                testDataProxy.ChannelFactory.CreateChannel();

                                                testDataProxy.GetAllCompanies();
                                                connected = true;
                                            }
                                            catch (Exception ex)
                                            {
                                                connected = false;
                                                break;
                                            }                          
                                        }
                                        catch (Exception ex)
                                        {
                                            connected = false;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        connected = false;
                                        break;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    connected = false;
                                    break;
                                }
                            }
                            else { connected = false; break; }
                        }
                        catch (Exception ex)
                        {
                            connected= false;
                            break;
                        }
                    }
                }
                        
            }

            if (connected)
            {
                try
                {
                    if (testDataProxy != null)
                    {
                        databaseProxy = testDataProxy;
                    }
                    else
                    {
                        testDataProxy = databaseProxy;
                    }
                    bgwSaveSettings.ReportProgress(50);

                    databaseProxy.RestartServiceConfigurationService();
                    result = true;
                    SecureConnectionSetup = false;
                    bgwSaveSettings.ReportProgress(80);

                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        this.MediatorProperty.NotifyColleagues<bool>("EnableRemoteConnections", this.EnableRemoteSites);

                    }));
                }
                catch (Exception ex)
                {
                    result = false;
                }
            }
            else { result = false; }

            if (result)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    FenveRia.ViewModels.Properties.Settings.Default.ServiceAddress = ServerAddress;
                    FenveRia.ViewModels.Properties.Settings.Default.UserLanguage = SelectedLanguage;
                    FenveRia.ViewModels.Properties.Settings.Default.DatabaseDNSIdentity = DatabaseDnsIdentity;
                    FenveRia.ViewModels.Properties.Settings.Default.DatabaseConnectionPort = DatabaseConnectionPort;
                    FenveRia.ViewModels.Properties.Settings.Default.DatabaseLocalConnectionType = DatabaseLocalConnectionType;
                    FenveRia.ViewModels.Properties.Settings.Default.EnableRemoteSites = EnableRemoteSites;
                    FenveRia.ViewModels.Properties.Settings.Default.Save();
                    
                }));

                FenveRia.ViewModels.ConfigurationViewModels.LocalConnectionSettings connectionDetails = new FenveRia.ViewModels.ConfigurationViewModels.LocalConnectionSettings();
                connectionDetails.DatabaseProxy = testDataProxy;
                connectionDetails.ConnectionType = LocalConnectionType;
                connectionDetails.DatabaseAddress = ServerAddress;
                connectionDetails.DatabaseLocalConnectionType = DatabaseLocalConnectionType;
                connectionDetails.DatabaseConnectionPort = DatabaseConnectionPort;
                connectionDetails.DatabaseDNSIdentity = DatabaseDnsIdentity;

                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    this.MediatorProperty.NotifyColleagues<FenveRia.ViewModels.ConfigurationViewModels.LocalConnectionSettings>("ChangeConnectionProxyRequest", connectionDetails);
                }));

                e.Result = string.Empty;
            }
            else
            {
                try
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        ServerAddress = FenveRia.ViewModels.Properties.Settings.Default.ServiceAddress;
                        SelectedLanguage = FenveRia.ViewModels.Properties.Settings.Default.UserLanguage;
                        DatabaseDnsIdentity = Properties.Settings.Default.DatabaseDNSIdentity;
                        DatabaseConnectionPort = FenveRia.ViewModels.Properties.Settings.Default.DatabaseConnectionPort;
                        DatabaseLocalConnectionType = FenveRia.ViewModels.Properties.Settings.Default.DatabaseLocalConnectionType;
                       
                        LocalConnectionNetworkDiscoveryPort = FenveRia.ViewModels.Properties.Settings.Default.LocalConnectionNetworkDiscoveryPort;
                        LocalConnectionSensorCommsPort = FenveRia.ViewModels.Properties.Settings.Default.LocalConnectionSensorCommsPort;
                        LocalConnectionType = FenveRia.ViewModels.Properties.Settings.Default.LocalConnectionType;
                        DNSIdentity = FenveRia.ViewModels.Properties.Settings.Default.DNSIdentity;

                        EnableRemoteSites = FenveRia.ViewModels.Properties.Settings.Default.EnableRemoteSites;
                        
                      
                    }));
                }
                catch (Exception ex)
                {
                }

                e.Result = rm.GetString("UpdateFailedText", CultureManager.UICulture);
            }

            #endregion

            bgwSaveSettings.ReportProgress(100);
            System.Threading.Thread.Sleep(100);
        }

        /// <summary>
        /// Runs on the worker thread. It opens a database client matching
        /// DatabaseLocalConnectionType, then a sensor communication client, optionally writes
        /// credentials to both services, and finally persists settings and publishes the new
        /// clients. Every failure sets e.Result to the localized failure text and returns, and
        /// success leaves e.Result empty. Dialogs, mediator calls and settings writes go through
        /// Application.Current.Dispatcher.
        /// </summary>
        private void bgwSaveSettings_DoWork_v2(object sender, DoWorkEventArgs e)
        {
            bgwSaveSettings.ReportProgress(1); 
            Site localSite;
            EndpointConnectionSettings dataSettings;
            SensorCommunication.Contracts.EndpointConnectionSettings localSettings;

            #region "Get Site Information"
            // BasicHttp needs no credentials: the client targets the address, port and DNS
            // identity shown on screen. The site named Local Connections is looked up among the
            // sites of Local Machine, and the server configuration is read. Any failure in these
            // calls aborts the save.
            if (DatabaseLocalConnectionType == LocalConnectionEndpointType.BasicHttpConnection)
            {
                try
                {
                    BasicHttpBinding databaseBasicHttpBinding = BindingHelper.CreateBasicBinding();
                    EndpointAddress databaseEndpointAddress = new EndpointAddress(new Uri("http://" + ServerAddress + ":" + DatabaseConnectionPort + "/FenveRia/Services"), EndpointIdentity.CreateDnsIdentity(DatabaseDnsIdentity), new System.ServiceModel.Channels.AddressHeader[0]);

                    testDataProxy = new DataPersistenceClient(databaseBasicHttpBinding, databaseEndpointAddress);
                    testDataProxy.ChannelFactory.CreateChannel();

                    // FirstOrDefault yields null when no such site exists; that case is rejected
                    // after this block.
                    localSite = (from x in testDataProxy.GetCompanySites("Local Machine")
                                 where x.SiteName == "Local Connections"
                                 select x).FirstOrDefault();

                    dataSettings = testDataProxy.GetServerConfiguration();
                }
                catch (Exception ex) { e.Result = rm.GetString("UpdateFailedText", CultureManager.UICulture); return; }
            }
            else
            {
                try
                {
                    bool dialogResult = false;
                    
                    // The binding and address are built from the on-screen values before
                    // credentials are requested. Only the user name and password from the dialog
                    // reach the database endpoint, not the address or port typed into it.
                    WSHttpBinding wsHttpBinding = BindingHelper.CreateSecureMessageBinding();
                    EndpointAddress endPointAddress = new EndpointAddress(new Uri("http://" + ServerAddress + ":" + DatabaseConnectionPort + "/FenveRia/Services/secure"), EndpointIdentity.CreateDnsIdentity(DatabaseDnsIdentity), new System.ServiceModel.Channels.AddressHeader[0]);
                    wsHttpBinding.Security.Message.ClientCredentialType = MessageCredentialType.UserName;

                    // This temporary Site exists only to prefill the dialog with the database host
                    // and port.
                    Site _localSite = new Site();
                    _localSite.WSHttpNetworkDiscoveryPort = DatabaseConnectionPort;
                    _localSite.Host = ServerAddress;

                    EndpointLogonViewModel view = new EndpointLogonViewModel(_localSite);
                    
                    // ShowDialog must run on the UI thread, so the dialog is created and shown
                    // inside a synchronous Dispatcher.Invoke. The lambda captures dialogResult,
                    // which is read after Invoke returns.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        Window connectionDialog = new Window
                        {
                            Title = rm.GetString("DatabaseServerLogOnText", CultureManager.UICulture),
                            Content = view,
                            ShowInTaskbar = false,
                            Topmost = true,
                            ResizeMode = ResizeMode.NoResize,
                            Owner = Application.Current.MainWindow,
                            SizeToContent = SizeToContent.WidthAndHeight
                        };

                        view.OnRequestClose += (s, ev) => connectionDialog.DialogResult = true;

                        //check results
                        dialogResult = connectionDialog.ShowDialog().GetValueOrDefault();
                    }));


                    // Uses the same credential setup as the constructor logon. RemoveAll comes
                    // before Add because endpoint behaviors hold only one ClientCredentials.
                    if (dialogResult)
                    {                            
                        ClientCredentials clientCredentials = new ClientCredentials();
                        clientCredentials.UserName.UserName = view.UserName;
                        clientCredentials.UserName.Password = Dalvevio.Cryptography.StringCryptography.ToInsecureString(view.SecurePassword);
                        clientCredentials.ServiceCertificate.Authentication.CertificateValidationMode = System.ServiceModel.Security.X509CertificateValidationMode.None;
                        clientCredentials.ServiceCertificate.Authentication.RevocationMode = System.Security.Cryptography.X509Certificates.X509RevocationMode.NoCheck;

                        testDataProxy = new DataPersistenceClient(wsHttpBinding, endPointAddress);
                        testDataProxy.Endpoint.Behaviors.RemoveAll<ClientCredentials>();
                        testDataProxy.Endpoint.Behaviors.Add(clientCredentials);

                        testDataProxy.ChannelFactory.CreateChannel();


                        localSite = (from x in testDataProxy.GetCompanySites("Local Machine")
                                     where x.SiteName == "Local Connections"
                                     select x).FirstOrDefault();

                        dataSettings = testDataProxy.GetServerConfiguration();
                    }
                    else
                    {
                        e.Result = rm.GetString("UpdateFailedText", CultureManager.UICulture);
                        return;
                    }
                }
                catch (Exception ex) { e.Result = rm.GetString("UpdateFailedText", CultureManager.UICulture); return; }

            }

            bgwSaveSettings.ReportProgress(10);
            // Aborts when the database has no Local Connections site. Zero ports are replaced with
            // fixed fallbacks, 8732 for BasicHttp and 8734 for WSHttp discovery. These fallbacks
            // live only in this in-memory site object.
            if (localSite == null) { e.Result = rm.GetString("UpdateFailedText", CultureManager.UICulture); return; }
            if(localSite.BasicHttpNetworkDiscoveryPort == 0) localSite.BasicHttpNetworkDiscoveryPort = 8732;
            if (localSite.WSHttpNetworkDiscoveryPort == 0) localSite.WSHttpNetworkDiscoveryPort = 8734;

            //use this url to make sure that we have a sensor comm endpoint before proceeding (which would result in a databaseproxy having been created when it fails)
            try
            {
                // The probe uses the on-screen server address with the site's BasicHttp discovery
                // port, not the site's own Host. If GetServerConfiguration answers, localSettings
                // comes from this client without any credentials.
                BasicHttpBinding networkBasicHttpBinding = BindingHelper.CreateBasicBinding();
                EndpointAddress networkBasicHttpEndPointAddress = new EndpointAddress(new Uri("http://" + ServerAddress + ":" + localSite.BasicHttpNetworkDiscoveryPort + "/SensorCommunication/Services/"), new System.ServiceModel.Channels.AddressHeader[0]);

                testNetworkProxy = new NetworkConnectionsClient(networkBasicHttpBinding, networkBasicHttpEndPointAddress);
                localSettings = testNetworkProxy.GetServerConfiguration();
            }
            catch(Exception ex)
            {
                // Runs when the plain probe fails. A sensor logon dialog is shown with the site's
                // host set to the server address, and a secure client is built from the dialog's
                // IP and port plus the site's DNS identity. Cancelling, or any failure, aborts the
                // save.
                try
                {
                    bool innerDialogResult = false;
                    WSHttpBinding wsHttpBinding = BindingHelper.CreateSecureMessageBinding();
                    EndpointAddress endPointAddress = new EndpointAddress(new Uri("http://" + ServerAddress + ":" + DatabaseConnectionPort + "/FenveRia/Services/secure"), EndpointIdentity.CreateDnsIdentity(DatabaseDnsIdentity), new System.ServiceModel.Channels.AddressHeader[0]);
                    wsHttpBinding.Security.Message.ClientCredentialType = MessageCredentialType.UserName;

                    localSite.Host = ServerAddress;

                    EndpointLogonViewModel view = new EndpointLogonViewModel(localSite);
                           
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        Window connectionDialog = new Window
                        {
                            Title = rm.GetString("SensorCommunicationServiceLogonText", CultureManager.UICulture),
                            Content = view,
                            ShowInTaskbar = false,
                            Topmost = true,
                            ResizeMode = ResizeMode.NoResize,
                            Owner = Application.Current.MainWindow,
                            SizeToContent = SizeToContent.WidthAndHeight
                        };

                        view.OnRequestClose += (s, ev) => connectionDialog.DialogResult = true;

                        //check results
                        innerDialogResult = connectionDialog.ShowDialog().GetValueOrDefault();
                    }));

                    if (innerDialogResult)
                    {
                        ClientCredentials clientCredentials = new ClientCredentials();
                        clientCredentials.UserName.UserName = view.UserName;
                        clientCredentials.UserName.Password = Dalvevio.Cryptography.StringCryptography.ToInsecureString(view.SecurePassword);
                        clientCredentials.ServiceCertificate.Authentication.CertificateValidationMode = System.ServiceModel.Security.X509CertificateValidationMode.None;
                        clientCredentials.ServiceCertificate.Authentication.RevocationMode = System.Security.Cryptography.X509Certificates.X509RevocationMode.NoCheck;

                        WSHttpBinding _wsHttpBinding = BindingHelper.CreateSecureMessageBinding();
                        EndpointAddress _endpointAddress = new EndpointAddress(new Uri("http://" + view.IPAddress + ":" + view.Port + "/SensorCommunication/Services/secure"), EndpointIdentity.CreateDnsIdentity(localSite.DNSIdentity), new System.ServiceModel.Channels.AddressHeader[0]);
                        
                        testNetworkProxy = new NetworkConnectionsClient(_wsHttpBinding, _endpointAddress);
                        testNetworkProxy.Endpoint.Behaviors.RemoveAll<ClientCredentials>();
                        testNetworkProxy.Endpoint.Behaviors.Add(clientCredentials);

                        testNetworkProxy.ChannelFactory.CreateChannel();

                        localSettings = testNetworkProxy.GetServerConfiguration();
                    }
                    else
                    {
                        e.Result = rm.GetString("UpdateFailedText", CultureManager.UICulture);
                        return;
                    }
                }
                catch (Exception exo) { e.Result = rm.GetString("UpdateFailedText", CultureManager.UICulture); return; }
            }
            
            #endregion
            
            bgwSaveSettings.ReportProgress(20);
            
            #region "SAVE CHANGES"
            // Credentials are written only when the form required them. Both configurations get
            // the same user name and password and have both binding types enabled. The database is
            // written first and the sensor service second, and the sensor service restarts its
            // configuration only after its settings are stored.
            if (SecureConnectionSetup)
            {
                dataSettings.UserName = UserName;
                dataSettings.Password = Password;
                dataSettings.BasicHttpConnectionEnabled = true;
                dataSettings.WSHttpConnectionEnabled = true;

                localSettings.UserName = UserName;
                localSettings.Password = Password;
                localSettings.BasicHttpConnectionEnabled = true;
                localSettings.WSHttpConnectionEnabled = true;

                try
                {
                    testDataProxy.SetServerConfiguration(dataSettings);
                    testNetworkProxy.SetServerConfiguration(localSettings);
                    //Restart sensor comms to that data changes take effect but only after settings have been stored.
                    testNetworkProxy.RestartServiceConfigurationService();
                    bgwSaveSettings.ReportProgress(40);

                    // Builds a fresh database client from the same binding and address, carrying
                    // over the previous client's credentials behavior, and uses it to restart the
                    // database service's configuration. A failure here also aborts with the
                    // failure text.
                    System.ServiceModel.Description.ClientCredentials credentials = testDataProxy.ClientCredentials;
                    testDataProxy = new DataPersistenceClient(testDataProxy.Endpoint.Binding, testDataProxy.Endpoint.Address);

                    testDataProxy.Endpoint.Behaviors.RemoveAll<ClientCredentials>();
                    testDataProxy.Endpoint.Behaviors.Add(credentials);
                    testDataProxy.RestartServiceConfigurationService();
                    bgwSaveSettings.ReportProgress(60);

                    //***SENSOR NETWORK STUFF
                    System.ServiceModel.Description.ClientCredentials credentials1 = testNetworkProxy.ClientCredentials;
                    // The sensor client is rebuilt the same way with the previous credentials; it
                    // becomes networkProxy at the end of this method.
                    testNetworkProxy = new NetworkConnectionsClient(testNetworkProxy.Endpoint.Binding, testNetworkProxy.Endpoint.Address);

                    testNetworkProxy.Endpoint.Behaviors.RemoveAll<ClientCredentials>();
                    testNetworkProxy.Endpoint.Behaviors.Add(credentials1);

                    bgwSaveSettings.ReportProgress(80);
                }
                catch (Exception exc) 
                {
                    e.Result = rm.GetString("UpdateFailedText", CultureManager.UICulture);
                    return;
                }

                // Reached only when every write and restart succeeded. Clearing the flag means
                // CanSave no longer requires credentials.
                SecureConnectionSetup = false;
            }
            #endregion

            // When no credentials are needed, the method goes straight from the connection checks
            // to here, and nothing is written to either service.
            bgwSaveSettings.ReportProgress(90);
                
            // Mediator notifications are sent on the UI thread, and colleagues receive the current
            // remote-sites flag.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                this.MediatorProperty.NotifyColleagues<bool>("EnableRemoteConnections", this.EnableRemoteSites);
            }));

            // Only these six values are stored in the settings object and saved. The sensor
            // connection type, ports and DNS identity on the form are not written here.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                FenveRia.ViewModels.Properties.Settings.Default.ServiceAddress = ServerAddress;
                FenveRia.ViewModels.Properties.Settings.Default.UserLanguage = SelectedLanguage;
                FenveRia.ViewModels.Properties.Settings.Default.DatabaseDNSIdentity = DatabaseDnsIdentity;
                FenveRia.ViewModels.Properties.Settings.Default.DatabaseConnectionPort = DatabaseConnectionPort;
                FenveRia.ViewModels.Properties.Settings.Default.DatabaseLocalConnectionType = DatabaseLocalConnectionType;
                FenveRia.ViewModels.Properties.Settings.Default.EnableRemoteSites = EnableRemoteSites;
                FenveRia.ViewModels.Properties.Settings.Default.Save();

            }));

            // Describes the new database connection for the mediator. DatabaseProxy is the client
            // that passed the checks above.
            FenveRia.ViewModels.ConfigurationViewModels.LocalConnectionSettings connectionDetails = new FenveRia.ViewModels.ConfigurationViewModels.LocalConnectionSettings();
            connectionDetails.DatabaseProxy = testDataProxy;
            connectionDetails.ConnectionType = LocalConnectionType;
            connectionDetails.DatabaseAddress = ServerAddress;
            connectionDetails.DatabaseLocalConnectionType = DatabaseLocalConnectionType;
            connectionDetails.DatabaseConnectionPort = DatabaseConnectionPort;
            connectionDetails.DatabaseDNSIdentity = DatabaseDnsIdentity;
           
            // From this point the view model uses the tested clients as its live connections,
            // matching what the mediator announcement carries.
            databaseProxy = testDataProxy;
            networkProxy = testNetworkProxy;
           
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                this.MediatorProperty.NotifyColleagues<FenveRia.ViewModels.ConfigurationViewModels.LocalConnectionSettings>("ChangeConnectionProxyRequest", connectionDetails);
            }));



            // An empty string signals success to bgwSaveSettings_RunWorkerCompleted, which then
            // shows an empty error message.
            e.Result = string.Empty;
        }

        /// <summary>
        /// Runs on the thread that started the worker, which here is the command's thread. For
        /// example, ReportProgress(60) shows as 60 followed by a percent sign.
        /// </summary>
        private void bgwSaveSettings_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            CompletionPercentage = e.ProgressPercentage.ToString() + "%";
        }

        /// <summary>
        /// If DoWork ended with an unhandled exception, reading e.Result rethrows it. That
        /// exception escapes Dispatcher.Invoke and is caught below, so the failure text is shown
        /// instead. A null result also counts as failure, while an empty string clears the message.
        /// </summary>
        private void bgwSaveSettings_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
                try
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        if (e != null && e.Result != null)
                        {
                            ErrorInformation = e.Result.ToString();
                        }
                        else
                        {
                            ErrorInformation = rm.GetString("UpdateFailedText", CultureManager.UICulture);
                        }

                        // Clears the percentage so the progress text disappears once the worker
                        // has finished.
                        CompletionPercentage = string.Empty;
                    }));
                }
                catch (Exception ex)
                {
                    ErrorInformation = rm.GetString("UpdateFailedText", CultureManager.UICulture);
                }
        }

        void bgwCreateEventLogReport_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

		/// <summary>
		/// Asks for a target file and has the configuration service write the event logs there. The
		/// SaveFileDialog is built on the worker thread but shown through the dispatcher. It
		/// proposes a ZIP file named with today's date in year-month-day digits.
		/// </summary>
		void bgwCreateEventLogReport_DoWork(object sender, DoWorkEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog saveFile = new Microsoft.Win32.SaveFileDialog();
            saveFile.FileName = System.DateTime.Now.ToString("yyyyMMdd");
            saveFile.DefaultExt = ".zip";
            saveFile.Filter = "ZIP(.zip)|*.zip";

            try
            {
                // Creates the EventLogs folder under the user's documents folder if needed. Any
                // failure is ignored, and the dialog then opens without an initial folder.
                if (!Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\FenveRia\\EventLogs"))
                {
                    Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\FenveRia\\EventLogs");
                }

                saveFile.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\FenveRia\\EventLogs";
            }
            catch { }

            bool? result = null;
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                result = saveFile.ShowDialog();
            }));

            // Any result other than false, including null, goes on to export to the chosen
            // FileName.
            if (result != false)
            {
                try
                {
                    // A new configuration client is created for every export. If the connection or
                    // the export fails, the localized log-in failure text is stored in e.Result.
                    ConnectToConfigService();
                    configProxy.SaveEventLogs(saveFile.FileName);
                }
                catch (Exception ex)
                {
                    e.Result = rm.GetString("LogInFailedTitleText", CultureManager.UICulture);
                }

                // Invalidates requery so CanSaveEventLog is evaluated again. This step is skipped
                // when the dialog is cancelled.
                CommandManager.InvalidateRequerySuggested();
			}
        }
        
        void bgwCreateEventLogReport_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {

        }

        /// <summary>
        /// Builds a BasicHttp client for the configuration service at a fixed local endpoint, using
        /// the DNS identity stored in settings, and opens its channel factory. configProxy is
        /// replaced on every call.
        /// </summary>
        private void ConnectToConfigService()
        {
            BasicHttpBinding configurationBasicHttpBinding = BindingHelper.CreateBasicBinding();
            EndpointAddress configurationEndpointAddress = new EndpointAddress(new Uri("http://localhost:8775/FenveRia/Services"), EndpointIdentity.CreateDnsIdentity(FenveRia.ViewModels.Properties.Settings.Default.ConfigurationServiceDNSIdentity), new System.ServiceModel.Channels.AddressHeader[0]);

            configProxy = new FenveRiaServiceManagerClient(configurationBasicHttpBinding, configurationEndpointAddress);
            configProxy.ChannelFactory.CreateChannel();
        }

        /// <summary>
        /// Points the form at this machine by reading the two local service settings files. Missing
        /// files or elements throw. Convert.ToBoolean and Convert.ToInt32 throw on text that is not
        /// a boolean or an integer, and any properties already set stay changed. Only ports and
        /// identities change; the connection types are left as they are.
        /// </summary>
        public void UseLocalDatabase()
        {
            // Uses the IPv4 loopback address as the database server.
            ServerAddress = "127.0.0.1";

            #region "Get database settings"
            string applicationSettingsPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Dalvevio\\FenveRia_NET";
            string databaseSettingsFilePath = System.IO.Path.Combine(applicationSettingsPath, "DatabaseServiceSettings.xml");

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(databaseSettingsFilePath);

            bool basicConnection = false;
            bool wsConnection = false;

            XmlNode BasicHttpConnectionEnabled = xmlDoc.DocumentElement.SelectSingleNode("/DatabaseServiceSetup/EndpointConfiguration/BasicHttpConnectionEnabled");
            XmlNode WSHttpConnectionEnabled = xmlDoc.DocumentElement.SelectSingleNode("/DatabaseServiceSetup/EndpointConfiguration/WSHttpConnectionEnabled");

            basicConnection = Convert.ToBoolean(BasicHttpConnectionEnabled.InnerText);
            wsConnection = Convert.ToBoolean(WSHttpConnectionEnabled.InnerText);

            // BasicHttp wins when both endpoints are enabled. For example, with both flags true,
            // the port comes from BasicHttpDatabaseServicePort. With only WSHttp true it comes
            // from WSHttpDatabaseServicePort, and with both false DatabaseConnectionPort stays
            // unchanged.
            if (basicConnection)
            {
                XmlNode basicHttpPort = xmlDoc.DocumentElement.SelectSingleNode("/DatabaseServiceSetup/EndpointConfiguration/BasicHttpDatabaseServicePort");
                DatabaseConnectionPort = Convert.ToInt32(basicHttpPort.InnerText);
            }
            else if (wsConnection)
            {
                XmlNode wsHttpPort = xmlDoc.DocumentElement.SelectSingleNode("/DatabaseServiceSetup/EndpointConfiguration/WSHttpDatabaseServicePort");
                DatabaseConnectionPort = Convert.ToInt32(wsHttpPort.InnerText);
            }

            // This local XmlNode named dnsIdentity hides the field of the same name for the rest
            // of the method. The field is updated only through the DNSIdentity property below.
            XmlNode dnsIdentity = xmlDoc.DocumentElement.SelectSingleNode("/DatabaseServiceSetup/EndpointConfiguration/DNSIdentity");
            // The identity is read whichever endpoint supplied the port.
            DatabaseDnsIdentity = dnsIdentity.InnerText;
            #endregion

            #region "Get Sensor Network Settings"
            applicationSettingsPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Dalvevio\\FenveRia_NET";
            databaseSettingsFilePath = System.IO.Path.Combine(applicationSettingsPath, "SensorServiceSettings.xml");

            xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(databaseSettingsFilePath);

            basicConnection = false;
            wsConnection = false;

            BasicHttpConnectionEnabled = xmlDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/BasicHttpConnectionEnabled");
            WSHttpConnectionEnabled = xmlDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/WSHttpConnectionEnabled");

            basicConnection = Convert.ToBoolean(BasicHttpConnectionEnabled.InnerText);
            wsConnection = Convert.ToBoolean(WSHttpConnectionEnabled.InnerText);

            // Applies the same preference to the sensor service: the BasicHttp ports when that
            // endpoint is enabled, otherwise the WSHttp pair. If neither is enabled, both ports
            // stay as they were.
            if (basicConnection)
            {
                XmlNode networkDiscoveryPort = xmlDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/BasicHttpNetworkDiscoveryPort");
                LocalConnectionNetworkDiscoveryPort = Convert.ToInt32(networkDiscoveryPort.InnerText);

                XmlNode sensorCommsPort = xmlDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/BasicHttpSensorCommunicationPort");
                LocalConnectionSensorCommsPort = Convert.ToInt32(sensorCommsPort.InnerText);
            }
            else if (wsConnection)
            {
                XmlNode networkDiscoveryPort = xmlDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/WSHttpNetworkDiscoveryPort");
                LocalConnectionNetworkDiscoveryPort = Convert.ToInt32(networkDiscoveryPort.InnerText);

                XmlNode sensorCommsPort = xmlDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/WSHttpSensorCommunicationPort");
                LocalConnectionSensorCommsPort = Convert.ToInt32(sensorCommsPort.InnerText);
            }

            // Reassigns the local node, not the field; assigning DNSIdentity then updates the
            // field and raises the change notification.
            dnsIdentity = xmlDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/DNSIdentity");
            DNSIdentity = dnsIdentity.InnerText;
            #endregion
        }

        #endregion
    }
}
