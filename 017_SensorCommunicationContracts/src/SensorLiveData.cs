/*
 * Snapshot of a sensor's live readings for transport over the service contract. The constructor
 * copies fifteen values from a SensorClass Sensor into plain double properties, one per
 * DataMember. The object keeps only these copied doubles, so newer readings need a new instance.
 */
using System.Runtime.Serialization;
using SensorClass;

namespace SensorCommunication.Contracts
{
        [DataContract(Namespace = "http://schemas.dalvevio.com/sensorcommunicationservicelibrary")]
        public class SensorLiveData
        {
            /// <summary>
            /// With no Name set on DataMember, the wire name is the property name. The spelling
            /// RawUscaled2 is therefore part of the contract, and renaming the property changes
            /// what clients receive.
            /// </summary>
            [DataMember]
            public double RawUscaled2 { get; set; }
            [DataMember]
            public double FilteredUnscaled2 { get; set; }
            [DataMember]
            public double RawMoisture { get; set; }
            [DataMember]
            public double FilteredMoisture { get; set; }
            [DataMember]
            public double AverageMoisture { get; set; }
            [DataMember]
            public double RawUnscaled { get; set; }
            [DataMember]
            public double FilteredUnscaled { get; set; }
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
            public double AutoTrackValue { get; set; }
            [DataMember]
            public double AutoTrackDeviation { get; set; }

            /// <summary>
            /// Each property is copied from its matching Sensor property even where the names
            /// differ: RawUscaled2 from RawUnscaled2, Brix from BRIX, and AutoTrackValue and
            /// AutoTrackDeviation from AutotrackValue and AutotrackDeviation. SensorToSerialize
            /// must not be null, since every line dereferences it.
            /// </summary>
            public SensorLiveData(Sensor SensorToSerialize)
            {
                this.RawUscaled2 = SensorToSerialize.RawUnscaled2;
                this.FilteredUnscaled2 = SensorToSerialize.FilteredUnscaled2;
                this.RawMoisture = SensorToSerialize.RawMoisture;
                this.FilteredMoisture = SensorToSerialize.FilteredMoisture;
                this.AverageMoisture = SensorToSerialize.AverageMoisture;
                this.RawUnscaled = SensorToSerialize.RawUnscaled;
                this.FilteredUnscaled = SensorToSerialize.FilteredUnscaled;
                this.AverageUnscaled = SensorToSerialize.AverageUnscaled;
                this.Brix = SensorToSerialize.BRIX;
                this.Strain = SensorToSerialize.Strain;
                this.ElectronicsTemperature = SensorToSerialize.ElectronicsTemperature;
                this.ResonatorTemperature = SensorToSerialize.ResonatorTemperature;
                this.MaterialTemperature = SensorToSerialize.MaterialTemperature;
                this.AutoTrackValue = SensorToSerialize.AutotrackValue;
                this.AutoTrackDeviation = SensorToSerialize.AutotrackDeviation;
            }
        }
}
