/*
 * One data log sample: integer frequency and amplitude, plus double reference and temperature
 * readings, serialized as a data contract.
 */
using System.Runtime.Serialization;

namespace SensorCommunication.Contracts
{
    [DataContract(Namespace = "http://schemas.sensorvendor.example/sensorcommunicationservicelibrary")]
    public class DataLog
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
        /// <summary>
        /// A single temperature value; the extended variants split it into more specific readings.
        /// </summary>
        [DataMember]
        public double Temperature
        { get; set; }
        #endregion
    }
}
