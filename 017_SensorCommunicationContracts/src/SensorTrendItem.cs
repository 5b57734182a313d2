using System;
using System.Runtime.Serialization;
using System.Reflection;

namespace SensorCommunication.Contracts
{
    [DataContract(Namespace = "http://schemas.dalvevio.com/sensorcommunicationservicelibrary")]
    public class SensorTrendItem
    {
        public SensorTrendItem() { }

        /// <summary>
        /// Copies every public property of sensorData whose name matches a property on this class, and
        /// returns this instance so the call can be chained.
        /// </summary>
        public SensorTrendItem CopySensorData<T>(T sensorData)
        {
            // Properties are listed and read from the runtime type of sensorData, so an element
            // passed as object is copied too; a property with no same-named property on this class
            // is skipped.
            foreach (PropertyInfo p in sensorData.GetType().GetProperties())
            {
                if (this.GetType().GetProperty(p.Name) == null)
                    continue;
                try
                {
                    object value = sensorData.GetType().GetProperty(p.Name).GetValue(sensorData, null);
                    this.GetType().GetProperty(p.Name).SetValue(this, value, null);
                }
                catch (NullReferenceException)
                {
                    // On a NullReferenceException the target is set to null, which itself throws
                    // when the property is a value type such as double or int, so
                    // this fallback does not stop the exception.
                    this.GetType().GetProperty(p.Name).SetValue(this, null, null);
                }
            }
            return this;
        }

        [DataMember]
        public int Frequency { get; set; }

        [DataMember]
        public int Amplitude { get; set; }

        [DataMember]
        public double Reference { get; set; }

        [DataMember]
        public double Bandwidth { get; set; }

        [DataMember]
        public double RawMoisture { get; set; }

        [DataMember]
        public double FilteredMoisture { get; set; }

        [DataMember]
        public double AverageMoisture { get; set; }

        [DataMember]
        public double RawUnscaled { get; set; }

        /// <summary>
        /// The member name is part of the wire contract, so renaming it breaks clients that use the
        /// current spelling.
        /// </summary>
        [DataMember]
        public double RawUscaled2 { get; set; }

        [DataMember]
        public double FilteredUnscaled { get; set; }

        [DataMember]
        public double FilteredUnscaled2 { get; set; }

        [DataMember]
        public double AverageUnscaled { get; set; }

        [DataMember]
        public double Brix { get; set; }

        [DataMember]
        public double Strain { get; set; }

        [DataMember]
        public double ElectronicsTemperature { get; set; }

        [DataMember]
        public double ResonatorTemperature { get; set; }

        [DataMember]
        public double MaterialTemperature { get; set; }

        [DataMember]
        public double FilteredBrix { get; set; }

        [DataMember]
        public double AutoTrackValue { get; set; }

        [DataMember]
        public double AutoTrackDeviation { get; set; }

        [DataMember]
        public bool AveragingStatus { get; set; }

        [DataMember]
        public double ModeF { get; set; }

        [DataMember]
        public double ModeA { get; set; }

        [DataMember]
        public double ModeV { get; set; }

        [DataMember]
        public double ModeE { get; set; }

        [DataMember]
        public double ModeI { get; set; }
    }
}
