/*
 * A WCF service contract for keeping a set of remote LantronixEthernetDevice entries: listing
 * their addresses, searching, adding, configuring or updating, reading and deleting them. The
 * per-device calls name a device by an IP address string. ConfigureLantronixDevice and
 * UpdateLantronixDevice report their outcome as a boolean, while the void operations still wait
 * for the reply and pass on any fault.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace SensorCommunication.Contracts
{
    [System.ServiceModel.ServiceContract(Namespace = "http://schemas.dalvevio.com/sensorcommunicationservicelibrary")]
    public interface IRemoteNetworkActions
    {
        [OperationContract]
        List<string> GetAllRemoteNetworkAddresses();

        [OperationContract]
        void AddLantronixDevice(LantronixEthernetDevice LantronixDeviceToAdd);

        [OperationContract]
        bool ConfigureLantronixDevice(string CurrentIPAddress, LantronixEthernetDevice NewSettings);

        [OperationContract]
        List<LantronixEthernetDevice> SearchRemoteNetwork();

        [OperationContract]
        bool UpdateLantronixDevice(string CurrentIPAddress, LantronixEthernetDevice NewSettings);

        [OperationContract]
        void DeleteLantronixDevice(string IPAddressOfDevice);

        [OperationContract]
        LantronixEthernetDevice GetLantronixEthernetDevice(string IPAddressOfDevice);
    }
}
