using System.ServiceProcess;

namespace FenveRia.ServiceManagerService {
    static class Program {
        /// <summary>
        /// The service host (the service control manager, or mono-service) runs the service from here.
        /// </summary>
        static void Main() {
            ServiceBase.Run(new ServiceBase[] { new FenveRiaServiceManagerService() });
        }
    }
}
