/*
 * Exercises the sensor communication service through its two BasicHttp endpoints, the
 * network-connections one on port 8732 and the sensor one on 8733. Tests that only touch settings,
 * endpoints or the database run the service in-process through Start, which rebuilds
 * SensorServiceSettings.xml first. Tests that talk to sensors go through WithSensor, which runs
 * the service under mono-service against a SimulatorFixture and hands the body a client, the
 * simulator's network address and a sensor ID. The Lantronix test runs its programs in a network
 * namespace reached through a forwarded port, and the relay test drives
 * HydroLinkSocketRelayService directly with raw TCP frames. Tests stop or kill what they start, in
 * finally blocks or through Dispose, so the fixed ports are free for the next test.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Xml;
using HydroLinkProtocol;
using SensorClass;
using SensorCommunication.Contracts;
using SensorCommunication.DALayer;
using SensorCommunication.Services;
using SensorCommunication.WinService;
using Xunit;

namespace FenveRia.Tests
{
    public class SensorServiceTests
    {
        /// <summary>
        /// Shared by the in-process service and the mono-service process, so tests in this class
        /// assume no other copy of the service is running.
        /// </summary>
        static readonly string SettingsFile = Path.Combine(SettingsFiles.Folder, "SensorServiceSettings.xml");
        /// <summary>
        /// Serves INetworkConnections. The Lantronix test forwards this same port into its
        /// namespace, so it must match the port the service opens there.
        /// </summary>
        const string NetworkUrl = "http://localhost:8732/SensorCommunication/Services/";
        /// <summary>
        /// Serves ISensorNetworkService; StartWritesDefaultSettings checks that the default
        /// settings report 8733 as the sensor port.
        /// </summary>
        const string SensorUrl = "http://localhost:8733/SensorCommunication/Services/";

        // Starts the service in-process on a fresh SensorServiceSettings.xml; edit changes the default file first.
        internal static DalvevioSensorCommService Start(Action<XmlDocument> edit = null)
        {
            // Removing the file makes the service write its defaults again, so no edit from an
            // earlier test carries over.
            File.Delete(SettingsFile);
            if (edit != null)
            {
                // The file must exist before it can be edited, so one start and stop writes the
                // defaults. Only the second start, at 197, reads the edited file.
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

        /// <summary>
        /// Takes a path relative to the settings root, so "Accounts/Username" reads
        /// /SensorCommunicationSetup/Accounts/Username.
        /// </summary>
        static string Node(string path)
        {
            return SettingsFiles.Node(SettingsFile, "/SensorCommunicationSetup/" + path);
        }

        [Fact]
        public void StartWritesDefaultSettingsAndOpensBothEndpointsUntilStop()
        {
            var service = Start();
            try
            {
                Assert.Equal("dalvevio", Node("Accounts/Username"));
                // The stored text differs from DEFAULT_PASSWORD while the decrypted value at 215
                // equals it, which shows that the password is written encrypted with the file's
                // salt.
                Assert.NotEqual("DEFAULT_PASSWORD", Node("Accounts/Password"));
                Assert.Equal("DEFAULT_PASSWORD", SettingsFiles.DecryptedPassword(SettingsFile, "/SensorCommunicationSetup"));
                Assert.Equal("False", Node("HydroLinkRelay/EthernetRelayEnabled"));

                EndpointConnectionSettings settings = Programs.Client<INetworkConnections>(NetworkUrl).GetServerConfiguration();
                Assert.True(settings.BasicHttpConnectionEnabled);
                Assert.Equal(8733, settings.BasicHttpSensorCommunicationPort);
                Assert.Equal("DalvevioTest", settings.DNSIdentity);
                Assert.True(Programs.Client<ISensorNetworkService>(SensorUrl).TestLink());
            }
            finally
            {
                service.Stop();
            }
            // The checks run after the finally block has stopped the service. ThrowsAny accepts
            // any CommunicationException subtype, such as EndpointNotFoundException, when nothing
            // listens any more.
            Assert.ThrowsAny<CommunicationException>(() => Programs.Client<ISensorNetworkService>(SensorUrl).TestLink());
            Assert.ThrowsAny<CommunicationException>(() => Programs.Client<INetworkConnections>(NetworkUrl).GetComPortNames());
        }

        [Fact]
        public void SecureEndpointsWithoutCertificateAreLoggedAndBasicOnesStillOpen()
        {
            // Only WSHttpConnectionEnabled is switched on, without a certificate, so the secure
            // endpoint fails while the BasicHttp ones must still answer at 238.
            var service = Start(doc => doc.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/WSHttpConnectionEnabled").InnerText = "True");
            try
            {
                Assert.True(Programs.Client<ISensorNetworkService>(SensorUrl).TestLink());
                // Last picks the newest matching entry, and the one-minute check at 241 keeps an
                // entry left by an earlier run from passing the test.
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
            // The test points NETSH_LOG at this file, and the assertions at 279-282 read each
            // netsh command line the service wrote to it.
            string netshLog = Path.GetTempFileName();
            string configFile = Path.Combine(SettingsFiles.Folder, "ConfigurationServiceSettings.xml");
            // The configuration service's file is written here only when it is missing, and removed afterwards.
            bool ownConfigFile = !File.Exists(configFile);
            // The XML holds just the elements the checks at 286-288 read back: the account and
            // WSHttpConnectionEnabled, which starts False.
            if (ownConfigFile)
                File.WriteAllText(configFile, "<ConfigurationServiceSetup><Accounts><Username /><Password /><Salt>c2FsdHNhbHQ=</Salt></Accounts><EndpointConfiguration><WSHttpConnectionEnabled>False</WSHttpConnectionEnabled></EndpointConfiguration></ConfigurationServiceSetup>");
            Environment.SetEnvironmentVariable("NETSH_LOG", netshLog);
            var service = Start();
            try
            {
                var network = Programs.Client<INetworkConnections>(NetworkUrl);
                // Compared as lists, so the service must return the same port names in the same
                // order as SerialPort.GetPortNames.
                Assert.Equal(System.IO.Ports.SerialPort.GetPortNames().ToList(), network.GetComPortNames());
                Assert.DoesNotContain(network.GetUSBDeviceNames(), name => name.Contains("SIM01"));

                EndpointConnectionSettings settings = network.GetServerConfiguration();
                // The same settings object is sent back with four fields changed, so every other
                // field keeps the value the service reported.
                settings.WSHttpNetworkDiscoveryPort = 9734;
                settings.DNSIdentity = "SensorHost";
                settings.UserName = "operator";
                settings.Password = "n3w pass";
                network.SetServerConfiguration(settings);

                Assert.Equal("9734", Node("EndpointConfiguration/WSHttpNetworkDiscoveryPort"));
                Assert.Equal("SensorHost", Node("EndpointConfiguration/DNSIdentity"));
                Assert.Equal("operator", Node("Accounts/Username"));
                Assert.Equal("n3w pass", SettingsFiles.DecryptedPassword(SettingsFile, "/SensorCommunicationSetup"));
                Assert.Equal(9734, network.GetServerConfiguration().WSHttpNetworkDiscoveryPort);

                string[] calls = File.ReadAllLines(netshLog);
                // All eight logged calls are counted. The two checked here show the rule for the
                // old port 8734 being deleted and a rule for the new 9734 being added.
                Assert.Equal(8, calls.Length);
                Assert.Contains("advfirewall firewall delete rule name=Dalvevio Sensor Networks Port (WS Http) protocol=TCP localport=8734", calls);
                Assert.Contains("advfirewall firewall add rule name=Dalvevio Sensor Networks Port (WS Http) dir=in action=allow protocol=TCP localport=9734", calls);

                // The config service's file is checked only when this test created it; a file that
                // already existed is left alone. The assertions show the new account being copied
                // in and WSHttpConnectionEnabled turned from False to True.
                if (ownConfigFile)
                {
                    Assert.Equal("operator", SettingsFiles.Node(configFile, "/ConfigurationServiceSetup/Accounts/Username"));
                    Assert.Equal("True", SettingsFiles.Node(configFile, "/ConfigurationServiceSetup/EndpointConfiguration/WSHttpConnectionEnabled"));
                    Assert.Equal("n3w pass", SettingsFiles.DecryptedPassword(configFile, "/ConfigurationServiceSetup"));
                }
            }
            finally
            {
                service.Stop();
                // The settings file now holds the operator account and the changed ports, so it is
                // deleted and later tests start from defaults again.
                File.Delete(SettingsFile);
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
            // The folder tree is created before CreateIfNotExists at 310, so the database file can
            // be made beneath it.
            Directory.CreateDirectory(Path.Combine(dataDirectory, "Dalvevio", "FenveRia_NET"));
            // The service runs in this AppDomain, so it resolves |DataDirectory| in its connection
            // string to the same temporary folder as the context at 309.
            AppDomain.CurrentDomain.SetData("DataDirectory", dataDirectory);
            using (var context = new RemoteNetworkEntities())
                context.Database.CreateIfNotExists();
            var service = Start();
            try
            {
                var network = Programs.Client<INetworkConnections>(NetworkUrl);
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
                // Deleting recursively removes the database created at 310 together with its
                // folders.
                Directory.Delete(dataDirectory, true);
            }
        }

        // The search broadcasts, so the service, the device stand-in and the client run in a network namespace of their own.
        [Fact]
        public void LantronixDeviceIsFoundAndConfiguredInsideANetworkNamespace()
        {
            using (var ns = new NetworkNamespace("fenveria-lantronix", "10.213.0.1/24"))
            {
                // Waiting for the "ready" line at 339 means the device is listening before the
                // service starts searching for it.
                Process device = ns.Start("mono " + Programs.Dir + "LantronixDevice.exe --address 10.213.0.1 --gateway 10.213.0.254 --port 10001");
                Assert.Equal("ready", device.StandardOutput.ReadLine());
                // The service runs as its own process inside the namespace, so its broadcasts stay
                // on the veth pair holding 10.213.0.1.
                ns.Start("mono-service " + Programs.MonoService("SensorCommunication.WinService.exe"));
                // The test's own 127.0.0.1:8732 is forwarded to the service's inside the namespace.
                ns.Forward(8732, 8732);

                var network = Programs.Client<INetworkConnections>(NetworkUrl);
                // The service may still be starting, so the first call, plus up to 40 retries 500
                // ms apart, waits about 20 seconds in all. Assert.Single fails unless exactly one
                // device is found.
                LantronixEthernetDevice before = Assert.Single(Programs.Retry(() => network.GetLocalLantronixEthernetIPAddresses(), 40, 500));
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
        }

        /// <summary>
        /// Binding port 0 lets the OS choose a free port, which is read back and released. Callers
        /// then use it as a port nobody listens on (425) or as one to bind next (453).
        /// </summary>
        static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        // Starts simulator and service, opens the link and finds the sensors, then runs body with the first sensor's ID.
        internal static void WithSensor(Action<ISensorNetworkService, string, string> body, SimulatorFixture simulatorToUse = null)
        {
            // A passed-in fixture is also disposed by this using, so callers hand over ownership
            // of it.
            using (var simulator = simulatorToUse ?? new SimulatorFixture())
            {
                // Each call builds a Sensor whose queue worker never stops, so the service runs under mono-service, in a process of its own.
                File.Delete(SettingsFile);
                // Deleting the file at 374 first gives the separate process default settings,
                // including the sensor port 8733.
                Process service = Process.Start(new ProcessStartInfo("mono-service", Programs.MonoService("SensorCommunication.WinService.exe")) { UseShellExecute = false });
                try
                {
                    // The first call, plus up to 50 retries 200 ms apart, gives mono-service about
                    // 10 seconds to open the endpoint. TestLink only succeeds once the service
                    // answers.
                    var sensors = Programs.Retry(() =>
                    {
                        var client = Programs.Client<ISensorNetworkService>(SensorUrl);
                        client.TestLink();
                        return client;
                    }, 50, 200);
                    Assert.NotNull(sensors.CreateHydroLink(SimulatorFixture.Ethernet(simulator.Address)));
                    // Entries with address 0 are skipped, and the ID of the first other sensor is
                    // passed to the body.
                    string id = sensors.FastSearch(simulator.Address, 300).First(x => x.Address != 0).SensorID;
                    body(sensors, simulator.Address, id);
                }
                finally
                {
                    // Killing the process is the only way it is stopped, whether the body passed
                    // or threw.
                    service.Kill();
                    service.WaitForExit();
                }
            }
        }

        [Fact]
        public void LinksAreOpenedSearchedAndClosed()
        {
            WithSensor((sensors, network, id) =>
            {
                // While the link is open, the sensor maps to the simulator's network address, the
                // second argument of the body.
                Assert.Equal(network, sensors.GetNetworkChannelAddressForSensor(id));
                HydroLink.SensorInfo info = sensors.GetSensorInfo(network, sensors.FastSearch(network, 300).First(x => x.SensorID == id).Address, 1000).Value;
                Assert.Equal(id, info.SensorID);
                Assert.Contains(sensors.SearchNetwork(network, 300, false), x => x.SensorID == id);
                Assert.Single(sensors.SearchNetwork(network, 300, true));

                Assert.True(sensors.SetBaudRate(network, HydroLink.BaudRate.BAUD_19200));
                Assert.Equal(HydroLink.BaudRate.BAUD_19200, sensors.GetBaudRate(network));

                // Closing the link drops the mapping to "" and makes SearchNetwork return null.
                // Asking for the calibration name at 414 reopens the link, and the mapping at 415
                // comes back.
                sensors.CloseHydroLink(network);
                Assert.Equal("", sensors.GetNetworkChannelAddressForSensor(id));
                Assert.Null(sensors.SearchNetwork(network, 300, false));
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
                // FreePort gives a port with no listener, so the link cannot be created and null
                // comes back.
                Assert.Null(sensors.CreateHydroLink(SimulatorFixture.Ethernet("127.0.0.1:" + FreePort())));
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
                // The raw frame needs the sensor's bus address, so it is looked up from the search
                // by ID.
                int address = sensors.FastSearch(network, 300).First(x => x.SensorID == id).Address;
                byte[] reply = sensors.SendRawMessage(network, SimulatorFixture.Frame(address, "R33"), 1000);
                Assert.Contains(id, Encoding.ASCII.GetString(reply));
                // The same request with a bad checksum gets no reply bytes at all, not an error.
                Assert.Empty(sensors.SendRawMessage(network, SimulatorFixture.Frame(address, "R33", badChecksum: true), 500));
            });
        }

        [Fact]
        public void EthernetRelayPassesGoodFramesToTheSensorNetworkAndBack()
        {
            var simulator = new SimulatorFixture();
            var sensorNetwork = new TcpListener(IPAddress.Loopback, 0);
            sensorNetwork.Start();
            // The relay listens on this port for control-system connections, opened at 465 and
            // 486.
            int port = FreePort();
            // The relay's own sensor side is a serial port, which Mono cannot open here; its link is replaced by an ETHERNET one.
            var relay = new HydroLinkSocketRelayService("127.0.0.1", port, "COM9");
            try
            {
                byte[] good = SimulatorFixture.Frame(1, "R33"), bad = SimulatorFixture.Frame(1, "R33", badChecksum: true);
                // First the sensor side is a listener of the test's own, which sees what is handed on.
                relay.HydrolinkComms = new HydroLink(SimulatorFixture.Ethernet("127.0.0.1:" + ((IPEndPoint)sensorNetwork.LocalEndpoint).Port));
                relay.HydrolinkComms.OpenChannel();
                // Accepting here pairs with OpenChannel at 461 and gives the test the socket that
                // sees what the relay hands on.
                TcpClient sensorSide = sensorNetwork.AcceptTcpClient();
                // One control-system connection for the single frames; a second one joins it at the end.
                using (var controlSystem = new TcpClient("127.0.0.1", port))
                {
                    NetworkStream stream = controlSystem.GetStream();
                    stream.Write(bad, 0, bad.Length);
                    // The one-second pause gives the relay time to act, so Available being 0 at
                    // 469 shows that the bad frame was dropped, not just delayed.
                    Thread.Sleep(1000);
                    Assert.Equal(0, sensorSide.Available);
                    stream.Write(good, 0, good.Length);
                    Thread.Sleep(1000);
                    byte[] handedOn = new byte[sensorSide.Available];
                    sensorSide.GetStream().Read(handedOn, 0, handedOn.Length);
                    // The good frame must arrive byte for byte unchanged.
                    Assert.Equal(good, handedOn);
                    // Closed before the swap at 477, so later frames reach only the simulator's
                    // link.
                    sensorSide.Close();

                    relay.HydrolinkComms = simulator.OpenLink();
                    stream.Write(good, 0, good.Length);
                    stream.ReadTimeout = 3000;
                    byte[] buffer = new byte[1024];
                    int n = stream.Read(buffer, 0, buffer.Length);
                    // With address 1, the expected second byte of the reply is 0x41.
                    Assert.Equal(0x40 + 1, buffer[1]);
                    Assert.Contains("SIM00001", Encoding.ASCII.GetString(buffer, 0, n));

                    // Two control systems sending at once each get the reply to their own frame.
                    using (var other = new TcpClient("127.0.0.1", port))
                    {
                        NetworkStream otherStream = other.GetStream();
                        otherStream.ReadTimeout = 3000;
                        byte[] toFive = SimulatorFixture.Frame(5, "R33");
                        // Both frames are written before either reply is read, so each reply must
                        // reach the connection whose frame asked for it: SIM00001 to the first,
                        // SIM00005 to the second.
                        stream.Write(good, 0, good.Length);
                        otherStream.Write(toFive, 0, toFive.Length);
                        n = stream.Read(buffer, 0, buffer.Length);
                        Assert.Contains("SIM00001", Encoding.ASCII.GetString(buffer, 0, n));
                        n = otherStream.Read(buffer, 0, buffer.Length);
                        Assert.Contains("SIM00005", Encoding.ASCII.GetString(buffer, 0, n));
                    }
                }
            }
            finally
            {
                relay.CloseConnection();
                sensorNetwork.Stop();
                // Disposed here, because this test builds its own simulator rather than going
                // through WithSensor.
                simulator.Dispose();
            }
        }

        [Fact]
        public void ConfigurationIsReadAndWrittenWholeAndByGroup()
        {
            WithSensor((sensors, network, id) =>
            {
                SensorConfiguration config = sensors.GetSensorConfiguration(id);
                Assert.Equal(id, config.ID);
                Assert.Equal("HS0102 v2.14", config.FirmwareVersion);

                config.ConfigOutputHighMoisture = 25.5;
                config.SmoothingTime = 3;
                config.AverageHoldDelay = 5;
                config.FrequencyAirCalibration = 812;
                config.ConfigSecondaryProtocolAddress = 7;
                // Each setter sends only its own group of fields, and each getter fills only its
                // group into the same object by ref. A fresh object holding just the ID shows that
                // the values really came back from the sensor.
                sensors.SetSensorIOConfiguration(config);
                sensors.SetSensorFilterSettings(config);
                sensors.SetSensorAveragingAndAutotrackSettings(config);
                sensors.SetSensorCalibrationSettings(config);
                sensors.SetSensorModbusSettings(config);
                var read = new SensorConfiguration { ID = id };
                sensors.GetSensorIOConfiguration(ref read);
                sensors.GetSensorFilterSettings(ref read);
                sensors.GetSensorAveragingAndAutotrackSettings(ref read);
                sensors.GetSensorSignalCalibrationSettings(ref read);
                sensors.GetSensorModbusSettings(ref read);
                Assert.Equal(25.5, read.ConfigOutputHighMoisture);
                Assert.Equal(3, read.SmoothingTime);
                Assert.Equal(5, read.AverageHoldDelay);
                Assert.Equal(812, read.FrequencyAirCalibration);
                Assert.Equal(7, read.ConfigSecondaryProtocolAddress);

                config.ConfigOutputLowMoisture = 4.5;
                // SetSensorConfiguration returns the configuration as written, and the whole read
                // at 541 must agree with it.
                Assert.Equal(4.5, sensors.SetSensorConfiguration(config).ConfigOutputLowMoisture);
                Assert.Equal(4.5, sensors.GetSensorConfiguration(id).ConfigOutputLowMoisture);

                // The sensor is moved to bus address 9, so the read at 544 asks address 9 and must
                // still find the same ID, now with the new name.
                Assert.True(sensors.SetSensorNameAndAddress(id, 9, "Mixer 9"));
                HydroLink.SensorInfo moved = sensors.GetSensorInfo(network, 9, 1000).Value;
                Assert.Equal(id, moved.SensorID);
                Assert.Equal("Mixer 9", moved.Name);
                Assert.Equal(9, sensors.GetSensorConfiguration(id).SensorAddress);
            });
        }

        [Fact]
        public void CalibrationIsRunAndItsDataKept()
        {
            WithSensor((sensors, network, id) =>
            {
                // A multi-mode sensor (SIM00001) is not calibrated by this action; a single-mode probe is.
                Assert.Equal(Sensor.HS_STATUS.HS_FAIL, sensors.ActionCalibrate(id));
                // SIM00003 exists only in ThreeSensorSimulator, which is why this test passes that
                // fixture as the second argument.
                Assert.Equal(Sensor.HS_STATUS.HS_SUCCESS, sensors.ActionCalibrate("SIM00003"));
                Assert.Equal("0", sensors.ActionCalibrateStatus("SIM00003"));
                // An unknown ID gives Other, which differs from the HS_FAIL a known sensor returns
                // at 557.
                Assert.Equal(Sensor.HS_STATUS.Other, sensors.ActionCalibrate("NO-SUCH-ID"));

                Assert.True(sensors.SetCalibrationName(id, "Sand 0-4"));
                Assert.Equal("Sand 0-4", sensors.GetCalibrationName(id));
                Guid calibration = Guid.NewGuid();
                Assert.True(sensors.SetCurrentCalibrationInUseID(id, calibration));
                Assert.Equal(calibration, sensors.GetCurrentCalibrationInUseID(id));

                SensorConfiguration coefficients = sensors.GetCalibrationCoefficients(id);
                coefficients.CalibrationCoefficientAModeF = 1.5;
                coefficients.CalibrationCoefficientBModeF = 0.25;
                // Coefficients are read whole, two fields changed and written back, so the rest
                // keep their read values.
                Assert.True(sensors.SetCalibrationCoefficients(coefficients, false));
                Assert.Equal(1.5, sensors.GetCalibrationCoefficients(id).CalibrationCoefficientAModeF);
                Assert.Equal(0.25, sensors.GetCalibrationCoefficients(id).CalibrationCoefficientBModeF);
                Assert.Equal(id, sensors.GetCalibrationCoefficientsBrix(id).ID);

                var point = new CalibrationRecord { ModeF = 51.25, ModeA = 52, ModeV = 53, ModeE = 54, ModeI = 55, Moisture = 7.5, SampleTime = 30, Include = true, Note = "dry sand" };
                Assert.True(sensors.SetCalibrationPoint(id, 3, point, 1));
                CalibrationRecord back = sensors.GetCalibrationPoint(id, 3, 1);
                Assert.Equal(51.25, back.ModeF);
                Assert.Equal(7.5, back.Moisture);
                Assert.True(back.Include);
                Assert.Equal("dry sand", back.Note);
                List<CalibrationRecord> all = sensors.GetAllCalibrationPoints(id, 1);
                // The list has 20 slots, and the point written at index 3 turns up at all[3].
                Assert.Equal(20, all.Count);
                Assert.Equal(51.25, all[3].ModeF);
                // Calibration points belong to multi-mode sensors only.
                Assert.Empty(sensors.GetAllCalibrationPoints("SIM00003", 1));

                Assert.Equal("SIM00003", sensors.ReadSensorAirReadings("SIM00003").ID);
                Assert.Equal("SIM00003", sensors.ReadSensorWaterReadings("SIM00003").ID);
            }, new ThreeSensorSimulator());
        }

        [Fact]
        public void LiveDataAndDiagnosticsAreRead()
        {
            WithSensor((sensors, network, id) =>
            {
                // The expected values here and below are those the simulator is set to report.
                DiagnosticsData resonator = sensors.GetSensorResonatorParameters(id);
                Assert.Equal(12.5, resonator.UncompensatedBandwidth);
                Assert.Equal(21.5, resonator.MaterialTemperature);
                DiagnosticsData diagnostics = sensors.GetSensorDiagnostics(id, 1);
                Assert.Equal(100, diagnostics.ResonatorGraphData.Count);
                Assert.Equal(200, diagnostics.ResonatorGraphData[50].Y);

                SensorLiveData live = sensors.GetSensorLiveData(id, new List<Sensor.LiveDataType> { Sensor.LiveDataType.RawUnscaled });
                Assert.InRange(live.RawUnscaled, 30, 70);
                sensors.ActivateHardwareDiagnosticsMode(id);
                HardwareStatus hardware = sensors.GetHardwareStatus(id);
                Assert.Equal(123456, hardware.CurrentVCOFrequencyHz);
                Assert.Equal(820, hardware.SupplyVoltageADCValue);

                // The loops take 128 counts per mA (parameters 40 and 37), the VCO (39) and the attenuator (49) their counts.
                sensors.WriteDACLoop1mA(id, 12);
                sensors.WriteDACLoop2mA(id, 4);
                sensors.SetVCOControlValue(id, 100);
                sensors.SetRFAttenuatorValue(id, 3);
                int address = sensors.FastSearch(network, 300).First(x => x.SensorID == id).Address;
                Func<string, string> read = parameter => Encoding.ASCII.GetString(sensors.SendRawMessage(network, SimulatorFixture.Frame(address, "R" + parameter), 1000));
                Assert.Contains("D40 1536\u0003", read("40"));
                Assert.Contains("D37 512\u0003", read("37"));
                Assert.Contains("D39 100\u0003", read("39"));
                Assert.Contains("D49 3\u0003", read("49"));

                sensors.SetDigitalIO2Status(id, 1);
                Assert.Equal(1, sensors.ReadDigitalIO2Status(id));
                SensorStatus status = sensors.GetSensorStatus(id);
                Assert.True(status.DigitalIO2);
                // Both must be false; the || makes one assertion cover the two flags.
                Assert.False(status.DigitalIn1 || status.DataInvalid);
                Assert.Equal(0, sensors.ReadDigitalInput1Status(id));
                Assert.Equal(0, sensors.GetDigitalInputConfiguration(id));
                Assert.True(sensors.GetRunTimeInMinutes(id) >= 0);
                Assert.Equal("15.5 35.5", sensors.GetMinMaxTemp(id));

                sensors.StartAveraging(id);
                Assert.True(sensors.GetAveragingStatus(id));
                sensors.StopAveraging(id);
                Assert.False(sensors.GetAveragingStatus(id));
                Assert.InRange(sensors.GetAverageUnscaledValues(id).ModeF, 30, 70);
                Assert.InRange(sensors.GetFilteredUnscaledValues(id).ModeF, 30, 70);
            });
        }

        [Fact]
        public void TrendsMeasurementsAndLogsAreRead()
        {
            WithSensor((sensors, network, id) =>
            {
                Dictionary<DateTime, double> trend = sensors.GetTrendData(id, 80, Sensor.Mode.A);
                Assert.Equal(64, trend.Count);
                Assert.All(trend.Values, x => Assert.InRange(x, 30, 70));

                KeyValuePair<DateTime, CommonLiveParameters> common = sensors.GetCommonLiveParameters(id, true, true);
                Assert.InRange(common.Value.RawUnscaledModeF, 30, 70);
                Dictionary<DateTime, ModeAnalysisParameters> analysis = sensors.GetModeAnalysisParameters(id, true);
                Assert.Equal(8, analysis.Count);
                Assert.All(analysis.Values, x => { Assert.InRange(x.ModeI, 30, 70); Assert.Equal(32.5, x.ElectronicsTemperature); Assert.Equal(28.0, x.ResonatorTemperature); Assert.Equal(21.5, x.MaterialTemperature); });
                Assert.All(sensors.GetModeAnalysisParametersFilteredUnscaled(id, false).Values, x => { Assert.InRange(x.ModeF, 30, 70); Assert.Equal(-99, x.MaterialTemperature); });
                int minutesRun = sensors.GetRunTimeInMinutes(id);
                // The event's MinutesRun must lie between the run time read just before and the
                // run time read inside the call, which allows for a minute passing between the two
                // reads.
                Assert.InRange(sensors.GetEventLogEvent(id, 2).MinutesRun, minutesRun, sensors.GetRunTimeInMinutes(id));

                Assert.Equal(8, sensors.GetFullMeasurements(id).Value.Count);
                List<ShortMeasurement> shortMeasurements = sensors.GetShortMeasurements(id).Value;
                Assert.Equal(8, shortMeasurements.Count);
                Assert.All(shortMeasurements, x => Assert.Equal(28.0, x.ResonatorTemperature));
                List<DataLog> dataLog = sensors.GetDataLog(id).Value;
                Assert.Equal(8, dataLog.Count);
                Assert.All(dataLog, x => Assert.Equal(3250, x.Temperature));
                List<DataLogExtended> dataLogExtended = sensors.GetDataLogExtended(id).Value;
                Assert.Equal(8, dataLogExtended.Count);
                Assert.All(dataLogExtended, x => Assert.Equal(1250, x.Bandwidth));
                List<DataLogDoubleExtended> dataLogDoubleExtended = sensors.GetDataLogDoubleExtended(id).Value;
                Assert.Equal(8, dataLogDoubleExtended.Count);
                Assert.All(dataLogDoubleExtended, x => Assert.InRange(x.RawUnscaled, 30, 70));
                Assert.InRange(sensors.GetAllUnscaledData(id).RawUnscaledModeF, 30, 70);
                Assert.InRange(sensors.GetAllMoistureData(id).RawMoistureModeF, 0, 100);
                AllAutoTrackData autoTrack = sensors.GetAllAutoTrackData(id);
                Assert.InRange(autoTrack.AutoTrackValueModeI, 30, 70);
                Assert.Equal(32, autoTrack.ElectronicsTemperature);
                Assert.True(autoTrack.AutoTrackStatus);
            });
        }

        [Fact]
        public void FlashBackupsRestoresAndUpgrade()
        {
            WithSensor((sensors, network, id) =>
            {
                Assert.True(sensors.SetCalibrationName(id, "Before"));
                // Both backups are taken while the name is "Before".
                Assert.True(sensors.BackupFlash(id));
                Assert.True(sensors.BackupFactory(id));
                Assert.True(sensors.SetCalibrationName(id, "After"));
                // RestoreFlash undoes the change to "After". The name is then changed again at
                // 695, so RestoreFactory at 696 must also bring back "Before", from the factory
                // copy made at 691.
                Assert.True(sensors.RestoreFlash(id));
                Assert.Equal("Before", sensors.GetCalibrationName(id));
                Assert.True(sensors.SetCalibrationName(id, "After"));
                Assert.True(sensors.RestoreFactory(id));
                Assert.Equal("Before", sensors.GetCalibrationName(id));

                Assert.True(sensors.CommitToFlash(id));
                Assert.True(sensors.WriteFlash(id, 2, "0123456789ABCDEF"));
                Assert.True(sensors.UpdateFlash(id));
                // The sensor reports a failed upgrade itself; the service only tells an unknown ID.
                Assert.True(sensors.UpgradeSensor(id, Path.Combine(Path.GetTempPath(), "no-such-upgrade.hex")));
                // With an unknown ID the service answers false itself, unlike the true at 703 for
                // a known one.
                Assert.False(sensors.UpgradeSensor("NO-SUCH-ID", Path.Combine(Path.GetTempPath(), "no-such-upgrade.hex")));

                // BackupSensor takes a CultureInfo, which on Mono arrives from WCF unable to format dates; it is followed through the code.
                string file = Path.GetTempFileName();
                try
                {
                    // GetTempFileName creates an empty file, which RestoreSensor accepts for a
                    // known sensor, while an unknown ID gives a fault at 711.
                    Assert.True(sensors.RestoreSensor(id, file));
                    Assert.ThrowsAny<FaultException>(() => sensors.RestoreSensor("NO-SUCH-ID", file));
                }
                finally
                {
                    // Deleted in finally, so a failing assertion does not leave the temporary file
                    // behind.
                    File.Delete(file);
                }
            });
        }

        // The default two sensors and a single-mode probe at address 3.
        class ThreeSensorSimulator : SimulatorFixture
        {
            /// <summary>
            /// Keeps the defaults Sensor1 and Sensor5 and adds the entry for SIM00003 that
            /// CalibrationIsRunAndItsDataKept uses.
            /// </summary>
            public ThreeSensorSimulator() : base(Sensor1, Sensor5, "3,SIM00003,Probe 3,HS0089 v1.30,40")
            {
            }
        }
    }
}
