/*
 * Holds the settings for one sensor management display: its workspace ID and connection details
 * (interface type, endpoint, baud rate, sensor ID and address), the sensor's name, product type
 * and firmware version, and an acceptance threshold for mean square error. It carries data only
 * and has no logic. The ten flags pair a database check and a sensor check for each of the same
 * five error modes, F, A, V, E and I.
 */
using System;
using HydroLinkProtocol;

namespace FenveRia.ViewModels.XML
{
	public class SensorManagementDisplayXML
	{
		public string SensorManagementDisplayName { get; set; }
		public Guid WorkspaceID { get; set; }
		public HydroLink.IfaceType InterfaceType { get; set; }
		public string EndpointAddress { get; set; }
		public HydroLink.BaudRate BaudRate { get; set; }
		public string SensorID { get; set; }
		public int SensorAddress { get; set; }
		public string SensorName { get; set; }
		public int ProductType { get; set; }
		public string FirmwareVersion { get; set; }
		public double MeanSquareErrorAcceptance { get; set; }
		public bool CheckDatabaseR2ErrorModeF { get; set; }
		public bool CheckDatabaseR2ErrorModeA { get; set; }
		public bool CheckDatabaseR2ErrorModeV { get; set; }
		public bool CheckDatabaseR2ErrorModeE { get; set; }
		public bool CheckDatabaseR2ErrorModeI { get; set; }
		public bool CheckSensorR2ErrorModeF { get; set; }
		public bool CheckSensorR2ErrorModeA { get; set; }
		public bool CheckSensorR2ErrorModeV { get; set; }
		public bool CheckSensorR2ErrorModeE { get; set; }
		public bool CheckSensorR2ErrorModeI { get; set; }
	}
}
