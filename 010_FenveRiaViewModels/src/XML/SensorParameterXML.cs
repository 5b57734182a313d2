/*
 * Holds the settings that pick out one sensor parameter for a live display: the workspace it
 * belongs to, how to reach the sensor (interface, endpoint, baud rate, ID and address), and which
 * log group or live value to show.
 */
using System;
using HydroLinkProtocol;
using FenveRia.ViewModels.Helpers;

namespace FenveRia.ViewModels.XML
{
	public class SensorParameterXML
	{
		public string LiveDisplayName { get; set; }
		public Guid WorkspaceID { get; set; }
		public HydroLink.IfaceType InterfaceType { get; set; }
		public string EndpointAddress { get; set; }
		public HydroLink.BaudRate BaudRate { get; set; }
		public string SensorID { get; set; }
		public int SensorAddress { get; set; }
		public string ParameterName { get; set; }
		public LogGroup LogGroupToDisplay { get; set; }
		public LiveParameterType LiveParameterTypeToDisplay { get; set; }
	}
}
