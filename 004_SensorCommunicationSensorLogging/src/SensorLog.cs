using System;
using System.Collections.Generic;
using SensorCommunication.Contracts;

namespace SensorCommunication.SensorLogging
{
    /// <summary>
    /// Collects one sensor's readings keyed by timestamp, so readings of several parameter types
    /// taken at the same instant merge into one entry.
    /// </summary>
    public class SensorLog
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SensorLog"/> class.
        /// </summary>
        /// <param name="SensorToLog">The sensor.</param>
        /// <param name="LogExtraModes">set to true if the sensor modes are to be logged</param>
        public SensorLog(SensorConfiguration SensorToLog, bool LogExtraModes)
        {
            // The header and every data row take their column count from ParametersToLog, so
            // columns must be added here before the log file is created, or the header and rows
            // will not line up.
            Sensor = SensorToLog;
            ParametersToLog = new List<CommonLiveParameterType>();
            LogValues = new SortedDictionary<DateTime, CommonLiveParameters>();
            this.LogExtraModes = LogExtraModes;
        }


        /// <summary>
        /// Gets or sets a value indicating whether [log extra modes].
        /// </summary>
        /// <value><c>true</c> if [log extra modes]; otherwise, <c>false</c>.</value>
        public Boolean LogExtraModes { get; set; }
        /// <summary>
        /// Gets or sets the sensor.
        /// </summary>
        /// <value>The sensor.</value>
        public SensorConfiguration Sensor { get; set; }

        /// <summary>
        /// Gets or sets the parameters to log.
        /// </summary>
        /// <value>The parameters to log.</value>
        public List<CommonLiveParameterType> ParametersToLog { get; set; }

        /// <summary>
        /// Gets or sets the log values.
        /// </summary>
        /// <value>The log values.</value>
        public SortedDictionary<DateTime, CommonLiveParameters> LogValues { get; set; }
        /// <summary>
        /// Adds the raw modes raw data.
        /// </summary>
        /// <param name="TrendData">The trend data.</param>
        /// <param name="ParameterTypeToLog">The parameter type to log.</param>
        public void AddRawTrendData(Dictionary<DateTime, double> TrendData, CommonLiveParameterType ParameterTypeToLog)
        {
            //check if this item is not already in the List and add it if not there already
            if (!(ParametersToLog.Exists(x => x == ParameterTypeToLog)))
            {
                // The order of ParametersToLog is the column order in the file, so the first call
                // for each type fixes where its column sits.
                ParametersToLog.Add(ParameterTypeToLog);
            }
            //sort this amchines trend data that it can be added to full log
            SortedDictionary<DateTime, double> orderedTrend = new SortedDictionary<DateTime, double>(TrendData);

            foreach (KeyValuePair<DateTime, double> trendItem in orderedTrend)
            {
                CommonLiveParameters newLiveParameter = new CommonLiveParameters();
                // Reflection needs a property on CommonLiveParameters whose name equals the enum
                // member name; if none exists, GetProperty returns null and SetValue throws.
                newLiveParameter.GetType().GetProperty(ParameterTypeToLog.ToString()).SetValue(newLiveParameter, trendItem.Value, null);
                //valid log added to each amchines LogValues so use DateTime to index them accordingly
                CommonLiveParameters LogValuesEntry;
                // A timestamp that is already present keeps its other fields and only gains this
                // parameter, so several single-parameter feeds can fill one row.
                if (!LogValues.TryGetValue(trendItem.Key, out LogValuesEntry))
                {
                    //if this log DateTime is not currently in the log values then add it on
                    LogValues.Add(trendItem.Key, newLiveParameter);
                }
                else
                {//if this log DateTime already exists in the log values then update it with the extra value
                    // A second value for the same timestamp and parameter replaces the earlier
                    // one.
                    LogValuesEntry.GetType().GetProperty(ParameterTypeToLog.ToString()).SetValue(LogValuesEntry, trendItem.Value, null);
                }
            }
        }

            /// <summary>
            /// Adds the raw modes raw data.
            /// </summary>
            /// <param name="TrendData">The trend data.</param>
            public void AddRawTrendData(Dictionary<DateTime, ModeAnalysisParameters> TrendData)
            {
                //check if this item is not already in the List and add it if not there already
                if (!(ParametersToLog.Exists(x => x == CommonLiveParameterType.RawUnscaledModeF)))
                {
                    ParametersToLog.Add(CommonLiveParameterType.RawUnscaledModeF);
                }
                if (!(ParametersToLog.Exists(x => x == CommonLiveParameterType.RawUnscaledModeV)))
                {
                    ParametersToLog.Add(CommonLiveParameterType.RawUnscaledModeV);
                }
                if (!(ParametersToLog.Exists(x => x == CommonLiveParameterType.RawUnscaledModeE)))
                {
                    ParametersToLog.Add(CommonLiveParameterType.RawUnscaledModeE);
                }
                if (LogExtraModes)
                {
                    if (!(ParametersToLog.Exists(x => x == CommonLiveParameterType.RawUnscaledModeA)))
                    {
                        ParametersToLog.Add(CommonLiveParameterType.RawUnscaledModeA);
                    }
                    if (!(ParametersToLog.Exists(x => x == CommonLiveParameterType.RawUnscaledModeI)))
                    {
                        ParametersToLog.Add(CommonLiveParameterType.RawUnscaledModeI);
                    }
                }
                //sort this amchines trend data that it can be added to full log
                SortedDictionary<DateTime, ModeAnalysisParameters> orderedTrend = new SortedDictionary<DateTime, ModeAnalysisParameters>(TrendData);

                foreach (KeyValuePair<DateTime, ModeAnalysisParameters> trendItem in orderedTrend)
                {
                    //valid log added to each amchines LogValues so use DateTime to index them accordingly
                    CommonLiveParameters LogValuesEntry;
                    // As in the single-parameter overload, an existing timestamp keeps its other
                    // fields and gains these mode and temperature values.
                    if (!LogValues.TryGetValue(trendItem.Key, out LogValuesEntry))
                    {
                        //if this log DateTime is not currently in the log values then add it on
                        LogValuesEntry = new CommonLiveParameters();
                        LogValues.Add(trendItem.Key, LogValuesEntry);
                    }
                    LogValuesEntry.RawUnscaledModeF = trendItem.Value.ModeF;
                    LogValuesEntry.RawUnscaledModeV = trendItem.Value.ModeV;
                    LogValuesEntry.RawUnscaledModeE = trendItem.Value.ModeE;
                    if (LogExtraModes)
                    {
                        LogValuesEntry.RawUnscaledModeA = trendItem.Value.ModeA;
                        LogValuesEntry.RawUnscaledModeI = trendItem.Value.ModeI;
                    }
                    // The three temperatures are stored on every entry but get no column unless
                    // something else adds their types to ParametersToLog.
                    LogValuesEntry.ResonatorTemperature = trendItem.Value.ResonatorTemperature;
                    LogValuesEntry.MaterialTemperature = trendItem.Value.MaterialTemperature;
                    LogValuesEntry.ElectronicsTemperature = trendItem.Value.ElectronicsTemperature;
                }
            }
    }


}
