using System;
using System.Linq;
using MVVMFramework;
using System.Windows;
using System.Security;
using FenveRia.Contracts;
using System.Windows.Input;

namespace FenveRia.ViewModels.Dialogs
{
    /// <summary>
    /// View model behind the WSHttp logon dialog. SetupSensorProxy sets it as the window content
    /// and closes the window when OnRequestClose is raised.
    /// </summary>
    public class EndpointLogonViewModel : WorkspaceViewModel
    {
        private string userName;
        private Site siteInformation;

        private string ipAddress;
        private int port;

        private int initialPort;

        private RelayCommand logOnCommand;
        private RelayCommand gotFocusCommand;

        /// <summary>
        /// A view model to handle the log in dialog 
        /// </summary>
        /// <param name="SiteInformation"></param>
        public EndpointLogonViewModel(Site SiteInformation)
            : base(AccessLevel.Normal)
        {
            // SiteInformation must not be null, because Host and the WSHttp discovery port are
            // read from it straight away.
            this.siteInformation = SiteInformation;

            IPAddress = this.siteInformation.Host;
            // InitialPort and Port start from the same site value. Only Port changes when the user
            // edits it.
            InitialPort = this.siteInformation.WSHttpNetworkDiscoveryPort;
            Port = this.siteInformation.WSHttpNetworkDiscoveryPort;
        }

        /// <summary>
        /// Username to log on as
        /// </summary>
        public string UserName
        {
            get
            {
                return userName;
            }
            set
            {
                userName = value;
                // The name passed here must match the property name exactly, or bound controls
                // will not refresh.
                OnPropertyChanged("UserName");
            }
        }

        /// <summary>
        /// Site information to log on to
        /// </summary>
        public Site SiteInformation
        {
            get
            {
                return siteInformation;
            }
            set
            {
                siteInformation = value;
                OnPropertyChanged("SiteInformation");
            }
        }

        /// <summary>
        /// IP address with which to connect to the service
        /// </summary>
        public string IPAddress
        {
            get
            {
                return ipAddress;
            }
            set
            {
                ipAddress = value;
                OnPropertyChanged("IPAddress");
            }
        }

        /// <summary>
        /// Port with which to connect to the service
        /// </summary>
        public int Port
        {
            get
            {
                return port;
            }
            set
            {
                port = value;
                OnPropertyChanged("Port");
            }
        }

        /// <summary>
        /// Initial port number of the service to connect to
        /// </summary>
        public int InitialPort
        {
            get
            {
                return initialPort;
            }
            set
            {
                initialPort = value;
                OnPropertyChanged("InitialPort");
            }
        }

        /// <summary>
        /// Secure string to store the password from the user for logging in
        /// </summary>
        public System.Security.SecureString SecurePassword { get; set; }

        /// <summary>
        /// Invoke the process to attempt logging on
        /// </summary>
        public ICommand LogOnCommand
        {
            get
            {
                // Created on first read and then reused, so every binding gets the same command
                // instance.
                if (logOnCommand == null)
                    logOnCommand = new RelayCommand(param => SendLogOnRequest());

                return logOnCommand;
            }
        }

        /// <summary>
        /// Invoke the initialization of the view from the UI
        /// </summary>
        public ICommand GotFocusCommand
        {
            get
            {
                // Focusing the view reruns Initialize. This discards any address or port the user
                // typed and restores the site's values.
                if (gotFocusCommand == null)
                    gotFocusCommand = new RelayCommand(param => this.Initialize());

                return gotFocusCommand;
            }
        }

        /// <summary>
        /// Initialize the class with settings to allow the user to log on to the system
        /// </summary>
        public void Initialize()
        {
            // Reads from the current siteInformation, so a site assigned through SiteInformation
            // after construction is used from here on.
            this.IPAddress = this.siteInformation.Host;
            this.InitialPort = this.siteInformation.WSHttpNetworkDiscoveryPort;
            this.Port = this.siteInformation.WSHttpNetworkDiscoveryPort;
        }

        /// <summary>
        /// This is used so that a subscriber can contact the UI to request a close.
        /// </summary>
        public event EventHandler OnRequestClose;

        /// <summary>
        /// Send a request to attempt a login to the UI
        /// </summary>
        public void SendLogOnRequest()
        {
            // due tio the rather strange EventHandler syntax in order to invoke the custom EventHandler we need to pass a reference to "this" which is "typically" used to state who the sender is
            // but in this case we can use it as the sender armaged can be uses as both an indicator of the sender and a reference to the object raising the sender event
            OnRequestClose(this, new EventArgs());
        }
    }
}
