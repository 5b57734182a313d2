// Web dashboard module left out of the build: 007 FenveRia.ServiceManagerService hosts the fuller copy.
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
using Nancy;
using Nancy.Bootstrappers;
using Nancy.ModelBinding;
using Nancy.TinyIoc;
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
using Newtonsoft.Json;
using Dalvevio.Cryptography;
using HydroLinkProtocol;
using SensorCommunication.WinService.NetworkConnectionsRef;

namespace SensorCommunication.WinService
{
	//class to decipher ID from ajax call
	public class SensorIDClass
	{
		public string ID { get; set; }
	}

	//class to send back frequency and amplitude from ajax query
	public class FactoryValues
	{
		public Double Frequency { get; set; }
		public Double Amplitude { get; set; }
	}

	public class MainMod : NancyModule
	{
		private static SensorCommunication.WinService.Models.IndexModel AnIndexModel = new SensorCommunication.WinService.Models.IndexModel();

		public MainMod()
		{
			Get["/"] = x =>
			{
				this.BindTo(AnIndexModel);
				return View["views/Index.cshtml", AnIndexModel];
			};

			//Sensor networks, return tab
			Post["/SensorNetworks"] = _ =>
			{
				//get current model of Index tab
				SensorCommunication.WinService.Models.IndexModel CurrentModel = this.BindTo(AnIndexModel);
				//requerey for the lists
				if (CurrentModel.SelectedNetwork == "COM")
				{
					//insantiate new fenveria client connection
					NetworkConnectionsClient NW = new NetworkConnectionsClient("BasicHttpBinding_INetworkConnections", "http://localhost:8732/SensorCommunication/Services/");

					//populate list of com ports
					var ComPortList = NW.GetComPortNames().ToList();

					//set to index model
					CurrentModel.ComPorts = ComPortList;
				}

				if (CurrentModel.SelectedNetwork == "ETHERNET")
				{
					//insantiate new fenveria client connection
					NetworkConnectionsClient NW = new NetworkConnectionsClient("BasicHttpBinding_INetworkConnections", "http://localhost:8732/SensorCommunication/Services/");

					//get list of ip addresses of attached ethernet devices
					var EthernetDeviceList = NW.GetLocalLantronixEthernetIPAddresses();

					//create list of strings
					List<string> EthDevStr = new List<string>();
					//convert soapobject to string
					foreach (LantronixEthernetDevice EthDev in EthernetDeviceList)
					{
						if (!EthDevStr.Contains(EthDev.ToString()))
						{
							EthDevStr.Add(EthDev.ToString());
						}
					}

					//set to index model
					CurrentModel.EthernetDevices = EthDevStr;
				}

				if (CurrentModel.SelectedNetwork == "USB")
				{
					//instantiate new fenveria client connection
					NetworkConnectionsClient NW = new NetworkConnectionsClient("BasicHttpBinding_INetworkConnections", "http://localhost:8732/SensorCommunication/Services/");

					//get list of usb device names
					var UsbDevices = NW.GetUSBDeviceNames().ToList();

					//set to index model
					CurrentModel.USBDevices = UsbDevices;
				}

				//return of updated list
				return View["views/Index.cshtml", AnIndexModel];
			};

			#region Sensor network devices, searching device type

			//network device tab, com ports
			Post["/SensorNetworks/ComPorts"] = r =>
			{
				SensorCommunication.WinService.Models.IndexModel CurrentModel = this.BindTo(AnIndexModel);

				//instantiate new fenveria client connection
				SensorNetworkConnectionRef.SensorNetworkServiceClient SNS = new SensorNetworkConnectionRef.SensorNetworkServiceClient("BasicHttpBinding_ISensorNetworkService", "http://localhost:8733/SensorCommunication/Services/");

			
				//kick off COM network
				HydroLinkProtocol.HydroLink.CommObject COMDevice = new HydroLinkProtocol.HydroLink.CommObject
				{
					Address = CurrentModel.SelectedComPort,
					InterfaceType = HydroLinkProtocol.HydroLink.IfaceType.SerialUART,
					BaudRate = HydroLinkProtocol.HydroLink.BaudRate.Baud38400
				};

				//create new hydrolink
				SNS.CreateHydroLink(COMDevice);

				foreach (HydroLinkProtocol.HydroLink.SensorInfo Sensor in SNS.FastSearch(CurrentModel.SelectedComPort, 1200))
				{
					//return sensor information if it exists
					HydroLinkProtocol.HydroLink.SensorInfo info = SNS.GetSensorInfo(CurrentModel.SelectedComPort, Sensor.Address, 1000) ?? new HydroLinkProtocol.HydroLink.SensorInfo{};

					//create new sensor configuration file from returned object
					SensorCommunication.Contracts.SensorConfiguration config = new SensorCommunication.Contracts.SensorConfiguration
					{
						SensorAddress = info.Address,
						SensorName = info.Name,
						ID = info.SensorID,
						FirmwareVersion = "",
						ProductType = info.ProductType
					};

					//create sensor list
					if (AnIndexModel.SensorConfigurations.FirstOrDefault(x => x.ID == config.ID) == null)
					{
						AnIndexModel.SensorConfigurations.Add(config);
					}
				}

				//return with the added devices
				return View["views/Index.cshtml", AnIndexModel];
			};

			//network device tab, ethernet devices
			Post["/SensorNetworks/EthernetDevices"] = _ =>
			{
				SensorCommunication.WinService.Models.IndexModel CurrentModel = this.BindTo(AnIndexModel);

				//instantiate new fenveria client connection
				SensorNetworkConnectionRef.SensorNetworkServiceClient SNS = new SensorNetworkConnectionRef.SensorNetworkServiceClient("BasicHttpBinding_ISensorNetworkService", "http://localhost:8733/SensorCommunication/Services/");


				//kick off ethernet network
				HydroLinkProtocol.HydroLink.CommObject IPDevice = new HydroLinkProtocol.HydroLink.CommObject
				{
					Address = CurrentModel.SelectedEthernetAdapter,
					InterfaceType = HydroLinkProtocol.HydroLink.IfaceType.Ethernet,
					BaudRate = HydroLinkProtocol.HydroLink.BaudRate.Baud38400
				};

				//create new hydrolink
				SNS.CreateHydroLink(IPDevice);

				foreach (HydroLinkProtocol.HydroLink.SensorInfo Sensor in SNS.FastSearch(CurrentModel.SelectedEthernetAdapter, 1200))
				{
					//return sensor information if it exists
					HydroLinkProtocol.HydroLink.SensorInfo info = SNS.GetSensorInfo(CurrentModel.SelectedEthernetAdapter, Sensor.Address, 1000) ?? new HydroLinkProtocol.HydroLink.SensorInfo { };

					//create new sensor configuration file from returned object
					SensorCommunication.Contracts.SensorConfiguration config = new SensorCommunication.Contracts.SensorConfiguration
					{
						SensorAddress = info.Address,
						SensorName = info.Name,
						ID = info.SensorID,
						FirmwareVersion = "",
						ProductType = info.ProductType
					};

					//create sensor list
					if (AnIndexModel.SensorConfigurations.FirstOrDefault(x => x.ID == config.ID) == null)
					{
						AnIndexModel.SensorConfigurations.Add(config);
					}
				}

				//return with the added devices
				return View["views/Index.cshtml", AnIndexModel];
			};

			//network device tab, usb devices
			Post["/SensorNetworks/USBDevices"] = _ =>
			{
				SensorCommunication.WinService.Models.IndexModel CurrentModel = this.BindTo(AnIndexModel);

				//instantiate new fenveria client connection
				SensorNetworkConnectionRef.SensorNetworkServiceClient SNS = new SensorNetworkConnectionRef.SensorNetworkServiceClient("BasicHttpBinding_ISensorNetworkService", "http://localhost:8733/SensorCommunication/Services/");


				//kick off USB network
				HydroLinkProtocol.HydroLink.CommObject USBDevice = new HydroLinkProtocol.HydroLink.CommObject
				{
					Address = CurrentModel.SelectedUSBDevice,
					InterfaceType = HydroLinkProtocol.HydroLink.IfaceType.USB,
					BaudRate = HydroLinkProtocol.HydroLink.BaudRate.Baud38400
				};

				//create new hydrolink
				SNS.CreateHydroLink(USBDevice);

				foreach (HydroLinkProtocol.HydroLink.SensorInfo Sensor in SNS.FastSearch(CurrentModel.SelectedUSBDevice, 1200))
				{
					//return sensor information if it exists
					HydroLinkProtocol.HydroLink.SensorInfo info = SNS.GetSensorInfo(CurrentModel.SelectedUSBDevice, Sensor.Address, 1000) ?? new HydroLinkProtocol.HydroLink.SensorInfo { };

					//create new sensor configuration file from returned object
					SensorCommunication.Contracts.SensorConfiguration config = new SensorCommunication.Contracts.SensorConfiguration
					{
						SensorAddress = info.Address,
						SensorName = info.Name,
						ID = info.SensorID,
						FirmwareVersion = "",
						ProductType = info.ProductType
					};

					//create sensor list
					if (AnIndexModel.SensorConfigurations.FirstOrDefault(x => x.ID == config.ID) == null)
					{
						AnIndexModel.SensorConfigurations.Add(config);
					}
				}

				//return with the added devices
				return View["views/Index.cshtml", AnIndexModel];
			};

			#endregion


			//load probe configuration when probe configuration button is pressed
			Post["/ProbeConfiguration"] = p =>
			{
				//bind the client information model (sent over ajax as form data)
				SensorCommunication.WinService.Models.IndexModel model = this.BindTo(AnIndexModel);

				//instantiate new Sensor Network client
				SensorNetworkConnectionRef.SensorNetworkServiceClient Sensor = new SensorNetworkConnectionRef.SensorNetworkServiceClient("BasicHttpBinding_ISensorNetworkService", "http://localhost:8733/SensorCommunication/Services/");
				var Config = Sensor.GetSensorConfiguration(model.SelectedSensor);

				//add out current configuration
				AnIndexModel.SensorConfigurations.RemoveAll(x => x.ID == model.SelectedSensor);
				AnIndexModel.SensorConfigurations.Add(Config);

				//return partial html fragment
				return View["views/ConfigurationPage.cshtml", Config];
			};

			//fetch factory tune resonator information button click event
			Post["/UpdateAir"] = parameters =>
			{
				//update and fetch air values
				SensorIDClass SelectedSensor = this.Bind();

				//inmstantiate a new sensorcommunicationclient
				SensorCommunication.WinService.SensorNetworkConnectionRef.SensorNetworkServiceClient Sensor = new SensorCommunication.WinService.SensorNetworkConnectionRef.SensorNetworkServiceClient("BasicHttpBinding_ISensorNetworkService", "http://localhost:8733/SensorCommunication/Services/");

				//get objects and convert to simple doubles
				//get ten values to take an average of all of them
				SensorCommunication.Contracts.DiagnosticsData DD;
				DD = Sensor.GetSensorResonatorParameters(SelectedSensor.ID);
				Double f = 0; f = DD.CompensatedFrequency;
				Double a = 0; a = DD.CompensatedAmplitude;
				//divide over ten samples
				for (int i = 1; i < 10; i++)
				{
					DD = Sensor.GetSensorResonatorParameters(SelectedSensor.ID);
					f = f + DD.CompensatedFrequency;
					a = a + DD.CompensatedAmplitude;
				}

				//create new object to return (need a greedy function to parse it back, no "arrays" in json.net)
				FactoryValues FV = new FactoryValues { Frequency = Math.Round(f / 10,2), Amplitude = Math.Round(a / 10,1) };

				//return as json
				return Response.AsJson(FV, HttpStatusCode.OK);
			};

			//fetch factory tune resonator information button click event
			Post["/UpdateWater"] = parameters =>
			{
				//update and fetch water values
				SensorIDClass SelectedSensor = this.Bind();

				//inmstantiate a new sensorcommunicationclient
				SensorCommunication.WinService.SensorNetworkConnectionRef.SensorNetworkServiceClient Sensor = new SensorCommunication.WinService.SensorNetworkConnectionRef.SensorNetworkServiceClient("BasicHttpBinding_ISensorNetworkService", "http://localhost:8733/SensorCommunication/Services/");

				//get objects and convert to simple doubles
				//get ten values to take an average of all of them
				SensorCommunication.Contracts.DiagnosticsData DD;
				DD = Sensor.GetSensorResonatorParameters(SelectedSensor.ID);
				Double f = 0; f = DD.CompensatedFrequency;
				Double a = 0; a = DD.CompensatedAmplitude;
				//read 10 values
				for (int i = 1; i < 10; i++)
				{
					DD = Sensor.GetSensorResonatorParameters(SelectedSensor.ID);
					f = f + DD.CompensatedFrequency;
					a = a + DD.CompensatedAmplitude;
				}

				//create new object to return (need a greedy function to parse it back, no "arrays" in json.net)
				FactoryValues FV = new FactoryValues { Frequency = Math.Round(f / 10, 2), Amplitude = Math.Round(a / 10, 1) };

				//return as json
				return Response.AsJson(FV, HttpStatusCode.OK);
			};

			//probe configuration, writing to probe button pressed
			Post["/WriteToSensor"] = r =>
			{
				//create sensor configuration object from client
				SensorCommunication.Contracts.SensorConfiguration OurSensor = this.Bind();

				//instantiate new sensor manager control client
				SensorCommunication.WinService.SensorNetworkConnectionRef.SensorNetworkServiceClient Sensor = new SensorCommunication.WinService.SensorNetworkConnectionRef.SensorNetworkServiceClient("BasicHttpBinding_ISensorNetworkService", "http://localhost:8733/SensorCommunication/Services/");
				Sensor.SetSensorConfiguration(OurSensor);

				//return the index page (no changes, just so we have an action)
				return View["views/Index.cshtml", AnIndexModel];
			};
		}
	}
}
