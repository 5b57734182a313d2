/*
 * Pairs a name with a LastSynced count that starts at 30.
 */
using System.Windows;

namespace FenveRia.ViewModels.XML
{
	public class SensorManagementOverview
	{
		public string Name { get; set; }
		public int LastSynced { get; set; }

		public SensorManagementOverview()
		{
			LastSynced = 30;
		}
	}
}
