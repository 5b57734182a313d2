/*
 * Decodes a sensor event word into twelve named flags and turns them back into a twelve-character
 * string of 1s and 0s. The int constructor tests bits 15 down to 4, one bit per flag; bits 0 to 3
 * and any bit above 15 are ignored. ToString emits the flags in that same order, so its first
 * character is bit 15 and its last is bit 4. EventLogEventEntry builds one of these from the
 * second token of a log line.
 */
using System.Runtime.Serialization;

namespace SensorCommunication.Contracts
{
    [DataContract(Namespace = "http://schemas.sensorvendor.example/sensorcommunicationservicelibrary")]
    public class EventDetail
    {
        /// <summary>
        /// Parameterless constructor, which the serializer can use and which EventLogEventEntry
        /// falls back on when the event token is not an integer; every flag then stays false.
        /// </summary>
        public EventDetail()
        {
            
        }

        /// <summary>
        /// Each flag is true when its bit is set, and because every mask is positive, the test
        /// works the same for negative inputs. For example, 40976 is 32768 + 8192 + 16, which sets
        /// bits 15, 13 and 4, so DataInvalid, Offscale and RFRecalibrationError become true and all
        /// the others stay false.
        /// </summary>
        public EventDetail(int EventAsInteger)
        {
            DataInvalid = (EventAsInteger & (1<<15)) > 0;
            Unreliable = (EventAsInteger & (1<<14)) > 0;
            Offscale = (EventAsInteger & (1<<13)) > 0;
            SensorTooHot = (EventAsInteger & (1<<12)) > 0;
            SensorTooCold =(EventAsInteger & (1<<11)) > 0;
            AutoTrackStatus =(EventAsInteger & (1<<10)) > 0;
            MaterialTemperatureTooHot =(EventAsInteger & (1<<9)) > 0;
            MaterialTemperatureTooCold =(EventAsInteger & (1<<8)) > 0;
            CalibrationOutOfRange =(EventAsInteger & (1<<7)) > 0;
            FrequencyOrAmplitudeOutOfRange =(EventAsInteger & (1<<6)) > 0;
            InternalSupplyVoltageOutOfTolerance =(EventAsInteger & (1<<5)) > 0;
            RFRecalibrationError = (EventAsInteger & (1 << 4)) > 0;
        }
        [DataMember]
        public bool DataInvalid
        { get; set; }
        [DataMember]
        public bool Unreliable
        { get; set; }
        [DataMember]
        public bool Offscale
        { get; set; }
        [DataMember]
        public bool SensorTooHot
        { get; set; }
        [DataMember]
        public bool SensorTooCold
        { get; set; }
        [DataMember]
        public bool AutoTrackStatus
        { get; set; }
        [DataMember]
        public bool MaterialTemperatureTooHot
        { get; set; }
        [DataMember]
        public bool MaterialTemperatureTooCold
        { get; set; }
        [DataMember]
        public bool CalibrationOutOfRange
        { get; set; }
        [DataMember]
        public bool FrequencyOrAmplitudeOutOfRange
        { get; set; }
        [DataMember]
        public bool InternalSupplyVoltageOutOfTolerance
        { get; set; }
        [DataMember]
        public bool RFRecalibrationError
        { get; set; }

        /// <summary>
        /// Builds the string from bit 15 down to bit 4, one character per flag. For the 40976
        /// example, the result is 101000000001, where the first character is DataInvalid and the
        /// last is RFRecalibrationError.
        /// </summary>
        public override string ToString()
        {
            return string.Empty +
                (DataInvalid?"1":"0") +
                (Unreliable?"1":"0") +
                (Offscale?"1":"0") +
                (SensorTooHot?"1":"0") +
                (SensorTooCold?"1":"0") +
                (AutoTrackStatus?"1":"0") +
                (MaterialTemperatureTooHot?"1":"0")+
                (MaterialTemperatureTooCold?"1":"0") +
                (CalibrationOutOfRange?"1":"0") +
                (FrequencyOrAmplitudeOutOfRange?"1":"0") +
                (InternalSupplyVoltageOutOfTolerance?"1":"0") +
                (RFRecalibrationError?"1":"0");
        }
    }
}
