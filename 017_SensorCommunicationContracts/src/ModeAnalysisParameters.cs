using System.Runtime.Serialization;
namespace SensorCommunication.Contracts
{
    /// <summary>
    /// Mode values and the three temperatures from a mode analysis. Members are matched by name
    /// within this namespace, so renaming any of them breaks existing clients.
    /// </summary>
    [DataContract(Namespace = "http://schemas.dalvevio.com/sensorcommunicationservicelibrary")]
    public class ModeAnalysisParameters
    {
        [DataMember]
        public double ModeF { get; set; }
        [DataMember]
        public double ModeA { get; set; }
        [DataMember]
        public double ModeE { get; set; }
        [DataMember]
        public double ModeI { get; set; }
        [DataMember]
        public double ModeV { get; set; }
        [DataMember]
        public double ElectronicsTemperature { get; set; }
        [DataMember]
        public double ResonatorTemperature { get; set; }
        [DataMember]
        public double MaterialTemperature { get; set; }
    }
}
