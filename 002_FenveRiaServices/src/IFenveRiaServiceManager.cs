using System.Linq;
using System.ServiceModel;
using DatabaseOperationsLinq;
using FenveRia.Contracts;

namespace FenveRia.Services
{
    /// <summary>
    /// Implemented by FenveRiaServiceManager. Changing any signature here changes the wire contract
    /// for every client.
    /// </summary>
    [ServiceContract(Namespace = "http://schemas.dalvevio.com/FenveRiaServices")]
    public interface IFenveRiaServiceManager
    {
        #region Service Connection Methods
        /// <summary>
        /// Test function for connection which does nothing other than return true. Just shows that we are connected to the server
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        bool TestConnection();
        #endregion

        #region Service Control Methods
        /// <summary>
        /// Returns normally even when the service fails to start, because start errors are
        /// swallowed on the server.
        /// </summary>
        [OperationContract]
        void StartDatabaseService();

        [OperationContract]
        void StopDatabaseService();

        [OperationContract]
        void StartSensorCommunicationsService();

        /// <summary>
        /// May return a timeout fault if the service is still not stopped 20 s after its process is
        /// killed.
        /// </summary>
        [OperationContract]
        void StopSensorCommunicationsService();
        #endregion

        #region Configuration Methods
        /// <summary>
        /// Method to get the current service configuration from the ConfigurationServiceSettings.xml file which is stored in the
        /// common application data directory. This one function has one configuration settings class in order to only make
        /// one call across the WCF Service Configuration API.
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        EndpointConnectionSettings GetConfiguration();

        /// <summary>
        /// Method to set the current service configuration in the ConfigurationServiceSettings.xml file
        /// from the API that is passed in.
        /// </summary>
        /// <param name="updatedSettings"></param>
        [OperationContract]
        void SetConfiguration(EndpointConnectionSettings updatedSettings);

        /// <summary>
        /// Method to set the service account usernames and passwords in the service settings files
        /// if they have not been set yet
        /// </summary>
        [OperationContract]
        void SetUserNamesAndPasswords(string username, string password);
        #endregion

        #region Advanced Configuration Methods
        /// <summary>
        /// Method to change the setting for using the Communications Host to enable the HydroLinkRelay settings
        /// </summary>
        /// <param name="EnableRelay"></param>
        /// <returns></returns>
        [OperationContract]
        bool SetComPortRelayEnabled(bool EnableRelay);

        /// <summary>
        /// Method to change the setting for using the Communications Host to enable the TCPIP settings for another
        /// HydroLink Driver
        /// </summary>
        /// <param name="EnableRelay"></param>
        /// <returns></returns>
        [OperationContract]
        bool SetEthernetRelayEnabled(bool EnableRelay);

        /// <summary>
        /// Method to change the Communications Host Virtual Control System Serial Port name
        /// </summary>
        /// <param name="newPortName"></param>
        /// <returns></returns>
        [OperationContract]
        bool ChangeControlSystemSerialPort(string newPortName);

        /// <summary>
        /// Method to change the Communications Host Virtual Sensor Network Serial Port name
        /// </summary>
        /// <param name="newPortName"></param>
        /// <returns></returns>
        [OperationContract]
        bool ChangeSensorNetworkSerialPort(string newPortName);

        /// <summary>
        /// Method to change the Communications Host Ethernet Relay IP Address
        /// </summary>
        /// <param name="newIPAddress"></param>
        /// <returns></returns>
        [OperationContract]
        bool ChangeEthernetRelayIPAddress(string newIPAddress);

        /// <summary>
        /// Method to change the Communications Host Ethernet Relay Port
        /// </summary>
        /// <param name="newPort"></param>
        /// <returns></returns>
        [OperationContract]
        bool ChangeEthernetRelayPort(int newPort);

        /// <summary>
        /// Method to change the Communications Host Ethernet Relay Sensor Network Port
        /// </summary>
        /// <param name="newComPort"></param>
        /// <returns></returns>
        [OperationContract]
        bool ChangeEthernetRelaySensorNetworkPort(string newComPort);
        #endregion

        #region Event Log Functions
        /// <summary>
        /// This method exports the windows event logs as well as the debug file into a zip file
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        [OperationContract]
        bool SaveEventLogs(string fileName);
        #endregion
    }
}
