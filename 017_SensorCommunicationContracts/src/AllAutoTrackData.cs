/*
 * Serializable snapshot of per-mode AutoTrack deviations and AutoTrack values, three temperatures
 * and an AutoTrack status flag, with each mode named by its letter F, A, V, E or I.
 * CommonLiveParameters.AddAllAutotrackData copies each property here into the property of the same
 * name on that class, and it skips the three temperatures.
 */
using System.Runtime.Serialization;

namespace SensorCommunication.Contracts
{
    [DataContract(Namespace = "http://schemas.sensorvendor.example/sensorcommunicationservicelibrary")]
    public class AllAutoTrackData
    {
        #region Properties
        #region Autotrack Deviation
        /// <summary>
        /// Each of the five deviation members is copied by exact name into CommonLiveParameters, so
        /// a property renamed here no longer finds its match there.
        /// </summary>
        [DataMember]
        public double AutoTrackDeviationModeF
        { get; set; }
        [DataMember]
        public double AutoTrackDeviationModeA
        { get; set; }
        [DataMember]
        public double AutoTrackDeviationModeV
        { get; set; }
        [DataMember]
        public double AutoTrackDeviationModeE
        { get; set; }
        [DataMember]
        public double AutoTrackDeviationModeI
        { get; set; }
        #endregion
        #region AutoTrack Value
        /// <summary>
        /// Values share the mode letters of the deviation block; each one lands in the
        /// AutoTrackValueMode property of the same letter on CommonLiveParameters.
        /// </summary>
        [DataMember]
        public double AutoTrackValueModeF
        { get; set; }
        [DataMember]
        public double AutoTrackValueModeA
        { get; set; }
        [DataMember]
        public double AutoTrackValueModeV
        { get; set; }
        [DataMember]
        public double AutoTrackValueModeE
        { get; set; }
        [DataMember]
        public double AutoTrackValueModeI
        { get; set; }
        #endregion
        #region Temperatures
        /// <summary>
        /// These three are serialized but never copied by AddAllAutotrackData, because its filter
        /// drops every property whose name contains Temp.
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
        /// Copied into CommonLiveParameters.AutoTrackStatus, the only shown source of that flag.
        /// </summary>
        [DataMember]
        public bool AutoTrackStatus
        { get; set; }
        #endregion

    }
}
