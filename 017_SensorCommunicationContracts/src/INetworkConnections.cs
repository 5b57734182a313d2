/*
 * A WCF service contract for listing serial port names, USB device names and
 * LantronixEthernetDevice records found locally or remotely, and for reading or replacing the
 * service's EndpointConnectionSettings. Each operation is request-reply by default, so even the
 * void methods make the caller wait for the service and receive any fault it raises.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace SensorCommunication.Contracts

{
    /// <summary>
    /// It uses the same contract namespace as the other two service contracts, so all their
    /// operations are published under one XML namespace.
    /// </summary>
    [System.ServiceModel.ServiceContract(Namespace = "http://schemas.dalvevio.com/sensorcommunicationservicelibrary")]
    public interface INetworkConnections
    {
        [OperationContract]
        List<string> GetComPortNames();

        [OperationContract]
        List<string> GetUSBDeviceNames();

        [OperationContract]
        List<LantronixEthernetDevice> GetLocalLantronixEthernetIPAddresses();

        [OperationContract]
        List<LantronixEthernetDevice> GetAllLantronixDeviceConfigs();

        [OperationContract]
        List<string> GetRemoteLantronixEthernetIPAddresses();

        [OperationContract]
        LantronixEthernetDevice GetRemoteLantronixEthernetDevice(string IPAddressOfDevice);

        [OperationContract]
        bool ConfigureLantronixEthernetDevice(string CurrentIPAddress, LantronixEthernetDevice NewConfiguration);

        [OperationContract]
        void AddRemoteLantronixEthernetDevice(LantronixEthernetDevice LantronixDeviceToAdd);

        [OperationContract]
        EndpointConnectionSettings GetServerConfiguration();

        [OperationContract]
        void SetServerConfiguration(EndpointConnectionSettings updatedSettings);

        [OperationContract]
        void RestartServiceConfigurationService();
    }
}
