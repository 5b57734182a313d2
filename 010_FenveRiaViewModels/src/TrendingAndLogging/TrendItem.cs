/*
 * Bundles a line graph view model with the navigation tree item of the sensor it plots, so trend
 * code can reach both through one object. The proxy, sensor and parameter name are not stored here
 * but read from the tree item on every access. They therefore follow later changes to that item,
 * and reading them throws if SensorDisplayItem is null.
 */
using Dalvevio.WPF.Controls.ViewModels.DynamicDataDisplay;
using FenveRia.ViewModels.SensorNetworkServiceProxy;
using SensorCommunication.Contracts;
using FenveRia.ViewModels.NavigationTreeView;

namespace FenveRia.ViewModels.TrendingAndLogging
{
	/// <summary>
	/// A class to hold the References of the TrendItem's ViewModels together.
	/// </summary>
	public class TrendItem
	{
		public TrendItem(DateTimeLineGraphViewModel lineGraph, NavigationSensorDisplayTreeViewItem sensorDisplayItem)
		{
			LineGraph = lineGraph;
			SensorDisplayItem = sensorDisplayItem;
		}
		public DateTimeLineGraphViewModel LineGraph { get; set; }
		public NavigationSensorDisplayTreeViewItem SensorDisplayItem { get; set; }
		public SensorNetworkServiceClient SensorNetworkProxy { get { return SensorDisplayItem.NetworkProxy; } }
		public SensorConfiguration Sensor { get { return SensorDisplayItem.SensorToView; } }
		public string TrendParameter { get { return SensorDisplayItem.Name; } }
	}
}
