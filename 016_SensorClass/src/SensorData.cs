/*
 * Defines three serializable snapshot types that carry per-mode sensor readings and temperatures,
 * plus a LiveData helper that refreshes a sensor by calling its read methods by name. LiveData
 * builds a fixed table from live data type to method name in its constructor. UpdateSensorLiveData
 * walks the caller's DataValues list in order, looks each type up in that table, finds the method
 * on the sensor's runtime type through reflection and invokes it with no arguments. DataValues has
 * no initial value, so the caller must assign it before UpdateSensorLiveData reads its Count.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace SensorClass
{
    /// <summary>
    /// Holds auto-track deviation and value readings for each of the modes F, A, V, E and I, three
    /// temperatures and a status flag. As a data contract, each property is serialized under its
    /// own name in the given namespace, so renaming a property or the namespace changes what the
    /// other side of the exchange sees.
    /// </summary>
    [DataContract(Namespace = "http://schemas.dalvevio.com/sensorcommunicationservicelibrary")]
    public class AutoTrackData
    {
        #region Properties
        [DataMember]
        public double AutoTrackDeviationModeF { get; set; }
        [DataMember]
        public double AutoTrackDeviationModeA { get; set; }
        [DataMember]
        public double AutoTrackDeviationModeV { get; set; }
        [DataMember]
        public double AutoTrackDeviationModeE { get; set; }
        [DataMember]
        public double AutoTrackDeviationModeI { get; set; }
        [DataMember]
        public double AutoTrackValueModeF { get; set; }
        [DataMember]
        public double AutoTrackValueModeA { get; set; }
        [DataMember]
        public double AutoTrackValueModeV { get; set; }
        [DataMember]
        public double AutoTrackValueModeE { get; set; }
        [DataMember]
        public double AutoTrackValueModeI { get; set; }
        [DataMember]
        public double ElectronicsTemperature { get; set; }
        [DataMember]
        public double ResonatorTemperature { get; set; }
        [DataMember]
        public double MaterialTemperature { get; set; }
        [DataMember]
        public bool AutoTrackStatus { get; set; }


        #endregion
    }
    /// <summary>
    /// Same contract layout as the auto-track snapshot, but with raw, filtered and average moisture
    /// readings for each mode and an averaging flag instead of a status flag.
    /// </summary>
    [DataContract(Namespace = "http://schemas.dalvevio.com/sensorcommunicationservicelibrary")]
    public class MoistureData
    {
        #region Properties
        [DataMember]
        public double RawMoistureModeF { get; set; }
        [DataMember]
        public double RawMoistureModeA { get; set; }
        [DataMember]
        public double RawMoistureModeV { get; set; }
        [DataMember]
        public double RawMoistureModeE { get; set; }
        [DataMember]
        public double RawMoistureModeI { get; set; }

        [DataMember]
        public double FilteredMoistureModeF { get; set; }
        [DataMember]
        public double FilteredMoistureModeA { get; set; }
        [DataMember]
        public double FilteredMoistureModeV { get; set; }
        [DataMember]
        public double FilteredMoistureModeE { get; set; }
        [DataMember]
        public double FilteredMoistureModeI { get; set; }
        [DataMember]
        public double AverageMoistureModeF { get; set; }
        [DataMember]
        public double AverageMoistureModeA { get; set; }
        [DataMember]
        public double AverageMoistureModeV { get; set; }
        [DataMember]
        public double AverageMoistureModeE { get; set; }
        [DataMember]
        public double AverageMoistureModeI { get; set; }
        [DataMember]
        public double ElectronicsTemperature { get; set; }
        [DataMember]
        public double ResonatorTemperature { get; set; }
        [DataMember]
        public double MaterialTemperature { get; set; }
        [DataMember]
        public bool AveragingStatus { get; set; }


        #endregion
    }
    /// <summary>
    /// Unscaled counterpart of MoistureData, with the same modes, temperatures and averaging flag,
    /// so the two classes line up member for member.
    /// </summary>
    [DataContract(Namespace = "http://schemas.dalvevio.com/sensorcommunicationservicelibrary")]
    public class UnscaledData
    {
        #region Properties

        [DataMember]
        public double RawUnscaledModeF { get; set; }
        [DataMember]
        public double RawUnscaledModeA { get; set; }
        [DataMember]
        public double RawUnscaledModeV { get; set; }
        [DataMember]
        public double RawUnscaledModeE { get; set; }
        [DataMember]
        public double RawUnscaledModeI { get; set; }

        [DataMember]
        public double FilteredUnscaledModeF { get; set; }
        [DataMember]
        public double FilteredUnscaledModeA { get; set; }
        [DataMember]
        public double FilteredUnscaledModeV { get; set; }
        [DataMember]
        public double FilteredUnscaledModeE { get; set; }
        [DataMember]
        public double FilteredUnscaledModeI { get; set; }
        [DataMember]
        public double AverageUnscaledModeF { get; set; }
        [DataMember]
        public double AverageUnscaledModeA { get; set; }
        [DataMember]
        public double AverageUnscaledModeV { get; set; }
        [DataMember]
        public double AverageUnscaledModeE { get; set; }
        [DataMember]
        public double AverageUnscaledModeI { get; set; }
        [DataMember]
        public double ElectronicsTemperature { get; set; }
        [DataMember]
        public double ResonatorTemperature { get; set; }
        [DataMember]
        public double MaterialTemperature { get; set; }
        [DataMember]
        public bool AveragingStatus { get; set; }
        #endregion
    }


    /// <summary>
    /// Carries no DataContract attribute, so it is not part of the serialized contract; it only
    /// decides which reads run on a sensor.
    /// </summary>
    public class LiveData
    {
        #region Properties
        /// <summary>
        /// Filled by the caller with the types to read; list order is the order in which the reads
        /// are invoked.
        /// </summary>
        public List<Sensor.LiveDataType> DataValues;
        /// <summary>
        /// Maps each live data type to the name of a parameterless method on the sensor's type.
        /// Every name begins with "Read", which the fast-trend path relies on when it drops the
        /// first four characters.
        /// </summary>
        Dictionary<Sensor.LiveDataType, string> CommandList = new Dictionary<Sensor.LiveDataType, string>();
        #endregion

        #region Constructor
        /// <summary>
        /// Builds the table once; a live data type that is not added here has no method name for
        /// UpdateSensorLiveData to use. Dictionary.Add throws if a key is added twice.
        /// </summary>
        public LiveData()
        {
            CommandList.Add(Sensor.LiveDataType.RawUnscaled, "ReadRawUnscaled");
            CommandList.Add(Sensor.LiveDataType.RawUnscaled2, "ReadRawUnscaled2");
            CommandList.Add(Sensor.LiveDataType.FilteredUnscaled, "ReadFilteredUnscaled");
            CommandList.Add(Sensor.LiveDataType.FilteredUnscaled2, "ReadFilteredUnscaled2");
            CommandList.Add(Sensor.LiveDataType.AverageUnscaled, "ReadAverageUnscaled");
            CommandList.Add(Sensor.LiveDataType.RawMoisture, "ReadRawMoisture");
            CommandList.Add(Sensor.LiveDataType.FilteredMoisture, "ReadFilteredMoisture");
            CommandList.Add(Sensor.LiveDataType.AverageMoisture, "ReadAverageMoisture");
            CommandList.Add(Sensor.LiveDataType.ElectronicsTemperature, "ReadElectronicsTemperature");
            CommandList.Add(Sensor.LiveDataType.ResonatorTemperature, "ReadResonatorTemperature");
            CommandList.Add(Sensor.LiveDataType.MaterialTemperature, "ReadMaterialTemperature");
            CommandList.Add(Sensor.LiveDataType.BRIX, "ReadBRIX");
        }
        #endregion

        #region Functions
        /// <summary>
        /// Runs one read per entry in DataValues, in list order. When FastTrend is set, the
        /// matching ResetFastTrend method is used instead of the plain read. Each method is the
        /// parameterless form, so ModeRequired is not passed on.
        /// </summary>
        public void UpdateSensorLiveData(Sensor SensorToRead, bool FastTrend, Sensor.Mode ModeRequired = Sensor.Mode.Standard)
        {
            // The reads run over an array copy, so the loop never enumerates the list itself while
            // the invoked methods run; a List changed during its own foreach would throw.
            Sensor.LiveDataType[] CopyDataValues = new Sensor.LiveDataType[DataValues.Count];
            DataValues.CopyTo(CopyDataValues);
            if (CopyDataValues != null)
            {
                // Finds the sensor's runtime type from its ToString text, so that text has to be a
                // type name that Type.GetType can resolve.
                Type SensorDetails = Type.GetType(SensorToRead.ToString());
                foreach (Sensor.LiveDataType DataType in CopyDataValues)
                {
                    string Command;
                    System.Reflection.MethodInfo MethodToCall;

                    // TryGetValue leaves Command null for a type that has no entry in the table.
                    CommandList.TryGetValue(DataType, out Command);
                    if (FastTrend == true)
                    {
                        // The three temperature reads use their plain method even in fast-trend
                        // mode; all other types switch to the reset variant.
                        if (Command != "ReadElectronicsTemperature" && Command != "ReadResonatorTemperature" && Command != "ReadMaterialTemperature")
                        {
                            // Substring(4) drops the "Read" prefix: "ReadBRIX" becomes "BRIX", so
                            // the lookup is "ResetFastTrendBRIX", and "ReadRawUnscaled2" gives
                            // "ResetFastTrendRawUnscaled2". Type.EmptyTypes limits the match to an
                            // overload with no parameters.
                            MethodToCall = SensorDetails.GetMethod("ResetFastTrend" + Command.Substring(4), Type.EmptyTypes);
                        }
                        else
                        {
                            MethodToCall = SensorDetails.GetMethod(Command, Type.EmptyTypes);
                        }
                    }
                    else
                    {
                        MethodToCall = SensorDetails.GetMethod(Command, Type.EmptyTypes);
                    }
                    // Calls the method on the sensor that was passed in, with null standing for
                    // the empty argument list. Invoke wraps any exception thrown inside the read
                    // in a TargetInvocationException, so that exception ends the loop and later
                    // reads in the list do not run.
                    MethodToCall.Invoke(SensorToRead, null);
                }
            }
        }
        #endregion

    }


}
