using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Xml;
using Dalvevio.Cryptography;
using HydroLinkProtocol;
using SensorCommunication.Contracts;
using SensorCommunication.DALayer;
using SensorCommunication.Services;
using SensorCommunication.WinService;
using Xunit;

namespace FenveRia.Tests
{
    public class SensorServiceTests
    {
        static readonly string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Dalvevio", "FenveRia_NET");
        static readonly string SettingsFile = Path.Combine(Folder, "SensorServiceSettings.xml");
        const string NetworkUrl = "http://localhost:8732/SensorCommunication/Services/";
        const string SensorUrl = "http://localhost:8733/SensorCommunication/Services/";

        // Starts the service in-process on a fresh SensorServiceSettings.xml; edit changes the default file first.
        static DalvevioSensorCommService Start(Action<XmlDocument> edit = null)
        {
            File.Delete(SettingsFile);
            if (edit != null)
            {
                var first = new DalvevioSensorCommService();
                first.TestStart();
                first.Stop();
                var doc = new XmlDocument();
                doc.Load(SettingsFile);
                edit(doc);
                doc.Save(SettingsFile);
            }
            var service = new DalvevioSensorCommService();
            service.TestStart();
            return service;
        }

        static T Client<T>(string url)
        {
            var binding = new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue };
            return new ChannelFactory<T>(binding, new EndpointAddress(url)).CreateChannel();
        }

        static string Node(XmlDocument doc, string path)
        {
            return doc.SelectSingleNode("/SensorCommunicationSetup/" + path).InnerText;
        }

        static string Decrypt(XmlDocument doc, string root)
        {
            byte[] salt = Encoding.UTF8.GetBytes(doc.SelectSingleNode(root + "/Accounts/Salt").InnerText);
            return StringCryptography.DecryptStringWithSalt(doc.SelectSingleNode(root + "/Accounts/Password").InnerText, salt).ToInsecureString();
        }

        [Fact]
        public void StartWritesDefaultSettingsAndOpensBothEndpointsUntilStop()
        {
            var service = Start();
            try
            {
                var doc = new XmlDocument();
                doc.Load(SettingsFile);
                Assert.Equal("dalvevio", Node(doc, "Accounts/Username"));
                Assert.NotEqual("DEFAULT_PASSWORD", Node(doc, "Accounts/Password"));
                Assert.Equal("DEFAULT_PASSWORD", Decrypt(doc, "/SensorCommunicationSetup"));
                Assert.Equal("False", Node(doc, "HydroLinkRelay/EthernetRelayEnabled"));

                EndpointConnectionSettings settings = Client<INetworkConnections>(NetworkUrl).GetServerConfiguration();
                Assert.True(settings.BasicHttpConnectionEnabled);
                Assert.Equal(8733, settings.BasicHttpSensorCommunicationPort);
                Assert.Equal("DalvevioTest", settings.DNSIdentity);
                Assert.True(Client<ISensorNetworkService>(SensorUrl).TestLink());
            }
            finally
            {
                service.Stop();
            }
            Assert.ThrowsAny<CommunicationException>(() => Client<ISensorNetworkService>(SensorUrl).TestLink());
            Assert.ThrowsAny<CommunicationException>(() => Client<INetworkConnections>(NetworkUrl).GetComPortNames());
        }

        [Fact]
        public void SecureEndpointsWithoutCertificateAreLoggedAndBasicOnesStillOpen()
        {
            var service = Start(doc => doc.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/WSHttpConnectionEnabled").InnerText = "True");
            try
            {
                Assert.True(Client<ISensorNetworkService>(SensorUrl).TestLink());
                EventLogEntry entry = new EventLog("DalvevioSensorCommEventLog").Entries.Cast<EventLogEntry>().Last(e => e.Message.StartsWith("Secure connection failed to open"));
                Assert.Equal(EventLogEntryType.Error, entry.EntryType);
                Assert.True(DateTime.Now - entry.TimeGenerated < TimeSpan.FromMinutes(1));
            }
            finally
            {
                service.Stop();
            }
        }

        [Fact]
        public void NetworkConnectionsListPortsAndRewriteServerConfiguration()
        {
            string netshLog = Path.GetTempFileName();
            string configFile = Path.Combine(Folder, "ConfigurationServiceSettings.xml");
            // The configuration service's file is written here only when it is missing, and removed afterwards.
            bool ownConfigFile = !File.Exists(configFile);
            if (ownConfigFile)
                File.WriteAllText(configFile, "<ConfigurationServiceSetup><Accounts><Username /><Password /><Salt>c2FsdHNhbHQ=</Salt></Accounts><EndpointConfiguration><WSHttpConnectionEnabled>False</WSHttpConnectionEnabled></EndpointConfiguration></ConfigurationServiceSetup>");
            Environment.SetEnvironmentVariable("NETSH_LOG", netshLog);
            var service = Start();
            try
            {
                var network = Client<INetworkConnections>(NetworkUrl);
                Assert.Equal(System.IO.Ports.SerialPort.GetPortNames().ToList(), network.GetComPortNames());
                Assert.DoesNotContain(network.GetUSBDeviceNames(), name => name.Contains("SIM01"));

                EndpointConnectionSettings settings = network.GetServerConfiguration();
                settings.WSHttpNetworkDiscoveryPort = 9734;
                settings.DNSIdentity = "SensorHost";
                settings.UserName = "operator";
                settings.Password = "n3w pass";
                network.SetServerConfiguration(settings);

                var doc = new XmlDocument();
                doc.Load(SettingsFile);
                Assert.Equal("9734", Node(doc, "EndpointConfiguration/WSHttpNetworkDiscoveryPort"));
                Assert.Equal("SensorHost", Node(doc, "EndpointConfiguration/DNSIdentity"));
                Assert.Equal("operator", Node(doc, "Accounts/Username"));
                Assert.Equal("n3w pass", Decrypt(doc, "/SensorCommunicationSetup"));
                Assert.Equal(9734, network.GetServerConfiguration().WSHttpNetworkDiscoveryPort);

                string[] calls = File.ReadAllLines(netshLog);
                Assert.Equal(8, calls.Length);
                Assert.StartsWith("advfirewall firewall delete rule name=Dalvevio Sensor Networks Port (WS Http) ", calls[2]);
                Assert.EndsWith("localport=8734", calls[2]);
                Assert.StartsWith("advfirewall firewall add rule name=Dalvevio Sensor Networks Port (WS Http) ", calls[6]);
                Assert.EndsWith("localport=9734", calls[6]);

                if (ownConfigFile)
                {
                    doc.Load(configFile);
                    Assert.Equal("operator", doc.SelectSingleNode("/ConfigurationServiceSetup/Accounts/Username").InnerText);
                    Assert.Equal("True", doc.SelectSingleNode("/ConfigurationServiceSetup/EndpointConfiguration/WSHttpConnectionEnabled").InnerText);
                    Assert.Equal("n3w pass", Decrypt(doc, "/ConfigurationServiceSetup"));
                }
            }
            finally
            {
                service.Stop();
                Environment.SetEnvironmentVariable("NETSH_LOG", null);
                File.Delete(netshLog);
                if (ownConfigFile)
                    File.Delete(configFile);
            }
        }

        [Fact]
        public void RemoteLantronixRecordsGoThroughTheDatabase()
        {
            // RemoteNetwork.sdf, as App.config names it, in a DataDirectory of this test's own
            string dataDirectory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(Path.Combine(dataDirectory, "Dalvevio", "FenveRia_NET"));
            AppDomain.CurrentDomain.SetData("DataDirectory", dataDirectory);
            using (var context = new RemoteNetworkEntities())
                context.Database.CreateIfNotExists();
            var service = Start();
            try
            {
                var network = Client<INetworkConnections>(NetworkUrl);
                string address = "10.77.1.2";
                network.AddRemoteLantronixEthernetDevice(new LantronixEthernetDevice(address + ":10001", false) { DHCP = false, Gateway = "10.77.0.1" });

                Assert.Contains(address, network.GetRemoteLantronixEthernetIPAddresses());
                LantronixEthernetDevice device = network.GetRemoteLantronixEthernetDevice(address);
                Assert.Equal(address, device.Address);
                Assert.Equal(10001, device.Port);
                Assert.Equal("10.77.0.1", device.Gateway);
                Assert.False(device.DHCP);
            }
            finally
            {
                service.Stop();
                Directory.Delete(dataDirectory, true);
            }
        }

        [DllImport("libc", SetLastError = true)]
        static extern int setns(int fd, int nstype);
        [DllImport("libc", SetLastError = true)]
        static extern int open(string path, int flags);

        static Process Run(string file, string args)
        {
            var start = new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true };
            return Process.Start(start);
        }

        // The search broadcasts, so the service, the device stand-in and the client run in a network namespace of their own.
        [Fact]
        public void LantronixDeviceIsFoundAndConfiguredInsideANetworkNamespace()
        {
            string ns = "fenveria-lantronix-" + Process.GetCurrentProcess().Id;
            string dir = Path.GetDirectoryName(typeof(SensorServiceTests).Assembly.Location);
            foreach (string command in new[] { "netns add " + ns, "-n " + ns + " link set lo up", "-n " + ns + " link add v0 type veth peer name v1", "-n " + ns + " addr add 10.213.0.1/24 dev v0", "-n " + ns + " link set v0 up", "-n " + ns + " link set v1 up" })
            {
                Process ip = Run("ip", command);
                ip.WaitForExit();
                Assert.Equal(0, ip.ExitCode);
            }
            Process device = null, service = null;
            try
            {
                device = Run("ip", "netns exec " + ns + " mono " + dir + "/LantronixDevice.exe --address 10.213.0.1 --gateway 10.213.0.254 --port 10001");
                Assert.Equal("ready", device.StandardOutput.ReadLine());
                service = Run("ip", "netns exec " + ns + " mono-service --no-daemon -l:" + Path.GetTempPath() + ns + ".lock -d:" + dir + " " + dir + "/SensorCommunication.WinService.exe");

                // The test's own 127.0.0.1:8732 is forwarded to the service's inside the namespace: a thread moved
                // there makes each inner connection.
                var forwarder = new TcpListener(IPAddress.Loopback, 8732);
                forwarder.Start();
                new Thread(() =>
                {
                    setns(open("/run/netns/" + ns, 0), 0x40000000);
                    while (true)
                    {
                        TcpClient outer = forwarder.AcceptTcpClient(), inner = new TcpClient();
                        try { inner.Connect(IPAddress.Loopback, 8732); } catch (SocketException) { outer.Close(); continue; }
                        outer.GetStream().CopyToAsync(inner.GetStream());
                        inner.GetStream().CopyToAsync(outer.GetStream());
                    }
                }) { IsBackground = true }.Start();
                try
                {
                    var network = Client<INetworkConnections>(NetworkUrl);
                    List<LantronixEthernetDevice> found = null;
                    for (int i = 0; found == null; i++)
                    {
                        try { found = network.GetLocalLantronixEthernetIPAddresses(); }
                        catch (Exception) when (i < 40) { Thread.Sleep(500); }
                    }
                    LantronixEthernetDevice before = Assert.Single(found);
                    Assert.Equal("10.213.0.1", before.Address);
                    Assert.Equal(10001, before.Port);
                    Assert.Equal("10.213.0.254", before.Gateway);
                    Assert.False(before.DHCP);

                    Assert.True(network.ConfigureLantronixEthernetDevice("10.213.0.1", new LantronixEthernetDevice("10.213.0.1:10002", true) { DHCP = true, Gateway = "10.213.0.9" }));
                    LantronixEthernetDevice after = Assert.Single(network.GetLocalLantronixEthernetIPAddresses());
                    Assert.Equal(10002, after.Port);
                    Assert.Equal("10.213.0.9", after.Gateway);
                    Assert.True(after.DHCP);
                }
                finally
                {
                    forwarder.Stop();
                }
            }
            finally
            {
                foreach (Process p in new[] { service, device })
                    if (p != null && !p.HasExited) { p.Kill(); p.WaitForExit(); }
                Run("ip", "netns del " + ns).WaitForExit();
            }
        }

        static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        // The sensor network: stubs/SensorNetworkSimulator on a free port of 127.0.0.1, reached over an ETHERNET link.
        static Process StartSimulator(out string address)
        {
            int port = FreePort();
            address = "127.0.0.1:" + port;
            Process simulator = Run("mono", Path.Combine(Path.GetDirectoryName(typeof(SensorServiceTests).Assembly.Location), "SensorNetworkSimulator.exe") + " --port " + port);
            for (int i = 0; ; i++)
            {
                try { new TcpClient("127.0.0.1", port).Close(); return simulator; }
                catch (SocketException) when (i < 50) { Thread.Sleep(200); }
            }
        }

        static HydroLink.CommObject Ethernet(string address)
        {
            return new HydroLink.CommObject { Address = address, InterfaceType = HydroLink.IfaceType.ETHERNET, BaudRate = HydroLink.BaudRate.BAUD_9600 };
        }

        // Starts simulator and service, opens the link and finds the sensors, then runs body with the first sensor's ID.
        static void WithSensor(Action<ISensorNetworkService, string, string> body)
        {
            string address;
            Process simulator = StartSimulator(out address);
            var service = Start();
            try
            {
                var sensors = Client<ISensorNetworkService>(SensorUrl);
                Assert.NotNull(sensors.CreateHydroLink(Ethernet(address)));
                string id = sensors.FastSearch(address, 500).First(x => x.Address != 0).SensorID;
                body(sensors, address, id);
            }
            finally
            {
                service.Stop();
                simulator.Kill();
                simulator.WaitForExit();
            }
        }

        [Fact]
        public void LinksAreOpenedSearchedAndClosed()
        {
            WithSensor((sensors, network, id) =>
            {
                Assert.Equal(network, sensors.GetNetworkChannelAddressForSensor(id));
                HydroLink.SensorInfo info = sensors.GetSensorInfo(network, sensors.FastSearch(network, 500).First(x => x.SensorID == id).Address, 500).Value;
                Assert.Equal(id, info.SensorID);
                Assert.Contains(sensors.SearchNetwork(network, 500, false), x => x.SensorID == id);
                Assert.Single(sensors.SearchNetwork(network, 500, true));

                Assert.True(sensors.SetBaudRate(network, HydroLink.BaudRate.BAUD_19200));
                Assert.Equal(HydroLink.BaudRate.BAUD_19200, sensors.GetBaudRate(network));

                sensors.CloseHydroLink(network);
                Assert.Equal("", sensors.GetNetworkChannelAddressForSensor(id));
                Assert.Null(sensors.SearchNetwork(network, 500, false));
                // A sensor on a closed link reopens it.
                Assert.NotEqual("", sensors.GetCalibrationName(id) ?? "");
                Assert.Equal(network, sensors.GetNetworkChannelAddressForSensor(id));
                Assert.NotNull(sensors.CheckHydroLink(network));

                // Unknown network or sensor
                Assert.Null(sensors.CheckHydroLink("127.0.0.1:1"));
                Assert.Null(sensors.GetSensorInfo("127.0.0.1:1", 1, 500));
                Assert.Null(sensors.SearchNetwork("127.0.0.1:1", 500, false));
                Assert.False(sensors.SetBaudRate("127.0.0.1:1", HydroLink.BaudRate.BAUD_9600));
                Assert.Throws<FaultException>(() => sensors.GetBaudRate("127.0.0.1:1"));
                Assert.Throws<FaultException>(() => sensors.FastSearch("127.0.0.1:1", 500));
                Assert.Null(sensors.CreateHydroLink(Ethernet("127.0.0.1:" + FreePort())));
                Assert.Equal("", sensors.GetNetworkChannelAddressForSensor("NO-SUCH-ID"));
                Assert.False(sensors.CommitToFlash("NO-SUCH-ID"));
                Assert.Null(sensors.GetSensorConfiguration("NO-SUCH-ID").ID);
                Assert.Equal(-1, sensors.GetRunTimeInMinutes("NO-SUCH-ID"));
                Assert.Throws<FaultException>(() => sensors.GetSensorResonatorParameters("NO-SUCH-ID"));
                Assert.Throws<FaultException>(() => sensors.BackupFlash("NO-SUCH-ID"));
            });
        }

        [Fact]
        public void RawMessageReachesTheSensor()
        {
            WithSensor((sensors, network, id) =>
            {
                int address = sensors.FastSearch(network, 500).First(x => x.SensorID == id).Address;
                byte[] reply = sensors.SendRawMessage(network, Frame(address, "R33"), 1000);
                Assert.Contains(id, Encoding.ASCII.GetString(reply));
                Assert.Empty(sensors.SendRawMessage(network, Frame(address, "R33", badChecksum: true), 500));
            });
        }

        // A HydroLink read frame: STX, address, transaction number 0, type and parameter, ETX, checksum.
        static byte[] Frame(int address, string typeAndParameter, bool badChecksum = false)
        {
            var body = new List<byte> { (byte)(0x40 + address), 0x40, 0x40 };
            body.AddRange(Encoding.ASCII.GetBytes(typeAndParameter));
            byte checksum = (byte)(body.Aggregate(0, (x, b) => x ^ b) ^ (badChecksum ? 1 : 0));
            return new byte[] { 2 }.Concat(body).Concat(new byte[] { 3, (byte)(0x40 + (checksum >> 4)), (byte)(0x40 + (checksum & 15)) }).ToArray();
        }

        [Fact]
        public void EthernetRelayPassesGoodFramesToTheSensorNetworkAndBack()
        {
            string address;
            Process simulator = StartSimulator(out address);
            int port = FreePort();
            // The relay's own sensor side is a serial port, which Mono cannot open here; its link is replaced by the simulator's.
            var relay = new HydroLinkSocketRelayService("127.0.0.1", port, "COM9");
            try
            {
                relay.HydrolinkComms = new HydroLink(Ethernet(address));
                relay.HydrolinkComms.OpenChannel();
                var link = new HydroLink(Ethernet(address));
                link.OpenChannel();
                int sensorAddress = link.FastSearch(500).First(x => x.Address != 0).Address;
                link.CloseChannel();

                using (var controlSystem = new TcpClient("127.0.0.1", port))
                {
                    NetworkStream stream = controlSystem.GetStream();
                    byte[] bad = Frame(sensorAddress, "R33", badChecksum: true);
                    stream.Write(bad, 0, bad.Length);
                    Thread.Sleep(1500);
                    Assert.Equal(0, controlSystem.Available);

                    byte[] good = Frame(sensorAddress, "R33");
                    stream.Write(good, 0, good.Length);
                    stream.ReadTimeout = 3000;
                    byte[] buffer = new byte[1024];
                    stream.Read(buffer, 0, buffer.Length);
                    Assert.Equal(2, buffer[0]);
                    Assert.Equal(0x40 + sensorAddress, buffer[1]);
                }
            }
            finally
            {
                relay.CloseConnection();
                simulator.Kill();
                simulator.WaitForExit();
            }
        }
    }
}
