/*
 * Merges three partial sensor records (unscaled, moisture and AutoTrack data) into one flat set of
 * live parameters that is serialized as a single data contract. The constructor first marks every
 * double as -99 and every bool as false, so any value that no Add call has supplied stays
 * recognizable. Each Add method loops over the source type's public properties and uses reflection
 * to copy each value into the property of the same name here. Call order matters for the
 * overlapping members: the temperatures and AveragingStatus are written by both AddAllUnscaledData
 * and AddAllMoistureData, so the later call wins. AddAllAutotrackData never touches the
 * temperatures.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Reflection;

namespace SensorCommunication.Contracts
{
    [DataContract(Namespace = "http://schemas.sensorvendor.example/sensorcommunicationservicelibrary")]
    public class CommonLiveParameters
    {
        #region  Properties
        #region RawMoisture Value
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
        #region RawUnscaled Value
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
        /// FilteredBrix has no counterpart on the three source records, so none of the Add methods
        /// sets it, and it stays -99 unless assigned directly.
        /// </summary>
        [DataMember]
        public double FilteredBrix
        { get; set; }
        #region Autotrack Deviation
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
        /// <summary>
        /// Written by both AddAllUnscaledData and AddAllMoistureData, so its final value comes from
        /// whichever of them ran last.
        /// </summary>
        [DataMember]
        public bool AveragingStatus
        { get; set; }
        /// <summary>
        /// Set only by AddAllAutotrackData among the shown methods.
        /// </summary>
        [DataMember]
        public bool AutoTrackStatus
        { get; set; }
        #endregion

        /// <summary>
        /// The sentinel pass runs over the public instance properties, and every one of them here
        /// is either a double or a bool, so all are covered.
        /// </summary>
        public CommonLiveParameters()
        {
            //take all the properties and default them to -99 or false
            foreach (PropertyInfo pi in typeof(CommonLiveParameters).GetProperties())
            {
                // PropertyType.Name gives the CLR type names, so Double matches double and Boolean
                // matches bool; a property of any other type would keep its default untouched.
                switch (pi.PropertyType.Name)
                {
                    case "Double":
                        // The boxed int -99 is stored as the double -99.0; for example, a new
                        // instance reports RawMoistureModeF as -99 until an Add call overwrites
                        // it.
                        typeof(CommonLiveParameters).GetProperty(pi.Name).SetValue(this, -99, null);
                        break;
                    case "Boolean":
                        typeof(CommonLiveParameters).GetProperty(pi.Name).SetValue(this, false, null);
                        break;
                }
            }
        }
        //set all the unscaled properties from the data sensor
        public void AddAllUnscaledData(AllUnscaledData dataToAdd)
        {
            //use reflection to set the properties
            foreach (PropertyInfo pi in typeof(AllUnscaledData).GetProperties())
            {
                // A value is copied only when the same name exists on both types; all members of
                // AllUnscaledData exist here, so each one gets a target.
                try
                {
                    // For example, RawUnscaledModeF = 1.5 on the source sets this.RawUnscaledModeF
                    // to 1.5, while every moisture member keeps whatever it held before.
                    object value = dataToAdd.GetType().GetProperty(pi.Name).GetValue(dataToAdd, null);
                    this.GetType().GetProperty(pi.Name).SetValue(this, value, null);
                }
                catch (NullReferenceException)
                {
                    // Reached when dataToAdd is null, because dataToAdd.GetType() then throws; the
                    // handler passes null to SetValue for the current property instead.
                    this.GetType().GetProperty(pi.Name).SetValue(this, null, null);
                }
            }
        }
        //set all the moisture data properties from the data sensor
        public void AddAllMoistureData(AllMoistureData dataToAdd)
        {
            //use reflection to set the properties
            foreach (PropertyInfo pi in typeof(AllMoistureData).GetProperties())
            {
                // Same copy-by-name scheme as AddAllUnscaledData; calling this after it replaces
                // the shared temperatures and AveragingStatus with the moisture record's values.
                try
                {
                    // Each value is boxed, then written unchanged into the same-named property of
                    // this instance.
                    object value = dataToAdd.GetType().GetProperty(pi.Name).GetValue(dataToAdd, null);
                    this.GetType().GetProperty(pi.Name).SetValue(this, value, null);
                }
                catch (NullReferenceException)
                {
                    // Entered on a null dataToAdd; null is passed to SetValue for each property in
                    // turn.
                    this.GetType().GetProperty(pi.Name).SetValue(this, null, null);
                }
            }
        }
        //set all the Autotrack data properties from the data sensor
        public void AddAllAutotrackData(AllAutoTrackData dataToAdd)
        {            //use reflection to set the properties
            // Loops over the AutoTrack type's properties: ten per-mode doubles, three temperatures
            // and AutoTrackStatus.
            foreach (PropertyInfo pi in typeof(AllAutoTrackData).GetProperties())
            {
                // Any name containing Temp is skipped, which leaves ElectronicsTemperature,
                // ResonatorTemperature and MaterialTemperature as last set by the unscaled or
                // moisture copy, or at -99.
                if (!pi.Name.Contains("Temp"))
                {
                    try
                    {
                        // Copies the deviation and value members and AutoTrackStatus by exact
                        // name.
                        object value = dataToAdd.GetType().GetProperty(pi.Name).GetValue(dataToAdd, null);
                        this.GetType().GetProperty(pi.Name).SetValue(this, value, null);
                    }
                    catch (NullReferenceException)
                    {
                        // As in the other Add methods, a null dataToAdd lands here, and null is
                        // passed to SetValue for each non-temperature property.
                        this.GetType().GetProperty(pi.Name).SetValue(this, null, null);
                    }
                }
            }
        }
    }
}
