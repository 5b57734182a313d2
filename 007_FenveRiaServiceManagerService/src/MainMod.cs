/*
 * Serves a browser UI and a JSON API for setting up sensor communications. Requests are handled by
 * Nancy route handlers that either read and rewrite an XML settings file or forward calls to local
 * WCF services on ports 8732, 8733 and 8775. Settings writes always save the file first and then
 * stop and start the sensor communications service through the manager client. The scanning routes
 * create a link on the chosen adapter before searching it, then turn each reply into a
 * SensorConfiguration. Form posts bind onto one static IndexModel, so the selections and
 * discovered sensors collected there stay in place across requests until the process restarts.
 */
using Nancy;
using Nancy.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using System.Xml;
using Newtonsoft.Json.Linq;
using System.ServiceProcess;
using FenveRia.ServiceManagerService.NetworkConnectionsRef;
using SensorCommunication.Contracts;
using static HydroLinkProtocol.HydroLink;
using FenveRia.ServiceManagerService.SensorNetworkConnectionRef;
using FenveRia.ServiceManagerService.Models;
using Nancy.ModelBinding;

namespace FenveRia.ServiceManagerService
{
    /// <summary>
    /// All routes are registered in the constructor; each lambda runs once per matching request and
    /// builds its own service client, so no client object outlives a request.
    /// </summary>
    public class MainMod : NancyModule
    {
        /// <summary>
        /// Backs only the /SensorValues route; it is an instance field, so it is created again
        /// whenever a new module instance is built.
        /// </summary>
        private Random rnd = new Random();
        /// <summary>
        /// Static, so every module instance and every request reads and changes this one object;
        /// the form routes bind onto it and the scan routes append to its SensorConfigurations
        /// list.
        /// </summary>
        private static Models.IndexModel AnIndexModel = new Models.IndexModel();
        /// <summary>
        /// Sample data for /detail/{id}; it is refilled in the constructor, so it always holds the
        /// same four entries with ids 0 to 3.
        /// </summary>
        List<Hero> heroes = new List<Hero>();

        public MainMod()
        {
            // Ids match list positions here, but the lookup below searches by id rather than by
            // index.
            heroes.Add(new Hero(0, "hero 0"));
            heroes.Add(new Hero(1, "hero 1"));
            heroes.Add(new Hero(2, "hero 2"));
            heroes.Add(new Hero(3, "hero 3"));

            Get["/"] = x => View["App/AngularIndex.cshtml"];
            // Next(0, 100) excludes the upper bound, so the text returned is a whole number from 0
            // to 99.
            Get["/SensorValues"] = x => rnd.Next(0, 100).ToString();
            // FirstOrDefault gives null when no hero has the requested id, for example for
            // /detail/7.
            Get["/detail/{id}"] = parameters => heroes.FirstOrDefault(x => x.id == parameters.id);

            // Returns the current settings file as JSON using the contracts type, whose property
            // names are the ones the PUT route below reads back.
            Get["/SensorServiceConfiguration"] = _ =>
            {
                SensorCommunication.Contracts.SensorServiceConfiguration config = new SensorCommunication.Contracts.SensorServiceConfiguration();
                // The path is joined with backslashes under the common application data folder.
                // The same path is built again in each settings route, so a change to it must be
                // made in all four places.
                string settingsFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Dalvevio\FenveRia_NET" + @"\SensorServiceSettings.xml";
                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, the loader does not fetch external DTDs or entities that the
                // file refers to.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(settingsFile);
                // A missing element makes SelectSingleNode return null, and the InnerText access
                // then throws. Convert.ToBoolean accepts only "True" or "False" (any case), and
                // Convert.ToInt32 throws on non-numeric text, so a hand-edited file can make this
                // route fail.
                config.EnableBasicHttp = Convert.ToBoolean(xmlDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/BasicHttpConnectionEnabled").InnerText);
                config.BasicHTTPNetworkDiscoveryPort = Convert.ToInt32(xmlDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/BasicHttpNetworkDiscoveryPort").InnerText);
                config.BasicHTTPSensorCommunicationPort = Convert.ToInt32(xmlDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/BasicHttpSensorCommunicationPort").InnerText);
                config.EnableWSHttp = Convert.ToBoolean(xmlDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/WSHttpConnectionEnabled").InnerText);
                config.WSHTTPNetworkDiscoveryPort = Convert.ToInt32(xmlDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/WSHttpNetworkDiscoveryPort").InnerText);
                config.WSHTTPSensorCommunicationPort = Convert.ToInt32(xmlDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/WSHttpSensorCommunicationPort").InnerText);
                // String settings are copied as written; an empty element comes back as an empty
                // string.
                config.DNSIdentity = xmlDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/DNSIdentity").InnerText;
                config.SerialPortRelayEnabled = Convert.ToBoolean(xmlDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/HydroLinkRelay/SerialPortRelayEnabled").InnerText);
                config.ControlSystemSerialPort = xmlDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/HydroLinkRelay/ControlSystemSerialPort").InnerText;
                config.SensorNetworkSerialPort = xmlDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/HydroLinkRelay/SensorNetworkSerialPort").InnerText;
                config.EthernetRelayEnabled = Convert.ToBoolean(xmlDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/HydroLinkRelay/EthernetRelayEnabled").InnerText);
                config.EthernetRelayIPAddress = xmlDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/HydroLinkRelay/EthernetRelayIPAddress").InnerText;
                config.EthernetRelayPort = Convert.ToInt32(xmlDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/HydroLinkRelay/EthernetRelayPort").InnerText);
                config.EthernetRelaySensorNetworkPort = xmlDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/HydroLinkRelay/EthernetRelaySensorNetworkPort").InnerText;
                return this.Response.AsJson(config, HttpStatusCode.OK);
            };

            Put["/SensorServiceConfiguration"] = parameters =>
            {
                // The body is read as raw JSON with Json.NET rather than through Nancy binding, so
                // property names must match the contracts type exactly, with Json.NET's usual
                // case-insensitive matching.
                SensorCommunication.Contracts.SensorServiceConfiguration serviceConfiguration = JsonConvert.DeserializeObject<SensorCommunication.Contracts.SensorServiceConfiguration>(Request.Body.AsString());
                string settingsFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Dalvevio\FenveRia_NET" + @"\SensorServiceSettings.xml";
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(settingsFile);
                // The file is loaded and edited in place rather than rebuilt, so elements and
                // attributes this route does not touch keep their values.
                XmlNode settings = xmlDoc.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration");
                // The element indexer returns the first child with that name. bool.ToString writes
                // "True" or "False", which Convert.ToBoolean in the GET route reads back.
                settings["BasicHttpConnectionEnabled"].InnerText = serviceConfiguration.EnableBasicHttp.ToString();
                settings["BasicHttpNetworkDiscoveryPort"].InnerText = serviceConfiguration.BasicHTTPNetworkDiscoveryPort.ToString();
                settings["BasicHttpSensorCommunicationPort"].InnerText = serviceConfiguration.BasicHTTPSensorCommunicationPort.ToString();
                settings["WSHttpConnectionEnabled"].InnerText = serviceConfiguration.EnableWSHttp.ToString();
                settings["WSHttpNetworkDiscoveryPort"].InnerText = serviceConfiguration.WSHTTPNetworkDiscoveryPort.ToString();
                settings["WSHttpSensorCommunicationPort"].InnerText = serviceConfiguration.WSHTTPSensorCommunicationPort.ToString();
                settings["DNSIdentity"].InnerText = serviceConfiguration.DNSIdentity;
                XmlNode fenveRiaRelayConfiguration = xmlDoc.SelectSingleNode("/SensorCommunicationSetup/HydroLinkRelay");
                fenveRiaRelayConfiguration["SerialPortRelayEnabled"].InnerText = serviceConfiguration.SerialPortRelayEnabled.ToString();
                fenveRiaRelayConfiguration["ControlSystemSerialPort"].InnerText = serviceConfiguration.ControlSystemSerialPort.ToString();
                fenveRiaRelayConfiguration["SensorNetworkSerialPort"].InnerText = serviceConfiguration.SensorNetworkSerialPort.ToString();
                fenveRiaRelayConfiguration["EthernetRelayEnabled"].InnerText = serviceConfiguration.EthernetRelayEnabled.ToString();
                // A null IP address is stored as an empty element, so a later GET returns "" for
                // it and not null.
                if (serviceConfiguration.EthernetRelayIPAddress != null)
                { fenveRiaRelayConfiguration["EthernetRelayIPAddress"].InnerText = serviceConfiguration.EthernetRelayIPAddress.ToString(); }
                else
                { fenveRiaRelayConfiguration["EthernetRelayIPAddress"].InnerText = string.Empty; }
                fenveRiaRelayConfiguration["EthernetRelayPort"].InnerText = serviceConfiguration.EthernetRelayPort.ToString();
                fenveRiaRelayConfiguration["EthernetRelaySensorNetworkPort"].InnerText = serviceConfiguration.EthernetRelaySensorNetworkPort.ToString();

                // The save comes before the restart calls, so the new values are already on disk
                // when the service is started again.
                xmlDoc.Save(settingsFile);

                // The first argument names an endpoint configuration expected in the application's
                // config file; the address given here is used instead of the one set there.
                FenveRia.ServiceManagerService.ServiceManagerRef.FenveRiaServiceManagerClient Client = new FenveRia.ServiceManagerService.ServiceManagerRef.FenveRiaServiceManagerClient("BasicHttpBinding_IFenveRiaServiceManager", "http://localhost:8775/FenveRia/Services/");
                // Stop comes before start, which makes this a restart. If either call throws, the
                // file has already been saved and the response is not the configuration JSON.
                Client.StopSensorCommunicationsService();
                Client.StartSensorCommunicationsService();

                return this.Response.AsJson(serviceConfiguration, HttpStatusCode.OK);
            };

            // BindTo copies the posted form values onto the existing static model, so fields not
            // in the form keep the values they had from earlier posts.
            Post["/"] = x =>
            {
                //load current AnIndexModel with data from page refresh
                this.BindTo(AnIndexModel);
                //bind new viewmodel
                return View["views/Index.cshtml", AnIndexModel];
            };

            Get["/adapters"] = parameters =>
            {
                List<SensorConfiguration> configs = new List<SensorConfiguration>();

                // The adapterType query value is converted to an int and then cast to the enum. An
                // int with no named member is still accepted by the cast, and a missing value
                // fails at the conversion.
                IfaceType adapterType = (IfaceType)(int)Request.Query.adapterType;
                string adapterAddress = Request.Query.Address;
                // Port 8733 hosts the sensor network service; ports 8732 and 8775 are used for the
                // other two services.
                SensorNetworkServiceClient Client = new SensorNetworkServiceClient("BasicHttpBinding_ISensorNetworkService", "http://localhost:8733/SensorCommunication/Services/");
                // The link on the adapter must be created before FastSearch, because the search
                // and the per-sensor lookups both name the adapter by the same address string.
                Client.CreateHydroLink(new CommObject() { Address = adapterAddress, InterfaceType = adapterType, BaudRate = BaudRate.BAUD115200 });
                // The numeric arguments to FastSearch and GetSensorInfo are passed through
                // unchanged; each sensor the search reports is then queried one at a time.
                foreach (SensorInfo configInfo in Client.FastSearch(adapterAddress, 1200))
                {
                    // If the lookup returns no value, GetValueOrDefault yields a default struct,
                    // so that sensor still appears in the list with default address, name and id.
                    var config = Client.GetSensorInfo(adapterAddress, configInfo.Address, 1000).GetValueOrDefault();
                    // FirmwareVersion is always set to an empty string in these results; only the
                    // address, name, id and product type come from the sensor.
                    SensorConfiguration sensorConfig = new SensorConfiguration() { SensorAddress = config.Address, SensorName = config.Name, ID = config.SensorID, FirmwareVersion = "", ProductType = config.ProductType };
                    configs.Add(sensorConfig);
                }

                // Unlike the form scan routes, this list is built fresh per request and is not
                // added to the static model.
                return this.Response.AsJson(configs, HttpStatusCode.OK);
            };

            // Each port name becomes an Adapter with only Address set; the other Adapter fields
            // stay at their defaults.
            Get["/adapters/serial"] = _ => 
            {
                NetworkConnectionsClient Client = new NetworkConnectionsClient("BasicHttpBinding_INetworkConnections", "http://localhost:8732/SensorCommunication/Services/");
                List<string> adapterNames = Client.GetComPortNames().ToList();
                List<SensorCommunication.Contracts.Adapter> adapters = new List<SensorCommunication.Contracts.Adapter>();
                adapterNames.ForEach(x =>
                {
                    adapters.Add(new SensorCommunication.Contracts.Adapter() { Address = x });
                });

                return this.Response.AsJson(adapters, HttpStatusCode.OK);
            };

            // Same shape as the serial route, but the names come from the USB device query.
            Get["/adapters/usb"] = _ =>
            {
                NetworkConnectionsClient Client = new NetworkConnectionsClient("BasicHttpBinding_INetworkConnections", "http://localhost:8732/SensorCommunication/Services/");
                List<string> adapterNames = Client.GetUSBDeviceNames().ToList();
                List<SensorCommunication.Contracts.Adapter> adapters = new List<SensorCommunication.Contracts.Adapter>();
                adapterNames.ForEach(x =>
                {
                    adapters.Add(new SensorCommunication.Contracts.Adapter() { Address = x });
                });

                return this.Response.AsJson(adapters, HttpStatusCode.OK);
            };

            Get["/adapters/ethernet"] = _ =>
            {
                NetworkConnectionsClient Client = new NetworkConnectionsClient("BasicHttpBinding_INetworkConnections", "http://localhost:8732/SensorCommunication/Services/");
                // Distinct keeps the first device of each group that the comparer treats as equal,
                // so duplicate replies from the network query produce one adapter.
                List<LantronixEthernetDevice> ethernetDevices = Client.GetLocalLantronixEthernetIPAddresses().Distinct(new LantronixDeviceComparer()).ToList();
                List<SensorCommunication.Contracts.Adapter> adapters = new List<SensorCommunication.Contracts.Adapter>();
                foreach (LantronixEthernetDevice ethernetDevice in ethernetDevices)
                {
                    // Only these six fields are copied; any other data on the device object is not
                    // sent to the client.
                    SensorCommunication.Contracts.Adapter adapter = new SensorCommunication.Contracts.Adapter()
                    {
                        Address = ethernetDevice.Address,
                        BaudRate = ethernetDevice.BaudRate,
                        DHCP = ethernetDevice.DHCP,
                        ExternalAdapter = ethernetDevice.ExternalAdapter,
                        Gateway = ethernetDevice.Gateway,
                        Port = ethernetDevice.Port
                    };
                    adapters.Add(adapter);
                }

                return this.Response.AsJson(adapters, HttpStatusCode.OK);
            };

            // The route's id value is passed straight to the service, which decides what an
            // unknown id returns.
            Get["/sensor-configuration/{id}"] = parameters =>
            {
                SensorNetworkServiceClient ServiceClient = new SensorNetworkServiceClient("BasicHttpBinding_ISensorNetworkService", "http://localhost:8733/SensorCommunication/Services/");
                // Assigning the dynamic route value to a typed call relies on runtime conversion,
                // so an id that cannot convert fails here.
                SensorConfiguration config = ServiceClient.GetSensorConfiguration(parameters.id);
                return this.Response.AsJson(config, HttpStatusCode.OK);
            };

            Post["/SensorNetworks"] = z =>
            {		
                //load current AnIndexModel with data from page refresh
                Models.IndexModel model = this.BindTo(AnIndexModel);

                // The matches are exact and case-sensitive; any other SelectedNetwork value leaves
                // all three device lists as they were.
                if (model.SelectedNetwork == "COM")
                {
                    NetworkConnectionsClient Client = new NetworkConnectionsClient("BasicHttpBinding_INetworkConnections", "http://localhost:8732/SensorCommunication/Services/");
                    List<string> ports = Client.GetComPortNames().ToList();
                    model.ComPorts = ports;
                }
                if (model.SelectedNetwork == "ETHERNET")
                {
                    NetworkConnectionsClient Client = new NetworkConnectionsClient("BasicHttpBinding_INetworkConnections", "http://localhost:8732/SensorCommunication/Services/");
                    LantronixEthernetDevice[] adapters = Client.GetLocalLantronixEthernetIPAddresses();
                    List<string> deviceIPAddresses = new List<string>();
                    foreach (LantronixEthernetDevice device in adapters)
                    {
                        if (!deviceIPAddresses.Contains(device.ToString()))
                        {
                            deviceIPAddresses.Add(device.ToString());
                        }
                    }

                    // The list is replaced as a whole on each Ethernet scan rather than merged
                    // with earlier results.
                    model.EthernetDevices = deviceIPAddresses;
                }
                if (model.SelectedNetwork == "USB")
                {
                    NetworkConnectionsClient Client = new NetworkConnectionsClient("BasicHttpBinding_INetworkConnections", "http://localhost:8732/SensorCommunication/Services/");
                    List<string> devices = Client.GetUSBDeviceNames().ToList();
                    model.USBDevices = devices;
                }
                //bind new viewmodel
                return View["views/Index.cshtml", AnIndexModel];
            };

            // Scans the selected serial port and adds sensors to the shared model, so results pile
            // up across scans of different ports.
            Post["/SensorNetworks/ComPorts"] = a =>
            {
                Models.IndexModel model = this.BindTo(AnIndexModel);

                SensorNetworkServiceClient ServiceClient = new SensorNetworkServiceClient("BasicHttpBinding_ISensorNetworkService", "http://localhost:8733/SensorCommunication/Services/");
                // The interface type is fixed to SERIAL and the baud rate to 115200 here, whatever
                // the posted form contains.
                ServiceClient.CreateHydroLink(new CommObject() { Address = model.SelectedComPort, InterfaceType = IfaceType.SERIAL, BaudRate = BaudRate.BAUD115200 });
                foreach (SensorInfo configInfo in ServiceClient.FastSearch(model.SelectedComPort, 1200))
                {
                    var config = ServiceClient.GetSensorInfo(model.SelectedComPort, configInfo.Address, 1000).GetValueOrDefault();
                    SensorConfiguration sensorConfig = new SensorConfiguration() { SensorAddress = config.Address, SensorName = config.Name, ID = config.SensorID, FirmwareVersion = "", ProductType = config.ProductType };
                    // A sensor is added only when no entry with the same ID exists. For example,
                    // if ID 12 was found earlier on another port, rescanning keeps the old entry
                    // and its old address, and does not add a second one.
                    if (AnIndexModel.SensorConfigurations.FirstOrDefault(x => x.ID == sensorConfig.ID) == null)
                    {
                        AnIndexModel.SensorConfigurations.Add(sensorConfig);
                    }
                }

                return View["views/Index.cshtml", AnIndexModel];
            };

            // Same scan and merge as the serial route, but the link is created with the ETHERNET
            // interface type on the selected Ethernet adapter.
            Post["/SensorNetworks/EthernetDevices"] = a =>
            {
                Models.IndexModel model = this.BindTo(AnIndexModel);

                SensorNetworkServiceClient ServiceClient = new SensorNetworkServiceClient("BasicHttpBinding_ISensorNetworkService", "http://localhost:8733/SensorCommunication/Services/");
                ServiceClient.CreateHydroLink(new CommObject() { Address = model.SelectedEthernetAdapter, InterfaceType = IfaceType.ETHERNET, BaudRate = BaudRate.BAUD115200 });

                foreach (SensorInfo configInfo in ServiceClient.FastSearch(model.SelectedEthernetAdapter, 1200))
                {
                    var config = ServiceClient.GetSensorInfo(model.SelectedEthernetAdapter, configInfo.Address, 1000).GetValueOrDefault();
                    SensorConfiguration sensorConfig = new SensorConfiguration() { SensorAddress = config.Address, SensorName = config.Name, ID = config.SensorID, FirmwareVersion = "", ProductType = config.ProductType };
                    // The same ID rule as the serial scan applies, so a sensor seen through both a
                    // serial port and an Ethernet adapter is listed once, with whichever address
                    // was found first.
                    if (AnIndexModel.SensorConfigurations.FirstOrDefault(x => x.ID == sensorConfig.ID) == null)
                    {
                        AnIndexModel.SensorConfigurations.Add(sensorConfig);
                    }
                }
                return View["views/Index.cshtml", AnIndexModel];
            };

            // Same scan and merge again, using the USB interface type and the selected USB device.
            Post["/SensorNetworks/USBDevices"] = a =>
            {
                Models.IndexModel model = this.BindTo(AnIndexModel);
                SensorNetworkServiceClient ServiceClient = new SensorNetworkServiceClient("BasicHttpBinding_ISensorNetworkService", "http://localhost:8733/SensorCommunication/Services/");
                ServiceClient.CreateHydroLink(new CommObject() { Address = model.SelectedUSBDevice, InterfaceType = IfaceType.USB, BaudRate = BaudRate.BAUD115200 });
                foreach (SensorInfo configInfo in ServiceClient.FastSearch(model.SelectedUSBDevice, 1200))
                {
                    var config = ServiceClient.GetSensorInfo(model.SelectedUSBDevice, configInfo.Address, 1000).GetValueOrDefault();
                    SensorConfiguration sensorConfig = new SensorConfiguration() { SensorAddress = config.Address, SensorName = config.Name, ID = config.SensorID, FirmwareVersion = "", ProductType = config.ProductType };
                    if (AnIndexModel.SensorConfigurations.FirstOrDefault(x => x.ID == sensorConfig.ID) == null)
                    {
                        AnIndexModel.SensorConfigurations.Add(sensorConfig);
                    }
                }
                return View["views/Index.cshtml", AnIndexModel];
            };

            // Fetches a fresh configuration for one sensor and puts it in place of the cached
            // entry before showing the configuration page.
            Post["/ProbeConfiguration"] = p =>
            {
                Models.IndexModel model = this.BindTo(AnIndexModel);

                SensorNetworkServiceClient ServiceClient = new SensorNetworkServiceClient("BasicHttpBinding_ISensorNetworkService", "http://localhost:8733/SensorCommunication/Services/");
                SensorCommunication.Contracts.SensorConfiguration config = ServiceClient.GetSensorConfiguration(model.SelectedSensor);
                // RemoveAll deletes every entry with the selected ID, and Add then puts the new
                // one at the end, so the sensor moves to the bottom of the list. If no entry had
                // that ID, the fetched configuration is simply appended.
                AnIndexModel.SensorConfigurations.RemoveAll(x => x.ID == model.SelectedSensor);
                AnIndexModel.SensorConfigurations.Add(config);
                return View["views/ConfigurationPage.cshtml", config];
            };

            // Averages ten resonator readings: one before the loop plus nine more for i = 1 to 9,
            // which is why the sums are divided by 10.
            Post["/UpdateAir"] = parameters =>
            {
                SensorIDClass id = this.Bind<SensorIDClass>();
                SensorNetworkServiceClient ServiceClient = new SensorNetworkServiceClient("BasicHttpBinding_ISensorNetworkService", "http://localhost:8733/SensorCommunication/Services/");
                // A sensor id the service cannot read will fail on this first call, before any
                // averaging starts.
                DiagnosticsData diag = ServiceClient.GetSensorResonatorParameters(id.ID);
                double initialFrequency = diag.CompensatedFrequency;
                double initialAmplitude = diag.CompensatedAmplitude;
                for (int i = 1; i < 10; i++)
                {
                    diag = ServiceClient.GetSensorResonatorParameters(id.ID);
                    initialFrequency += diag.CompensatedFrequency;
                    initialAmplitude += diag.CompensatedAmplitude;
                }
                // Math.Round uses banker's rounding by default. For example, a frequency sum of
                // 12345.678 gives 1234.5678 and then 1234.57, and an amplitude sum of 523.46 gives
                // 52.346 and then 52.3.
                var factoryValues = new FactoryValues()
                {
                    Frequency = Math.Round((initialFrequency / 10), 2),
                    Amplitude = Math.Round((initialAmplitude / 10), 1)
                };
                return this.Response.AsJson(factoryValues, HttpStatusCode.OK);
            };

            // Uses the same ten-reading average and the same rounding as /UpdateAir, reading the
            // same resonator parameters from the service.
            Post["/UpdateWater"] = parameters =>
            {
                SensorIDClass id = this.Bind<SensorIDClass>();
                SensorNetworkServiceClient ServiceClient = new SensorNetworkServiceClient("BasicHttpBinding_ISensorNetworkService", "http://localhost:8733/SensorCommunication/Services/");
                DiagnosticsData diag = ServiceClient.GetSensorResonatorParameters(id.ID);
                double initialFrequency = diag.CompensatedFrequency;
                double initialAmplitude = diag.CompensatedAmplitude;
                // The loop starts at 1 because the first reading was already taken above, so the
                // total is again ten readings.
                for(int i = 1; i < 10; i++)
                {
                    diag = ServiceClient.GetSensorResonatorParameters(id.ID);
                    initialFrequency += diag.CompensatedFrequency;
                    initialAmplitude += diag.CompensatedAmplitude;
                }
                var factoryValues = new FactoryValues()
                {
                    Frequency = Math.Round((initialFrequency / 10), 2),
                    Amplitude = Math.Round((initialAmplitude / 10), 1)
                };
                return this.Response.AsJson(factoryValues, HttpStatusCode.OK);
            };

            Post["/WriteToSensor"] = r =>
            {
                // The configuration is bound straight from the posted form; any field the form
                // leaves out keeps the default value for SensorConfiguration.
                SensorConfiguration config = this.Bind<SensorConfiguration>();
                SensorNetworkServiceClient ServiceClient = new SensorNetworkServiceClient("BasicHttpBinding_ISensorNetworkService", "http://localhost:8733/SensorCommunication/Services/");
                // The cached entry in AnIndexModel is not updated after the write, so the index
                // view can still show the old values until the sensor is probed again.
                ServiceClient.SetSensorConfiguration(config);
                return View["views/Index.cshtml", AnIndexModel];
            };

            Post["/SensorCommunicationServiceConfiguration"] = p =>
            {
                // Fields in the posted form are bound first; every setting read from the file
                // below then overwrites its matching property, so the page always shows what is on
                // disk.
                Models.SensorServiceConfiguration model = this.Bind<Models.SensorServiceConfiguration>();

                string settingsFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Dalvevio\FenveRia_NET" + @"\SensorServiceSettings.xml";
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(settingsFile);
                model.EnableBasicHTTP = Convert.ToBoolean(xmlDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/BasicHttpConnectionEnabled").InnerText);
                model.BasicHTTPNetworkDiscoveryPort = Convert.ToInt32(xmlDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/BasicHttpNetworkDiscoveryPort").InnerText);
                model.BasicHTTPSensorCommunicationPort = Convert.ToInt32(xmlDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/BasicHttpSensorCommunicationPort").InnerText);
                model.EnableWSHTTP = Convert.ToBoolean(xmlDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/WSHttpConnectionEnabled").InnerText);
                model.WSHTTPNetworkDiscoveryPort = Convert.ToInt32(xmlDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/WSHttpNetworkDiscoveryPort").InnerText);
                model.WSHTTPSensorCommunicationPort = Convert.ToInt32(xmlDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/WSHttpSensorCommunicationPort").InnerText);
                model.DNSIdentity = xmlDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration/DNSIdentity").InnerText;
                model.SerialPortRelayEnabled = Convert.ToBoolean(xmlDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/HydroLinkRelay/SerialPortRelayEnabled").InnerText);
                model.ControlSystemSerialPort = xmlDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/HydroLinkRelay/ControlSystemSerialPort").InnerText;
                model.SensorNetworkSerialPort = xmlDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/HydroLinkRelay/SensorNetworkSerialPort").InnerText;
                model.EthernetRelayEnabled = Convert.ToBoolean(xmlDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/HydroLinkRelay/EthernetRelayEnabled").InnerText);
                model.EthernetRelayIPAddress = xmlDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/HydroLinkRelay/EthernetRelayIPAddress").InnerText;
                model.EthernetRelayPort = Convert.ToInt32(xmlDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/HydroLinkRelay/EthernetRelayPort").InnerText);
                model.EthernetRelaySensorNetworkPort = xmlDoc.DocumentElement.SelectSingleNode("/SensorCommunicationSetup/HydroLinkRelay/EthernetRelaySensorNetworkPort").InnerText;

                // The list of available ports comes from the network connections service on port
                // 8732 and not from this process.
                NetworkConnectionsClient Client = new NetworkConnectionsClient("BasicHttpBinding_INetworkConnections", "http://localhost:8732/SensorCommunication/Services/");
                List<string> ports = Client.GetComPortNames().ToList();
                model.AvailableSerialPorts = ports;

                //for error catching -- situation arises where configured port is available, but has not been applied to file because the file read only 'knows' updates at refresh/reload
                if (!model.AvailableSerialPorts.Contains(model.ControlSystemSerialPort)) { model.AvailableSerialPorts.Add(model.ControlSystemSerialPort); }
                // Contains prevents the same port being added twice. For example, with available
                // ["COM1"] and both configured ports set to "COM3", the list becomes ["COM1",
                // "COM3"].
                if (!model.AvailableSerialPorts.Contains(model.SensorNetworkSerialPort)) { model.AvailableSerialPorts.Add(model.SensorNetworkSerialPort); }
                // An empty configured value is added to the list as an empty string, the same way
                // as any other port name.
                if (!model.AvailableSerialPorts.Contains(model.EthernetRelaySensorNetworkPort)) { model.AvailableSerialPorts.Add(model.EthernetRelaySensorNetworkPort); }
                return View["/SensorServiceConfiguration.cshtml", model];

            };

            // Validates the posted settings, writes them to the file, restarts the service, and
            // reports the outcome as a message page rather than an HTTP error.
            Post["/SensorServiceConfiguration/SaveSettings"] = s =>
            {
                Models.SaveSettingsStatus model = new SaveSettingsStatus();
                try
                {
                    Models.SensorServiceConfiguration serviceConfiguration = this.Bind<Models.SensorServiceConfiguration>();
                    string settingsFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Dalvevio\FenveRia_NET" + @"\SensorServiceSettings.xml";
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    // The file is loaded before the checks below, so a missing or unreadable file
                    // ends in the generic failure message even when the input would also fail a
                    // check.
                    xmlDoc.Load(settingsFile);

                    // Rejected when both HTTP endpoints are off. Each check returns before
                    // anything is written, so a rejected request leaves the file unchanged.
                    if (!serviceConfiguration.EnableBasicHTTP && !serviceConfiguration.EnableWSHTTP)
                    {
                        model = new SaveSettingsStatus();
                        model.Message = "Sensor communications service update failed.  At least one end point required";
                        return View["views/SettingsSaved.cshtml", model];
                    }
                    // The port checks run whether or not the relays are enabled, and they compare
                    // strings exactly, so "COM3" and "com3" count as different ports.
                    if(serviceConfiguration.SensorNetworkSerialPort == serviceConfiguration.EthernetRelaySensorNetworkPort)
                    {
                        model = new SaveSettingsStatus();
                        model.Message = "Sensor communications service update failed.  Serial and Ethernet Relay sensor network ports cannot match";
                        return View["views/SettingsSaved.cshtml", model];
                    }
                    // The control port must differ from both sensor network ports. For example,
                    // control "COM2", serial "COM3" and Ethernet "COM2" is rejected here.
                    if(serviceConfiguration.ControlSystemSerialPort == serviceConfiguration.SensorNetworkSerialPort || serviceConfiguration.ControlSystemSerialPort == serviceConfiguration.EthernetRelaySensorNetworkPort)
                    {
                        model = new SaveSettingsStatus();
                        model.Message = "Sensor communications service update failed.  Serial Control system port cannot match sensor network serial ports";
                        return View["views/SettingsSaved.cshtml", model];
                    }
                    XmlNode settings = xmlDoc.SelectSingleNode("/SensorCommunicationSetup/EndpointConfiguration");

                    settings["BasicHttpConnectionEnabled"].InnerText = serviceConfiguration.EnableBasicHTTP.ToString();
                    settings["BasicHttpNetworkDiscoveryPort"].InnerText = serviceConfiguration.BasicHTTPNetworkDiscoveryPort.ToString();
                    settings["BasicHttpSensorCommunicationPort"].InnerText = serviceConfiguration.BasicHTTPSensorCommunicationPort.ToString();
                    settings["WSHttpConnectionEnabled"].InnerText = serviceConfiguration.EnableWSHTTP.ToString();
                    settings["WSHttpNetworkDiscoveryPort"].InnerText = serviceConfiguration.WSHTTPNetworkDiscoveryPort.ToString();
                    settings["WSHttpSensorCommunicationPort"].InnerText = serviceConfiguration.WSHTTPSensorCommunicationPort.ToString();
                    // Writes the endpoint settings with the same element names the read routes
                    // use, so the read and write paths must be changed together.
                    settings["DNSIdentity"].InnerText = serviceConfiguration.DNSIdentity;

                    XmlNode fenveRiaRelayConfiguration = xmlDoc.SelectSingleNode("/SensorCommunicationSetup/HydroLinkRelay");
                    fenveRiaRelayConfiguration["SerialPortRelayEnabled"].InnerText = serviceConfiguration.SerialPortRelayEnabled.ToString();
                    fenveRiaRelayConfiguration["ControlSystemSerialPort"].InnerText = serviceConfiguration.ControlSystemSerialPort.ToString();
                    fenveRiaRelayConfiguration["SensorNetworkSerialPort"].InnerText = serviceConfiguration.SensorNetworkSerialPort.ToString();
                    fenveRiaRelayConfiguration["EthernetRelayEnabled"].InnerText = serviceConfiguration.EthernetRelayEnabled.ToString();

                    // As in the PUT route, a null IP address is saved as an empty element.
                    if (serviceConfiguration.EthernetRelayIPAddress != null)
                    { fenveRiaRelayConfiguration["EthernetRelayIPAddress"].InnerText = serviceConfiguration.EthernetRelayIPAddress.ToString(); }
                    else
                    { fenveRiaRelayConfiguration["EthernetRelayIPAddress"].InnerText = string.Empty; }

                    fenveRiaRelayConfiguration["EthernetRelayPort"].InnerText = serviceConfiguration.EthernetRelayPort.ToString();
                    fenveRiaRelayConfiguration["EthernetRelaySensorNetworkPort"].InnerText = serviceConfiguration.EthernetRelaySensorNetworkPort.ToString();
                    // The save happens before the restart, so if the restart call throws, the new
                    // settings are already on disk even though the catch reports failure.
                    xmlDoc.Save(settingsFile);

                    FenveRia.ServiceManagerService.ServiceManagerRef.FenveRiaServiceManagerClient Client = new FenveRia.ServiceManagerService.ServiceManagerRef.FenveRiaServiceManagerClient("BasicHttpBinding_IFenveRiaServiceManager", "http://localhost:8775/FenveRia/Services/");
                    Client.StopSensorCommunicationsService();
                    Client.StartSensorCommunicationsService();
                    model.Message = "Sensor Communications Service Updated Successfully";
                    return View["views/SettingsSaved.cshtml", model];
                }
                catch
                {
                    model = new SaveSettingsStatus();
                    model.Message = "Sensor communications service update failed";
                    return View["views/SettingsSaved.cshtml", model];
                }
            };
        }
    }
}
