/*
 * Carries four readings, frequency, amplitude and two temperatures, whose names and types match
 * those on SensorTrendItem, so CopySensorData copies all four.
 */
using System.Runtime.Serialization;

namespace SensorCommunication.Contracts
{
    [DataContract(Namespace = "http://schemas.dalvevio.com/sensorcommunicationservicelibrary")]
    public class ShortMeasurement
    {
        [DataMember]
        public int Frequency { get; set; }

        [DataMember]
        public int Amplitude { get; set; }

        [DataMember]
        public double ElectronicsTemperature { get; set; }

        [DataMember]
        public double ResonatorTemperature { get; set; }
    }
}
