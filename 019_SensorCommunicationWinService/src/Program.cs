/*
 * Hands a single service object to the service control manager and blocks until it stops.
 */
using System.ServiceProcess;

namespace SensorCommunication.WinService
{
	static class Program
	{
		static void Main()
		{
			ServiceBase.Run(new ServiceBase[] { new DalvevioSensorCommService() });
		}
	}
}
