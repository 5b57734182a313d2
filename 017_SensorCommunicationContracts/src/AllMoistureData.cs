/*
 * Serializable snapshot of moisture readings for the five modes F, A, V, E and I, in raw, filtered
 * and averaged form, plus three temperatures and an averaging flag.
 * CommonLiveParameters.AddAllMoistureData walks this type's public properties and copies each one
 * by name into its own property of the same name. The temperatures and AveragingStatus also exist
 * on AllUnscaledData, so on the combined object whichever of the two records is added last
 * supplies them.
 */
using System.Runtime.Serialization;

namespace SensorCommunication.Contracts
{
    [DataContract(Namespace = "http://schemas.sensorvendor.example/sensorcommunicationservicelibrary")]
    public class AllMoistureData
    {
        #region Properties
        #region RawMoisture Value
        /// <summary>
        /// Raw per-mode moisture values, copied into the RawMoistureMode properties of matching
        /// letter.
        /// </summary>
        [DataMember]
        public double RawMoistureModeF
        { get; set; }
        [DataMember]
        public double RawMoistureModeA
        { get; set; }
        [DataMember]
        public double RawMoistureModeV
        { get; set; }
        [DataMember]
        public double RawMoistureModeE
        { get; set; }
        [DataMember]
        public double RawMoistureModeI
        { get; set; }
        #endregion
        #region FilteredMoisture Value
        /// <summary>
        /// Filtered per-mode moisture values; the names must match CommonLiveParameters exactly for
        /// the reflection copy to find them.
        /// </summary>
        [DataMember]
        public double FilteredMoistureModeF
        { get; set; }
        [DataMember]
        public double FilteredMoistureModeA
        { get; set; }
        [DataMember]
        public double FilteredMoistureModeV
        { get; set; }
        [DataMember]
        public double FilteredMoistureModeE
        { get; set; }
        [DataMember]
        public double FilteredMoistureModeI
        { get; set; }
        #endregion
        #region AverageMoisture Value
        /// <summary>
        /// Averaged per-mode moisture values, with the same letter scheme as the raw and filtered
        /// blocks.
        /// </summary>
        [DataMember]
        public double AverageMoistureModeF
        { get; set; }
        [DataMember]
        public double AverageMoistureModeA
        { get; set; }
        [DataMember]
        public double AverageMoistureModeV
        { get; set; }
        [DataMember]
        public double AverageMoistureModeE
        { get; set; }
        [DataMember]
        public double AverageMoistureModeI
        { get; set; }
        #endregion
        #region Temperatures
        /// <summary>
        /// Shared by name with AllUnscaledData, so AddAllMoistureData and AddAllUnscaledData both
        /// write these three into the same target properties.
        /// </summary>
        [DataMember]
        public double ElectronicsTemperature
        { get; set; }
        [DataMember]
        public double ResonatorTemperature
        { get; set; }
        [DataMember]
        public double MaterialTemperature
        { get; set; }
        #endregion
        /// <summary>
        /// Also copied by AddAllUnscaledData, so the later of the two Add calls decides the
        /// combined AveragingStatus.
        /// </summary>
        [DataMember]
        public bool AveragingStatus
        { get; set; }
        #endregion
    }
}
