using System;
using System.Net;
using System.IO.Ports;
using System.IO;
using System.Dynamic;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using System.Text;
using System.Linq;
using System.ServiceModel.Description;
using System.ServiceProcess;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel.Security;
using System.Security.Cryptography;
using System.Reflection;
using System.IdentityModel.Selectors;
using SensorCommunication.Contracts;
using SensorCommunication.Services;
using SensorClass;
using Dalvevio.Cryptography;
using HydroLinkProtocol;

namespace SensorCommunication.WinService
{
	/// <summary>
	/// A Windows service that hosts the discovery and sensor SOAP services, plus optional HydroLink
	/// serial and ethernet relays. All of these are configured from an XML file under the common
	/// application data folder.
	/// </summary>
	public class DalvevioSensorCommService : ServiceBase
	{
		private const string EVENT_LOG_SOURCE = "ServiceEvent";
		private const string EVENT_LOG_NAME = "DalvevioSensorCommEventLog";
		private const string SERVICE_NAME = "Dalvevio Sensor Communications Service";
		//set data path
		private static string datapath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Dalvevio\\FenveRia_NET";
		//set file variable name
		private static string filename = datapath + "\\SensorServiceSettings.xml";

		public ServiceHost NetworkConnectionsHost;
		public ServiceHost SensorNetworkHost;
		public HydroLinkSerialRelayService SerialRelay;
		public HydroLinkSocketRelayService EthernetRelay;

		private System.ComponentModel.IContainer components = null;
		private System.Diagnostics.EventLog SensorCommsEventLog;

		public DalvevioSensorCommService()
		{
			InitializeComponent();

			// This must follow InitializeComponent, which sets ServiceName to "Service1".
			this.ServiceName = SERVICE_NAME;
			// The source and log must be set before any WriteEntry call. OnStart writes its first
			// entry through this component.
			SensorCommsEventLog.Source = EVENT_LOG_SOURCE;
			SensorCommsEventLog.Log = EVENT_LOG_NAME;

			// Create the event source if it does not exist.
			if (!EventLog.SourceExists(EVENT_LOG_SOURCE))
			{
				// Creating an event source needs rights to write the event log registry. The
				// constructor throws if the account lacks them.
				EventLog.CreateEventSource(EVENT_LOG_SOURCE, EVENT_LOG_NAME);
			}
		}

		//write full settings file if not already existing
		private void WriteSettingsFile(Boolean overwrite)
		{
			//set current executable version
			string assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version.Major.ToString() + "." + Assembly.GetExecutingAssembly().GetName().Version.Minor.ToString();
			//if we cannot find the settings file or we want to overwrite the existing one, create it
			if (!File.Exists(filename) | overwrite)
			{
				// This has no effect when the folder already exists. It is needed on first run,
				// before File.Create.
				Directory.CreateDirectory(datapath);
				//create blank text file with filename parameter as name, use filestream
				using (FileStream fs = File.Create(filename))
				{
					//settings for formatting the file
					XmlWriterSettings settings = new XmlWriterSettings();
					//add indenting
					settings.Indent = true;
					//set UTF8 for weird characters
					settings.Encoding = System.Text.Encoding.UTF8;
					//create writer, add in file stream and file settings
					using (XmlWriter writer = XmlWriter.Create(fs, settings))
					{
						//start creating the document
						writer.WriteStartDocument(true);
						// OnStart reads these elements by absolute XPath, so renaming or moving
						// any of them makes start-up fail with a null node.
						writer.WriteStartElement("SensorCommunicationSetup");
						writer.WriteStartElement("VersionInformation");
						writer.WriteElementString("VersionNumber", assemblyVersion);
						writer.WriteEndElement();
						writer.WriteStartElement("Accounts");
						writer.WriteElementString("Username", "dalvevio");
						// This placeholder does not stay in the file. After writing, the file is
						// reloaded and the password is encrypted with the UTF-8 bytes of the
						// Base64 salt text, not the decoded salt bytes. Anything checking this
						// password must derive the salt the same way.
						writer.WriteElementString("Password", "DEFAULT_PASSWORD");
						//THIS IS A SALT FOR OUR PASSWORD HASHING
						writer.WriteElementString("Salt", Convert.ToBase64String(StringCryptography.GenerateSalt()));
						writer.WriteEndElement();
						writer.WriteStartElement("EndpointConfiguration");
						writer.WriteElementString("BasicHttpConnectionEnabled", "True");
						// Ports 8732 to 8735 are the defaults for the two hosts under each
						// binding. Basic HTTP is on and WS HTTP is off unless the file is edited.
						writer.WriteElementString("BasicHttpNetworkDiscoveryPort", "8732");
						writer.WriteElementString("BasicHttpSensorCommunicationPort", "8733");
						writer.WriteElementString("WSHttpConnectionEnabled", "False");
						writer.WriteElementString("WSHttpNetworkDiscoveryPort", "8734");
						writer.WriteElementString("WSHttpSensorCommunicationPort", "8735");
						// This is the certificate subject name searched for in LocalMachine\My.
						// OnStart also compares it with this exact text to pick the revocation
						// mode.
						writer.WriteElementString("DNSIdentity", "DalvevioTest");
						writer.WriteEndElement();
						writer.WriteStartElement("HydroLinkRelay");
						writer.WriteElementString("SerialPortRelayEnabled", "False");
						writer.WriteElementString("EthernetRelayEnabled", "False");
						writer.WriteElementString("ControlSystemSerialPort", "COM1");
						writer.WriteElementString("SensorNetworkSerialPort", "COM2");
						writer.WriteElementString("EthernetRelayIPAddress", "");
						writer.WriteElementString("EthernetRelayPort", "10001");
						writer.WriteElementString("EthernetRelaySensorNetworkPort", "COM2");
						writer.WriteEndElement();
						writer.WriteEndElement();
						writer.WriteEndDocument();
					}
				}
				//creating an encrypted password
				//now read and encrypt the first password in the document
				XmlDocument readDoc = new XmlDocument();
				//load document
				readDoc.Load(filename);
				//convert stored salt to a byte array
				Byte[] salt = Encoding.UTF8.GetBytes(readDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/Accounts/Salt").InnerText);
				//encrypt the default password with the key and salt
				string encryptedPassword = StringCryptography.EncryptStringWithSalt(StringCryptography.ToSecureString("DEFAULT_PASSWORD"), salt);
				//save document in parent element
				readDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/Accounts/Password").InnerText = encryptedPassword;
				//save file back to original location
				readDoc.Save(filename);
			}
		}


		// write single element at path into XML file
		private void WriteElementString(string key, string val, bool overwrite = false)
		{
			//load XML file
			var doc = new XmlDocument();
			// Load throws if the file is missing, so WriteSettingsFile must have run first. The
			// key is used both as an XPath query and as the new element's name. Only a plain
			// element name works for both, because a path containing '/' is not a valid name for
			// CreateElement.
			doc.Load(filename);
			//if key does not altready exist
			if (doc.SelectSingleNode(key) == null)
			{
				//open specified file
				using (FileStream fs = File.Open(filename, FileMode.Create))
				{
					//settings for formatting the file
					XmlWriterSettings settings = new XmlWriterSettings();
					//add indenting
					settings.Indent = true;
					//set UTF8 for weird characters
					settings.Encoding = System.Text.Encoding.UTF8;
					//create writer, add in file stream and file settings
					using (XmlWriter writer = XmlWriter.Create(fs, settings))
					{
						//write the element to the location
						XmlElement element = doc.CreateElement(key);
						element.InnerText = val;
						doc.DocumentElement.AppendChild(element);
						doc.Save(writer);
					}
				}
			}

			//if we can overwrite, rewrite the key at the location specified
			if (overwrite)
			{
				//select path, overwrite the existing text
				doc.SelectSingleNode(key).InnerText = val;
				//save file back to document
				doc.Save(filename);
			}

		}

		//write full element, with opening and closing tag, no data enclosed
		private void WriteFullElement(string ElementName)
		{
			//load XML file
			XmlDocument readDoc = new XmlDocument();
			//load document
			readDoc.Load(filename);
			// The element name doubles as the XPath test for whether it already exists.
			if (readDoc.SelectSingleNode(ElementName) == null)
			{
				//open specified file
				using (FileStream fs = File.Open(filename, FileMode.Open))
				{
					//settings for formatting the file
					XmlWriterSettings settings = new XmlWriterSettings();
					//add indenting
					settings.Indent = true;
					//set UTF8 for weird characters
					settings.Encoding = System.Text.Encoding.UTF8;
					//create writer, add in file stream and file settings
					using (XmlWriter writer = XmlWriter.Create(fs, settings))
					{
						//write the element to the location
						writer.WriteStartElement(ElementName);
						writer.WriteEndElement();
					}
				}
			}
		}


		//only will call this for testing
		//this method should really be private, but added public visibility so we can test this
		public void TestStart()
		{
			// OnStart ignores its arguments, so null is accepted.
			OnStart(null);
		}


		protected override void OnStart(string[] args)
		{
			// Every failure is logged and swallowed here, so OnStart always returns normally. The
			// service reports as running even when no host opened.
			try
			{
				//say service has been started
				SensorCommsEventLog.WriteEntry("Service started: " + DateTime.Now.ToString());

				XmlDocument readDoc = new XmlDocument();
				//create a default file if settings do not exist yet
				WriteSettingsFile(false);

				//close if somehow these settings are open...useful if I want to 'reboot' the service without restarting it
				if (NetworkConnectionsHost != null) NetworkConnectionsHost.Close();
				// Closing any previous hosts releases their ports before new hosts are built on
				// the same addresses. This is what lets OnStart run again through TestStart
				// without a restart.
				if (SensorNetworkHost != null) SensorNetworkHost.Close();

				//load the values from our config file
				//create new SOAP hosting services for communication with the sensor and discovery over the network of services
				NetworkConnectionsHost = new ServiceHost(typeof(Services.NetworkConnections));
				// No base addresses are given, so every endpoint below must use an absolute
				// address.
				SensorNetworkHost = new ServiceHost(typeof(Services.SensorNetworkService));

				//load xml file into memory
				readDoc.Load(filename);

				//get basic HTTP enabled option
				Boolean BasicHTTPEnabled = Convert.ToBoolean(readDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/BasicHttpConnectionEnabled").InnerText);
				//get basic network discover port
				int BasicHTTPNetworkDiscoveryPort = Convert.ToInt32(readDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/BasicHttpNetworkDiscoveryPort").InnerText);
				//get basic sensor communication port
				int BasicHTTPSensorCommunicationPort = Convert.ToInt32(readDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/BasicHttpSensorCommunicationPort").InnerText);

				//set basic network address
				String AddressBasicNC = "http://localhost:" + BasicHTTPNetworkDiscoveryPort.ToString() + "/SensorCommunication/Services/";
				String AddressBasicSN = "http://localhost:" + BasicHTTPSensorCommunicationPort.ToString() + "/SensorCommunication/Services/";

				//create our own addresses
				Uri BasicSNURL = new Uri("http://localhost:" + BasicHTTPSensorCommunicationPort.ToString() + "/SensorCommunication/Services/");
				Uri BasicNCURL = new Uri("http://localhost:" + BasicHTTPNetworkDiscoveryPort.ToString() + "/SensorCommunication/Services/");

				//get WS HTTP enabled option
				Boolean WSHTTPEnabled = Convert.ToBoolean(readDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/WSHttpConnectionEnabled").InnerText);
				//get WS network discover port
				int WSHTTPNetworkDiscoveryPort = Convert.ToInt32(readDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/WSHttpNetworkDiscoveryPort").InnerText);
				//get WS sensor communication port
				int WSHTTPSensorCommunicationPort = Convert.ToInt32(readDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/WSHttpSensorCommunicationPort").InnerText);

				//set WS network address
				String AddressWSNC = "http://localhost:" + WSHTTPNetworkDiscoveryPort.ToString() + "/SensorCommunication/Services/";
				String AddressWSSN = "http://localhost:" + WSHTTPSensorCommunicationPort.ToString() + "/SensorCommunication/Services/";

				//create our own addresses
				Uri WSNCURL = new Uri("http://localhost:" + WSHTTPSensorCommunicationPort.ToString() + "/SensorCommunication/Services/");

				//get DNS identity string for certificate authentication
				string DNSIdentity = readDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/DNSIdentity").InnerText;


				//BASIC HTTP BINDING
				//----------------------------------------------------
				//open basic endpoint if enabled
				try
				{
					//open a basic HTTP connection
					if (BasicHTTPEnabled)
					{
						//create new basic HTTP connection
						var basic = new BasicHttpBinding();
						//set send/receive max size (maximum allowed)
						basic.MaxReceivedMessageSize = 2147483647;
						//our communications are never timed out
						basic.SendTimeout = new TimeSpan(23, 00, 00);
						//we don't want the receive to timeout
						basic.ReceiveTimeout = TimeSpan.MaxValue;

						//create basic http endpoint
						NetworkConnectionsHost.AddServiceEndpoint(typeof(SensorCommunication.Contracts.INetworkConnections), basic, AddressBasicNC);
						// Both hosts share one binding instance. If the second call throws, the
						// first host keeps its endpoint; the error is logged and start-up
						// continues.
						SensorNetworkHost.AddServiceEndpoint(typeof(SensorCommunication.Contracts.ISensorNetworkService), basic, AddressBasicSN);
					}
				}
				catch (Exception ex)
				{
					//add to event log, basic endpoint failed to open
					SensorCommsEventLog.WriteEntry("Basic connection failed to open: " + DateTime.Now.ToString() + "\r" + ex.Message, EventLogEntryType.Error);
				}

				//WS HTTP BINDING
				//----------------------------------------------------
				//open secure endpoint if enabled
				try
				{
					//open a WSHttp connection
					if (WSHTTPEnabled)
					{
						//create new WS HTTP connection, we need a secure message with UserName and certificate authentication
						var ws = new WSHttpBinding(SecurityMode.Message);
						//our communications are never timed out
						ws.SendTimeout = new TimeSpan(23, 00, 00);
						//we don't want the receive to timeout
						ws.ReceiveTimeout = TimeSpan.MaxValue;
						//onl 2 minutes to establist a connection with the firmware (so we can fail if we can't)
						ws.OpenTimeout = new TimeSpan(0, 2, 0);
						//only 2 minutes between closing the connection
						ws.CloseTimeout = new TimeSpan(0, 2, 0);
						//set send/receive max size (maximum allowed)
						ws.MaxReceivedMessageSize = 2147483647;

						//use username and certificate authentication
						ws.Security.Message.ClientCredentialType = MessageCredentialType.UserName;
						// Credentials travel inside the SOAP message over plain HTTP, so the
						// transport itself carries no client credential.
						ws.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;

						//set our host certificate information
						NetworkConnectionsHost.Credentials.ServiceCertificate.SetCertificate(StoreLocation.LocalMachine, StoreName.My, X509FindType.FindBySubjectName, DNSIdentity);

						//dont check the certificate authority if dns identity is the test identity (without certificate, this isn't enough)
						if (DNSIdentity == "DalvevioTest")
						{
							// The revocation choice is keyed to the literal default identity
							// written by WriteSettingsFile. Changing either string alone switches
							// this host to online revocation checking.
							NetworkConnectionsHost.Credentials.ClientCertificate.Authentication.RevocationMode = X509RevocationMode.NoCheck;
						}
						else
						{
						NetworkConnectionsHost.Credentials.ClientCertificate.Authentication.RevocationMode = X509RevocationMode.Online;
						}
						
						//specify where to get the certificate; local machine
						NetworkConnectionsHost.Credentials.ClientCertificate.Authentication.TrustedStoreLocation = StoreLocation.LocalMachine;
						//custom validator to allow us to access our own credentials
						NetworkConnectionsHost.Credentials.UserNameAuthentication.UserNamePasswordValidationMode = UserNamePasswordValidationMode.Custom;
						// Each host gets its own validator instance. User names and passwords are
						// checked by UserValidator, not by Windows accounts.
						NetworkConnectionsHost.Credentials.UserNameAuthentication.CustomUserNamePasswordValidator = new UserValidator();

						//set our host certificate information
						SensorNetworkHost.Credentials.ServiceCertificate.SetCertificate(StoreLocation.LocalMachine, StoreName.My, X509FindType.FindBySubjectName, DNSIdentity);

						//dont check the certificate authority if dns identity is the test identity (without certificate, this isn't enough)
						if (DNSIdentity == "DalvevioTest")
						{
							SensorNetworkHost.Credentials.ClientCertificate.Authentication.RevocationMode = X509RevocationMode.NoCheck;
						}
						else
						{
							SensorNetworkHost.Credentials.ClientCertificate.Authentication.RevocationMode = X509RevocationMode.Online;
						}

						//specify where to get the certificate; local machine
						SensorNetworkHost.Credentials.ClientCertificate.Authentication.TrustedStoreLocation = StoreLocation.LocalMachine;
						//custom validator to allow us to access our own credentials
						SensorNetworkHost.Credentials.UserNameAuthentication.UserNamePasswordValidationMode = UserNamePasswordValidationMode.Custom;
						SensorNetworkHost.Credentials.UserNameAuthentication.CustomUserNamePasswordValidator = new UserValidator();

						//create WS http endpoint
						NetworkConnectionsHost.AddServiceEndpoint(typeof(SensorCommunication.Contracts.INetworkConnections), ws, AddressWSNC + "secure");
						SensorNetworkHost.AddServiceEndpoint(typeof(SensorCommunication.Contracts.ISensorNetworkService), ws, AddressWSSN + "secure");
					}
				}
				catch (Exception ex)
				{
					//add to event log, secure endpoint failed to open
					SensorCommsEventLog.WriteEntry("Secure connection failed to open: " + DateTime.Now.ToString() + "\r" + ex.Message, EventLogEntryType.Error);
				}

				//open service connection host
				NetworkConnectionsHost.Open();
				// These opens sit outside the endpoint try blocks. If a host has no endpoints,
				// because its bindings are disabled or failed, Open throws and the outer catch
				// logs it. The relays below are then never started. A failure on the first host
				// also leaves the second unopened.
				SensorNetworkHost.Open();

				//INITIALIZE HYDROLINK RELAYS
				//----------------------------------------------------
				try
				{
					//get serial port relay enabled option
					Boolean SerialRelayEnabled = Convert.ToBoolean(readDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/HydroLinkRelay/SerialPortRelayEnabled").InnerText);
					//get control system port address
					String ControlSystemPortAddress = readDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/HydroLinkRelay/ControlSystemSerialPort").InnerText;
					//get sensor network address
					String SensorNetworkPortAddress = readDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/HydroLinkRelay/SensorNetworkSerialPort").InnerText;

					//check if serial relay mode has been enabled
					if (SerialRelayEnabled)
					{
						// All relay settings are read before the enabled check. A missing node or
						// a non-boolean value therefore lands in the catch even when the relay is
						// disabled.
						SerialRelay = new HydroLinkSerialRelayService(ControlSystemPortAddress, SensorNetworkPortAddress);
					}
				}
				catch
				{
					//add to event log, could not start serial port relay
					SensorCommsEventLog.WriteEntry("Information: HydroLink serial relay failed to open");
				}

				// This is a separate try so a serial relay failure does not stop the ethernet
				// relay from starting.
				try
				{
					//get ethernet port relay enabled option
					Boolean EthernetRelayEnabled = Convert.ToBoolean(readDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/HydroLinkRelay/EthernetRelayEnabled").InnerText);
					//get ethernet device IP address
					String EthernetRelayIPAddress = readDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/HydroLinkRelay/EthernetRelayIPAddress").InnerText;
					//get ethernet device port
					Int32 EthernetRelayPort = Convert.ToInt32(readDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/HydroLinkRelay/EthernetRelayPort").InnerText);
					//get sensor network address
					String EthernetRelaySensorNetworkPort = readDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/HydroLinkRelay/EthernetRelaySensorNetworkPort").InnerText;

					//check if ethernet relay mode has been enabled
					if (EthernetRelayEnabled)
					{
						// The default settings leave the IP address empty, so enabling this relay
						// needs an address set in the file first.
						EthernetRelay = new HydroLinkSocketRelayService(EthernetRelayIPAddress, EthernetRelayPort, EthernetRelaySensorNetworkPort);
					}
				}
				catch
				{
					//add to event log, could not start ethernet port relay
					SensorCommsEventLog.WriteEntry("Information: HydroLink ethernet relay failed to open");
				}
			}
			catch (Exception ex)
			{
				//add to the event log, service-level error
				SensorCommsEventLog.WriteEntry("Start Error: " + DateTime.Now.ToString() + "\r" + ex.Message, EventLogEntryType.Error);
			}
		}

		protected override void OnPause()
		{
			//paused event log
			SensorCommsEventLog.WriteEntry("Service paused: "+DateTime.Now.ToString());
		}

		protected override void OnContinue()
		{
			//continue event log
			SensorCommsEventLog.WriteEntry("Service continued: "+DateTime.Now.ToString());
		}

		/// <summary>
		/// Only the SOAP hosts are closed here. Nulling them lets a later OnStart build fresh
		/// hosts.
		/// </summary>
		protected override void OnStop()
		{
			//stop event log
			SensorCommsEventLog.WriteEntry("Service stopped: "+DateTime.Now.ToString());

			//close and destroy references to the SOAP service hosts
			if (NetworkConnectionsHost != null) NetworkConnectionsHost.Close();
			if (SensorNetworkHost != null) SensorNetworkHost.Close();
			NetworkConnectionsHost = null;
			SensorNetworkHost = null;
		}

		protected override void OnShutdown()
		{
			//shutdown event log
			SensorCommsEventLog.WriteEntry("Service shutdown: " + DateTime.Now.ToString());
		}

		private void SensorCommsEventLog_EntryWritten(object sender, EntryWrittenEventArgs e)
		{

		}

		// restart the serial relay with the given ports
		public void StartRelay(string ControlSystemPortAddress, string SensorNetworkPortAddress)
		{
			// SerialRelay is only created in OnStart when the serial relay is enabled. Otherwise
			// it is null here and this call throws.
			SerialRelay.StartRelay(ControlSystemPortAddress, SensorNetworkPortAddress);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The ServiceName set here is replaced in the constructor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SensorCommsEventLog = new System.Diagnostics.EventLog();
			((System.ComponentModel.ISupportInitialize)(this.SensorCommsEventLog)).BeginInit();
			this.SensorCommsEventLog.EntryWritten += new System.Diagnostics.EntryWrittenEventHandler(this.SensorCommsEventLog_EntryWritten);
			this.ServiceName = "Service1";
			((System.ComponentModel.ISupportInitialize)(this.SensorCommsEventLog)).EndInit();
		}
	}
}
