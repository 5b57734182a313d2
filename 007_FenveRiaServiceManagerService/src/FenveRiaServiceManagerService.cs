/*
 * Runs as a Windows service. On start it launches an OWIN web app on port 8736 and builds a WCF
 * host for FenveRiaServiceManager whose endpoint settings come from an XML file in the
 * machine-wide application data folder. WriteSettingsFile creates that file with defaults before
 * it is read, and stores the account password encrypted with a freshly generated salt. The host
 * lives in a public field that OnStart replaces and OnStop closes and clears. Any start failure is
 * caught and written to the service's event log, so the service still starts.
 */
using FenveRia.Services;
using System;
using System.Configuration;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceProcess;
using Owin;
using Microsoft.Owin.Hosting;
using System.Xml;
using HydroLinkProtocol;
using System.IO;
using System.Reflection;
using System.Text;
using System.Security.Cryptography;
using Dalvevio.Cryptography;

namespace FenveRia.ServiceManagerService {
    public class FenveRiaServiceManagerService : ServiceBase {
        /// <summary>
        /// Null until OnStart builds a host, and null again after OnStop; OnStart closes any
        /// existing host before creating a new one.
        /// </summary>
        public ServiceHost FenveRiaServiceManagerHost = null;
        private const string EVENT_LOG_SOURCE = "HComConfigServiceEvent";
        private const string EVENT_LOG_NAME = "HComServiceConfigurtionServiceEventLog";
        private const string SERVICE_NAME = "Dalvevio FenveRia Service Manager";

        private System.ComponentModel.IContainer components;
        private System.Diagnostics.EventLog ServiceConfigurationEventLog;

        /// <summary>
        /// Both paths are static and built once per process from the machine-wide application data
        /// folder; WriteSettingsFile creates datapath, and OnStart reads its settings from
        /// filename.
        /// </summary>
        static string datapath = (Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Dalvevio\FenveRia_NET");
        static string filename = datapath + @"\ConfigurationServiceSettings.xml";


        /// <summary>
        /// Holds the handle returned by WebApp.Start; disposing it stops the OWIN listener.
        /// </summary>
        private IDisposable SignalR { get; set; }
        public FenveRiaServiceManagerService() {
            InitializeComponent();

            // Replaces the placeholder name that InitializeComponent sets.
            ServiceName = SERVICE_NAME;
            // Links this component's entries to the custom log; OnStart registers the source with
            // that log if it does not exist yet.
            ServiceConfigurationEventLog.Source = EVENT_LOG_SOURCE;
            ServiceConfigurationEventLog.Log = EVENT_LOG_NAME;
        }

        protected override void OnStart(string[] args) {
            try {
                // The + host binds every host name on port 8736. If the listener cannot start, for
                // example because no URL reservation exists and the service lacks rights, Start
                // throws and the catch logs it before the WCF host is built.
                SignalR = WebApp.Start<Startup>(url: "http://+:8736");
                // Registers the source with the custom log the first time the service runs, so the
                // WriteEntry in the catch has a log to write to.
                if (!EventLog.SourceExists(EVENT_LOG_SOURCE)) {
                    EventLog.CreateEventSource(EVENT_LOG_SOURCE, EVENT_LOG_NAME);
                }
                if (FenveRiaServiceManagerHost != null) { FenveRiaServiceManagerHost.Close(); }
                XmlDocument XMLSettings = new XmlDocument();
                // With a null XmlResolver, Load does not fetch external DTDs or entities that the
                // file refers to.
                XMLSettings.XmlResolver = null;
                //Write settings file if it does not exist
                WriteSettingsFile(false);
                //Make a new configuration service host
                if (FenveRiaServiceManagerHost != null) { FenveRiaServiceManagerHost.Close(); }
                // A new host is created on each start; an endpoint is added from code only when
                // the WS-HTTP setting is on.
                FenveRiaServiceManagerHost = new ServiceHost(typeof(FenveRiaServiceManager));
                //Load XML File and grab the security information
                XMLSettings.Load(filename);
                // Convert.ToBoolean accepts "True" or "False" in any letter case. If a node is
                // missing, SelectSingleNode returns null and InnerText throws, which ends in the
                // catch.
                bool WsHttpOn = Convert.ToBoolean(XMLSettings.DocumentElement.SelectSingleNode("/ConfigurationServiceSetup/EndpointConfiguration/WSHttpConnectionEnabled").InnerText);
                int WsHttpPort = Convert.ToInt32(XMLSettings.DocumentElement.SelectSingleNode("/ConfigurationServiceSetup/EndpointConfiguration/WSHttpConfigurationServicePort").InnerText);
                //Make a new binding
                string HttpSecureURL = "http://localhost:" + WsHttpPort + "/FenveRia/Services/ConfigSecure";
                Uri HttpSecureaddress = new Uri("http://localhost:" + WsHttpPort + "/FenveRia/Services/ConfigSecure");
                string DNSIdentity = XMLSettings.DocumentElement.SelectSingleNode("/ConfigurationServiceSetup/EndpointConfiguration/DNSIdentity").InnerText;


                //Only use ws-http endpoint if configured
                if (WsHttpOn == true) {
                    WSHttpBinding WSHttpHCBinding;
                    WSHttpHCBinding = new WSHttpBinding(SecurityMode.Message);
                    // Send timeout is 23 hours, receive timeout is unlimited, and open and close
                    // allow two minutes each. The largest message is Int32.MaxValue bytes, about 2
                    // GB.
                    WSHttpHCBinding.SendTimeout = new TimeSpan(23, 0, 0);
                    WSHttpHCBinding.ReceiveTimeout = TimeSpan.MaxValue;
                    WSHttpHCBinding.OpenTimeout = new TimeSpan(0, 2, 0);
                    WSHttpHCBinding.CloseTimeout = new TimeSpan(0, 2, 0);
                    WSHttpHCBinding.MaxReceivedMessageSize = 2147483647;
                    // Clients authenticate with a user name and password carried in the message.
                    WSHttpHCBinding.Security.Message.ClientCredentialType = MessageCredentialType.UserName;
                    // Security is carried in the message only. The certificate set next must be in
                    // LocalMachine\My with a subject matching DNSIdentity (default
                    // "DalvevioTest"); if none matches, SetCertificate throws and the host never
                    // opens.
                    WSHttpHCBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
                    //Client certificates: Look in local machine's store for the configuration service's trusted certificate
                    FenveRiaServiceManagerHost.Credentials.ServiceCertificate.SetCertificate(
                    System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine,
                    System.Security.Cryptography.X509Certificates.StoreName.My,
                    System.Security.Cryptography.X509Certificates.X509FindType.FindBySubjectName,
                    DNSIdentity);
                    // Client certificates are not checked for revocation, and trust is looked up
                    // in the LocalMachine stores.
                    FenveRiaServiceManagerHost.Credentials.ClientCertificate.Authentication.RevocationMode = System.Security.Cryptography.X509Certificates.X509RevocationMode.NoCheck;
                    FenveRiaServiceManagerHost.Credentials.ClientCertificate.Authentication.TrustedStoreLocation = System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine;
                    //Use custom user authentication
                    FenveRiaServiceManagerHost.Credentials.UserNameAuthentication.UserNamePasswordValidationMode = System.ServiceModel.Security.UserNamePasswordValidationMode.Custom;
                    // Every incoming user name and password is checked by
                    // ConfigurationUserValidator, not against Windows accounts.
                    FenveRiaServiceManagerHost.Credentials.UserNameAuthentication.CustomUserNamePasswordValidator = new FenveRia.Services.ConfigurationUserValidator();
                    FenveRiaServiceManagerHost.AddServiceEndpoint(typeof(IFenveRiaServiceManager), WSHttpHCBinding, HttpSecureURL);

                    
                }

                string commonAppData;
                //Set directory to executable file directory
                System.IO.Directory.SetCurrentDirectory(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
                // Get the common application data directory
                 commonAppData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                //Set the data directory we want to use
                AppDomain.CurrentDomain.SetData("DataDirectory", commonAppData);
                // This is the same folder as datapath, and it is created only when absent.
                if (Directory.Exists(commonAppData + @"\Dalvevio\FenveRia_NET") == false) {
                    Directory.CreateDirectory(commonAppData + @"\Dalvevio\FenveRia_NET");
                }
                //Start the Dalvevio FenveRia Configuration Wcf Service
                FenveRiaServiceManagerHost.Open();
            }
            catch (Exception ex) {
                // Only the local time and the exception message are logged, not the stack trace.
                ServiceConfigurationEventLog.WriteEntry("Start Error: " + System.DateTime.Now.ToString() + "\r" + ex.Message, EventLogEntryType.Error);
            }
        }

        protected override void OnStop() {  
            //Close all of the servicehosts
            if (FenveRiaServiceManagerHost != null) { FenveRiaServiceManagerHost.Close(); }
            // Clearing the field lets a later OnStart build a fresh host.
            FenveRiaServiceManagerHost = null;
        }

        //This method is not called by the service. This method is to start the service for debugging purposes only
        public void TestStart() {
            // Passing null is harmless because OnStart never reads args.
            OnStart(null);
        }

        /// <summary>
        /// Writes defaults only when the file is missing or overwrite is set: account "dalvevio",
        /// WCF endpoint disabled, port 8775.
        /// </summary>
        private void WriteSettingsFile(bool overwrite) {
            string ProductVersion = Assembly.GetExecutingAssembly().GetName().Version.Major.ToString() + "." + Assembly.GetExecutingAssembly().GetName().Version.Minor.ToString();

            // The single | evaluates both operands. Either a missing file or overwrite set to true
            // rewrites the whole file from defaults, because File.Create truncates an existing
            // file.
            if (File.Exists(filename) == false | overwrite == true) {
                Directory.CreateDirectory(datapath);
                using (FileStream fs = File.Create(filename)) {
                    XmlWriterSettings settings = new XmlWriterSettings();
                    settings.Indent = true;
                    settings.Encoding = Encoding.UTF8;
                    using (XmlWriter writer = XmlWriter.Create(fs, settings)) {
                        // The true argument writes standalone="yes" in the XML declaration.
                        writer.WriteStartDocument(true);
                        writer.WriteStartElement("ConfigurationServiceSetup");

                        writer.WriteStartElement("VersionInformation");
                        writer.WriteElementString("VersionNumber", ProductVersion);
                        writer.WriteEndElement();

                        writer.WriteStartElement("Accounts");
                        writer.WriteElementString("Username", "dalvevio");
                        writer.WriteElementString("Password", "<default-password>");
                        // The generated salt bytes are stored as Base64 text.
                        writer.WriteElementString("Salt", Convert.ToBase64String(StringCryptography.GenerateSalt()));
                        writer.WriteEndElement();

                        writer.WriteStartElement("EndpointConfiguration");
                        writer.WriteElementString("WSHttpConnectionEnabled", "False");
                        writer.WriteElementString("WSHttpConfigurationServicePort", "8775");
                        writer.WriteElementString("DNSIdentity", "DalvevioTest");
                        writer.WriteEndElement();

                        writer.WriteEndElement();
                        writer.WriteEndDocument();
                    }
                }
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(filename);
                // The encryption salt is the UTF-8 bytes of the stored Base64 text, not the
                // decoded salt bytes. Code that reproduces DerivedPassword must derive the salt
                // the same way.
                byte[] DerivedSalt = Encoding.UTF8.GetBytes(doc.DocumentElement.SelectSingleNode("/ConfigurationServiceSetup/Accounts/Salt").InnerText);
                // Before the file is saved again, the plain-text default password written above is
                // replaced by its encrypted form.
                string DerivedPassword = StringCryptography.EncryptStringWithSalt(StringCryptography.ToSecureString("<default-password>"), DerivedSalt);
                doc.DocumentElement.SelectSingleNode("/ConfigurationServiceSetup/Accounts/Password").InnerText = DerivedPassword;
                doc.Save(filename);
            }
        }

        /// <summary>
        /// Uses key as an XPath query on the loaded document. The writer runs only when the query
        /// matches no node, writing through a stream opened at position 0 of the existing file.
        /// With overwrite true, the text of the matched node is set to val and the document is
        /// saved.
        /// </summary>
        private void WriteElementString(string key, string val, bool overwrite = false) {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(filename);
            if (doc.SelectSingleNode(key) == null) {
                using (FileStream fs = File.Open(filename, FileMode.Open)) {
                    XmlWriterSettings settings = new XmlWriterSettings();
                    settings.Indent = true;
                    settings.Encoding = Encoding.UTF8;
                    using (XmlWriter writer = XmlWriter.Create(fs, settings)) {
                        writer.WriteElementString(key, val);
                    }
                }
            }
            if (overwrite == true) {
                doc.SelectSingleNode(key).InnerText = val;
                doc.Save(filename);
            }
        }

        /// <summary>
        /// Uses the same XPath check as WriteElementString but writes an empty element named
        /// ElementName, and it never saves the loaded document.
        /// </summary>
        private void WriteFullElement(string ElementName) {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(filename);
            if (doc.SelectSingleNode(ElementName) == null) {
                using (FileStream fs = File.Open(filename, FileMode.Open)) {
                    XmlWriterSettings settings = new XmlWriterSettings();
                    settings.Indent = true;
                    settings.Encoding = Encoding.UTF8;
                    using (XmlWriter writer = XmlWriter.Create(fs, settings)) {
                        writer.WriteStartElement(ElementName);
                        writer.WriteEndElement();
                    }
                }
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.ServiceConfigurationEventLog = new System.Diagnostics.EventLog();
            ((System.ComponentModel.ISupportInitialize)(this.ServiceConfigurationEventLog)).BeginInit();
            // 
            // FenveRiaServiceManagerService
            // 
            this.ServiceName = "Service1";
            ((System.ComponentModel.ISupportInitialize)(this.ServiceConfigurationEventLog)).EndInit();

        }
        #endregion
    }
}
