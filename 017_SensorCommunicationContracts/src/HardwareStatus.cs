/*
 * Raw hardware status from the sensor: the current VCO frequency in hertz, the RF and reference
 * levels, and ADC readings for electronics temperature, resonator temperature and supply voltage.
 */
using System.Runtime.Serialization;

namespace SensorCommunication.Contracts
{
    [DataContract(Namespace = "http://schemas.sensorvendor.example/sensorcommunicationservicelibrary")]
    public class HardwareStatus
    {
        [DataMember]
        public int CurrentVCOFrequencyHz
        { get; set; }
        [DataMember]
        public int CurrentRFLevel
        { get; set; }
        [DataMember]
        public int ReferenceLevel
        { get; set; }
        /// <summary>
        /// These three ADC members are integer counts, not the converted doubles carried by the
        /// other contracts.
        /// </summary>
        [DataMember]
        public int ElectronicsTempADCValue
        { get; set; }
        [DataMember]
        public int ResonatorTempADCValue
        { get; set; }
        [DataMember]
        public int SupplyVoltageADCValue
        { get; set; }
    }
}
