/*
 * One calibration sample: a reading for each of the five modes F, A, V, E and I, the moisture
 * value paired with them, a sample time, an Include flag and a free-text note.
 */
using System.Runtime.Serialization;

namespace SensorCommunication.Contracts
{
    [DataContract(Namespace = "http://schemas.sensorvendor.example/sensorcommunicationservicelibrary")]
    public class CalibrationRecord
    {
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
        /// <summary>
        /// Moisture is a double like the mode readings, while SampleTime is a whole int.
        /// </summary>
        [DataMember]
        public double Moisture
        { get; set; }
        [DataMember]
        public int SampleTime
        { get; set; }
        /// <summary>
        /// Include and Note are carried with the sample but are not read by any shown code.
        /// </summary>
        [DataMember]
        public bool Include
        { get; set; }
        [DataMember]
        public string Note
        { get; set; }
    }
}
