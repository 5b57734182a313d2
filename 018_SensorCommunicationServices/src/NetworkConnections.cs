/*
 * Exposes host-side network and connection settings: serial port names, filtered USB device names,
 * networked device lookups and setup, and the endpoint settings kept in an XML file. Most device
 * members pass straight through to the static RemoteNetworkActions helper. The server
 * configuration pair reads and writes that XML file. The writer also swaps firewall port rules and
 * can seed credentials into a second settings file. A restart method cycles two Windows services,
 * killing a stuck process when a service does not stop.
 */
using System;
using SensorCommunication.Contracts;
using SensorCommunication.DALayer;
using System.Collections.Generic;
using System.Linq;
using HydroLinkProtocol;
using System.IO.Ports;
using Dalvevio.NetworkConfiguration;
using System.ServiceProcess;
using System.Diagnostics;
using System.Xml;
using System.Text;
using Dalvevio.Cryptography;

namespace SensorCommunication.Services
{
    /// <summary>
    /// Holds no per-call state except the shared service controller, so every member can be called
    /// in any order.
    /// </summary>
    public class NetworkConnections : INetworkConnections
    {
        #region Instance Variables

        /// <summary>
        /// Ten seconds, used as the wait limit for starting a service, stopping one, and waiting
        /// after a process kill.
        /// </summary>
        private const int SERVICE_START_TIMEOUT = 10000;

        #endregion

        /// <summary>
        /// Built once per instance from only a service name, so it targets the local machine and is
        /// reused by every restart call.
        /// </summary>
        private ServiceController configurationService = new ServiceController("Dalvevio_FenveRia_ServiceConfiguration_Service");

        #region INetworkConnections Members

        /// <summary>
        /// Returns whatever serial port names the OS currently reports, in no guaranteed order, and
        /// an empty list when there are none.
        /// </summary>
        public List<string> GetComPortNames()
        {
            return SerialPort.GetPortNames().ToList<string>();
        }

        public List<string> GetUSBDeviceNames()
        {
            HydroLink.GetUSBDevices();
            // Only this second call's result is used.
            List<string> usbDevicesList = HydroLink.GetUSBDevices();

            // Drops every device name that contains the filter text, so a list holding just such
            // entries comes back empty.
            usbDevicesList.RemoveAll(x => x.Contains("SIM01"));

            return usbDevicesList.ToList<string>(); ;
        }

        /// <summary>
        /// This member and the five after it delegate directly to RemoteNetworkActions, with no
        /// checks or changes on the way in or out.
        /// </summary>
        public List<LantronixEthernetDevice> GetLocalLantronixEthernetIPAddresses()
        {
            return RemoteNetworkActions.SearchLocalNetwork();
        }

        public List<LantronixEthernetDevice> GetAllLantronixDeviceConfigs()
        {
            return RemoteNetworkActions.GetAllLantronixDeviceConfigs();
        }

        public List<string> GetRemoteLantronixEthernetIPAddresses()
        {
            return RemoteNetworkActions.GetAllRemoteNetworkAddresses();
        }

        public LantronixEthernetDevice GetRemoteLantronixEthernetDevice(string IPAddressOfDevice)
        {
            return RemoteNetworkActions.GetLantronixEthernetDevice(IPAddressOfDevice);
        }

        public bool ConfigureLantronixEthernetDevice(string CurrentIPAddress, LantronixEthernetDevice NewConfiguration)
        {
            return RemoteNetworkActions.ConfigureEthernetDevice(CurrentIPAddress, NewConfiguration);
        }

        public void AddRemoteLantronixEthernetDevice(LantronixEthernetDevice LantronixDeviceToAdd)
        {
            RemoteNetworkActions.AddLantronixDevice(LantronixDeviceToAdd);
        }

        public EndpointConnectionSettings GetServerConfiguration()
        {
            EndpointConnectionSettings returnSettings = new EndpointConnectionSettings();
            // The path sits under the machine-wide application data folder, so every user and the
            // service read the same file.
            string accessFile = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Dalvevio\\FenveRia_NET" + "\\SensorServiceSettings.xml";
            XmlDocument doc = new XmlDocument();
            doc.Load(accessFile);
            // A missing node makes SelectSingleNode return null, so reading InnerText throws.
            // Convert.ToBoolean accepts "True" or "False" in any case, and Convert.ToInt32 throws
            // FormatException on non-numeric text.
            returnSettings.BasicHttpConnectionEnabled = Convert.ToBoolean(doc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/BasicHttpConnectionEnabled").InnerText);
            returnSettings.BasicHttpNetworkDiscoveryPort = Convert.ToInt32(doc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/BasicHttpNetworkDiscoveryPort").InnerText);
            returnSettings.BasicHttpSensorCommunicationPort = Convert.ToInt32(doc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/BasicHttpSensorCommunicationPort").InnerText);
            returnSettings.WSHttpConnectionEnabled = Convert.ToBoolean(doc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/WSHttpConnectionEnabled").InnerText);
            returnSettings.WSHttpNetworkDiscoveryPort = Convert.ToInt32(doc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/WSHttpNetworkDiscoveryPort").InnerText);
            returnSettings.WSHttpSensorCommunicationPort = Convert.ToInt32(doc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/WSHttpSensorCommunicationPort").InnerText);
            // The identity is taken as raw text with no conversion.
            returnSettings.DNSIdentity = doc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/DNSIdentity").InnerText;

            return returnSettings;
        }

        public void SetServerConfiguration(EndpointConnectionSettings updatedSettings)
        {
            string accessFile = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Dalvevio\\FenveRia_NET" + "\\SensorServiceSettings.xml";
            XmlDocument doc = new XmlDocument();
            doc.Load(accessFile);


            //remove firewall exceptions from current configuration
            int basicHttpNetworkDiscoveryPortOld = Convert.ToInt32(doc.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/BasicHttpNetworkDiscoveryPort").InnerText);
            int basicHttpSensorCommunicationPortOld = Convert.ToInt32(doc.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/BasicHttpSensorCommunicationPort").InnerText);
            int WSHttpNetworkDiscoveryPortOld = Convert.ToInt32(doc.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/WSHttpNetworkDiscoveryPort").InnerText);
            int WSHttpSensorCommunicationPortOld = Convert.ToInt32(doc.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/WSHttpSensorCommunicationPort").InnerText);
            
            // Rules are removed by the old port and a fixed name, then re-added for the new port
            // under the same name. So an unchanged port ends with its rule removed and added
            // again.
            FirewallConfigurationNetsh.RemovePortExceptionFromFirewall(basicHttpNetworkDiscoveryPortOld, "Dalvevio Sensor Networks Port");
            FirewallConfigurationNetsh.RemovePortExceptionFromFirewall(basicHttpSensorCommunicationPortOld, "Dalvevio Sensor Communications Port");
            FirewallConfigurationNetsh.RemovePortExceptionFromFirewall(WSHttpNetworkDiscoveryPortOld, "Dalvevio Sensor Networks Port (WS Http)");
            FirewallConfigurationNetsh.RemovePortExceptionFromFirewall(WSHttpSensorCommunicationPortOld, "Dalvevio Sensor Communications Port (WS Http)");
            

            //add new firewall exceptions for new configuration
            FirewallConfigurationNetsh.AddFirewallExceptionForPort(updatedSettings.BasicHttpNetworkDiscoveryPort, "Dalvevio Sensor Networks Port");
            FirewallConfigurationNetsh.AddFirewallExceptionForPort(updatedSettings.BasicHttpSensorCommunicationPort, "Dalvevio Sensor Communications Port");
            FirewallConfigurationNetsh.AddFirewallExceptionForPort(updatedSettings.WSHttpNetworkDiscoveryPort, "Dalvevio Sensor Networks Port (WS Http)");
            FirewallConfigurationNetsh.AddFirewallExceptionForPort(updatedSettings.WSHttpSensorCommunicationPort, "Dalvevio Sensor Communications Port (WS Http)");

            //set new config settings
            doc.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/BasicHttpConnectionEnabled").InnerText = updatedSettings.BasicHttpConnectionEnabled.ToString();
            doc.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/BasicHttpNetworkDiscoveryPort").InnerText = updatedSettings.BasicHttpNetworkDiscoveryPort.ToString();
            doc.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/BasicHttpSensorCommunicationPort").InnerText = updatedSettings.BasicHttpSensorCommunicationPort.ToString();
            doc.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/WSHttpConnectionEnabled").InnerText = updatedSettings.WSHttpConnectionEnabled.ToString();
            doc.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/WSHttpNetworkDiscoveryPort").InnerText = updatedSettings.WSHttpNetworkDiscoveryPort.ToString();
            doc.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/WSHttpSensorCommunicationPort").InnerText = updatedSettings.WSHttpSensorCommunicationPort.ToString();
            doc.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/DNSIdentity").InnerText = updatedSettings.DNSIdentity.ToString();

            // The account is written only when a username is non-empty and a password is non-null.
            // An empty password string still qualifies, and otherwise the stored account is left
            // as it was.
            if (!string.IsNullOrEmpty(updatedSettings.UserName) && updatedSettings.Password != null)
            {
                doc.SelectSingleNode("/SensorCommunicationSetup/Accounts/Username").InnerText = updatedSettings.UserName;
                // The salt is read as text from the same file and turned into UTF-8 bytes.
                // Decrypting therefore needs that stored salt, and changing it would stop the
                // stored password from decrypting.
                byte[] saltBytes = Encoding.UTF8.GetBytes(doc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/Accounts/Salt").InnerText);
                string encryptedPassword = StringCryptography.EncryptStringWithSalt(StringCryptography.ToSecureString(updatedSettings.Password), saltBytes);
                doc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/Accounts/Password").InnerText = encryptedPassword;
            }

            //commit the config settings.
            doc.Save(accessFile);
            #region donefeb3
            //
            //now we need to set the config on the config service.

            accessFile = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Dalvevio\\FenveRia_NET" + "\\ConfigurationServiceSettings.xml";
            doc = new XmlDocument();
            doc.Load(accessFile);

            //if the config service has not been set up before, set them up
            if (String.IsNullOrEmpty(doc.SelectSingleNode("/ConfigurationServiceSetup/Accounts/Username").InnerText) && !string.IsNullOrEmpty(updatedSettings.UserName) && updatedSettings.Password != null)
            {
                // The WS HTTP endpoint is switched on together with the first account, so the
                // seeded credentials have an enabled endpoint to use.
                doc.SelectSingleNode("/ConfigurationServiceSetup/EndpointConfiguration/WSHttpConnectionEnabled").InnerText = "True";
                doc.SelectSingleNode("/ConfigurationServiceSetup/Accounts/Username").InnerText = updatedSettings.UserName;
                byte[] saltBytes = Encoding.UTF8.GetBytes(doc.DocumentElement.SelectSingleNode("/ConfigurationServiceSetup/Accounts/Salt").InnerText);
                string encryptedPassword = StringCryptography.EncryptStringWithSalt(StringCryptography.ToSecureString(updatedSettings.Password), saltBytes);
                doc.DocumentElement.SelectSingleNode("/ConfigurationServiceSetup/Accounts/Password").InnerText = encryptedPassword;
            }
            // Saved on every call, even when the seeding branch did not run.
            doc.Save(accessFile);
            #endregion
        }

        #endregion

        #region System Restarts

        /// <summary>
        /// Cycles the configuration service first, then the database service. If the database
        /// service is still not stopped after its stop attempt, a process with a matching name is
        /// killed before starting it again.
        /// </summary>
        public void RestartServiceConfigurationService()
        {
            StopService(configurationService);
            StartService(configurationService);

            // Unlike the field, this controller names the local machine explicitly and is created
            // fresh on each call.
            ServiceController dataBaseService = new ServiceController("Dalvevio_FenveRia_Database_Service", System.Environment.MachineName);
            StopService(dataBaseService);
            if (dataBaseService.Status != ServiceControllerStatus.Stopped)
            {
                // Only the first process found with this name is killed, and nothing happens when
                // none is found.
                Process[] allProcesses = Process.GetProcessesByName("FenveRia.DatabaseService");
                if (allProcesses.Length > 0)
                {
                    allProcesses[0].Kill();

                    TimeSpan timeout = TimeSpan.FromMilliseconds(SERVICE_START_TIMEOUT);
                    try
                    {
                        // A timeout here is ignored, so the start below is attempted whether or
                        // not the service reached Stopped.
                        dataBaseService.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
                    }
                    catch (System.ServiceProcess.TimeoutException)
                    {
                    }
                }
            }
            StartService(dataBaseService);
        }

        /// <summary>
        /// Any exception is swallowed, so the caller cannot tell a start that failed, for example
        /// on a service that is already running, from a start that timed out or succeeded.
        /// </summary>
        private void StartService(ServiceController service)
        {
            try
            {
                TimeSpan timeout = TimeSpan.FromMilliseconds(SERVICE_START_TIMEOUT);
                service.Start();
                service.WaitForStatus(ServiceControllerStatus.Running, timeout);
            }
            catch
            {
 
            }
        }

        /// <summary>
        /// Mirrors StartService with the same ten-second limit and the same catch-all, so the
        /// caller must check Status afterwards, as RestartServiceConfigurationService does.
        /// </summary>
        private void StopService(ServiceController service)
        {
            try
            {
                TimeSpan timeout = TimeSpan.FromMilliseconds(SERVICE_START_TIMEOUT);
                service.Stop();
                service.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
            }
            catch
            {
 
            }
        }

        #endregion
    }
}
