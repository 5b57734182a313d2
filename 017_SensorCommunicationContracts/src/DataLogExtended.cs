/*
 * Data log sample that extends the DataLog fields (frequency, amplitude, reference and
 * temperature) with a bandwidth value, serialized as a data contract.
 */
using System.Runtime.Serialization;

namespace SensorCommunication.Contracts
{
    [DataContract(Namespace = "http://schemas.sensorvendor.example/sensorcommunicationservicelibrary")]
    public class DataLogExtended
    {
        #region  Properties
        [DataMember]
        public int Frequency
        { get; set; }
        [DataMember]
        public int Amplitude
        { get; set; }
        [DataMember]
        public double Reference
        { get; set; }
        [DataMember]
        public double Temperature
        { get; set; }
        /// <summary>
        /// Bandwidth is the only member this adds beyond DataLog.
        /// </summary>
        [DataMember]
        public double Bandwidth
        { get; set; }
        #endregion
    }
}
