/*
 * Extended data log sample that keeps the integer frequency and amplitude and the double reference
 * of DataLog. It replaces the single temperature with electronics and resonator temperatures and
 * adds a bandwidth and one raw, one filtered and one averaged unscaled value.
 */
using System.Runtime.Serialization;

namespace SensorCommunication.Contracts
{
    [DataContract(Namespace = "http://schemas.sensorvendor.example/sensorcommunicationservicelibrary")]
    public class DataLogDoubleExtended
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
        /// Two temperatures here take the place of the lone Temperature member of DataLog and
        /// DataLogExtended.
        /// </summary>
        [DataMember]
        public double ElectronicsTemperature
        { get; set; }
        [DataMember]
        public double ResonatorTemperature
        { get; set; }
        [DataMember]
        public double Bandwidth
        { get; set; }
        /// <summary>
        /// Holds one value per stage, with no per-mode split, unlike AllUnscaledData, which carries
        /// five.
        /// </summary>
        [DataMember]
        public double RawUnscaled
        { get; set; }
        [DataMember]
        public double FilteredUnscaled 
        { get; set; }
        [DataMember]
        public double AverageUnscaled
        { get; set; }
        #endregion
    }
}
