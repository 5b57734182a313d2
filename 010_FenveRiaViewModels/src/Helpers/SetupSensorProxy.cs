using System;
using System.Text;
using Infralution.Localization.Wpf;
using System.ServiceModel;
using System.ServiceModel.Channels;
using FenveRia.ViewModels.SensorNetworkServiceProxy;
using FenveRia.Contracts;
using System.ServiceModel.Security;
using Dalvevio.Cryptography;
using FenveRia.ViewModels.Dialogs;
using System.Windows;
using System.Resources;
using System.Reflection;
using System.Windows.Threading;
using FenveRia.ViewModels.Properties;
using System.ServiceModel.Description;

namespace FenveRia.ViewModels.Helpers
{
    /// <summary>
    /// Static helper class used to share functionality to all sensor connection proxies
    /// </summary>
    public static class SetupSensorProxy
    {
        /// <summary>
        /// One shared lookup for the localized "LanguageStrings" resources in this assembly. It is
        /// used for dialog text and for recognising local sites.
        /// </summary>
        static ResourceManager rm = new ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", Assembly.GetExecutingAssembly());

        /// <summary>
        /// Initial work to setup the sensor network service proxy classes
        /// </summary>
        /// <returns>Returns a sensor network service </returns>
        public static SensorNetworkServiceClient OpenSensorNetworkConnection(Site SiteItem, ClientCredentials credentials = null)
        {
            // Controls the WSHttp retry loop. It becomes true only when Open succeeds, or straight
            // away on the BasicHttp path.
            bool Valid = false;

            // Set default values
            BasicHttpBinding basicHttpSensorNetworkServiceBinding = BindingHelper.CreateBasicBinding();

            // A zero discovery port becomes 8732. The passed site is changed in place, so the
            // caller sees every port and flag written in this method.
            if (SiteItem.BasicHttpNetworkDiscoveryPort == 0)
            {
                SiteItem.BasicHttpNetworkDiscoveryPort = 8732;
            }

            // Set endpoint address
            EndpointAddress sensorNetworkServiceAddress = new EndpointAddress(new Uri("http://" + SiteItem.Host + ":" + SiteItem.BasicHttpSensorCommunicationPort + "/SensorCommunication/Services/"));

            // Create client for comms with service
            SensorNetworkServiceClient sensorNetworkServiceProxy = new SensorNetworkServiceClient(basicHttpSensorNetworkServiceBinding, sensorNetworkServiceAddress);

            // A site counts as local when its name equals the localized "LocalConnectionText" in
            // any supported language. The application settings then replace its transport flags
            // and ports.
            if (IsLocalConnectionText(SiteItem.SiteName))
            {
                // Only these two types are handled. Any other setting leaves the site as it was.
                switch (Settings.Default.LocalConnectionType)
                {
                    case LocalConnectionEndpointType.BasicHttpConnection:
                        SiteItem.BasicHttpConnectionEnabled = true;
                        SiteItem.WSHttpConnectionEnabled = false;
                        SiteItem.BasicHttpNetworkDiscoveryPort = Settings.Default.LocalConnectionNetworkDiscoveryPort;
                        SiteItem.BasicHttpSensorCommunicationPort = Settings.Default.LocalConnectionSensorCommsPort;
                        break;
                    case LocalConnectionEndpointType.WSHttpConnection:
                        SiteItem.BasicHttpConnectionEnabled = false;
                        SiteItem.WSHttpConnectionEnabled = true;
                        SiteItem.WSHttpNetworkDiscoveryPort = Settings.Default.LocalConnectionNetworkDiscoveryPort;
                        SiteItem.WSHttpSensorCommunicationPort = Settings.Default.LocalConnectionSensorCommsPort;
                        // Only the WSHttp case needs the DNS identity, because CreateSecureChannel
                        // builds the endpoint identity from it.
                        SiteItem.DNSIdentity = Settings.Default.DNSIdentity;
                        break;
                }
            }

            // With neither transport enabled, BasicHttp is forced, so one of the branches below
            // always runs. When both are enabled, BasicHttp wins.
            if ((!SiteItem.BasicHttpConnectionEnabled) && (!SiteItem.WSHttpConnectionEnabled))
            {
                SiteItem.BasicHttpConnectionEnabled = true;
            }

            if (SiteItem.BasicHttpConnectionEnabled)
            {
                // Set default values
                BasicHttpBinding lSensorNetworkServiceBinding = BindingHelper.CreateBasicBinding();

                if (SiteItem.BasicHttpNetworkDiscoveryPort == 0)
                {
                    SiteItem.BasicHttpNetworkDiscoveryPort = 8732;
                }

                // Set endpoint address
                EndpointAddress lSensorNetworkServiceAddress = new EndpointAddress(new Uri("http://" + SiteItem.Host + ":" + SiteItem.BasicHttpSensorCommunicationPort + "/SensorCommunication/Services/"));
                
                // Create client for comms with service
                sensorNetworkServiceProxy = new SensorNetworkServiceClient(lSensorNetworkServiceBinding, lSensorNetworkServiceAddress);

                // The BasicHttp client is returned without Open being called, and no credentials
                // are asked for.
                Valid = true;
            }
            else if (SiteItem.WSHttpConnectionEnabled)
            {
                // Repeats until Open succeeds, the user declines a retry, or the credentials carry
                // no user name.
                while (!Valid)
                {
                    EndpointLogonViewModel EndpointLogonVM = new EndpointLogonViewModel(SiteItem);

                    // Supplied credentials skip the dialog on the first pass only. After a failed
                    // Open they are cleared, so later passes show the dialog.
                    if (credentials == null)
                    {
                        Window connectionDialog = new Window
                        {
                            Title = rm.GetString("SensorCommunicationServiceLogonText", CultureManager.UICulture),
                            Content = EndpointLogonVM,
                            ShowInTaskbar = false,
                            Topmost = true,
                            ResizeMode = ResizeMode.NoResize,
                            Owner = Application.Current.MainWindow,
                            SizeToContent = SizeToContent.WidthAndHeight
                        };
                        // Setting DialogResult closes the modal window and makes ShowDialog
                        // return. Closing the window any other way also returns, possibly with
                        // UserName still null.
                        EndpointLogonVM.OnRequestClose += (s, e) => { connectionDialog.DialogResult = true; };
                        
                        // Show the dialog synchronously
                        connectionDialog.ShowDialog(); 
                    }
                    else
                    {
                        // We already have credentials which will be used to connect to the server. Therefore we will not show the log in screen. We will just try straight away.
                        EndpointLogonVM.Dispose();
                    }

                    try
                    {
                        // Built from what the dialog collected. The SecurePassword is converted to
                        // a plain string because UserName.Password takes a string.
                        if (credentials == null)
                        {
                            // set the username and certificate
                            credentials = new ClientCredentials();
                            credentials.UserName.UserName = EndpointLogonVM.UserName;
                            credentials.UserName.Password = StringCryptography.ToInsecureString(EndpointLogonVM.SecurePassword);
                            credentials.ServiceCertificate.Authentication.CertificateValidationMode = System.ServiceModel.Security.X509CertificateValidationMode.None;
                            credentials.ServiceCertificate.Authentication.RevocationMode = System.Security.Cryptography.X509Certificates.X509RevocationMode.NoCheck;
                        }

                        // Each pass builds a new secure client with the current credentials.
                        sensorNetworkServiceProxy = CreateSecureChannel(SiteItem: SiteItem, credentials: credentials);

                        try
                        {
                            sensorNetworkServiceProxy.Open();
                            Valid = true;
                        }
                        catch
                        {
                            Valid = false;

                            // Don't keep trying to log the user back in as it seems the credentials have become invalid, which will result in an infinate loop
                            if (credentials.UserName.UserName != null)
                            {
                                // Yes clears the credentials so the dialog appears again. No
                                // leaves the loop, and the unopened client is returned.
                                var retryResult = MessageBox.Show(rm.GetString("LogInFailedRetryText", CultureManager.UICulture),
                                    rm.GetString("LogInFailedTitleText", CultureManager.UICulture),
                                    MessageBoxButton.YesNo);

                                if (retryResult == MessageBoxResult.No)
                                {
                                    break;
                                }

                                // Null the credentials as the user may want to change their login name
                                credentials = null;
                            }
                            else
                            {
                                // With no user name, asking again would loop forever, so the loop
                                // ends without opening a channel.
                                break;
                            }
                        }

                    }
                    catch
                    {
                        // Only failures of Open are retried. Errors while building credentials or
                        // the channel leave the method.
                        Valid = false;
                        throw;
                    }
                  }
            }

            // After a break in the WSHttp loop, this client has not been opened.
            return sensorNetworkServiceProxy;
        }

        /// <summary>
        /// Get the status of whether the user is connecting to a local network service
        /// </summary>
        /// <param name="textToCheck"></param>
        /// <returns>If the sensor setup is local or not</returns>
        private static bool IsLocalConnectionText(string textToCheck)
        {
            // Test for local connection
            foreach (Database.Language lValue in Enum.GetValues(typeof(Database.Language)))
            {
                // Every Database.Language member name must be a valid culture name, otherwise the
                // CultureInfo constructor throws. The comparison is exact and case-sensitive.
                if (rm.GetString("LocalConnectionText", new System.Globalization.CultureInfo(lValue.ToString())) == textToCheck)
                {
                  return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sets up variables to allow the WSHttpBinding to communicate between Sensor Management and Comms Server
        /// </summary>
        /// <returns>The communication channel</returns>
        private static SensorNetworkServiceClient CreateSecureChannel(Site SiteItem, ClientCredentials credentials)
        {
            WSHttpBinding WSSensorNetworkBinding = BindingHelper.CreateSecureMessageBinding();

            // Work around. There appears to be a bug http://support.microsoft.com/kb/2015129 that requires this work around. Also make sure the rootAuthorityCert.Issuer == rootAuthorityCert.Subject on SensorCommunicationSecureHost
            // We know that the service certificate `should` be valid to we don't need to perform any additional checks. Without this work around we appear to see a WCF exception: CA5290 ReplaceDefaultCertificateResolver.
            PermissiveCertificatePolicy.Enact("CN=DalvevioTest");

            // The secure endpoint uses the WSHttp communication port and the "/secure" path. The
            // DNS identity must match the name WCF expects on the service certificate.
            EndpointAddress WSSensorNetworkAddress = new EndpointAddress(new Uri("http://" + SiteItem.Host + ":" + SiteItem.WSHttpSensorCommunicationPort + "/SensorCommunication/Services/secure"),
                EndpointIdentity.CreateDnsIdentity(SiteItem.DNSIdentity));

            // Create client for comms with service
            SensorNetworkServiceClient secureSensorNetworkServiceProxy = new SensorNetworkServiceClient(WSSensorNetworkBinding, WSSensorNetworkAddress);

            // An endpoint holds one behavior per type, so the default ClientCredentials must be
            // removed before the supplied one is added; adding a second one would throw.
            secureSensorNetworkServiceProxy.Endpoint.Behaviors.RemoveAll<ClientCredentials>();

            // Connect using the supplied credentials
            secureSensorNetworkServiceProxy.Endpoint.Behaviors.Add(credentials);

            secureSensorNetworkServiceProxy.ChannelFactory.CreateChannel();

            // Returned unopened. The caller calls Open and handles failures.
            return secureSensorNetworkServiceProxy;
        }
    }
}
