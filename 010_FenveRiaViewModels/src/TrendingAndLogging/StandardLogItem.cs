/*
 * Pairs a date-time marker with lists of logged values, one list per sensor configuration.
 */
using System.Collections.Generic;
using SensorCommunication.SensorLogging;
using SensorCommunication.Contracts;

namespace FenveRia.ViewModels.TrendingAndLogging
{
	public class StandardLogItem
	{
		public DateTimeMarker Marker { get; set; }
		public Dictionary<SensorConfiguration, List<double>> LogValues { get; set; }
	}
}
