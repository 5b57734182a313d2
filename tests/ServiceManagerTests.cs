/*
 * Runs the service manager inside the test process, next to the simulator and the sensor service,
 * and checks it through its SOAP client on port 8775 and its dashboard, plain HTTP on port 8736.
 * The fixture starts the service manager before the sensor service, so the settings folder already
 * exists when the sensor service writes its default settings there. Tests that change the settings
 * files run inside KeepingFiles, which restores each file afterwards. Files that were missing
 * before the job are deleted instead. The last test runs its own copies of the programs inside a
 * network namespace and reaches the dashboard through a forwarded port.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using FenveRia.ServiceManagerService;
using FenveRia.ServiceManagerService.ServiceManagerRef;
using HydroLinkProtocol;
using Newtonsoft.Json.Linq;
using SensorCommunication.WinService;
using Xunit;

namespace FenveRia.Tests
{
    /// <summary>
    /// Runs the simulator (Sensor1 and Sensor5), the sensor service (019) on fresh default settings,
    /// and the service manager (007). 007 starts with its own TestStart in an application domain
    /// that reads 007's App.config, as the program does.
    /// </summary>
    public class ServiceManagerFixture : SimulatorFixture, IDisposable
    {
        /// <summary>
        /// These paths are the settings files that tests read with SettingsFiles.Node and hand to
        /// KeepingFiles. They only name files under SettingsFiles.Folder; nothing here creates
        /// them.
        /// </summary>
        public static readonly string ConfigurationFile = Path.Combine(SettingsFiles.Folder, "ConfigurationServiceSettings.xml");
        public static readonly string SensorServiceFile = Path.Combine(SettingsFiles.Folder, "SensorServiceSettings.xml");
        public static readonly string DatabaseFile = Path.Combine(SettingsFiles.Folder, "DatabaseServiceSettings.xml");
        /// <summary>
        /// Kept so Dispose can stop the sensor service before the base fixture tears down the
        /// simulator.
        /// </summary>
        private readonly DalvevioSensorCommService sensorService;

        public ServiceManagerFixture()
        {
            // Three levels up from the test output directory is where the
            // 007_FenveRiaServiceManagerService folder, and the App.config inside it, is expected.
            string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", ".."));
            // A separate domain is the only way to give 007 a configuration file of its own, so it
            // reads its App.config rather than the test runner's. ApplicationBase stays the test
            // output directory, so its assemblies load from the same place as the tests.
            AppDomain domain = AppDomain.CreateDomain("FenveRia.ServiceManagerService", null, new AppDomainSetup
            {
                ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
                ConfigurationFile = Path.Combine(root, "007_FenveRiaServiceManagerService", "App.config")
            });
            ((FenveRiaServiceManagerService)domain.CreateInstanceAndUnwrap("FenveRia.ServiceManagerService", typeof(FenveRiaServiceManagerService).FullName)).TestStart();
            // On a fresh machine 007 has made the settings folder by now.
            sensorService = SensorServiceTests.Start();
        }

        /// <summary>
        /// Each call builds a new client with a default BasicHttpBinding. 8775 is the port that
        /// GetConfiguration reports as WSHttpDatabaseServicePort on fresh settings.
        /// </summary>
        public FenveRiaServiceManagerClient Client()
        {
            return new FenveRiaServiceManagerClient(new BasicHttpBinding(), new EndpointAddress("http://127.0.0.1:8775/FenveRia/Services/"));
        }

        /// <summary>
        /// One dashboard request; an error status comes back as a response too.
        /// </summary>
        public static HttpWebResponse Send(string method, string path, string contentType = null, string body = null)
        {
            // Every dashboard path is appended to this base address, so Send("GET", "") asks for
            // the root page.
            HttpWebRequest request = WebRequest.CreateHttp("http://127.0.0.1:8736/" + path);
            request.Method = method;
            // 120000 ms is two minutes, longer than the 100-second default of HttpWebRequest.
            request.Timeout = 120000;
            // With no body, nothing is written and no content type is set, which is how GET and
            // OPTIONS go out. An empty string is still a body, so a POST with no fields sends zero
            // bytes with the form content type.
            if (body != null)
            {
                request.ContentType = contentType;
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                using (Stream stream = request.GetRequestStream()) { stream.Write(bytes, 0, bytes.Length); }
            }
            // An HTTP error status arrives as a WebException that carries the response. Returning
            // that response lets tests assert InternalServerError directly. A failure with no
            // response, such as a refused connection or a timeout, still throws.
            try { return (HttpWebResponse)request.GetResponse(); }
            catch (WebException e) when (e.Response != null) { return (HttpWebResponse)e.Response; }
        }

        public static string Text(HttpWebResponse response)
        {
            using (StreamReader reader = new StreamReader(response.GetResponseStream())) { return reader.ReadToEnd(); }
        }

        public static string Get(string path)
        {
            return Text(Send("GET", path));
        }

        public static string Post(string path, IDictionary<string, string> form)
        {
            // Only values are escaped, so keys must already be URL-safe. For example,
            // {DNSIdentity: "pw 1"} becomes DNSIdentity=pw%201. Fields are joined with & in the
            // dictionary's enumeration order.
            return Text(Send("POST", path, "application/x-www-form-urlencoded", string.Join("&", form.Select(f => f.Key + "=" + Uri.EscapeDataString(f.Value)))));
        }

        public static string Post(string path, params string[] fields)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            // Fields alternate between name and value: ("SelectedNetwork", "COM") gives
            // {SelectedNetwork: COM}. A repeated name keeps its last value. An odd count throws
            // IndexOutOfRangeException when fields[i + 1] is read.
            for (int i = 0; i < fields.Length; i += 2) { form[fields[i]] = fields[i + 1]; }
            return Post(path, form);
        }

        /// <summary>
        /// The fields a browser would post from a page's form: its inputs, checkboxes only when checked.
        /// </summary>
        public static Dictionary<string, string> Form(string page)
        {
            // Group 1 is the checkbox type, 2 the name, 3 the value and 4 the checked flag; the
            // attributes must appear in exactly this order. For example, <input type="checkbox"
            // name="EnableBasicHTTP" value="true"  checked is kept as EnableBasicHTTP=true, while
            // the same input without checked is dropped. Values are HTML-decoded because Post
            // escapes them again. Two inputs with the same name make ToDictionary throw.
            return Regex.Matches(page, "<input (type=\"checkbox\" )?name=\"(\\w+)\" value=\"([^\"]*)\"\\s*(checked)?").Cast<Match>()
                .Where(m => !m.Groups[1].Success || m.Groups[4].Success).ToDictionary(m => m.Groups[2].Value, m => WebUtility.HtmlDecode(m.Groups[3].Value));
        }

        /// <summary>
        /// Runs a job that changes the settings files, and puts them back afterwards.
        /// </summary>
        public static void KeepingFiles(Action job, params string[] files)
        {
            // Snapshots are taken only of files that exist now, so a file the job creates, such as
            // a database settings file written by a test, is deleted afterwards rather than left
            // behind.
            Dictionary<string, byte[]> saved = files.Where(File.Exists).ToDictionary(f => f, File.ReadAllBytes);
            try { job(); }
            finally
            {
                // This runs in finally, so the files come back even when an assertion inside the
                // job fails.
                foreach (string file in files) { if (saved.ContainsKey(file)) { File.WriteAllBytes(file, saved[file]); } else { File.Delete(file); } }
            }
        }

        /// <summary>
        /// The class lists IDisposable itself, so the interface maps to this method rather than the
        /// base's, and xunit's dispose reaches it. It stops the sensor service first, then lets the
        /// base dispose the simulator.
        /// </summary>
        public new void Dispose()
        {
            sensorService.Stop();
            base.Dispose();
        }
    }

    /// <summary>
    /// IClassFixture shares one fixture, and so one set of running services, across every test in
    /// this class.
    /// </summary>
    public class ServiceManagerTests : IClassFixture<ServiceManagerFixture>
    {
        /// <summary>
        /// XPath prefixes into SensorServiceSettings.xml: appending a setting name gives its full
        /// path, as in Relay + "EthernetRelayPort".
        /// </summary>
        private const string Endpoints = "/SensorCommunicationSetup/EndpointConfiguration/";
        private const string Relay = "/SensorCommunicationSetup/HydroLinkRelay/";
        private readonly ServiceManagerFixture fixture;

        public ServiceManagerTests(ServiceManagerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void ServiceManagerAnswersAndKeepsItsConfiguration()
        {
            string log = Path.GetTempFileName();
            // The service manager runs in another domain of this same process, and environment
            // variables are process-wide, so it sees this variable. The assertions below read the
            // netsh commands written to this file.
            Environment.SetEnvironmentVariable("NETSH_LOG", log);
            ServiceManagerFixture.KeepingFiles(() =>
            {
                FenveRiaServiceManagerClient client = fixture.Client();
                Assert.True(client.TestConnection());
                FenveRia.Contracts.EndpointConnectionSettings settings = client.GetConfiguration();
                // These are the defaults on fresh settings: WSHttp off and port 8775.
                Assert.False(settings.WSHttpConnectionEnabled);
                Assert.Equal(8775, settings.WSHttpDatabaseServicePort);

                // The configuration service's own port travels as WSHttpDatabaseServicePort.
                client.SetConfiguration(new FenveRia.Contracts.EndpointConnectionSettings { WSHttpConnectionEnabled = true, WSHttpDatabaseServicePort = 8790, DNSIdentity = "ServerA", UserName = "operator", Password = "pw 1" });
                settings = client.GetConfiguration();
                Assert.True(settings.WSHttpConnectionEnabled);
                Assert.Equal(8790, settings.WSHttpDatabaseServicePort);
                Assert.Equal("ServerA", settings.DNSIdentity);
                Assert.Equal("operator", SettingsFiles.Node(ServiceManagerFixture.ConfigurationFile, "/ConfigurationServiceSetup/Accounts/Username"));
                Assert.Equal("pw 1", SettingsFiles.DecryptedPassword(ServiceManagerFixture.ConfigurationFile, "/ConfigurationServiceSetup"));
                // The old rule comes first: a delete for port 8775, then a line ending in the new
                // port, 8790.
                string[] netsh = File.ReadAllLines(log);
                Assert.StartsWith("advfirewall firewall delete rule", netsh[0]);
                Assert.EndsWith("localport=8775", netsh[0]);
                Assert.EndsWith("localport=8790", netsh[1]);

                // Without both a user name and a password the account stays as it is.
                client.SetConfiguration(new FenveRia.Contracts.EndpointConnectionSettings { WSHttpDatabaseServicePort = 8775, DNSIdentity = "DalvevioTest", UserName = "other" });
                Assert.Equal("operator", SettingsFiles.Node(ServiceManagerFixture.ConfigurationFile, "/ConfigurationServiceSetup/Accounts/Username"));
            }, ServiceManagerFixture.ConfigurationFile);
            // The variable is cleared so later tests don't log to a deleted file.
            Environment.SetEnvironmentVariable("NETSH_LOG", null);
            File.Delete(log);
        }

        [Fact]
        public void SetUserNamesAndPasswordsFillsOnlyEmptyAccounts()
        {
            ServiceManagerFixture.KeepingFiles(() =>
            {
                // The database service writes its file with an empty account; one is written here when it is missing.
                if (!File.Exists(ServiceManagerFixture.DatabaseFile))
                {
                    // This is a minimal file with an empty account and a salt, enough for
                    // DecryptedPassword to read back whatever the service writes. KeepingFiles
                    // deletes it afterwards because it was missing before.
                    File.WriteAllText(ServiceManagerFixture.DatabaseFile, "<DatabaseServiceSetup><Accounts><Username /><Password /><Salt>c2FsdHNhbHQ=</Salt></Accounts></DatabaseServiceSetup>");
                }
                XmlDocument doc = new XmlDocument();
                doc.Load(ServiceManagerFixture.ConfigurationFile);
                // Both user names are blanked, so both accounts count as empty and should be
                // filled.
                doc.SelectSingleNode("/ConfigurationServiceSetup/Accounts/Username").InnerText = "";
                doc.Save(ServiceManagerFixture.ConfigurationFile);
                doc.Load(ServiceManagerFixture.DatabaseFile);
                doc.SelectSingleNode("/DatabaseServiceSetup/Accounts/Username").InnerText = "";
                doc.Save(ServiceManagerFixture.DatabaseFile);

                // The one call is expected to fill every empty account, and only those, with the
                // same user name and password.
                fixture.Client().SetUserNamesAndPasswords("service", "pw 2");

                Assert.Equal("service", SettingsFiles.Node(ServiceManagerFixture.ConfigurationFile, "/ConfigurationServiceSetup/Accounts/Username"));
                Assert.Equal("pw 2", SettingsFiles.DecryptedPassword(ServiceManagerFixture.ConfigurationFile, "/ConfigurationServiceSetup"));
                Assert.Equal("service", SettingsFiles.Node(ServiceManagerFixture.DatabaseFile, "/DatabaseServiceSetup/Accounts/Username"));
                Assert.Equal("pw 2", SettingsFiles.DecryptedPassword(ServiceManagerFixture.DatabaseFile, "/DatabaseServiceSetup"));
                // The sensor service wrote its default account, so it stays.
                Assert.Equal("dalvevio", SettingsFiles.Node(ServiceManagerFixture.SensorServiceFile, "/SensorCommunicationSetup/Accounts/Username"));
            }, ServiceManagerFixture.ConfigurationFile, ServiceManagerFixture.DatabaseFile);
        }

        [Fact]
        public void RelaySettersSaveTheSettingsThenFailToRestartTheSensorService()
        {
            ServiceManagerFixture.KeepingFiles(() =>
            {
                FenveRiaServiceManagerClient client = fixture.Client();
                // Each saves its value; restarting the sensor service then fails (no service manager here), so each answers false.
                Assert.False(client.SetComPortRelayEnabled(true));
                Assert.False(client.SetEthernetRelayEnabled(true));
                Assert.False(client.ChangeControlSystemSerialPort("COM7"));
                Assert.False(client.ChangeSensorNetworkSerialPort("COM8"));
                Assert.False(client.ChangeEthernetRelayIPAddress("127.0.0.2"));
                Assert.False(client.ChangeEthernetRelayPort(10009));
                Assert.False(client.ChangeEthernetRelaySensorNetworkPort("COM9"));
                string file = ServiceManagerFixture.SensorServiceFile;
                // The expected values pair with the setting names by index. Booleans are stored as
                // "True", and SetComPortRelayEnabled is saved as SerialPortRelayEnabled.
                Assert.Equal(new[] { "True", "True", "COM7", "COM8", "127.0.0.2", "10009", "COM9" }, new[] { "SerialPortRelayEnabled", "EthernetRelayEnabled", "ControlSystemSerialPort", "SensorNetworkSerialPort", "EthernetRelayIPAddress", "EthernetRelayPort", "EthernetRelaySensorNetworkPort" }.Select(n => SettingsFiles.Node(file, Relay + n)));
            }, ServiceManagerFixture.SensorServiceFile);
        }

        [Fact]
        public void DashboardReadsAndWritesTheSensorServiceSettingsAsJson()
        {
            ServiceManagerFixture.KeepingFiles(() =>
            {
                string file = ServiceManagerFixture.SensorServiceFile;
                // The JSON uses camelCase names for the same settings the file holds in
                // PascalCase.
                JObject config = JObject.Parse(ServiceManagerFixture.Get("SensorServiceConfiguration"));
                Assert.Equal(8733, (int)config["basicHTTPSensorCommunicationPort"]);
                Assert.Equal(SettingsFiles.Node(file, Relay + "ControlSystemSerialPort"), (string)config["controlSystemSerialPort"]);

                config["dnsIdentity"] = "ServerB";
                config["ethernetRelayPort"] = 10005;
                // A JSON null for an address is saved as an empty element, which is what the
                // assertion below checks.
                config["ethernetRelayIPAddress"] = null;
                HttpWebResponse put = ServiceManagerFixture.Send("PUT", "SensorServiceConfiguration", "application/json", config.ToString());
                // The settings are saved; restarting the sensor service then fails (no service manager here).
                Assert.Equal(HttpStatusCode.InternalServerError, put.StatusCode);
                Assert.Equal("ServerB", SettingsFiles.Node(file, Endpoints + "DNSIdentity"));
                Assert.Equal("10005", SettingsFiles.Node(file, Relay + "EthernetRelayPort"));
                Assert.Equal("", SettingsFiles.Node(file, Relay + "EthernetRelayIPAddress"));

                // A cross-origin preflight is answered, with the CORS headers.
                HttpWebResponse preflight = ServiceManagerFixture.Send("OPTIONS", "SensorServiceConfiguration");
                Assert.Equal(HttpStatusCode.OK, preflight.StatusCode);
                Assert.Equal("*", preflight.Headers["Access-Control-Allow-Origin"]);
                Assert.Equal("POST, PUT, GET, OPTIONS", preflight.Headers["Access-Control-Allow-Methods"]);
            }, ServiceManagerFixture.SensorServiceFile);
        }

        [Fact]
        public void SaveSettingsRefusesConflictingSettingsAndSavesTheOthers()
        {
            ServiceManagerFixture.KeepingFiles(() =>
            {
                string file = ServiceManagerFixture.SensorServiceFile;
                // A POST with no fields returns the settings page filled in from the current file.
                string page = ServiceManagerFixture.Post("SensorCommunicationServiceConfiguration");
                Assert.Contains("name=\"BasicHTTPSensorCommunicationPort\" value=\"8733\"", page);
                // There are two spaces before checked; the \s* in Form's pattern accepts them.
                Assert.Contains("name=\"EnableBasicHTTP\" value=\"true\"  checked", page);
                // Every serial port on this machine must be offered as an option.
                foreach (string port in SerialPort.GetPortNames()) { Assert.Contains("<option value=\"" + port + "\">", page); }

                // Posting this form back unchanged would save the current settings. COM3 and
                // ServerC are the changes that the final save must write.
                Dictionary<string, string> form = ServiceManagerFixture.Form(page);
                form["EthernetRelaySensorNetworkPort"] = "COM3";
                form["DNSIdentity"] = "ServerC";
                string before = File.ReadAllText(file);
                Dictionary<string, string> noEndpoint = new Dictionary<string, string>(form);
                // Removing the field is how an unchecked checkbox looks. The test relies on
                // BasicHTTP being the only endpoint enabled, so its removal leaves none.
                noEndpoint.Remove("EnableBasicHTTP");
                Assert.Contains("At least one end point required", ServiceManagerFixture.Post("SensorServiceConfiguration/SaveSettings", noEndpoint));
                // The Ethernet relay sensor network port is set equal to the serial sensor network
                // port.
                Assert.Contains("Serial and Ethernet Relay sensor network ports cannot match", ServiceManagerFixture.Post("SensorServiceConfiguration/SaveSettings", new Dictionary<string, string>(form) { ["EthernetRelaySensorNetworkPort"] = form["SensorNetworkSerialPort"] }));
                // COM3 is already the Ethernet relay sensor network port in form, so using it as
                // the control port clashes.
                Assert.Contains("Serial Control system port cannot match sensor network serial ports", ServiceManagerFixture.Post("SensorServiceConfiguration/SaveSettings", new Dictionary<string, string>(form) { ["ControlSystemSerialPort"] = "COM3" }));
                // All three refusals leave the file byte-for-byte as it was.
                Assert.Equal(before, File.ReadAllText(file));

                // Saved; restarting the sensor service then fails (no service manager here), and the page says so.
                Assert.Contains("<p>Sensor communications service update failed</p>", ServiceManagerFixture.Post("SensorServiceConfiguration/SaveSettings", form));
                Assert.Equal("ServerC", SettingsFiles.Node(file, Endpoints + "DNSIdentity"));
                Assert.Equal("COM3", SettingsFiles.Node(file, Relay + "EthernetRelaySensorNetworkPort"));
                // WSHttpConnectionEnabled's checkbox was unchecked in the page, so Form omitted it
                // and the save stores False.
                Assert.Equal("False", SettingsFiles.Node(file, Endpoints + "WSHttpConnectionEnabled"));
            }, ServiceManagerFixture.SensorServiceFile);
        }

        [Fact]
        public void DashboardPagesAndLeftoverRoutes()
        {
            Assert.Contains("action=\"/SensorCommunicationServiceConfiguration\"", ServiceManagerFixture.Get(""));
            // Posting to the root with a network type returns the page whose form posts to
            // /SensorNetworks.
            Assert.Contains("action=\"/SensorNetworks\"", ServiceManagerFixture.Post("", "SelectedNetwork", "COM"));
            // SensorValues answers a bare integer, expected from 0 to 99.
            Assert.InRange(int.Parse(ServiceManagerFixture.Get("SensorValues")), 0, 99);
            Assert.Equal("hero 2", (string)JObject.Parse(ServiceManagerFixture.Get("detail/2"))["name"]);
        }

        [Fact]
        public void AdapterListsComeFromTheSensorService()
        {
            List<string> ports = SerialPort.GetPortNames().ToList();
            // The serial list is compared in order with SerialPort.GetPortNames, and the USB list
            // with HydroLink.GetUSBDevices.
            Assert.Equal(ports, JArray.Parse(ServiceManagerFixture.Get("adapters/serial")).Select(a => (string)a["address"]));
            Assert.Equal(HydroLink.GetUSBDevices(), JArray.Parse(ServiceManagerFixture.Get("adapters/usb")).Select(a => (string)a["address"]));

            string page = ServiceManagerFixture.Post("SensorNetworks", "SelectedNetwork", "COM");
            ports.ForEach(port => Assert.Contains("<option>" + port + "</option>", page));
            Assert.Contains("name=\"SelectedUSBDevice\"", ServiceManagerFixture.Post("SensorNetworks", "SelectedNetwork", "USB"));

            // A serial or USB link that cannot be opened comes back as no link, and the search ends in an error.
            Assert.Equal(HttpStatusCode.InternalServerError, ServiceManagerFixture.Send("POST", "SensorNetworks/ComPorts", "application/x-www-form-urlencoded", "SelectedComPort=COM9").StatusCode);
            Assert.Equal(HttpStatusCode.InternalServerError, ServiceManagerFixture.Send("POST", "SensorNetworks/USBDevices", "application/x-www-form-urlencoded", "SelectedUSBDevice=%2Fdev%2FttyUSB7").StatusCode);
        }

        [Fact]
        public void AdaptersAndSensorNetworksFindTheSimulatorsSensors()
        {
            // adapterType is the numeric value of IfaceType.ETHERNET, and Address is the
            // simulator's address from the fixture.
            JArray sensors = JArray.Parse(ServiceManagerFixture.Get("adapters?adapterType=" + (int)HydroLink.IfaceType.ETHERNET + "&Address=" + fixture.Address));
            // The simulator holds Sensor1 and Sensor5; they come back in address order with these
            // IDs and names.
            Assert.Equal(new[] { "SIM00001", "SIM00005" }, sensors.Select(s => (string)s["id"]));
            Assert.Equal(new[] { "Sensor 1", "Bin 5" }, sensors.Select(s => (string)s["sensorName"]));
            Assert.Equal(new[] { 1, 5 }, sensors.Select(s => (int)s["sensorAddress"]));

            string page = ServiceManagerFixture.Post("SensorNetworks/EthernetDevices", "SelectedEthernetAdapter", fixture.Address);
            Assert.Contains("<td>SIM00005</td>", page);
            Assert.Contains("name=\"SelectedSensor\" value=\"SIM00001\"", page);
        }

        [Fact]
        public void SensorConfigurationIsReadProbedAndWritten()
        {
            // The Ethernet search runs first, as the pages would, before SIM00005's configuration
            // is asked for by ID.
            ServiceManagerFixture.Post("SensorNetworks/EthernetDevices", "SelectedEthernetAdapter", fixture.Address);
            Assert.Equal("Bin 5", (string)JObject.Parse(ServiceManagerFixture.Get("sensor-configuration/SIM00005"))["sensorName"]);

            string page = ServiceManagerFixture.Post("ProbeConfiguration", "SelectedSensor", "SIM00005");
            Assert.Contains("name=\"SensorName\" value=\"Bin 5\"", page);
            JObject air = JObject.Parse(ServiceManagerFixture.Post("UpdateAir", "ID", "SIM00005"));
            JObject water = JObject.Parse(ServiceManagerFixture.Post("UpdateWater", "ID", "SIM00005"));
            Assert.True((double)air["frequency"] > 0);
            Assert.True((double)water["amplitude"] > 0);

            // Only the part of the page from the WriteToSensor form onwards is parsed, so inputs
            // of earlier forms on the page are left out. If that form were missing, IndexOf would
            // give -1 and Substring would throw.
            Dictionary<string, string> form = ServiceManagerFixture.Form(page.Substring(page.IndexOf("action=\"/WriteToSensor\"")));
            // This toggle guarantees a real change: 4 becomes 2, and any other value becomes 4.
            string smoothing = form["SmoothingTime"] == "4" ? "2" : "4";
            form["SmoothingTime"] = smoothing;
            Assert.Contains("<td>SIM00005</td>", ServiceManagerFixture.Post("WriteToSensor", form));
            Assert.Equal(smoothing, (string)JObject.Parse(ServiceManagerFixture.Get("sensor-configuration/SIM00005"))["smoothingTime"]);
        }

        /// <summary>
        /// The Lantronix search broadcasts, so the device stand-in, the sensor service and the service
        /// manager run as programs in a network namespace of their own, and the dashboard is reached
        /// through a port forwarded into it.
        /// </summary>
        [Fact]
        public void EthernetAdaptersAreFoundInsideANetworkNamespace()
        {
            using (NetworkNamespace ns = new NetworkNamespace("fenveria-dashboard", "10.214.0.1/24"))
            {
                // The device program answers the search with this address, gateway and port, which
                // the adapter assertions below expect.
                ns.Start("mono " + Programs.Dir + "LantronixDevice.exe --address 10.214.0.1 --gateway 10.214.0.254 --port 10001");
                ns.Start("mono-service " + Programs.MonoService("SensorCommunication.WinService.exe"));
                ns.Start("mono-service " + Programs.MonoService("FenveRia.ServiceManagerService.exe"));
                // Outer port 0 lets the listener pick a free port; 8736 is the dashboard inside
                // the namespace.
                string url = "http://127.0.0.1:" + ns.Forward(0, 8736) + "/";

                // This waits up to 61 tries, 500 ms apart (about 30 s), while the programs start.
                // Assert.Single then demands exactly one adapter found.
                JToken adapter = Assert.Single(Programs.Retry(() => JArray.Parse(new WebClient().DownloadString(url + "adapters/ethernet")), 60, 500));
                Assert.Equal("10.214.0.1", (string)adapter["address"]);
                Assert.Equal(10001, (int)adapter["port"]);
                Assert.Equal("10.214.0.254", (string)adapter["gateway"]);
                WebClient client = new WebClient();
                client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                // Ethernet adapters are offered as address:port.
                Assert.Contains("<option>10.214.0.1:10001</option>", client.UploadString(url + "SensorNetworks", "SelectedNetwork=ETHERNET"));
            }
        }
    }
}
