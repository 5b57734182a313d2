/*
 * Turns a sensor's status flags into fifteen named booleans for the service contract. The second
 * constructor reads the flags by position from the sensor's SensorStatus, where each element is
 * expected to be a digit. The parameterless one leaves every flag false.
 */
using System.Runtime.Serialization;

namespace SensorCommunication.Contracts
{
    [DataContract(Namespace = "http://schemas.dalvevio.com/sensorcommunicationservicelibrary")]
    public class SensorStatus
    {
        [DataMember]
        public bool DataInvalid { get; set; }

        [DataMember]
        public bool DataInvalidLatched { get; set; }

        [DataMember]
        public bool Unreliable { get; set; }

        [DataMember]
        public bool UnreliableLatched { get; set; }

        [DataMember]
        public bool Offscale { get; set; }

        [DataMember]
        public bool OffscaleLatched { get; set; }

        [DataMember]
        public bool DigitalIn1 { get; set; }

        [DataMember]
        public bool DigitalIO2 { get; set; }

        [DataMember]
        public bool SensorHot { get; set; }

        [DataMember]
        public bool SensorHotLatched { get; set; }

        [DataMember]
        public bool SensorCold { get; set; }

        [DataMember]
        public bool SensorColdLatched { get; set; }

        [DataMember]
        public bool AutoTrackStatus { get; set; }

        [DataMember]
        public bool AutoTrackStatusLatched { get; set; }

        [DataMember]
        public bool DigitalIODirection { get; set; }

        /// <summary>
        /// Lets a serializer or caller build an instance without a sensor.
        /// </summary>
        public SensorStatus(){}

        /// <summary>
        /// SensorStatus needs at least 14 elements, and a shorter one throws
        /// IndexOutOfRangeException at the first missing position. A null sensor or null
        /// SensorStatus throws NullReferenceException.
        /// </summary>
        public SensorStatus(SensorClass.Sensor SensorToSerialize)
        {
            // Each element is turned to text and parsed as an int, then any nonzero value gives
            // true: '0' is false, '1' or '7' is true, and a non-digit such as 'x' throws
            // FormatException. For a status starting "1010", DataInvalid and Unreliable are true.
            DataInvalid = System.Convert.ToBoolean(int.Parse(SensorToSerialize.SensorStatus[0].ToString()));
            DataInvalidLatched = System.Convert.ToBoolean(int.Parse(SensorToSerialize.SensorStatus[1].ToString()));
            Unreliable = System.Convert.ToBoolean(int.Parse(SensorToSerialize.SensorStatus[2].ToString()));
            UnreliableLatched = System.Convert.ToBoolean(int.Parse(SensorToSerialize.SensorStatus[3].ToString()));
            Offscale = System.Convert.ToBoolean(int.Parse(SensorToSerialize.SensorStatus[4].ToString()));
            OffscaleLatched = System.Convert.ToBoolean(int.Parse(SensorToSerialize.SensorStatus[5].ToString()));
            DigitalIn1 = System.Convert.ToBoolean(int.Parse(SensorToSerialize.SensorStatus[6].ToString()));
            DigitalIO2 = System.Convert.ToBoolean(int.Parse(SensorToSerialize.SensorStatus[7].ToString()));
            SensorHot = System.Convert.ToBoolean(int.Parse(SensorToSerialize.SensorStatus[8].ToString()));
            SensorHotLatched = System.Convert.ToBoolean(int.Parse(SensorToSerialize.SensorStatus[9].ToString()));
            SensorCold = System.Convert.ToBoolean(int.Parse(SensorToSerialize.SensorStatus[10].ToString()));
            SensorColdLatched = System.Convert.ToBoolean(int.Parse(SensorToSerialize.SensorStatus[11].ToString()));
            AutoTrackStatus = System.Convert.ToBoolean(int.Parse(SensorToSerialize.SensorStatus[12].ToString()));
            AutoTrackStatusLatched = System.Convert.ToBoolean(int.Parse(SensorToSerialize.SensorStatus[13].ToString()));

            // The fifteenth flag is read only when the length is exactly 15; with 14, or with 16
            // or more, DigitalIODirection stays false.
            if (SensorToSerialize.SensorStatus.Length == 15)
            {
                DigitalIODirection = System.Convert.ToBoolean(int.Parse(SensorToSerialize.SensorStatus[14].ToString()));
            }
        }
    }
}
