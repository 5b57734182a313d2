using System.Runtime.Serialization;
using SensorClass;
using SensorCommunication.Contracts;

namespace SensorCommunication.Contracts
{
    /// <summary>
    /// Connection settings for the service host: the HTTP binding ports, the serial port relay and
    /// the Ethernet relay. These members form a wire contract, so renaming one breaks existing
    /// clients.
    /// </summary>
    [DataContract(Namespace = "http://schemas.dalvevio.com/sensorcommunicationservicelibrary")]
    public class SensorServiceConfiguration
    {

        /// <summary>
        /// Gets or sets a boolean for whether to enable the service connection to use HTTP.
        /// </summary>
        [DataMember]
        public bool EnableBasicHttp {get;set;}
        /// <summary>
        /// Each binding has separate ports for network discovery and for sensor communication.
        /// </summary>
        [DataMember]
        public int BasicHTTPNetworkDiscoveryPort { get; set; }
        [DataMember]
        public int BasicHTTPSensorCommunicationPort { get; set; }
        [DataMember]
        public bool EnableWSHttp { get; set; }
        [DataMember]
        public int WSHTTPNetworkDiscoveryPort { get; set; }
        [DataMember]
        public int WSHTTPSensorCommunicationPort { get; set; }
        [DataMember]
        public string DNSIdentity { get; set; }
        [DataMember]
        public bool SerialPortRelayEnabled {get;set;}
        [DataMember]
        public string ControlSystemSerialPort { get; set; }
        /// <summary>
        /// Gets or sets the local serial port used by the host to connect to the sensor network.
        /// </summary>
        [DataMember]
        public string SensorNetworkSerialPort { get; set; }            
        [DataMember]
        public bool EthernetRelayEnabled { get; set; }
        /// <summary>
        /// EthernetRelayIPAddress and EthernetRelayPort are separate fields here, unlike the
        /// combined "address:port" form that LantronixEthernetDevice accepts.
        /// </summary>
        [DataMember]
        public string EthernetRelayIPAddress { get; set; }
        [DataMember]
        public int EthernetRelayPort { get; set; }
        [DataMember]
        public string EthernetRelaySensorNetworkPort { get; set; }        
        
    }
}
