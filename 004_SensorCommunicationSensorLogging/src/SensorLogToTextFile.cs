using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Resources;
using System.Reflection;
using System.IO;
using SensorCommunication.Contracts;

namespace SensorCommunication.SensorLogging
{
    /// <summary>
    /// Writes several SensorLogs side by side into one UTF-16 tab-separated file: a header block
    /// when constructed, then appended rows on each WriteLogEntries call.
    /// </summary>
    public class SensorLogToTextFile
    {
        /// <summary>
        /// The rm (for accessing local string)
        /// </summary>
        ResourceManager rm;
        /// <summary>
        /// The remote r m (for accessing remote string)
        /// </summary>
        ResourceManager remoteRM;

        /// <summary>
        /// Only entries stamped after this time are written on the next call; it is set to the newest
        /// timestamp written, so entries that arrive later stamped after it are still written.
        /// </summary>
        private DateTime LastWrittenToFile;

        /// <summary>
        /// Initializes a new instance of the <see cref="SensorLogToTextFile"/> class.
        /// </summary>
        /// <param name="FileName">Name of the file.</param>
        /// <param name="SensorLogsToWrite">The sensor logs to write.</param>
        /// <param name="LogRateToWrite">The log rate to write.</param>
        /// <param name="SoftwareVersionInfo">The software version info.</param>
        public SensorLogToTextFile(String FileName, List<SensorLog> SensorLogsToWrite, LogRate LogRateToWrite, String SoftwareVersionInfo)
        {
            // Both assemblies are loaded by name at construction, so a missing assembly makes the
            // constructor throw before any file is created.
            Assembly localAssembly = Assembly.Load("SensorClass");
            rm = new ResourceManager("SensorClass.LanguageFolder.LanguageStrings", localAssembly);

            Assembly remoteAssembly = Assembly.Load("Dalvevio.WPF.Controls");
            remoteRM = new ResourceManager("Dalvevio.WPF.Controls.Resources.LanguageStrings", remoteAssembly);

            this.FileName = FileName;
            //check if drecrtory exists, if not create it, then write first lines into the file
            FileInfo fi = new FileInfo(this.FileName);

            // A bare file name gives an empty DirectoryName, and Directory.CreateDirectory rejects
            // an empty path.
            if (!Directory.Exists(fi.DirectoryName))
            {
                Directory.CreateDirectory(fi.DirectoryName);
            }
            //create the file
            using (StreamWriter LogToWrite = new StreamWriter(this.FileName, false, Encoding.Unicode))
            {
                LogToWrite.NewLine = Environment.NewLine;
                LogToWrite.WriteLine("#===========================================#");
                LogToWrite.WriteLine(SoftwareVersionInfo + " " + rm.GetString("LogFileText"));
                LogToWrite.WriteLine("#===========================================#");
                // Every row's elapsed-seconds column is measured from this moment, so rows stamped
                // earlier show negative seconds.
                LogFileCreatedDate = DateTime.Now;
                LogToWrite.WriteLine(rm.GetString("LogFileCreatedText") + ":\t" + LogFileCreatedDate.ToString());

                String IntervalString;
                switch (LogRateToWrite)
                {
                    case LogRate.OneSecond: IntervalString = "1 " + rm.GetString("SecondsText"); break;
                    case LogRate.FiveSeconds: IntervalString = "5 " + rm.GetString("SecondsText"); break;
                    case LogRate.TenSeconds: IntervalString = "10 " + rm.GetString("SecondsText"); break;
                    case LogRate.OneMinute: IntervalString = "1 " + rm.GetString("MinutesText"); break;
                    case LogRate.TenMinutes: IntervalString = "10 " + rm.GetString("MinutesText"); break;
                    case LogRate.SixtyMinutes: IntervalString = "60 " + rm.GetString("MinutesText"); break;
                    // Any LogRate not listed is shown as 0.04 seconds, with no space before the
                    // unit.
                    default: IntervalString = (0.04).ToString() + rm.GetString("SecondsText"); break;
                }
                LogToWrite.WriteLine(rm.GetString("LogFileIntervalText") + ":\t" + IntervalString); 
                
                String PrefixNullDiscreteAdd = String.Empty;
                foreach (SensorLog log in SensorLogsToWrite)
                {
                    // The padding is ParametersToLog.Count + 2 tabs, which with the label cell and
                    // the value cell gives Count + 4 cells per sensor, the same width as the data
                    // block. For example, 3 parameters give 2 time cells, 3 values and 1
                    // separator, which is 6 cells.
                    String NullRow = String.Empty.PadRight(((log.ParametersToLog.Count) + 2), '\t');
                    PrefixNullDiscreteAdd += rm.GetString("AddressText") + ":\t" + log.Sensor.SensorAddress.ToString() + NullRow;
                }
                LogToWrite.WriteLine(PrefixNullDiscreteAdd);

                String PrefixNullDiscreteName = String.Empty;
                foreach (SensorLog log in SensorLogsToWrite)
                {
                    String NullRow = String.Empty.PadRight(((log.ParametersToLog.Count) + 2), '\t');
                    PrefixNullDiscreteName += rm.GetString("SensorText") + " " + rm.GetString("NameText") + ":\t" + log.Sensor.SensorName.ToString() + NullRow;
                }
                LogToWrite.WriteLine(PrefixNullDiscreteName);

                String PrefixNullDiscreteFW = String.Empty;
                foreach (SensorLog log in SensorLogsToWrite)
                {
                    String NullRow = String.Empty.PadRight(((log.ParametersToLog.Count) + 2), '\t');
                    PrefixNullDiscreteFW += rm.GetString("FirmwareText") + ":\t" + log.Sensor.FirmwareVersion.ToString() + NullRow;
                }
                LogToWrite.WriteLine(PrefixNullDiscreteFW);

                String PrefixNullDiscreteId = String.Empty;
                foreach (SensorLog log in SensorLogsToWrite)
                {
                    String NullRow = String.Empty.PadRight(((log.ParametersToLog.Count) + 2), '\t');
                    PrefixNullDiscreteId += rm.GetString("IDText") + ":\t" + log.Sensor.ID.ToString() + NullRow;
                }
                LogToWrite.WriteLine(PrefixNullDiscreteId);

                String PrefixNullDiscreteFilt = String.Empty;
                foreach (SensorLog log in SensorLogsToWrite)
                {
                    // Only Count + 1 tabs are used here because the value text below already ends
                    // with its own tab.
                    String NullRow = String.Empty.PadRight(((log.ParametersToLog.Count) + 1), '\t');
                    PrefixNullDiscreteFilt += rm.GetString("FiltTimeText") + ":\t";
                    switch (log.Sensor.SmoothingTime)
                    {
                        
                        // SmoothingTime codes 0 to 5 map to the seconds shown; any other code is
                        // printed as its own number of seconds.
                        case 0: PrefixNullDiscreteFilt += (0.0).ToString("F1") + "s\t"; break;
                        case 1: PrefixNullDiscreteFilt += (1.0).ToString("F1") + "s\t"; break;
                        case 2: PrefixNullDiscreteFilt += (2.5).ToString("F1") + "s\t"; break;
                        case 3: PrefixNullDiscreteFilt += (5.0).ToString("F1") + "s\t"; break;
                        case 4: PrefixNullDiscreteFilt += (7.5).ToString("F1") + "s\t"; break;
                        case 5: PrefixNullDiscreteFilt += (10.0).ToString("F1") + "s\t"; break;
                        default: PrefixNullDiscreteFilt += log.Sensor.SmoothingTime.ToString("F1") + "s\t"; break;
                    }
                    PrefixNullDiscreteFilt += NullRow;
                }
                LogToWrite.WriteLine(PrefixNullDiscreteFilt);

                String PrefixNullDiscreteSlewPos = String.Empty;
                foreach (SensorLog log in SensorLogsToWrite)
                {
                    String NullRow = String.Empty.PadRight(((log.ParametersToLog.Count) + 1), '\t');
                    PrefixNullDiscreteSlewPos += rm.GetString("SlewRateText") + " +:\t";
                    switch (log.Sensor.PositiveSlew)
                    {
                        case 0: PrefixNullDiscreteSlewPos += rm.GetString("NoneText") + "\t"; break;
                        case 1: PrefixNullDiscreteSlewPos += rm.GetString("LightText") + "\t"; break;
                        case 2: PrefixNullDiscreteSlewPos += rm.GetString("MediumText") + "\t"; break;
                        case 3: PrefixNullDiscreteSlewPos += rm.GetString("HeavyText") + "\t"; break;
                        // Codes outside 0 to 3 print an empty cell but keep the tab, so the
                        // columns stay aligned.
                        default: PrefixNullDiscreteSlewPos += "\t"; break;
                    }
                    PrefixNullDiscreteSlewPos += NullRow;
                }
                LogToWrite.WriteLine(PrefixNullDiscreteSlewPos); 
                
                String PrefixNullDiscreteSlewNeg = String.Empty;
                foreach (SensorLog log in SensorLogsToWrite)
                {
                    String NullRow = String.Empty.PadRight(((log.ParametersToLog.Count) + 1), '\t');
                    PrefixNullDiscreteSlewNeg += rm.GetString("SlewRateText") + " -:\t";
                    switch (log.Sensor.NegativeSlew)
                    {
                        case 0: PrefixNullDiscreteSlewNeg += rm.GetString("NoneText") + "\t"; break;
                        case 1: PrefixNullDiscreteSlewNeg += rm.GetString("LightText") + "\t"; break;
                        case 2: PrefixNullDiscreteSlewNeg += rm.GetString("MediumText") + "\t"; break;
                        case 3: PrefixNullDiscreteSlewNeg += rm.GetString("HeavyText") + "\t"; break;
                        default: PrefixNullDiscreteSlewNeg += "\t"; break;
                    }
                    PrefixNullDiscreteSlewNeg += NullRow;
                }
                LogToWrite.WriteLine(PrefixNullDiscreteSlewNeg);
                
                String PrefixNullDiscreteDsp = String.Empty;
                foreach (SensorLog log in SensorLogsToWrite)
                {
                    String NullRow = String.Empty.PadRight(((log.ParametersToLog.Count) + 1), '\t');
                    PrefixNullDiscreteDsp += rm.GetString("DSPText") + ":\t";
                    switch (log.Sensor.DSPType)
                    {
                        case 0: PrefixNullDiscreteDsp += rm.GetString("NoneText") + "\t"; break;
                        case 1: PrefixNullDiscreteDsp += rm.GetString("VeryLightText") + "\t"; break;
                        case 2: PrefixNullDiscreteDsp += rm.GetString("LightText") + "\t"; break;
                        case 3: PrefixNullDiscreteDsp += rm.GetString("MediumText") + "\t"; break;
                        case 4: PrefixNullDiscreteDsp += rm.GetString("HeavyText") + "\t"; break;
                        case 5: PrefixNullDiscreteDsp += rm.GetString("VeryHeavyText") + "\t"; break;
                        default: PrefixNullDiscreteDsp += "\t"; break;
                    }
                    PrefixNullDiscreteDsp += NullRow;
                }
                LogToWrite.WriteLine(PrefixNullDiscreteDsp);
                
                String PrefixNullDiscreteProductType = String.Empty;
                foreach (SensorLog log in SensorLogsToWrite)
                {
                    String NullRow = String.Empty.PadRight(((log.ParametersToLog.Count) + 2), '\t');
                    // "x3" gives lowercase hex padded to at least 3 digits, for example 10 becomes
                    // "0x00a".
                    PrefixNullDiscreteProductType += rm.GetString("ProductTypeText") + ":\t0x" + log.Sensor.ProductType.ToString("x3") + NullRow;
                }
                LogToWrite.WriteLine(PrefixNullDiscreteProductType);

                LogToWrite.WriteLine();

                String HeaderLine = String.Empty;
                foreach (SensorLog log in SensorLogsToWrite)
                {
                    // Each sensor block starts with two time columns: the timestamp and the
                    // seconds elapsed since the file was created.
                    HeaderLine += rm.GetString("TimeText") + "\t" + rm.GetString("TimeText") + "(s)\t";//dont need to limit the length of this as it always need to be full date and time (we may need to concatenat a few days data) and also we want to be able to see the date if also showing elapsed seconds
                    foreach (CommonLiveParameterType parameter in log.ParametersToLog)
                    {
                        try
                        {
                            // A missing resource key gives a placeholder heading instead of
                            // leaving the column unnamed, so the header keeps one cell per
                            // parameter.
                            if (String.IsNullOrEmpty(remoteRM.GetString(parameter.ToString())) || remoteRM.GetString(parameter.ToString()) == "")
                            {
                                HeaderLine += "String not found\t";
                            }
                            else
                            {
                                HeaderLine += remoteRM.GetString(parameter.ToString()) + "\t";
                            }
                        }
                        catch
                        {
                            HeaderLine += "String load error\t";
                        }
                    }
                    HeaderLine += "\t";//add an extra tab on the end of each machines logged data to help format the text document
                }
                // The mark columns come once after all sensor blocks and are filled only on rows
                // that carry a marker.
                HeaderLine += rm.GetString("MarkValueText") + "\t";
                HeaderLine += rm.GetString("MarkText") + "\t";

                LogToWrite.WriteLine(HeaderLine);
                LastWrittenToFile = DateTime.Now;
                // MaxTime is set to two minutes here but is not read anywhere in this class.
                MaxTime = new TimeSpan(0,2,0);
            }
        }

        /// <summary>
        /// Gets the name of the file.
        /// </summary>
        /// <value>The name of the file.</value>
        public String FileName { get; set; }

        /// <summary>
        /// Gets or sets the log file created date.
        /// </summary>
        /// <value>The log file created date.</value>
        public DateTime LogFileCreatedDate { get; private set; }
        public TimeSpan MaxTime { get; set; }
        /// <summary>
        /// Gets or sets the last good value, just incase we have a discrete null value we have something worth logging.
        /// </summary>
        private Dictionary<string, CommonLiveParameters> lastGoodValue = new Dictionary<string, CommonLiveParameters>();//for each sensor id store a last good data item

        private static CommonLiveParameters NewLastValue(SensorLog log)
        {
            CommonLiveParameters lastValue = new CommonLiveParameters();
            foreach (CommonLiveParameterType parameter in log.ParametersToLog)
            {
                lastValue.GetType().GetProperty(parameter.ToString()).SetValue(lastValue, -99.0, null);
            }
            return lastValue;
        }

        /// <summary>
        /// Writes the log entries.
        /// </summary>
        /// <param name="LogDataToWrite">The log data to write.</param>
        /// <param name="marker">The marker to write if we have one</param>
        public void WriteLogEntries(ref List<SensorLog> LogDataToWrite, DateTimeMarker marker = null)
        {
            // If the file has been deleted since construction, nothing is written and
            // LastWrittenToFile does not move, so the same data is retried on the next call.
            if (File.Exists(FileName))
            {
                using (StreamWriter LogToWrite = new StreamWriter(FileName, true, Encoding.Unicode)/*append text*/)
                {
                    LogToWrite.NewLine = Environment.NewLine;

                    //variable to store all the lines within
                    Dictionary<String, List<String>> LogDataText = new Dictionary<String, List<String>>();

                    String RowText = String.Empty;
                    DateTime NewestWritten = LastWrittenToFile;

                    foreach (SensorLog log in LogDataToWrite)
                    {
                        List<String> LogDataForThisSensorTextOnly = new List<String>();
                        //sort this amchines trend data that it can be added to full log
                        SortedDictionary<DateTime, CommonLiveParameters> orderedLogValues = new SortedDictionary<DateTime, CommonLiveParameters>(log.LogValues.Where(x=> x.Key > LastWrittenToFile).ToDictionary(k=>k.Key,k=>k.Value));
                        if (orderedLogValues.Count > 0 && orderedLogValues.Keys.Last() > NewestWritten)
                            NewestWritten = orderedLogValues.Keys.Last();

                        foreach (KeyValuePair<DateTime, CommonLiveParameters> logItem in orderedLogValues)
                        {
                            TimeSpan ElaspedTime = logItem.Key - LogFileCreatedDate;
                            RowText += logItem.Key.ToString("s") + "\t" + ElaspedTime.TotalSeconds.ToString("F2")+"\t";//F2 to 2 decimal places
                            foreach (CommonLiveParameterType parameter in log.ParametersToLog)
                            {
                                // -99 is treated as the null placeholder for a reading. A real
                                // reading of -99 cannot be told apart from it.
                                double value = Convert.ToDouble(logItem.Value.GetType().GetProperty(parameter.ToString()).GetValue(logItem.Value, null));
                                //only store the last good value if we are showing data, do not store the last good value just becaue -99 was the place holder value as one of the connections tells -99 on purpose (to stop control)
                                if (value != -99)
                                {
                                    //remember this sensors last value
                                    if (lastGoodValue.ContainsKey(log.Sensor.ID))
                                    {
                                        lastGoodValue[log.Sensor.ID].GetType().GetProperty(parameter.ToString()).SetValue(lastGoodValue[log.Sensor.ID], value, null);
                                    }
                                    else
                                    {
                                        CommonLiveParameters lastValue = NewLastValue(log);
                                        lastValue.GetType().GetProperty(parameter.ToString()).SetValue(lastValue, value, null);
                                        lastGoodValue.Add(log.Sensor.ID, lastValue);
                                    }
                                }
                                else if (lastGoodValue.ContainsKey(log.Sensor.ID))//is there a last good value we can use in place of a discrete null
                                {
                                    // A missing reading is replaced by this sensor's last good
                                    // value for the same parameter; a parameter that never had a
                                    // good value reads the -99 placeholder.
                                    value = Convert.ToDouble(lastGoodValue[log.Sensor.ID].GetType().GetProperty(parameter.ToString()).GetValue(lastGoodValue[log.Sensor.ID], null));
                                }
                                else//allow the null value to pass through as we have no last good value yet
                                {
                                    // The entry stored here holds -99 for every logged parameter,
                                    // so later nulls for this sensor take the fallback branch
                                    // above and still produce -99.
                                    CommonLiveParameters lastValue = NewLastValue(log);
                                    lastGoodValue.Add(log.Sensor.ID, lastValue);
                                    value = -99;
                                }
                                    RowText += value.ToString() + "\t";
                            }
                            RowText += "\t";//add an extra tab on the end of each machines logged data to help format the text document
                            LogDataForThisSensorTextOnly.Add(RowText);
                            RowText = String.Empty;
                        }
                        LogDataText.Add(log.Sensor.ID, LogDataForThisSensorTextOnly);

                        //remove any data that's already been written out to the file
                        foreach (DateTime RemoveKey in log.LogValues.Where(x => x.Key < LastWrittenToFile).Select(pair => pair.Key).ToList())
                        {
                            log.LogValues.Remove(RemoveKey);
                        }
                    }
                
                    //find the longest list of data, we need to scan this far through the lists of data
                    int LongestList = 0;
                    foreach (KeyValuePair<String, List<String>> line in LogDataText)
                    {
                        if (line.Value.Count() > LongestList)
                        {
                            LongestList = line.Value.Count();
                        }
                    }

                    //for each amchine data lines we need to go down the same line concatenating teh data, then when its all concatenated we write it out
                    for (Int32 i = 0; i < LongestList; i++)
                    {
                        RowText = String.Empty;
                        //for each amchine grab each line of data and concatenate it onto the rowtext until we get to the Long file length
                        foreach (KeyValuePair<String, List<String>> line in LogDataText)
                        {
                            if (line.Value.Count() > i)//only trying to grab data that is there (not dealing with those which dont have the correct amount/length of data
                            {
                                RowText += line.Value[i];
                            }
                            else
                            {
                                // If a sensor has fewer rows than the longest list, its cells in
                                // that row are written empty so the columns stay aligned.
                                RowText += String.Empty.PadRight(LogDataToWrite.First(x => x.Sensor.ID == line.Key).ParametersToLog.Count + 3, '\t');
                            }
                        }
                        Boolean RowHasNullValue = RowText.Split('\t').Contains("-99");
                        //finally if we have some data ready to get written out and there's a mark to be written
                        if (i == LongestList - 1 && marker != null)
                        {
                            RowText += marker.YValue + "\t";
                            RowText += marker.Text + "\t";
                        }

                        //want to make sure there's actuall some valid data for every single mchine, ie no value cell of -99
                        if (!RowHasNullValue)
                        {
                            LogToWrite.WriteLine(RowText);
                        }
                    }
                    // Set to the newest entry written, not the current time, so entries that arrive
                    // later stamped before this moment but after that entry are still written.
                    LastWrittenToFile = NewestWritten;
                }
            }
        }
    }
}
