/*
 * One full measurement: integer frequency and amplitude, plus a double reading for each of the
 * five modes F, A, V, E and I, serialized as a data contract.
 */
using System.Runtime.Serialization;

namespace SensorCommunication.Contracts
{
    [DataContract(Namespace = "http://schemas.sensorvendor.example/sensorcommunicationservicelibrary")]
    public class FullMeasurement
    {
        [DataMember]
        public int Frequency
        { get; set; }
        [DataMember]
        public int Amplitude
        { get; set; }
        /// <summary>
        /// The five mode members use the same letter set as the per-mode blocks of the live data
        /// contracts.
        /// </summary>
        [DataMember]
        public double ModeF
        { get; set; }
        [DataMember]
        public double ModeA
        { get; set; }
        [DataMember]
        public double ModeV
        { get; set; }
        [DataMember]
        public double ModeE
        { get; set; }
        [DataMember]
        public double ModeI
        { get; set; }
    }
}
