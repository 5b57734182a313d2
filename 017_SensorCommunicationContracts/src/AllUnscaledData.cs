/*
 * Serializable snapshot of unscaled readings for the five modes F, A, V, E and I, in raw, filtered
 * and averaged form, plus three temperatures and an averaging flag.
 * CommonLiveParameters.AddAllUnscaledData copies each public property here into the property of
 * the same name on that class. The three temperatures and AveragingStatus overlap with
 * AllMoistureData, so the record added last provides them on the combined object.
 */
using System.Runtime.Serialization;

namespace SensorCommunication.Contracts
{
    [DataContract(Namespace = "http://schemas.sensorvendor.example/sensorcommunicationservicelibrary")]
    public class AllUnscaledData
    {
        #region Properties
        #region RawUnscaled Value
        /// <summary>
        /// Raw per-mode unscaled values, copied into the RawUnscaledMode property of the same
        /// letter.
        /// </summary>
        [DataMember]
        public double RawUnscaledModeF
        { get; set; }
        [DataMember]
        public double RawUnscaledModeA
        { get; set; }
        [DataMember]
        public double RawUnscaledModeV
        { get; set; }
        [DataMember]
        public double RawUnscaledModeE
        { get; set; }
        [DataMember]
        public double RawUnscaledModeI
        { get; set; }
        #endregion
        #region FilteredUnscaled Value
        /// <summary>
        /// Filtered per-mode unscaled values; a rename here breaks the name match used by
        /// AddAllUnscaledData.
        /// </summary>
        [DataMember]
        public double FilteredUnscaledModeF
        { get; set; }
        [DataMember]
        public double FilteredUnscaledModeA
        { get; set; }
        [DataMember]
        public double FilteredUnscaledModeV
        { get; set; }
        [DataMember]
        public double FilteredUnscaledModeE
        { get; set; }
        [DataMember]
        public double FilteredUnscaledModeI
        { get; set; }
        #endregion
        #region AverageUnscaled Value
        /// <summary>
        /// Averaged per-mode unscaled values, following the same letter order as the raw and
        /// filtered blocks.
        /// </summary>
        [DataMember]
        public double AverageUnscaledModeF
        { get; set; }
        [DataMember]
        public double AverageUnscaledModeA
        { get; set; }
        [DataMember]
        public double AverageUnscaledModeV
        { get; set; }
        [DataMember]
        public double AverageUnscaledModeE
        { get; set; }
        [DataMember]
        public double AverageUnscaledModeI
        { get; set; }
        #endregion
        #region Temperatures
        /// <summary>
        /// These same three names appear on AllMoistureData and AllAutoTrackData; of the shown copy
        /// methods, only the unscaled and moisture ones transfer them.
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
        /// Overwrites CommonLiveParameters.AveragingStatus, just as AllMoistureData.AveragingStatus
        /// does when that record is added.
        /// </summary>
        [DataMember]
        public bool AveragingStatus
        { get; set; }
        #endregion
    }
}
