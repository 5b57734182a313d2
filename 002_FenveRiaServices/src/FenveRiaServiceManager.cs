using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.ServiceModel;
using DatabaseOperationsLinq;
using System.ServiceModel.Description;
using System.Configuration;
using System.Xml.Serialization;
using System.Xml;
using System.ServiceProcess;
using FenveRia.Contracts;
using Dalvevio.Cryptography;

namespace FenveRia.Services
{
    /// <summary>
    /// WCF service that starts and stops two Windows services and edits the XML settings files
    /// under the common application data folder. Each call loads and saves its file afresh, and
    /// nothing is cached between calls.
    /// </summary>
    public class FenveRiaServiceManager : IFenveRiaServiceManager
    {
        /// <summary>
        /// 20000 ms = 20 s. This is the wait for both starting and stopping, and for the stop after
        /// a kill.
        /// </summary>
        private const int SERVICE_START_TIMEOUT = 20000;

        /// <summary>
        /// The service names must match the installed names. A wrong name only shows up as an
        /// exception from Start or Stop, which is swallowed.
        /// </summary>
        ServiceController databaseService = new ServiceController("Dalvevio_FenveRia_Database_Service");
        ServiceController sensorCommsService = new ServiceController("Dalvevio_Sensor_Communications_Service");

        #region Service Connection Methods

        /// <summary>
        /// Test function which does nothing other than return true. Just shows that we are connected to the server
        /// </summary>
        /// <returns></returns>
        public bool TestConnection()
        {
            // Touches no state. A connection failure reaches the client as a communication fault,
            // never as false.
            return true;
        }

        #endregion

        #region Service Control Methods

        public void StartDatabaseService()
        {
            // Returns normally whether or not the service started. Errors are swallowed in
            // StartService.
            StartService(databaseService);
        }

        public void StopDatabaseService()
        {
            // Returns normally whether or not the service stopped.
            StopService(databaseService);
        }

        public void StartSensorCommunicationsService()
        {
            StartService(sensorCommsService);
        }

        public void StopSensorCommunicationsService()
        {
            // Status is read after the wait inside StopService has refreshed it.
            StopService(sensorCommsService);

            // Sometimes the COM Service does not quit via the above statement, so we kill the process if it still exists
            if (sensorCommsService.Status != ServiceControllerStatus.Stopped)
            {
                // The name has no ".exe", as GetProcessesByName expects. Only the first match is
                // killed, so any further instances with this name stay running.
                Process[] driverProcesses = Process.GetProcessesByName("SensorCommunication.WinService");

                // If we have more then 0 driver processes then we know the driver is running but is still stuck running
                if (driverProcesses.Length != 0)
                {                    
                    // Kill the driver process for the sensor communications service
                    driverProcesses[0].Kill();
                    // Not inside a try, so if the service still has not reached Stopped after 20 s
                    // this throws a System.ServiceProcess.TimeoutException to the caller. The Set
                    // and Change methods below catch it and return false even though their setting
                    // was already saved.
                    TimeSpan ts = TimeSpan.FromMilliseconds(SERVICE_START_TIMEOUT);
                    sensorCommsService.WaitForStatus(ServiceControllerStatus.Stopped, ts);                    
                }
            }
        }

        /// <summary>
        /// Generic function which starts a service if it has been stopped
        /// </summary>
        /// <param name="service"></param>
        private void StartService(ServiceController service)
        {
            try
            {                
                TimeSpan ts = TimeSpan.FromMilliseconds(SERVICE_START_TIMEOUT);
                // Start throws InvalidOperationException when the service is already running. The
                // catch makes that a no-op.
                service.Start();
                // Throws a TimeoutException if Running is not reached within 20 s. The catch
                // swallows it, so callers cannot tell a slow start from a successful one.
                service.WaitForStatus(ServiceControllerStatus.Running, ts);                
            }
            catch
            {
            }
        }

        /// <summary>
        /// Generic function which stops a service if it has been started
        /// </summary>
        /// <param name="service"></param>
        private void StopService(ServiceController service)
        {
            try
            {
                TimeSpan ts = TimeSpan.FromMilliseconds(SERVICE_START_TIMEOUT);
                // Stopping a service that is already stopped throws and is swallowed, so repeated
                // calls are harmless.
                service.Stop();
                // A timeout here is also swallowed. StopSensorCommunicationsService checks Status
                // itself for that reason.
                service.WaitForStatus(ServiceControllerStatus.Stopped, ts);
            }
            catch
            {
            }
        }

        #endregion

        #region Configuration Methods
        /// <summary>
        /// Method to get the current service configuration which has been stored in the
        /// ConfigurationServiceSettings.xml file. This one function has one configuration settings class in order to only make
        /// one call across the WCF API.
        /// </summary>
        /// <returns></returns>
        public EndpointConnectionSettings GetConfiguration()
        {
            // Only endpoint fields are filled. UserName and Password keep their defaults.
            EndpointConnectionSettings endpointConnectionSettings = new EndpointConnectionSettings();

            // The same path is built in every method and must stay identical in all of them.
            string filename = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" +
                          "Dalvevio\\FenveRia_NET" +
                          "\\ConfigurationServiceSettings.xml";

            XmlDocument doc = new XmlDocument();
            // Not caught. A missing or malformed file reaches the client as a fault.
            doc.Load(filename);

            // bool.ToString writes "True" or "False", and Convert.ToBoolean parses those
            // case-insensitively, so values written by SetConfiguration read back. A missing node
            // makes SelectSingleNode return null and this line throws.
            endpointConnectionSettings.WSHttpConnectionEnabled = Convert.ToBoolean(doc.DocumentElement.SelectSingleNode("/ConfigurationServiceSetup/EndpointConfiguration/WSHttpConnectionEnabled").InnerText);
            // The file element is WSHttpConfigurationServicePort but the property is
            // WSHttpDatabaseServicePort. SetConfiguration writes the same element, so the two stay
            // paired. Convert.ToInt32 throws FormatException on non-numeric text.
            endpointConnectionSettings.WSHttpDatabaseServicePort = Convert.ToInt32(doc.DocumentElement.SelectSingleNode("/ConfigurationServiceSetup/EndpointConfiguration/WSHttpConfigurationServicePort").InnerText);
            // The username and password are deliberately not returned.
            endpointConnectionSettings.DNSIdentity = doc.DocumentElement.SelectSingleNode("/ConfigurationServiceSetup/EndpointConfiguration/DNSIdentity").InnerText;

            // Do not ge the hashed Username or Password as they are not needed to be retrieved.
            return endpointConnectionSettings;
        }

        /// <summary>
        /// Method to set the current service configuration in the ConfigurationServiceSettings.xml file
        /// from the API that is passed in.
        /// </summary>
        /// <param name="updatedSettings"></param>
        public void SetConfiguration(EndpointConnectionSettings updatedSettings)
        {
            string filename = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" +
                          "Dalvevio\\FenveRia_NET" +
                          "\\ConfigurationServiceSettings.xml";

            XmlDocument adoc = new XmlDocument();
            adoc.Load(filename);

            //Remove old port from the firewall exceptions and add the new one
            Dalvevio.NetworkConfiguration.FirewallConfigurationNetsh.RemovePortExceptionFromFirewall(Convert.ToInt32(adoc.SelectSingleNode("/ConfigurationServiceSetup/EndpointConfiguration/WSHttpConfigurationServicePort").InnerText), "Dalvevio FenveRia Service Configuration Service (WS Http)");

            int newPortNumber = updatedSettings.WSHttpDatabaseServicePort;
            // The firewall is changed before the file is saved. If a later step throws, the
            // firewall already allows the new port while the file still holds the old one.
            Dalvevio.NetworkConfiguration.FirewallConfigurationNetsh.AddFirewallExceptionForPort(newPortNumber, "Dalvevio FenveRia Service Configuration Service (WS Http)");

            // Update XML settings
            adoc.SelectSingleNode("/ConfigurationServiceSetup/EndpointConfiguration/WSHttpConnectionEnabled").InnerText = updatedSettings.WSHttpConnectionEnabled.ToString();
            adoc.SelectSingleNode("/ConfigurationServiceSetup/EndpointConfiguration/WSHttpConfigurationServicePort").InnerText = updatedSettings.WSHttpDatabaseServicePort.ToString();
            // DNSIdentity.ToString() throws NullReferenceException when the identity is null,
            // before anything is saved.
            adoc.SelectSingleNode("/ConfigurationServiceSetup/EndpointConfiguration/DNSIdentity").InnerText = updatedSettings.DNSIdentity.ToString();

            // Set the service accounts username and password if they have been specified
            if((!string.IsNullOrEmpty(updatedSettings.UserName)) && (!string.IsNullOrEmpty(updatedSettings.Password)))
            {
                adoc.SelectSingleNode("/ConfigurationServiceSetup/Accounts/Username").InnerText = updatedSettings.UserName;
                // The salt is the UTF-8 bytes of the Salt text (ASCIIEncoding.UTF8 is
                // Encoding.UTF8 reached through the base class). UserValidator derives the salt
                // the same way to decrypt, so both must change together.
                byte[] salt = ASCIIEncoding.UTF8.GetBytes(adoc.DocumentElement.SelectSingleNode("/ConfigurationServiceSetup/Accounts/Salt").InnerText);

                // Encrypt the password with salt.
                string encryptedPassword = StringCryptography.EncryptStringWithSalt(StringCryptography.ToSecureString(updatedSettings.Password), salt);
                adoc.DocumentElement.SelectSingleNode("/ConfigurationServiceSetup/Accounts/Password").InnerText = encryptedPassword;
            }
            // This is the only save. If anything above throws, the file is unchanged, but the
            // firewall change has already been made.
            adoc.Save(filename);
        }

        /// <summary>
        /// Method used to set the service account usernames and passwords in the service settings files
        /// if they have not been set yet
        /// </summary>
        public void SetUserNamesAndPasswords(string username, string password)
        {     
            string filename = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" +
                              "Dalvevio\\FenveRia_NET" +
                              "\\ConfigurationServiceSettings.xml";
                        
            XmlDocument adoc = new XmlDocument();
            adoc.Load(filename);

            // We only allow the usernames to be changed one time. As if they could be changed all the time
            // this would affect the sensor database.
            if (string.IsNullOrEmpty(adoc.SelectSingleNode("/ConfigurationServiceSetup/Accounts/Username").InnerText))
            {               
                adoc.SelectSingleNode("/ConfigurationServiceSetup/Accounts/Username").InnerText = username;
                byte[] salt = ASCIIEncoding.UTF8.GetBytes(adoc.DocumentElement.SelectSingleNode("/ConfigurationServiceSetup/Accounts/Salt").InnerText);
                // Encrypt the password with salt
                string encryptedPassword = StringCryptography.EncryptStringWithSalt(StringCryptography.ToSecureString(password), salt);
                adoc.DocumentElement.SelectSingleNode("/ConfigurationServiceSetup/Accounts/Password").InnerText = encryptedPassword;
                // Saved only when changed, so a file that already has an account is never
                // rewritten.
                adoc.Save(filename);
            }

            //Do the same for the SensorCommunicationsServiceSettings.xml setting
            filename = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" +
                              "Dalvevio\\FenveRia_NET" +
                              "\\SensorServiceSettings.xml";

            // Reusing the XmlDocument is fine because Load replaces its whole content.
            adoc.Load(filename);
            if (string.IsNullOrEmpty(adoc.SelectSingleNode("/SensorCommunicationSetup/Accounts/Username").InnerText))
            {
                adoc.SelectSingleNode("/SensorCommunicationSetup/Accounts/Username").InnerText = username;
                byte[] salt = ASCIIEncoding.UTF8.GetBytes(adoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/Accounts/Salt").InnerText);
                // Encrypt the password with salt
                string encryptedPassword = StringCryptography.EncryptStringWithSalt(StringCryptography.ToSecureString(password), salt);
                adoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/Accounts/Password").InnerText = encryptedPassword;
                adoc.Save(filename);
            }

            //Do the same for the DatabaseServiceSettings.xml setting
            filename = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" +
                              "Dalvevio\\FenveRia_NET" +
                              "\\DatabaseServiceSettings.xml";

            adoc.Load(filename);

            if (string.IsNullOrEmpty(adoc.SelectSingleNode("/DatabaseServiceSetup/Accounts/Username").InnerText))
            {
                adoc.SelectSingleNode("/DatabaseServiceSetup/Accounts/Username").InnerText = username;
                // UserValidator reads this file, so the password stored here becomes the
                // credential the database service accepts.
                byte[] salt = ASCIIEncoding.UTF8.GetBytes(adoc.DocumentElement.SelectSingleNode("/DatabaseServiceSetup/Accounts/Salt").InnerText);
                // Encrypt the password with salt
                string encryptedPassword = StringCryptography.EncryptStringWithSalt(StringCryptography.ToSecureString(password), salt);
                adoc.DocumentElement.SelectSingleNode("/DatabaseServiceSetup/Accounts/Password").InnerText = encryptedPassword;
                adoc.Save(filename);
            }
        }
        #endregion

        #region Advanced Configuration Methods
        /// <summary>
        /// Method to change the setting for using the Communications Host to enable the HydroLinkRelay settings
        /// </summary>
        /// <param name="EnableRelay"></param>
        /// <returns></returns>
        public bool SetComPortRelayEnabled(bool EnableRelay)
        {
            // Every relay method follows one pattern: write one node, save, restart the sensor
            // comms service. Any exception, including a missing file or node or the stop timeout,
            // returns false. The save comes before the restart, so false can be returned with the
            // new value already on disk.
            try
            {              
                string filename = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" +
                      "Dalvevio\\FenveRia_NET" +
                      "\\SensorServiceSettings.xml";

                XmlDocument adoc = new XmlDocument();
                adoc.Load(filename);

                // Stored as "True" or "False".
                adoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/HydroLinkRelay/SerialPortRelayEnabled").InnerText = EnableRelay.ToString();
                adoc.Save(filename);

                // Stop and start the sensor comms service
                StopSensorCommunicationsService();
                // The service reads the file again on start. Stop runs first so Start does not hit
                // a running service and do nothing.
                StartSensorCommunicationsService();

                return true;                
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Method to change the setting for using the Communications Host to enable the TCPIP settings for another
        /// HydroLink Driver
        /// </summary>
        /// <param name="EnableRelay"></param>
        /// <returns></returns>
        public bool SetEthernetRelayEnabled(bool EnableRelay)
        {
            try
            {
                string filename = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" +
                      "Dalvevio\\FenveRia_NET" +
                      "\\SensorServiceSettings.xml";

                XmlDocument adoc = new XmlDocument();
                adoc.Load(filename);

                adoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/HydroLinkRelay/EthernetRelayEnabled").InnerText = EnableRelay.ToString();
                adoc.Save(filename);

                // Stop and start the sensor comms service
                StopSensorCommunicationsService();
                StartSensorCommunicationsService();

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Method to change the Communications Host Virtual Control System Serial Port name
        /// </summary>
        /// <param name="newPortName"></param>
        /// <returns></returns>
        public bool ChangeControlSystemSerialPort(string newPortName)
        {
            try
            {
                string filename = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" +
                      "Dalvevio\\FenveRia_NET" +
                      "\\SensorServiceSettings.xml";

                XmlDocument adoc = new XmlDocument();
                adoc.Load(filename);

                adoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/HydroLinkRelay/ControlSystemSerialPort").InnerText = newPortName;
                adoc.Save(filename);

                // Stop and start the sensor comms service
                StopSensorCommunicationsService();
                StartSensorCommunicationsService();

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Method to change the Communications Host Virtual Sensor Network Serial Port name
        /// </summary>
        /// <param name="newPortName"></param>
        /// <returns></returns>
        public bool ChangeSensorNetworkSerialPort(string newPortName)
        {
            try
            {
                string filename = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" +
                      "Dalvevio\\FenveRia_NET" +
                      "\\SensorServiceSettings.xml";

                XmlDocument adoc = new XmlDocument();
                adoc.Load(filename);

                adoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/HydroLinkRelay/SensorNetworkSerialPort").InnerText = newPortName;
                adoc.Save(filename);

                // Stop and start the sensor comms service
                StopSensorCommunicationsService();
                StartSensorCommunicationsService();

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Method to change the Communications Host Ethernet Relay IP Address
        /// </summary>
        /// <param name="newIPAddress"></param>
        /// <returns></returns>
        public bool ChangeEthernetRelayIPAddress(string newIPAddress)
        {
            try
            {
                string filename = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" +
                      "Dalvevio\\FenveRia_NET" +
                      "\\SensorServiceSettings.xml";

                XmlDocument adoc = new XmlDocument();
                adoc.Load(filename);

                adoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/HydroLinkRelay/EthernetRelayIPAddress").InnerText = newIPAddress;
                adoc.Save(filename);

                // Stop and start the sensor comms service
                StopSensorCommunicationsService();
                StartSensorCommunicationsService();

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Method to change the Communications Host Ethernet Relay Port
        /// </summary>
        /// <param name="newPort"></param>
        /// <returns></returns>
        public bool ChangeEthernetRelayPort(int newPort)
        {
            try
            {
                string filename = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" +
                      "Dalvevio\\FenveRia_NET" +
                      "\\SensorServiceSettings.xml";

                XmlDocument adoc = new XmlDocument();
                adoc.Load(filename);

                // Stored as decimal text.
                adoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/HydroLinkRelay/EthernetRelayPort").InnerText = newPort.ToString();
                adoc.Save(filename);

                // Stop and start the sensor comms service
                StopSensorCommunicationsService();
                StartSensorCommunicationsService();

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Method to change the Communications Host Ethernet Relay Sensor Network Port
        /// </summary>
        /// <param name="newComPort"></param>
        /// <returns></returns>
        public bool ChangeEthernetRelaySensorNetworkPort(string newComPort)
        {
            try
            {
                string filename = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" +
                      "Dalvevio\\FenveRia_NET" +
                      "\\SensorServiceSettings.xml";

                XmlDocument adoc = new XmlDocument();
                adoc.Load(filename);

                // ToString() on a null string throws, which the catch turns into false.
                adoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/HydroLinkRelay/EthernetRelaySensorNetworkPort").InnerText = newComPort.ToString();
                adoc.Save(filename);

                // Stop and start the sensor comms service
                StopSensorCommunicationsService();
                StartSensorCommunicationsService();

                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region Event Log Functions
        /// <summary>
        /// This method exports the windows event logs as well as the debug file into a zip file
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool SaveEventLogs(string fileName)
        {
            try
            {
                //First delete the file if it exists from the last event log save query
                if (File.Exists(fileName))
                {
                    // Clears the output of a previous call so a stale file is not returned.
                    File.Delete(fileName); 
                }

                //Create a directory to put all the files in and zip up
                string tempDirectory = Path.Combine(Path.GetDirectoryName(fileName), Path.GetFileNameWithoutExtension(fileName));
                // If the directory already exists this does nothing, and any files already in it
                // are zipped along with the new ones.
                Directory.CreateDirectory(tempDirectory);

                //Export the four event logs to the zip fie
                EvtExportLog(IntPtr.Zero, "Application", @"*[System[Provider[@Name='.NET Runtime']]]", Path.Combine(tempDirectory, "Application.evtx"), EventExportLogFlags.ChannelPath);
                EvtExportLog(IntPtr.Zero, "DalvevioSensorCommEventLog", @"*", Path.Combine(tempDirectory, "DalvevioSensorCommEventLog.evtx"), EventExportLogFlags.ChannelPath);
                EvtExportLog(IntPtr.Zero, "FenveriaDatabaseEventLog", @"*", Path.Combine(tempDirectory, "FenveriaDatabaseEventLog.evtx"), EventExportLogFlags.ChannelPath);
                // The channel name must match the registered channel exactly. The output file name
                // is chosen separately.
                EvtExportLog(IntPtr.Zero, "HComServiceConfigurtionServiceEventLog", @"*", Path.Combine(tempDirectory, "HComServiceConfigurationServiceEventLog.evtx"), EventExportLogFlags.ChannelPath);

                //Copy the debug file as well
                try
                {
                    // All copies share one try, so the first failure skips the remaining copies
                    // and the zip is still built from whatever was copied.
                    File.Copy(@"C:\ProgramData\Dalvevio\FenveRia_NET\FenveRiaDB.sdf", Path.Combine(tempDirectory, "FenveRiaDB.sdf"), true);
                    File.Copy(@"C:\ProgramData\Dalvevio\FenveRia_NET\ConfigurationServiceSettings.xml", Path.Combine(tempDirectory, "ConfigurationServiceSettings.xml"), true);
                    File.Copy(@"C:\ProgramData\Dalvevio\FenveRia_NET\DatabaseServiceSettings.xml", Path.Combine(tempDirectory, "DatabaseServiceSettings.xml"), true);
                    File.Copy(@"C:\ProgramData\Dalvevio\FenveRia_NET\FenveRiaResources.xml", Path.Combine(tempDirectory, "FenveRiaResources.xml"), true);
                    File.Copy(@"C:\ProgramData\Dalvevio\FenveRia_NET\SensorServiceSettings.xml", Path.Combine(tempDirectory, "SensorServiceSettings.xml"), true);
                    File.Copy(@"C:\ProgramData\Dalvevio\FenveRia_NET\fenveriaDebugfile.txt", Path.Combine(tempDirectory, "fenveriaDebugfile.txt"), true);
                }
                catch (Exception)
                { }

                //Create the Zip
                using (var archive = new Ionic.Zip.ZipFile())
                {
                    archive.AddDirectory(tempDirectory);
                    // Saved beside the temporary directory, with the directory name plus ".zip".
                    archive.Save(tempDirectory + ".zip");
                }

                //Delete the directory leaving the zip file
                Directory.Delete(tempDirectory, true);

                return true;
            }
            catch
            {
                return false;
            }
            
        }

        /// <summary>
        /// wevtapi takes only wide strings, hence LPWStr on every string. SetLastError lets
        /// Marshal.GetLastWin32Error report why an export failed.
        /// </summary>
        [DllImport("wevtapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool EvtExportLog(
          [In] IntPtr sessionHandle,
          [In, MarshalAs(UnmanagedType.LPWStr)] string path,
          [In, MarshalAs(UnmanagedType.LPWStr)] string query,
          [In, MarshalAs(UnmanagedType.LPWStr)] string targetPath,
          [In, MarshalAs(UnmanagedType.I4)] EventExportLogFlags flags);

        /// <summary>
        /// The values are the native export flags. Only ChannelPath is used here.
        /// TolerateQueryErrors would let an export continue despite query errors.
        /// </summary>
        [Flags]
        private enum EventExportLogFlags : int
        {
            ChannelPath = 0x1,
            LogFilePath = 0x2,
            TolerateQueryErrors = 0x1000

        }
        #endregion       
    }
}
