/*
 * Data contract for endpoint settings: an enable flag plus a network-discovery port and a
 * sensor-communication port for each of the BasicHttp and WSHttp bindings, then a DNS identity and
 * user credentials.
 */
using System.Runtime.Serialization;

namespace SensorCommunication.Contracts
{
    [DataContract(Namespace = "http://schemas.sensorvendor.example/sensorcommunicationservicelibrary")]
    public class EndpointConnectionSettings
    {
        /// <summary>
        /// Each binding has its own enable flag and its own pair of ports, so the two bindings can
        /// be configured independently.
        /// </summary>
        [DataMember]
        public bool BasicHttpConnectionEnabled
        { get; set; }
        [DataMember]
        public int BasicHttpNetworkDiscoveryPort
        { get; set; }
        [DataMember]
        public int BasicHttpSensorCommunicationPort
        { get; set; }
        [DataMember]
        public bool WSHttpConnectionEnabled
        { get; set; }
        [DataMember]
        public int WSHttpNetworkDiscoveryPort
        { get; set; }
        [DataMember]
        public int WSHttpSensorCommunicationPort
        { get; set; }
        [DataMember]
        public string DNSIdentity
        { get; set; }
        [DataMember]
        public string UserName
        { get; set; }
        /// <summary>
        /// Password is an ordinary string data member, so it is serialized along with every other
        /// field of this contract.
        /// </summary>
        [DataMember]
        public string Password
        { get; set; }
    }
}
