using System;
using System.Linq;
using MVVMFramework;
using System.Windows;
using System.Security;
using FenveRia.Contracts;
using System.Windows.Input;
using FenveRia.ViewModels.Helpers;

namespace FenveRia.ViewModels.Dialogs
{
    /// <summary>
    /// Extended version of EndpointLogonView - This viewmodel also handles settings relating to local connections
    /// </summary>
    public class ExtendedEndpointLogonViewModel : WorkspaceViewModel
    {
        private string userName;
        private Site siteInformation;

        private string ipAddress;
        private int port;

        private int initialPort;
        /// <summary>
        /// Setting ConnectionType also overwrites Port, so it must be assigned before any
        /// site-specific port.
        /// </summary>
        private LocalConnectionEndpointType connectionType;
        
        private string dnsIdentity;

        private RelayCommand logOnCommand;
        private RelayCommand gotFocusCommand;

        private RelayCommand useLocalDatabaseCommand;

        public ExtendedEndpointLogonViewModel(Site SiteInformation)
            : base(AccessLevel.Normal)
        {
            // Assigned before Initialize runs, because Initialize reads Host, the ports and
            // DNSIdentity from it. A null site throws there.
            this.siteInformation = SiteInformation;

            // Runs again whenever GotFocusCommand fires, so the constructor and focus both leave
            // the same starting values.
            Initialize();
        }

        /// <summary>
        /// Username that will be used for log on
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
                OnPropertyChanged("UserName");
            }
        }

        /// <summary>
        /// Site information for connection to take place using the log in details, in conjunction with WSHttp Security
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
        /// IP address to actually conect to 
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
        /// Acutall log on port to connect to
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
        /// Host specified port in the setup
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
        /// Type of connection to make with WSHttp or BasicHttp
        /// </summary>
        public LocalConnectionEndpointType ConnectionType
        {
            get
            {
                return connectionType;
            }
            set
            {
                // Stored before the switch so the Port change below sees the new type. Any other
                // enum value leaves Port unchanged.
                connectionType = value;

                switch (connectionType)
                {
                    case LocalConnectionEndpointType.BasicHttpConnection:
                        // Fixed defaults are 8770 for BasicHttp and 8771 for WSHttp. Initialize
                        // replaces them straight away with the site's discovery port.
                        Port = 8770;
                        break;
                    case LocalConnectionEndpointType.WSHttpConnection:
                        Port = 8771;
                        break;
                }

                // Raised after Port's own notification, so listeners see the new port before the
                // type change.
                OnPropertyChanged("ConnectionType");
            }
        }

        /// <summary>
        /// dns oidentity for the connection that is being made
        /// </summary>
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

        /// <summary>
        /// Password inuput in a secure fashion
        /// </summary>
        public System.Security.SecureString SecurePassword { get; set; }

        /// <summary>
        /// Invoke a user log on
        /// </summary>
        public ICommand LogOnCommand
        {
            get
            {
                if (logOnCommand == null)
                    logOnCommand = new RelayCommand(param => SendLogOnRequest());

                return logOnCommand;
            }
        }

        /// <summary>
        /// Initalize the setup from the UI
        /// </summary>
        public ICommand GotFocusCommand
        {
            get
            {
                // Focusing the view reruns Initialize. This also resets IPAddress to the site
                // host, undoing a previous UseLocalDatabaseCommand.
                if (gotFocusCommand == null)
                    gotFocusCommand = new RelayCommand(param => this.Initialize());

                return gotFocusCommand;
            }
        }
        
        /// <summary>
        /// Set up the permitted local connection
        /// </summary>
        public ICommand UseLocalDatabaseCommand
        {
            get
            {
                if (useLocalDatabaseCommand == null)
                    useLocalDatabaseCommand = new RelayCommand(param => this.ConnectToLocal());

                return useLocalDatabaseCommand;
            }
        }

        /// <summary>
        /// Set the IP address to be local only
        /// </summary>
        private void ConnectToLocal()
        {
            // Only the address changes. The port, connection type and DNS identity keep whatever
            // values they had.
            this.IPAddress = "127.0.0.1";
        }

        /// <summary>
        /// Initalize the ContectionType values based on settings passed to the view
        /// </summary>
        public void Initialize()
        {
            this.IPAddress = this.siteInformation.Host;
            // BasicHttp is chosen whenever the site enables it. Otherwise WSHttp is chosen, even
            // if the site has WSHttp disabled too.
            this.ConnectionType = this.siteInformation.BasicHttpConnectionEnabled ? LocalConnectionEndpointType.BasicHttpConnection : LocalConnectionEndpointType.WSHttpConnection;

            // Order matters: the ConnectionType setter has just put 8770 or 8771 into Port, and
            // this switch overwrites it. For example, a BasicHttp site with discovery port 8732
            // ends with Port 8770 and then 8732.
            switch (this.ConnectionType)
            {
                case LocalConnectionEndpointType.BasicHttpConnection:
                    this.InitialPort = this.siteInformation.BasicHttpNetworkDiscoveryPort;
                    this.Port = this.siteInformation.BasicHttpNetworkDiscoveryPort;
                    break;
                case LocalConnectionEndpointType.WSHttpConnection:
                    this.InitialPort = this.siteInformation.WSHttpNetworkDiscoveryPort;
                    this.Port = this.siteInformation.WSHttpNetworkDiscoveryPort;
                    break;
            }

            // Copied last; used as the endpoint DNS identity when a secure WSHttp channel is
            // built.
            this.DNSIdentity = siteInformation.DNSIdentity;
        }

        /// <summary>
        /// SendLogOnRequest invokes this without a null check, so a handler must be attached before
        /// LogOnCommand runs.
        /// </summary>
        public event EventHandler OnRequestClose;

        /// <summary>
        /// Invoke a request to log in to the server
        /// </summary>
        public void SendLogOnRequest()
        {
            // due tio the rather strange EventHandler syntax in order to invoke the custom EventHandler we need to pass a reference to "this" which is "typically" used to state who the sender is
            // but in this case we can use it as the sender armaged can be uses as both an indicator of the sender and a reference to the object raising the sender event
            OnRequestClose(this, new EventArgs());
        }
    }
}
