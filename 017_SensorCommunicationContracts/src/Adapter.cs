/*
 * Data contract holding the connection settings of one adapter (address, port, DHCP flag, gateway,
 * baud rate and an external-adapter flag) for DataContractSerializer exchange.
 */
using System.Runtime.Serialization;

namespace SensorCommunication.Contracts
{
    [DataContract(Namespace = "http://schemas.sensorvendor.example/sensorcommunicationservicelibrary")]
    public class Adapter
    {
        [DataMember]
        public string Address
        { get; set; }
        [DataMember]
        public long Port
        { get; set; }
        [DataMember]
        public bool DHCP
        { get; set; }
        [DataMember]
        public string Gateway
        { get; set; }
        [DataMember]
        public int BaudRate
        { get; set; }
        [DataMember]
        public bool ExternalAdapter
        { get; set; }

        /// <summary>
        /// Returns Address as is, so an adapter whose Address was never set prints as null rather
        /// than as a type name.
        /// </summary>
        public override string ToString()
        {
            return Address;
        }
    }
}
