/*
 * Runs as a Windows service. On start it writes the settings file if it is missing, reads the
 * endpoint switches and ports from that file, builds a WCF host for DataPersistence with the
 * enabled endpoints, prepares the database and then opens the host. On stop it closes the host.
 * The settings are read on every start, so an edited file takes effect after a restart.
 */
using FenveRia.Services;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using System.ServiceProcess;
using System.Text;
using System.Xml;
using Dalvevio.Cryptography;

namespace FenveRia.DatabaseService {
    /// <summary>
    /// Windows service that hosts the DataPersistence WCF service: a basic endpoint and, when the
    /// settings file enables it, a message-secured endpoint checked by UserValidator.
    /// </summary>
    public class FenveRiaDatabaseService : ServiceBase {
        /// <summary>
        /// Null until OnStart builds a host, and set back to null by OnStop.
        /// </summary>
        public ServiceHost DataPersistenceHost = null;
        private const string EVENT_LOG_SOURCE = "FenveRiaDatabaseEvents";
        private const string EVENT_LOG_NAME = "FenveRiaDatabaseEventLog";
        private const string SERVICE_NAME = "Dalvevio_FenveRia_Database_Service";

        /// <summary>
        /// Settings live in a folder under the common application data folder, so every account
        /// that runs the service finds the same file.
        /// </summary>
        static string datapath = (Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Dalvevio\FenveRia_NET");
        static string filename = datapath + @"\DatabaseServiceSettings.xml";

        /// <summary>
        /// Used only to report start failures, under the source that OnStart registers.
        /// </summary>
        private EventLog DatabaseEventLog = new EventLog { Source = EVENT_LOG_SOURCE, Log = EVENT_LOG_NAME };

        public FenveRiaDatabaseService() {
            ServiceName = SERVICE_NAME;
        }

        static void Main() {
            ServiceBase.Run(new ServiceBase[] { new FenveRiaDatabaseService() });
        }

        protected override void OnStart(string[] args) {
            try {
                // The source is created before anything else so that the failure entry in the
                // catch block can be written.
                if (!EventLog.SourceExists(EVENT_LOG_SOURCE)) {
                    EventLog.CreateEventSource(EVENT_LOG_SOURCE, EVENT_LOG_NAME);
                }
                //The folder must exist before the settings file is written into it
                if (Directory.Exists(datapath) == false) {
                    Directory.CreateDirectory(datapath);
                }
                // Runs before Load below, so the first start reads the defaults it just wrote.
                WriteSettingsFile();
                //Set directory to executable file directory and the data directory to the common application data folder
                Directory.SetCurrentDirectory(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
                // Lets any connection string that uses the |DataDirectory| placeholder resolve to
                // the common application data folder.
                AppDomain.CurrentDomain.SetData("DataDirectory", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));

                XmlDocument XMLSettings = new XmlDocument();
                // With no resolver, loading the file does not fetch external DTDs or entities.
                XMLSettings.XmlResolver = null;
                XMLSettings.Load(filename);
                // Convert.ToBoolean accepts "True"/"False" in any case. A missing element makes
                // SelectSingleNode return null, and the NullReferenceException that follows goes
                // to the catch block.
                bool BasicHttpOn = Convert.ToBoolean(XMLSettings.DocumentElement.SelectSingleNode("/DatabaseServiceSetup/EndpointConfiguration/BasicHttpConnectionEnabled").InnerText);
                int BasicHttpPort = Convert.ToInt32(XMLSettings.DocumentElement.SelectSingleNode("/DatabaseServiceSetup/EndpointConfiguration/BasicHttpDatabaseServicePort").InnerText);
                bool WsHttpOn = Convert.ToBoolean(XMLSettings.DocumentElement.SelectSingleNode("/DatabaseServiceSetup/EndpointConfiguration/WSHttpConnectionEnabled").InnerText);
                int WsHttpPort = Convert.ToInt32(XMLSettings.DocumentElement.SelectSingleNode("/DatabaseServiceSetup/EndpointConfiguration/WSHttpDatabaseServicePort").InnerText);
                string DNSIdentity = XMLSettings.DocumentElement.SelectSingleNode("/DatabaseServiceSetup/EndpointConfiguration/DNSIdentity").InnerText;

                // Closes a host left from an earlier OnStart, for example after TestStart, before
                // replacing it.
                if (DataPersistenceHost != null) { DataPersistenceHost.Close(); }
                DataPersistenceHost = new ServiceHost(typeof(DataPersistence));
                if (BasicHttpOn == true) {
                    BasicHttpBinding BasicHttpHCBinding = new BasicHttpBinding();
                    // Calls may send for up to 23 hours, and receiving never times out.
                    BasicHttpHCBinding.SendTimeout = new TimeSpan(23, 0, 0);
                    BasicHttpHCBinding.ReceiveTimeout = TimeSpan.MaxValue;
                    // Int32.MaxValue, which lifts the message size limit for large payloads.
                    BasicHttpHCBinding.MaxReceivedMessageSize = 2147483647;
                    DataPersistenceHost.AddServiceEndpoint(typeof(IDataPersistence), BasicHttpHCBinding, "http://localhost:" + BasicHttpPort + "/FenveRia/Services");
                }
                if (WsHttpOn == true) {
                    // Message security signs and encrypts each message and sends the username and
                    // password inside it, so no HTTPS binding is needed on the port.
                    WSHttpBinding WSHttpHCBinding = new WSHttpBinding(SecurityMode.Message);
                    WSHttpHCBinding.SendTimeout = new TimeSpan(23, 0, 0);
                    WSHttpHCBinding.ReceiveTimeout = TimeSpan.MaxValue;
                    WSHttpHCBinding.OpenTimeout = new TimeSpan(0, 2, 0);
                    WSHttpHCBinding.CloseTimeout = new TimeSpan(0, 2, 0);
                    WSHttpHCBinding.MaxReceivedMessageSize = 2147483647;
                    WSHttpHCBinding.Security.Message.ClientCredentialType = MessageCredentialType.UserName;
                    WSHttpHCBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
                    // Looks up a certificate in the local machine's personal store whose subject
                    // name matches DNSIdentity. This runs only when the secure endpoint is
                    // enabled, so only then must the certificate exist.
                    DataPersistenceHost.Credentials.ServiceCertificate.SetCertificate(
                    System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine,
                    System.Security.Cryptography.X509Certificates.StoreName.My,
                    System.Security.Cryptography.X509Certificates.X509FindType.FindBySubjectName,
                    DNSIdentity);
                    DataPersistenceHost.Credentials.UserNameAuthentication.UserNamePasswordValidationMode = System.ServiceModel.Security.UserNamePasswordValidationMode.Custom;
                    // In Custom mode WCF passes every username and password from the secure
                    // endpoint to this validator.
                    DataPersistenceHost.Credentials.UserNameAuthentication.CustomUserNamePasswordValidator = new FenveRia.Services.UserValidator();
                    DataPersistenceHost.AddServiceEndpoint(typeof(IDataPersistence), WSHttpHCBinding, "http://localhost:" + WsHttpPort + "/FenveRia/Services/secure");
                }
                //Create the database if it does not exist, or add the columns of later versions
                new DataPersistence().CreateDatabase();
                // Opened last, after all endpoints are added and the database is prepared, so no
                // request arrives before the schema exists.
                DataPersistenceHost.Open();
            }
            catch (Exception ex) {
                // The error is only logged and OnStart returns normally, so the service reports as
                // running even when no host is open.
                DatabaseEventLog.WriteEntry("Start Error: " + System.DateTime.Now.ToString() + "\r" + ex.Message, EventLogEntryType.Error);
            }
        }

        protected override void OnStop() {
            // The null check covers a stop after a start that failed before creating a host.
            if (DataPersistenceHost != null) { DataPersistenceHost.Close(); }
            DataPersistenceHost = null;
        }

        //This method is not called by the service. This method is to start the service for debugging purposes only
        public void TestStart() {
            // Passes null because OnStart never reads its arguments.
            OnStart(null);
        }

        /// <summary>
        /// Writes defaults only when the file is missing: no account yet (the client sets it once),
        /// basic endpoint on port 8770, secure endpoint off on port 8771.
        /// </summary>
        private void WriteSettingsFile() {
            // An existing file is never overwritten, so accounts and ports set later survive
            // restarts.
            if (File.Exists(filename) == false) {
                using (FileStream fs = File.Create(filename)) {
                    XmlWriterSettings settings = new XmlWriterSettings();
                    settings.Indent = true;
                    settings.Encoding = Encoding.UTF8;
                    using (XmlWriter writer = XmlWriter.Create(fs, settings)) {
                        // The true argument writes standalone="yes" into the XML declaration.
                        writer.WriteStartDocument(true);
                        writer.WriteStartElement("DatabaseServiceSetup");

                        writer.WriteStartElement("Accounts");
                        writer.WriteElementString("Username", "");
                        writer.WriteElementString("Password", "");
                        // A new random 16-byte salt is stored as base64 for StringCryptography's
                        // salted methods to use on the password.
                        writer.WriteElementString("Salt", Convert.ToBase64String(StringCryptography.GenerateSalt()));
                        writer.WriteEndElement();

                        writer.WriteStartElement("EndpointConfiguration");
                        writer.WriteElementString("BasicHttpConnectionEnabled", "True");
                        writer.WriteElementString("BasicHttpDatabaseServicePort", "8770");
                        // The secure endpoint starts off because it needs a certificate matching
                        // DNSIdentity in the local machine store.
                        writer.WriteElementString("WSHttpConnectionEnabled", "False");
                        writer.WriteElementString("WSHttpDatabaseServicePort", "8771");
                        writer.WriteElementString("DNSIdentity", "DalvevioTest");
                        writer.WriteEndElement();

                        writer.WriteEndElement();
                        writer.WriteEndDocument();
                    }
                }
            }
        }
    }
}
