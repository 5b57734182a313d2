/*
 * Lets an engineer change the configuration service's port and DNS identity and send logon
 * credentials to it. The constructor fills ServerAddress, DNSIdentity and ConfigServicePort from
 * the application settings, the view edits these and UserName and SecurePassword, and
 * UpdateCommand runs UpdateService. UpdateService reaches the local service through the previously
 * saved port and identity and sends it the edited values. It then calls
 * RestartServiceConfigurationService on the database proxy, and only after that writes the port
 * and identity back to settings and asks the mediator to close the workspace. Any exception on
 * that path leaves the settings unchanged and shows a localized failure message.
 */
using FenveRia.Contracts;
using FenveRia.ViewModels.Dialogs;
using static HydroLinkProtocol.HydroLink;
using MVVMFramework;
using System;
using System.Reflection;
using System.Resources;
using System.ServiceModel;
using System.Windows.Input;
using Infralution.Localization.Wpf;
using System.Security;
using Dalvevio.Cryptography;
using System.ServiceModel.Channels;
namespace FenveRia.ViewModels.ConfigurationViewModels
{
    public class ServiceManagerSettingsViewModel : WorkspaceViewModel
    {
        #region Properties

        private ResourceManager rm = new ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", Assembly.GetExecutingAssembly());
        private readonly DatabasePersistenceService.DataPersistenceClient DatabaseProxy;
        private ServiceConfigurationProxy.FenveRiaServiceManagerClient configProxy;
        private string serverAddress;
        private int configServicePort;
        private string dnsIdentity;
        private string username;
        /// <summary>
        /// Kept as a SecureString and turned into a plain string only when UpdateService builds the
        /// parameters sent to the service.
        /// </summary>
        private SecureString securePassword;
        private bool userSettingsEnabled;
        private ICommand _updateCommand;

        public string ServerAddress
        {
            get
            {
                return serverAddress;
            }
            set
            {
                serverAddress = value;
                OnPropertyChanged("ServerAddress");
            }
        }

        public int ConfigServicePort
        {
            get
            {
                return configServicePort;
            }
            set
            {
                configServicePort = value;
                OnPropertyChanged("ConfigServicePort");
            }
        }

        public string DNSIdentity
        {
            get
            {
                return dnsIdentity;
            }
            set
            {
                dnsIdentity = value;
                OnPropertyChanged("DNSIdentity");
            }
        }

        public string UserName
        {
            get
            {
                return username;
            }
            set
            {
                username = value;
                OnPropertyChanged("UserName");
            }
        }

        public SecureString SecurePassword
        {
            get
            {
                return securePassword;
            }
            set
            {
                securePassword = value;
                OnPropertyChanged("SecurePassword");
            }
        }

        /// <summary>
        /// Each EditUserSettingsCommand execution inverts this value, which starts out false.
        /// </summary>
        public bool UserSettingsEnabled
        {
            get
            {
                return userSettingsEnabled;
            }
            set
            {
                userSettingsEnabled = value;
                OnPropertyChanged("UserSettingsEnabled");
            }
        }
        #endregion

        #region Commands
        public ICommand EditUserSettingsCommand
        {
            get
            {
                return new RelayCommand(param => EnableUserSettings());
            }
        }

        /// <summary>
        /// Enables the edit mode where users can change the logon information used to access the configuration service
        /// </summary>
        private void EnableUserSettings()
        {
            UserSettingsEnabled = !UserSettingsEnabled;
        }

        /// <summary>
        /// Command to update the service manager
        /// </summary>
        public ICommand UpdateCommand
        {
            get
            {
                // Created on first access and then reused, unlike EditUserSettingsCommand, which
                // returns a new RelayCommand on every get.
                return _updateCommand ?? (_updateCommand = new RelayCommand(param => UpdateService()));
            }
        }
        #endregion

        #region Constructor
        public ServiceManagerSettingsViewModel(DatabasePersistenceService.DataPersistenceClient dataProxy)
            : base(AccessLevel.Engineer)
        {
            DatabaseProxy = dataProxy;
            // ServerAddress is read from settings here, but UpdateService never saves it back;
            // only the port and DNS identity are persisted.
            ServerAddress = Properties.Settings.Default.ServiceAddress;
            DNSIdentity = Properties.Settings.Default.ConfigurationServiceDNSIdentity;
            ConfigServicePort = Properties.Settings.Default.ConfigurationServicePort;
        }

        #endregion

        #region Helpers
        public void UpdateService()
        {
            // Password is converted only when a SecurePassword has been entered, otherwise null is
            // sent; these same fields are assigned again inside the try.
            EndpointConnectionSettings parameters = new EndpointConnectionSettings
            {
                WSHttpDatabaseServicePort = ConfigServicePort,
                DNSIdentity = DNSIdentity,
                UserName = UserName,
                Password = SecurePassword != null ? SecurePassword.ToInsecureString() : null
            };

            // Built from the edited host and port; after a successful update its IPAddress and
            // Port replace ServerAddress and ConfigServicePort.
            EndpointLogonViewModel logonViewModel = new EndpointLogonViewModel(new Site { Host = ServerAddress, WSHttpNetworkDiscoveryPort = ConfigServicePort, DNSIdentity = DNSIdentity });
            try
            {
                // Get a reference to the "new" localhost configuration service.
                BasicHttpBinding binding = Helpers.BindingHelper.CreateBasicBinding();
                // Uses the port and DNS identity saved before this update, not the edited ones:
                // with 8000 saved and 8100 entered, the call goes to localhost port 8000 and
                // carries 8100 in the parameters.
                var remoteAddress = new EndpointAddress(new Uri("http://localhost:"+Properties.Settings.Default.ConfigurationServicePort+"/FenveRia/Services"), EndpointIdentity.CreateDnsIdentity(Properties.Settings.Default.ConfigurationServiceDNSIdentity));
                configProxy = new ServiceConfigurationProxy.FenveRiaServiceManagerClient(binding, remoteAddress);

                // try to setconfiguration using the new configuration proxy.
                configProxy.ChannelFactory.CreateChannel();
                
                parameters.UserName = UserName;
                parameters.Password = SecurePassword.ToInsecureString();
                parameters.WSHttpConnectionEnabled = true;
                parameters.WSHttpDatabaseServicePort = ConfigServicePort;
                parameters.DNSIdentity = DNSIdentity;
                // If this call or the restart below throws, control jumps to the catch before any
                // setting is written, so the stored port and identity stay as they were.
                configProxy.SetConfiguration(parameters);

                // Finally restart the database
                DatabaseProxy.RestartServiceConfigurationService();

                // input seem 'ok'. Lets save them locally so everything is in synch.
                ServerAddress = logonViewModel.IPAddress;
                ConfigServicePort = logonViewModel.Port;
                // The next update builds its endpoint from this saved port and the identity saved
                // with it.
                Properties.Settings.Default.ConfigurationServicePort = ConfigServicePort;
                Properties.Settings.Default.ConfigurationServiceDNSIdentity = DNSIdentity;
                Properties.Settings.Default.Save();
                
                // close this workspace when done.
                MediatorProperty.NotifyColleagues("ViewModelRequestClose", this);

                // clean up after this viewmodel.
                UserName = string.Empty;
                // Dropping the credentials and resetting ErrorInformation after success means no
                // password or earlier failure text stays bound to the view.
                SecurePassword = null;
                ErrorInformation = null;
            }
            catch
            {
                // Any exception from building the proxy, the service calls or the settings save
                // ends here with the same localized log-in failure message.
                ErrorInformation = rm.GetString("LogInFailedTitleText", CultureManager.UICulture);
            }
        }
        #endregion
    }
}
