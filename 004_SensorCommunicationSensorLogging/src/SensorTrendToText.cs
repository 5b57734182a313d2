/*
 * Writes a tab-separated text log. The constructor creates or overwrites the file and writes a
 * localised header describing every sensor, and WriteLogEntries later appends one row per call.
 * Header cells and data cells share one column layout: each sensor occupies a block as wide as its
 * variable count plus three, and two marker columns close the row. The constructor's dictionary
 * and each call's dictionary must list the same sensors in the same order with the same number of
 * variables, or rows drift out from under their headers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Resources;
using System.Reflection;
using SensorCommunication.Contracts;

namespace SensorCommunication.SensorLogging
{
    public class SensorTrendToText
    {
        #region fields
        /// <summary>
        /// Source of the localised header labels; a missing key makes GetString return null, which
        /// concatenates as an empty string.
        /// </summary>
        private ResourceManager rm;
        private ResourceManager remoteRM;
        #endregion


        #region constructors
        public SensorTrendToText(String filename, Dictionary<SensorConfiguration, List<String>> SensorLogs, LogRate loggingRate, string SoftwareVersionInfo )
        {
            // Both resource managers are built from assemblies loaded by name, so construction
            // fails if either assembly cannot be found.
            Assembly SensorAssembly = Assembly.Load("SensorClass");
            rm = new ResourceManager("SensorClass.LanguageFolder.LanguageStrings", SensorAssembly);
            Assembly RemoteAssembly = Assembly.Load("Dalvevio.WPF.Controls");
            remoteRM = new ResourceManager("Dalvevio.WPF.Controls.Resources.LanguageStrings", RemoteAssembly);

            FileName = filename;
            // The target folder is created first, since StreamWriter cannot create missing
            // directories.
            FileInfo fi = new FileInfo(filename);
            if (!Directory.Exists(fi.DirectoryName))
            {
                Directory.CreateDirectory(fi.DirectoryName);
            }

            // Append is false, so an existing log of the same name is replaced by a fresh header.
            using (StreamWriter Writer = new StreamWriter(FileName, false, Encoding.UTF8))
            {
                Writer.NewLine = Environment.NewLine;
                Writer.WriteLine("#===========================================#");
                Writer.WriteLine("" + SoftwareVersionInfo + " " + rm.GetString("LogFileText"));
                Writer.WriteLine("#===========================================#");
                // The creation time anchors the elapsed-seconds column in WriteLogEntries, and
                // LastLogged starts equal to it.
                LogFileCreatedDate = DateTime.Now;
                LastLogged = LogFileCreatedDate;
                Writer.WriteLine(rm.GetString("LogFileCreatedText") + ":\t" + LogFileCreatedDate);

                String LoggingIntervalString;
                // Each rate is turned into a readable interval label; Raw and any unlisted value
                // both read as 0.04 seconds.
                switch(loggingRate)
                {
                    case LogRate.OneSecond:
                        LoggingIntervalString = "1 " + rm.GetString("SecondsText");
                        break;
                    case LogRate.Raw:
                        LoggingIntervalString = "0.04 " + rm.GetString("SecondsText");
                        break;
                    case LogRate.FiveSeconds:
                        LoggingIntervalString = "5 " + rm.GetString("SecondsText");
                        break;
                    case LogRate.TenSeconds:
                        LoggingIntervalString = "10 " + rm.GetString("SecondsText");
                        break;
                    case LogRate.OneMinute:
                        LoggingIntervalString = "1 " + rm.GetString("MinutesText");
                        break;
                    case LogRate.TenMinutes:
                        LoggingIntervalString = "10 "+rm.GetString("MinutesText");
                        break;
                    case LogRate.ThirtyMinutes:
                        LoggingIntervalString = "30 " + rm.GetString("MinutesText");
                        break;
                    case LogRate.SixtyMinutes:
                        LoggingIntervalString = "60 " + rm.GetString("MinutesText");
                        break;
                    default:
                        LoggingIntervalString = "0.04 " + rm.GetString("SecondsText");
                        break;
                }
                Writer.WriteLine(rm.GetString("LogFileIntervalText") + ":\t" + LoggingIntervalString);
                // Each detail row places all sensors side by side, so one line holds every
                // sensor's value for that property.
                String Address = String.Empty;
                foreach (KeyValuePair<SensorConfiguration, List<String>> Sensor in SensorLogs)
                {
                    // Tab padding keeps each sensor's header block as wide as its data block. One
                    // tab after the label plus Count + 2 after the value gives Count + 3, matching
                    // Time, Time(s), the variables and the spacer column. A sensor with two
                    // variables therefore spans five tabs.
                    String PadRight = String.Empty.PadRight(Sensor.Value.Count + 2, '\t');
                    Address = Address + rm.GetString("AddressText") + ":\t" + Sensor.Key.SensorAddress + PadRight;
                }
                
                Writer.WriteLine(Address);

                string SensorName = String.Empty;
                foreach (KeyValuePair<SensorConfiguration, List<String>> Sensor in SensorLogs)
                {
                    String PadRight = String.Empty.PadRight(Sensor.Value.Count + 2, '\t');
                    SensorName = SensorName + rm.GetString("SensorText") + " " + rm.GetString("NameText") + ":\t" + Sensor.Key.SensorName.ToString() + PadRight;
                }
                Writer.WriteLine(SensorName);

                string Firmware = String.Empty;
                foreach (KeyValuePair<SensorConfiguration, List<String>> Sensor in SensorLogs)
                {
                    String PadRight = String.Empty.PadRight(Sensor.Value.Count + 2, '\t');
                    Firmware = Firmware + rm.GetString("FirmwareText") + ":\t" + Sensor.Key.FirmwareVersion.ToString() + PadRight;
                }
                Writer.WriteLine(Firmware);

                string ID = String.Empty;
                foreach (KeyValuePair<SensorConfiguration, List<String>> Sensor in SensorLogs)
                {
                    String PadRight = String.Empty.PadRight(Sensor.Value.Count + 2, '\t');
                    ID = ID + rm.GetString("IDText") + ":\t" + Sensor.Key.ID.ToString() + PadRight;
                }
                Writer.WriteLine(ID);


                String Filt = String.Empty;
                foreach (KeyValuePair<SensorConfiguration, List<String>> Sensor in SensorLogs)
                {
                    // These rows end their value with a tab inside the switch, so one fewer
                    // padding tab (Count + 1) keeps the same block width.
                    String PadRight = String.Empty.PadRight(Sensor.Value.Count + 1, '\t');
                    Filt = Filt + rm.GetString("FiltTimeText") + ":\t";
                    // Smoothing codes 0 to 5 are shown as 0.0, 1.0, 2.5, 5.0, 7.5 and 10.0
                    // seconds; any other value is printed as itself with one decimal, so 12 reads
                    // as 12.0s.
                    switch (Sensor.Key.SmoothingTime)
                    {
                        case 0:
                            Filt = Filt + 0d.ToString("F1") + "s\t";
                            break;
                        case 1:
                            Filt = Filt + 1d.ToString("F1") + "s\t";
                            break;
                        case 2:
                            Filt = Filt + 2.5.ToString("F1") + "s\t";
                            break;
                        case 3:
                            Filt = Filt + 5d.ToString("F1") + "s\t";
                            break;
                        case 4:
                            Filt = Filt + 7.5.ToString("F1") + "s\t";
                            break;
                        case 5:
                            Filt = Filt + 10d.ToString("F1") + "s\t";
                            break;
                        default:
                            Filt = Filt + Sensor.Key.SmoothingTime.ToString("F1") + "s\t";
                            break;
                    }
                    Filt = Filt + PadRight;
                }
                Writer.WriteLine(Filt);

                string PositiveSlew = String.Empty;
                foreach (KeyValuePair<SensorConfiguration, List<String>> Sensor in SensorLogs)
                {
                    String PadRight = String.Empty.PadRight(Sensor.Value.Count + 1, '\t');
                    PositiveSlew = PositiveSlew + rm.GetString("SlewRateText") + " +:\t";
                    // Slew codes 0 to 3 become None, Light, Medium or Heavy labels. Other values
                    // leave the cell empty but still emit its tab, so alignment holds.
                    switch (Sensor.Key.PositiveSlew)
                    {
                        case 0:
                            PositiveSlew = PositiveSlew + rm.GetString("NoneText")+"\t";
                            break;
                        case 1:
                            PositiveSlew = PositiveSlew + rm.GetString("LightText") + "\t";
                            break;
                        case 2:
                            PositiveSlew = PositiveSlew + rm.GetString("MediumText") + "\t";
                            break;
                        case 3:
                            PositiveSlew = PositiveSlew + rm.GetString("HeavyText") + "\t";
                            break;
                        default:
                            PositiveSlew=PositiveSlew+"\t";
                            break;
                    }
                    PositiveSlew = PositiveSlew + PadRight;
                }
                Writer.WriteLine(PositiveSlew);

                string NegativeSlew = String.Empty;
                foreach (KeyValuePair<SensorConfiguration, List<String>> Sensor in SensorLogs)
                {
                    String PadRight = String.Empty.PadRight(Sensor.Value.Count + 1, '\t');
                    NegativeSlew = NegativeSlew + rm.GetString("SlewRateText") + " -:\t";
                    switch (Sensor.Key.NegativeSlew)
                    {
                        case 0:
                            NegativeSlew = NegativeSlew + rm.GetString("NoneText") + "\t";
                            break;
                        case 1:
                            NegativeSlew = NegativeSlew + rm.GetString("LightText") + "\t";
                            break;
                        case 2:
                            NegativeSlew = NegativeSlew + rm.GetString("MediumText") + "\t";
                            break;
                        case 3:
                            NegativeSlew = NegativeSlew + rm.GetString("HeavyText") + "\t";
                            break;
                        default:
                            NegativeSlew=NegativeSlew+"\t";
                            break;
                    }
                    NegativeSlew = NegativeSlew + PadRight;
                }
                Writer.WriteLine(NegativeSlew);

                String DSP = String.Empty;
                foreach (KeyValuePair<SensorConfiguration, List<String>> Sensor in SensorLogs)
                {
                    String PadRight = String.Empty.PadRight(Sensor.Value.Count + 1, '\t');
                    DSP = DSP + rm.GetString("DSPText") + ":\t";
                    // DSP codes 0 to 5 run from None through VeryLight to VeryHeavy; unknown codes
                    // again leave an empty cell.
                    switch (Sensor.Key.DSPType)
                    {
                        case 0:
                            DSP = DSP + rm.GetString("NoneText") + "\t";
                            break;
                        case 1:
                            DSP = DSP + rm.GetString("VeryLightText") + "\t";
                            break;
                        case 2:
                            DSP = DSP + rm.GetString("LightText") + "\t";
                            break;
                        case 3:
                            DSP = DSP + rm.GetString("MediumText") + "\t";
                            break;
                        case 4:
                            DSP = DSP + rm.GetString("HeavyText") + "\t";
                            break;
                        case 5:
                            DSP = DSP + rm.GetString("VeryHeavyText") + "\t";
                            break;
                        default:
                            DSP=DSP+"\t";
                            break;
                    }
                    DSP = DSP + PadRight;
                }
                Writer.WriteLine(DSP);

                string ProductType = String.Empty;
                foreach (KeyValuePair<SensorConfiguration, List<String>> Sensor in SensorLogs)
                {
                    String PadRight = String.Empty.PadRight(Sensor.Value.Count + 2, '\t');
                    // Product type is printed as four lowercase hex digits, so 255 becomes 0x00ff.
                    ProductType = ProductType + rm.GetString("ProductTypeText") + ":\t0x" + Sensor.Key.ProductType.ToString("x4") + PadRight;
                }
                Writer.WriteLine(ProductType);
                // A blank line separates the sensor details from the column headings.
                Writer.WriteLine();


                string Headers = String.Empty;
                // Sensors are walked in the same dictionary order as the detail rows above, so
                // headings and details line up block by block.
                foreach (KeyValuePair<SensorConfiguration, List<String>> Sensor in SensorLogs)
                {
                    // Each sensor's heading block mirrors a data block: wall-clock time, elapsed
                    // seconds, one column per variable name, then an empty spacer.
                    Headers = Headers + rm.GetString("TimeText") + "\t" + rm.GetString("TimeText")+"(s)\t";
                    foreach (String Variable in Sensor.Value)
                    {
                        Headers = Headers + Variable + "\t";
                    }
                    Headers = Headers + "\t";
                }
                // The two marker columns come last, matching the marker value and text that
                // WriteLogEntries appends.
                Headers = Headers + rm.GetString("MarkValueText") + "\t";
                Headers = Headers + rm.GetString("MarkText") + "\t";
                Writer.WriteLine(Headers);

            }
        }

        #endregion

        #region properties 
        public string FileName { get; set; }
        /// <summary>
        /// Set once by the constructor; changing it shifts every later elapsed-seconds value.
        /// </summary>
        public DateTime LogFileCreatedDate { get; set; }
        public DateTime LastLogged { get; set; }

        #endregion


        #region public methods

        /// <summary>
        /// Appends one row covering every sensor in SensorLogs, in dictionary order. If the file no
        /// longer exists, the call writes nothing and LastLogged is left unchanged.
        /// </summary>
        public void WriteLogEntries(Dictionary<SensorConfiguration, List<double>> SensorLogs, DateTimeMarker marker = null)
        {
            if (File.Exists(FileName))
            {
                // Each call reopens the file in append mode and closes it on exit, so no handle is
                // held between rows.
                using (StreamWriter Writer = new StreamWriter(FileName, true, Encoding.UTF8))
                {
                    Writer.NewLine = Environment.NewLine;
                    String LogLine = String.Empty;
                    // LogLine accumulates every sensor's block before a single WriteLine, so each
                    // call adds one row.
                    foreach (SensorConfiguration Header in SensorLogs.Keys)
                    {

                        // Elapsed time is measured from LogFileCreatedDate in seconds to two
                        // decimals: a log created at 10:00:00.000 and called at 10:01:30.257 gives
                        // 90.26.
                        LogLine = LogLine + System.DateTime.Now + "\t" + (new TimeSpan(System.DateTime.Now.Ticks - LogFileCreatedDate.Ticks)).TotalSeconds.ToString("F2") + "\t";

                        foreach (double Variable in SensorLogs[Header])
                        {
                            // Values use the current culture's default formatting, unlike the
                            // fixed two-decimal elapsed column.
                            LogLine = LogLine + Variable.ToString() + "\t";
                        }
                        LogLine = LogLine + "\t";
                    }
                    // Without a marker, the two trailing columns are left out of the row rather
                    // than written empty.
                    if (marker != null)
                    {
                        LogLine = LogLine + marker.YValue.ToString() + "\t";
                        LogLine = LogLine + marker.Text + "\t";
                    }

                    Writer.WriteLine(LogLine);
                    // LastLogged records the time after the row is written, not the timestamps
                    // inside it.
                    LastLogged = System.DateTime.Now;
                }
            }
        }
        #endregion
    }
}
