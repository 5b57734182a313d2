/*
 * Writes a sensor's configuration backup as an XML file, and turns several sensor enum codes into
 * localized display text. WriteBackupToFile starts from a SensorConfiguration and refreshes it
 * step by step through SensorProxy when that client is set. It writes a readable summary as XML
 * comments, then machine-readable sections, partly built by reflection over SensorConfiguration
 * and DiagnosticsData. GetModeString and GetResetCause produce some of the summary text, and the
 * static ResourceManager fields supply the labels. Progress goes out through BackupProgressUpdated
 * as a rising percentage, and once the writer exists, a finally block disposes it.
 */
using FenveRia.ViewModels.DatabasePersistenceService;
using FenveRia.ViewModels.SensorNetworkServiceProxy;
using FenveRia.Contracts;
using Infralution.Localization.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Markup;
using System.Xml;
using SensorClass;
using SensorCommunication.Contracts;
using System.Data;
using System.Resources;
using System.Reflection;
using MVVMFramework;
using System.Configuration;


namespace FenveRia.ViewModels.Helpers
{
    /// <summary>
    /// Both static ResourceManager fields are created once, on first use of the type, and every
    /// instance shares them. The SensorClass one loads that assembly by name at that moment, so a
    /// load failure shows up as a type initialization error on first access. Apart from the two
    /// clients and the event subscribers, an instance keeps no state between calls, because
    /// WriteBackupToFile holds everything it reads in local variables.
    /// </summary>
    public class SensorConfigurationBackup
    {
        /// <summary>
        /// Resource Manager
        /// </summary>
        static ResourceManager rm = new ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", Assembly.GetExecutingAssembly());

        /// <summary>
        /// Resource Manager
        /// </summary>
        static ResourceManager sensorClassRM = new ResourceManager("SensorClass.LanguageFolder.LanguageStrings", Assembly.Load("SensorClass"));

        /// <summary>
        /// Sensor Client
        /// </summary>
        public SensorNetworkServiceClient SensorProxy 
        { 
            // WriteBackupToFile reads this property again at each step. Changing it while a backup
            // runs would therefore take some sections from the service and others from stored
            // values.
            get;
            set;
        }

        /// <summary>
        /// Data Client
        /// </summary>
        public DataPersistenceClient DataProxy
        {
            // This is used only for the first configuration lookup in WriteBackupToFile, and only
            // when SensorProxy is null. A failure there is caught, and the passed configuration is
            // used instead.
            get;
            set;
        }

        /// <summary>
        /// Notify if the backup progress was updated
        /// </summary>
        public event EventHandler<BackupUpdateEventArgs> BackupProgressUpdated;

        /// <summary>
        /// Both clients are optional. WriteBackupToFile reads the configuration from DataProxy when
        /// SensorProxy is null, so at least one of them has to be set for the first lookup; it then
        /// skips every sensor read and writes the diagnostics as zero.
        /// </summary>
        public SensorConfigurationBackup(SensorNetworkServiceClient SensorProxy = null, DataPersistenceClient DataProxy = null)
        {
            // The parameters have the same names as the properties, so the this. prefix is what
            // makes these assignments reach the properties rather than the parameters.
            this.SensorProxy = SensorProxy;
            this.DataProxy = DataProxy;
        }

        /// <summary>
        /// Gets the configurable OP variable text description based of SensorClass
        /// </summary>
        /// <param name="OPConfigValue">Enum value to convert into text</param>
        /// <returns>String description of the specified value.</returns>
        public string GetOPConfigStringExtention(int OPConfigValue)
        {
            // Resources are looked up in the SensorClass assembly under the SensorClass base name,
            // using the UI culture, except for the Temperature text on line 125, which uses the
            // thread culture.
            string resultString;                         //Value to return
            //ResourceManager b/c we have a value stored in the array, lets covert it.
            System.Resources.ResourceManager son_resourceManager = new ResourceManager("SensorClass.LanguageFolder.LanguageStrings",
            Assembly.Load("SensorClass"));
            //determine which value is passed, convert it to text
            switch (OPConfigValue)
            {
                // Each case compares against an OPConfigVariable member cast to int. The first
                // three join two resource strings with a space, such as the RawText and
                // MoistureText lookups. ResourceManager.GetString returns null for a missing key,
                // and concatenation treats that null as empty.
                case (int)OPConfigVariable.Raw_1:
                    resultString = son_resourceManager.GetString("RawText",
                        Infralution.Localization.Wpf.CultureManager.UICulture) + " " + son_resourceManager.GetString("MoistureText",
                        Infralution.Localization.Wpf.CultureManager.UICulture); //"Raw Tn";
                    break;
                case (int)OPConfigVariable.Filter_1:
                    resultString = son_resourceManager.GetString("FilteredText",
                        Infralution.Localization.Wpf.CultureManager.UICulture) + " " + son_resourceManager.GetString("MoistureText",
                        Infralution.Localization.Wpf.CultureManager.UICulture); //"Filtered Tn";
                    break;
                case (int)OPConfigVariable.Average_1:
                    resultString = son_resourceManager.GetString("AverageText",
                        Infralution.Localization.Wpf.CultureManager.UICulture) + " "  + son_resourceManager.GetString("MoistureText",
                        Infralution.Localization.Wpf.CultureManager.UICulture); //"Avg Tn";
                    break;
                // From here the suffix is the literal " US", so the result is the RawText,
                // FilteredText, AverageText or RemValueText lookup followed by text that is the
                // same in every culture.
                case (int)OPConfigVariable.Raw_2:
                    resultString = son_resourceManager.GetString("RawText",
                        Infralution.Localization.Wpf.CultureManager.UICulture) + " US";
                    break;
                case (int)OPConfigVariable.Filter_2:
                    resultString = son_resourceManager.GetString("FilteredText",
                        Infralution.Localization.Wpf.CultureManager.UICulture) + " US";
                    break;
                case (int)OPConfigVariable.Average_2:
                    resultString = son_resourceManager.GetString("AverageText",
                        Infralution.Localization.Wpf.CultureManager.UICulture) + " US";
                    break;
                case (int)OPConfigVariable.Rem_2:
                    resultString = son_resourceManager.GetString("RemValueText",
                        Infralution.Localization.Wpf.CultureManager.UICulture) + " US";
                    break;
                // Brix is a fixed literal and is not looked up in any culture.
                case (int)OPConfigVariable.Brix:
                    resultString = "Brix";
                    break;
                case (int)OPConfigVariable.Microstrain:
                    resultString = son_resourceManager.GetString("StrainText",
                        Infralution.Localization.Wpf.CultureManager.UICulture);
                    break;
                case (int)OPConfigVariable.Temperature:
                    resultString = son_resourceManager.GetString("MaterialText",
                        Infralution.Localization.Wpf.CultureManager.UICulture) + " " + son_resourceManager.GetString("TemperatureText");
                    break;

                // Raw2 and Filter2 are members separate from Raw_2 and Filter_2, and they add " US
                // 2" instead of " US".
                case (int)OPConfigVariable.Raw2:
                    resultString = son_resourceManager.GetString("RawText",
                        Infralution.Localization.Wpf.CultureManager.UICulture) + " US 2";
                    break;

                case(int)OPConfigVariable.Filter2:
                    resultString = son_resourceManager.GetString("FilteredText",
                       Infralution.Localization.Wpf.CultureManager.UICulture) + " US 2";
                    break;
                // Any value not listed, including negative ones, gives an empty string rather than
                // an exception.
                default:
                    resultString = "";
                    break;
            }
            return resultString;
        }

        /// <summary>
        /// Converts the reset cause int to a string.
        /// </summary>
        /// <param name="ResetCause">The reset cause as an int</param>
        /// <returns>Reset Cause as a string.</returns>
        public static string GetResetCause(int ResetCause)
        {
            string resultString;                                                    //String stored in sensor to return.

            // A new ResourceManager is built on each call, from the SensorEnumStrings resources of
            // the SensorCommunication.Contracts assembly, which it loads by name. The method is
            // static, so it uses neither rm nor any instance state.
            System.Resources.ResourceManager son_resourceManager = new ResourceManager("SensorCommunication.Contracts.Resources.SensorEnums.SensorEnumStrings",
             System.Reflection.Assembly.Load("SensorCommunication.Contracts"));

            // Each case maps a ResetCause_Byte member to its own resource key, always looked up in
            // the UI culture. WriteBackupToFile therefore gets reset causes in the UI language,
            // even when it writes other labels in English.
            switch (ResetCause)
            {
                case (int)ResetCause_Byte.Normal:
                    resultString = son_resourceManager.GetString("ResetCauseNormalStartUp",
                        Infralution.Localization.Wpf.CultureManager.UICulture);
                    break;
                case (int)ResetCause_Byte.LowSupplyVolt:
                    resultString = son_resourceManager.GetString("ResetCauseLowSupplyVoltage",
                        Infralution.Localization.Wpf.CultureManager.UICulture);
                    break;
                case (int)ResetCause_Byte.IllegalMemAccess:
                    resultString = son_resourceManager.GetString("ResetCauseIllegalMemoryAccess",
                        Infralution.Localization.Wpf.CultureManager.UICulture);
                    break;
                case (int)ResetCause_Byte.RamParityError:
                    resultString = son_resourceManager.GetString("ResetCauseRamParityError",
                        Infralution.Localization.Wpf.CultureManager.UICulture);
                    break;
                case (int)ResetCause_Byte.WatchDogTimeOut:
                    resultString = son_resourceManager.GetString("ResetCauseWatchDogTimeout",
                        Infralution.Localization.Wpf.CultureManager.UICulture);
                    break;
                case (int)ResetCause_Byte.IllegalInstruction:
                    resultString = son_resourceManager.GetString("ResetCauseIllegalInstructionEncountered",
                        Infralution.Localization.Wpf.CultureManager.UICulture);
                    break;
                // A code with no ResetCause_Byte case gives an empty string, so the event log line
                // is still written, with an empty last column.
                default:
                    resultString = "";
                    break;
            }

            return resultString;
        }

        /// <summary>
        /// Called to convert a legacy measurement mode to a string.
        /// </summary>
        /// <param name="ModeToConvert"> The Legacy mode to convert into a string</param>
        /// <returns>The String/Character association with the legacy mode.</returns>
        public string GetModeString(Sensor.Mode ModeToConvert)
        {
            System.Resources.ResourceManager son_resourceManager = new ResourceManager("SensorClass.LanguageFolder.LanguageStrings",
            Assembly.GetExecutingAssembly());
            string modeString;

            // The switch tests the mode's integer value plus one against the Sensor.Mode members,
            // so each input maps to the label of the member whose value is one higher. For
            // example, a value one less than (int)Sensor.Mode.F returns " F". WriteBackupToFile
            // casts stored ints straight to Sensor.Mode before calling this.
            switch ((int)ModeToConvert + 1)
            {
                // Only the Legacy case goes through resources. It uses the static rm and the UI
                // culture, not the culture WriteBackupToFile picks for the file.
                case (int)Sensor.Mode.Legacy:
                    modeString = rm.GetString("ConfigMeasurementMode_Legacy", Infralution.Localization.Wpf.CultureManager.UICulture);
                    break;
                // The letter cases are fixed strings with a leading space, the same in every
                // culture.
                case (int)Sensor.Mode.F:
                    modeString = " " + "F";
                    break;
                case (int)Sensor.Mode.A:
                    modeString = " " + "A";
                    break;
                case (int)Sensor.Mode.V:
                    modeString = " " + "V";
                    break;
                case (int)Sensor.Mode.E:
                    modeString = " " + "E";
                    break;
                case (int)Sensor.Mode.I:
                    modeString = " " + "I";
                    break;
                // Any value that lands outside the listed members gives an empty string.
                default:
                    modeString = string.Empty;
                    break;
            }

            return modeString; 
        }

        /// <summary>
        /// This writes the whole backup to FileName. The order is a readable summary as comments,
        /// then ConfigurationData, CalibrationData, EventLogData and DiagnosticsData inside the
        /// DalvevioSensorBackup root. Any exception after the writer is created propagates, and the
        /// finally block disposes the writer, leaving a partial file.
        /// </summary>
        public void WriteBackupToFile(String FileName, SensorCommunication.Contracts.SensorConfiguration SensorToBackup)
        {
          
           // This is filled only when SensorProxy is set, and it is cleared again for
           // configurations that are not HS0102. So it decides whether CalibrationData gets any
           // points.
           CalibrationRecord[] records;                              //Array of records stored in the sensor
           // Each event log entry read from the service is kept here, so EventLogData can be
           // written after the configuration dump. The list stays empty without SensorProxy.
           List<EventLogEventEntry> eventLogList = new List<EventLogEventEntry>();
           // This starts as the lookup result below, and several service calls later replace or
           // update it. Each section sees whatever the most recent call left.
           SensorConfiguration sensorConfig;                         //Configuration of the sensor

            // This try only covers the choice of starting configuration. Any exception here is
            // swallowed and the method goes on with SensorToBackup itself, including the
            // NullReferenceException thrown when SensorProxy and DataProxy are both null.
            try
            {
                if (SensorProxy == null)
                {
                    // The stored configuration is found by the ID of the passed configuration.
                    sensorConfig = DataProxy.GetSensorConfig(SensorToBackup.ID);
                }
                else
                {
                    // With a connected sensor, the passed configuration goes through
                    // HelperClasses.Copy.CloneObject and is cast back. A failing call or cast
                    // lands in the catch below.
                    sensorConfig = (SensorConfiguration)HelperClasses.Copy.CloneObject(SensorToBackup);
                }
            }
            catch
            {
                // This fallback lets the backup go on with the caller's object when the chosen
                // lookup fails.
                sensorConfig = SensorToBackup;
            }

           //XML Writer for file writing

           XmlWriter filewriter = XmlWriter.Create(FileName);

            // fileCulture sets the language of most labels in the readable summary. It is the UI
            // culture, replaced by English only when the UI culture's IETF tag is exactly "zh"; a
            // specific tag such as "zh-CN" keeps the UI culture. A few labels below still use the
            // UI culture directly.
            try
            {
                //get the appropriate cultureinfo to write the file as (send as en if using chinese).
                System.Globalization.CultureInfo fileCulture = Infralution.Localization.Wpf.CultureManager.UICulture;
                //check if the selected language is chinese.
                if (Infralution.Localization.Wpf.CultureManager.UICulture.IetfLanguageTag == "zh")
                {
                    //Create a reference to the English culture.
                    fileCulture = new System.Globalization.CultureInfo("en");
                }

                //Write the start of the XML document.
                filewriter.WriteStartDocument(true);
                // This is the root element of the file. It stays open until WriteFullEndElement
                // near the end, and every section below is its child.
                filewriter.WriteStartElement("DalvevioSensorBackup");

                // FileInformation comes first and holds only the decimal separator.
                filewriter.WriteStartElement("FileInformation");

                // The separator comes from CultureManager.BaseCulture, for example "," for a
                // culture that writes 1,5. The numeric ToString calls below format with the
                // thread's current culture, so this element describes the base culture and not
                // necessarily every number in the file.
                filewriter.WriteElementString("DecimalSeperator", Infralution.Localization.Wpf.CultureManager.BaseCulture.NumberFormat.NumberDecimalSeparator);

                filewriter.WriteEndElement();

                // ConfigurationData holds the readable summary, written as XML comments, and the
                // property dump written just before it closes. A reader that skips comments sees
                // only the dump.
                filewriter.WriteStartElement("ConfigurationData");

                /**************************/
                /*Header for Sensor comment*/
                /**************************/

                filewriter.WriteComment("\r\n#===========================================#\r\n");
                // This is the version of the assembly running this code, not the sensor firmware
                // version, which is written a few lines later.
                filewriter.WriteComment("        FenveRia: HS0099 v" + Assembly.GetExecutingAssembly().GetName().Version.ToString() + "\r\n");
                filewriter.WriteComment("#===========================================#\r\n");
                filewriter.WriteComment("\r\n");
                // The timestamp uses the "g" format, short date and short time, in the thread's
                // current culture rather than fileCulture.
                filewriter.WriteComment(DateTime.Now.ToString("g") + "\r\n");
                filewriter.WriteComment("\r\n");
                // Each line is a label, a colon, then the value. A null SensorName concatenates as
                // an empty value.
                filewriter.WriteComment(sensorClassRM.GetString("NameText", fileCulture) + ":" + sensorConfig.SensorName + "\r\n");
                filewriter.WriteComment(sensorClassRM.GetString("SensorText", fileCulture) + ":" + sensorConfig.ID + "\r\n");
                filewriter.WriteComment(sensorClassRM.GetString("AddressText", fileCulture) + ":" + sensorConfig.SensorAddress + "\r\n");
                // The firmware line puts a space instead of a colon between label and value.
                filewriter.WriteComment(sensorClassRM.GetString("FirmwareText", fileCulture) + " " + sensorConfig.FirmwareVersion + "\r\n");

                // Progress events are raised synchronously on the calling thread, so a handler
                // that blocks holds up the backup. The null check skips the event when nobody has
                // subscribed.
                if (BackupProgressUpdated != null)
                {
                    // The fixed percentages run 5, 10, 20, 25, 30, 35, 40 and 45, then one step
                    // per event log record, then 100. The 20 step and the per-record steps happen
                    // only for HS0102 configurations.
                    BackupUpdateEventArgs UpdateBackupEventArgs = new BackupUpdateEventArgs() { BackupProgress = 5 }; //5 %
                    BackupProgressUpdated(this, UpdateBackupEventArgs);
                }

                /******************************/
                /*Write the calibration record*/
                /******************************/
                if (SensorProxy != null)
                {
                    //get the sensor coefficients as the name of the calibration is required to roll back a calibration
                    sensorConfig = SensorProxy.GetCalibrationCoefficients(sensorConfig.ID);
                    // GetCalibrationCoefficients has just replaced sensorConfig with the object it
                    // returned, so these two fields are set on that returned object.
                    sensorConfig.CurrentCalibrationInUse = SensorProxy.GetCurrentCalibrationInUseID(sensorConfig.ID);
                    sensorConfig.ConfigCalibrationName = SensorProxy.GetCalibrationName(sensorConfig.ID);
                    // Only the WATER query range is requested. These points feed both the readable
                    // table and the CalibrationData section.
                    records = SensorProxy.GetAllCalibrationPoints(sensorConfig.ID, (int)Sensor.CalibrationQueryRange.WATER);
                }
                else
                {
                    //data service does not save cal records and DSD/coefficients yet!
                    records = null;
                }
                // The calibration heading is written whether or not anything was read. Without
                // SensorProxy, the values below show whatever the starting configuration holds.
                filewriter.WriteComment(sensorClassRM.GetString("SensorText", fileCulture) + " " + sensorClassRM.GetString("ConfigurationText", fileCulture) + "\r\n");

                filewriter.WriteComment(rm.GetString("CalibrationViewModel_Title", fileCulture) + " " + sensorClassRM.GetString("CoeffsText", fileCulture) + "\r\n");

                // These two values come from the service calls above, or from the starting
                // configuration when SensorProxy is null.
                filewriter.WriteComment(sensorClassRM.GetString("CurrentCalibrationInUse", fileCulture) + " = " + sensorConfig.CurrentCalibrationInUse + "\r\n");
                filewriter.WriteComment(sensorClassRM.GetString("ConfigCalibrationName", fileCulture) + " = " + sensorConfig.ConfigCalibrationName + "\r\n");

                // Coefficients are written with "F4", four decimals, so 1.23456 appears as 1.2346.
                // The property dump further down writes the same values with plain ToString().
                filewriter.WriteComment(sensorClassRM.GetString("CoeffText", fileCulture) + " D = " + sensorConfig.CalibrationSSD.ToString("F4") + "\r\n");
                // The legacy A, B and C lines take LegacyText from this assembly's resources and
                // CoeffText from SensorClass.
                filewriter.WriteComment(rm.GetString("LegacyText", fileCulture) + " " + sensorClassRM.GetString("CoeffText", fileCulture) + " A = " + sensorConfig.CalibrationCoefficientA.ToString("F4") + "\r\n");
                filewriter.WriteComment(rm.GetString("LegacyText", fileCulture) + " " + sensorClassRM.GetString("CoeffText", fileCulture) + " B = " + sensorConfig.CalibrationCoefficientB.ToString("F4") + "\r\n");
                filewriter.WriteComment(rm.GetString("LegacyText", fileCulture) + " " + sensorClassRM.GetString("CoeffText", fileCulture) + " C = " + sensorConfig.CalibrationCoefficientC.ToString("F4") + "\r\n");

                // The same A, B, C pattern repeats for each of the five modes F, A, V, E and I,
                // each labelled by its ModeType_ resource key.
                filewriter.WriteComment(rm.GetString("ModeType_ModeF", fileCulture) + " " + sensorClassRM.GetString("CoeffText", fileCulture) + " A = " + sensorConfig.CalibrationCoefficientAModeF.ToString("F4") + "\r\n");
                filewriter.WriteComment(rm.GetString("ModeType_ModeF", fileCulture) + " " + sensorClassRM.GetString("CoeffText", fileCulture) + " B = " + sensorConfig.CalibrationCoefficientBModeF.ToString("F4") + "\r\n");
                filewriter.WriteComment(rm.GetString("ModeType_ModeF", fileCulture) + " " + sensorClassRM.GetString("CoeffText", fileCulture) + " C = " + sensorConfig.CalibrationCoefficientCModeF.ToString("F4") + "\r\n");

                filewriter.WriteComment(rm.GetString("ModeType_ModeA", fileCulture) + " " + sensorClassRM.GetString("CoeffText", fileCulture) + " A = " + sensorConfig.CalibrationCoefficientAModeA.ToString("F4") + "\r\n");
                filewriter.WriteComment(rm.GetString("ModeType_ModeA", fileCulture) + " " + sensorClassRM.GetString("CoeffText", fileCulture) + " B = " + sensorConfig.CalibrationCoefficientBModeA.ToString("F4") + "\r\n");
                filewriter.WriteComment(rm.GetString("ModeType_ModeA", fileCulture) + " " + sensorClassRM.GetString("CoeffText", fileCulture) + " C = " + sensorConfig.CalibrationCoefficientCModeA.ToString("F4") + "\r\n");

                filewriter.WriteComment(rm.GetString("ModeType_ModeV", fileCulture) + " " + sensorClassRM.GetString("CoeffText", fileCulture) + " A = " + sensorConfig.CalibrationCoefficientAModeV.ToString("F4") + "\r\n");
                filewriter.WriteComment(rm.GetString("ModeType_ModeV", fileCulture) + " " + sensorClassRM.GetString("CoeffText", fileCulture) + " B = " + sensorConfig.CalibrationCoefficientBModeV.ToString("F4") + "\r\n");
                filewriter.WriteComment(rm.GetString("ModeType_ModeV", fileCulture) + " " + sensorClassRM.GetString("CoeffText", fileCulture) + " C = " + sensorConfig.CalibrationCoefficientCModeV.ToString("F4") + "\r\n");

                filewriter.WriteComment(rm.GetString("ModeType_ModeE", fileCulture) + " " + sensorClassRM.GetString("CoeffText", fileCulture) + " A = " + sensorConfig.CalibrationCoefficientAModeE.ToString("F4") + "\r\n");
                filewriter.WriteComment(rm.GetString("ModeType_ModeE", fileCulture) + " " + sensorClassRM.GetString("CoeffText", fileCulture) + " B = " + sensorConfig.CalibrationCoefficientBModeE.ToString("F4") + "\r\n");
                filewriter.WriteComment(rm.GetString("ModeType_ModeE", fileCulture) + " " + sensorClassRM.GetString("CoeffText", fileCulture) + " C = " + sensorConfig.CalibrationCoefficientCModeE.ToString("F4") + "\r\n");

                filewriter.WriteComment(rm.GetString("ModeType_ModeI", fileCulture) + " " + sensorClassRM.GetString("CoeffText", fileCulture) + " A = " + sensorConfig.CalibrationCoefficientAModeI.ToString("F4") + "\r\n");
                filewriter.WriteComment(rm.GetString("ModeType_ModeI", fileCulture) + " " + sensorClassRM.GetString("CoeffText", fileCulture) + " B = " + sensorConfig.CalibrationCoefficientBModeI.ToString("F4") + "\r\n");
                filewriter.WriteComment(rm.GetString("ModeType_ModeI", fileCulture) + " " + sensorClassRM.GetString("CoeffText", fileCulture) + " C = " + sensorConfig.CalibrationCoefficientCModeI.ToString("F4") + "\r\n");

                if (BackupProgressUpdated != null)
                {
                    BackupUpdateEventArgs UpdateBackupEventArgs = new BackupUpdateEventArgs() { BackupProgress = 10 }; //10 %
                    BackupProgressUpdated(this, UpdateBackupEventArgs);
                }

                // The calibration table is written only when IsHS0102() is true. For any other
                // configuration, the else branch clears records, so CalibrationData is written
                // empty even if points were read.
                if (sensorConfig.IsHS0102())
                {
                    filewriter.WriteComment(rm.GetString("CalibrationTableText", fileCulture) + "\r\n");

                    // The header columns are tab-separated in the same order as each row below:
                    // sample time, the five mode values, moisture, include flag and note.
                    filewriter.WriteComment(rm.GetString("SampleTimeText", fileCulture) + "\t" + rm.GetString("ModeType_ModeF", fileCulture) + "\t" +
                                            rm.GetString("ModeType_ModeA", fileCulture) + "\t" + rm.GetString("ModeType_ModeV", fileCulture) + "\t" +
                                            rm.GetString("ModeType_ModeE", fileCulture) + "\t" + rm.GetString("ModeType_ModeI", fileCulture) + "\t" +
                                            rm.GetString("MoistureText", fileCulture) + "\t" + rm.GetString("IncludeText", fileCulture) + "\t" +
                                            rm.GetString("NoteText", fileCulture) + "\t" + "\r\n");


                    if (BackupProgressUpdated != null)
                    {
                        BackupUpdateEventArgs UpdateBackupEventArgs = new BackupUpdateEventArgs() { BackupProgress = 20 }; //20 %
                        BackupProgressUpdated(this, UpdateBackupEventArgs);
                    }


                    // records is null without SensorProxy, and the ?? puts an empty array in its
                    // place, so only the header gets written.
                    foreach (CalibrationRecord record in records ?? new CalibrationRecord[0])
                    {
                        // The two rows differ only in the include column, which shows the
                        // localized TrueText or FalseText.
                        if (record.Include == true)
                        {
                            // SampleTime counts minutes from 1 January 2000 at 00:00. For example,
                            // 1500 minutes is 25 hours and prints as 02/01/2000 01:00. The "/" in
                            // the custom format becomes the current culture's date separator, and
                            // all numbers use "F2".
                            filewriter.WriteComment(new DateTime(2000, 1, 1).AddMinutes(record.SampleTime).ToString("dd/MM/yyyy HH:mm") + "\t" + record.ModeF.ToString("F2") + "\t" +
                                                    record.ModeA.ToString("F2") + "\t" + record.ModeV.ToString("F2") + "\t" + record.ModeE.ToString("F2") + "\t" +
                                                    record.ModeI.ToString("F2") + "\t" + record.Moisture.ToString("F2") + "\t" + rm.GetString("TrueText", fileCulture) + "\t" +
                                                    record.Note + "\r\n");
                        }
                        else
                        {
                            filewriter.WriteComment(new DateTime(2000, 1, 1).AddMinutes(record.SampleTime).ToString("dd/MM/yyyy HH:mm") + "\t" + record.ModeF.ToString("F2") + "\t" +
                                                    record.ModeA.ToString("F2") + "\t" + record.ModeV.ToString("F2") + "\t" + record.ModeE.ToString("F2") + "\t" +
                                                    record.ModeI.ToString("F2") + "\t" + record.Moisture.ToString("F2") + "\t" + rm.GetString("FalseText", fileCulture) + "\t" +
                                                    record.Note + "\r\n");
                        }
                    }
                }
                else
                {
                    records = null;
                }

                /***************************/
                /*Configuration Information*/
                /***************************/
                if (SensorProxy != null)
                    SensorProxy.GetSensorModbusSettings(ref sensorConfig);

                /*Get IO Config and write it*/
                if (SensorProxy != null)
                    SensorProxy.GetSensorIOConfiguration(ref sensorConfig);

                // When SensorProxy is set, the ref calls just above refresh sensorConfig with the
                // Modbus and IO settings. These output lines then reflect what the service
                // returned.
                filewriter.WriteComment(sensorClassRM.GetString("AnalogueText", fileCulture) + " " + sensorClassRM.GetString("OutputText", fileCulture) + "\r\n");
                // Enum-like values are turned into text by static helpers on SensorClass.Sensor
                // that take fileCulture. In particular, Sensor.GetOPConfigStringExtention is used
                // here, not the instance method of the same name above.
                filewriter.WriteComment(sensorClassRM.GetString("OPTypeText", fileCulture) + " = " + SensorClass.Sensor.GetOPTypeText(sensorConfig.ConfigOutputType, fileCulture) + "\r\n");
                filewriter.WriteComment(sensorClassRM.GetString("OPVarText", fileCulture) + " 1 = " + Sensor.GetOPConfigStringExtention(sensorConfig.ConfigOutputVariable, fileCulture) + "\r\n");
                // GetModeString receives the stored int cast to Sensor.Mode and gives its Legacy
                // label in the UI culture. This line can therefore differ in language from the
                // rest of the summary.
                filewriter.WriteComment(sensorClassRM.GetString("OPVarText", fileCulture) + " 1 " + sensorClassRM.GetString("ModeText", fileCulture) + " = " + GetModeString((Sensor.Mode)sensorConfig.ConfigOutput1VariableMode) + "\r\n");
                filewriter.WriteComment(sensorClassRM.GetString("OPVarText", fileCulture) + " 2 = " + Sensor.GetOPConfigStringExtention(sensorConfig.ConfigOutput2Variable, fileCulture) + "\r\n");
                filewriter.WriteComment(sensorClassRM.GetString("OPVarText", fileCulture) + " 2 " + sensorClassRM.GetString("ModeText", fileCulture) + " = " + GetModeString((Sensor.Mode)sensorConfig.ConfigOutput2VariableMode) + "\r\n");
                // The high and low moisture limits are printed with two decimals after a "%"
                // label.
                filewriter.WriteComment(sensorClassRM.GetString("HighText", fileCulture) + " % = " + sensorConfig.ConfigOutputHighMoisture.ToString("F2") + "\r\n");
                filewriter.WriteComment(sensorClassRM.GetString("LowText", fileCulture) + " % = " + sensorConfig.ConfigOutputLowMoisture.ToString("F2") + "\r\n");

                filewriter.WriteComment(sensorClassRM.GetString("ConfigMaterialTemperatureLowAlarm", fileCulture) + " = " + sensorConfig.ConfigMaterialTempLowAlarm.ToString("F2") + "\r\n");
                filewriter.WriteComment(sensorClassRM.GetString("ConfigMaterialTemperatureHighAlarm", fileCulture) + " = " + sensorConfig.ConfigMaterialTempHighAlarm.ToString("F2") + "\r\n");

                if (BackupProgressUpdated != null)
                {
                    BackupUpdateEventArgs UpdateBackupEventArgs = new BackupUpdateEventArgs() { BackupProgress = 25 }; //25 %
                    BackupProgressUpdated(this, UpdateBackupEventArgs);
                }

                /*Get and write IO dig settings*/
                filewriter.WriteComment(sensorClassRM.GetString("DigitalText", fileCulture) + " " + sensorClassRM.GetString("InputText", fileCulture) + "/" + sensorClassRM.GetString("OutputText", fileCulture) + "\r\n");
                // Input 1 uses GetInput1Use with ConfigInputUse, while the second line uses
                // GetIO2Use with ConfigIO2Use.
                filewriter.WriteComment(sensorClassRM.GetString("Input1UseText", fileCulture) + " = " + SensorClass.Sensor.GetInput1Use(sensorConfig.ConfigInputUse, fileCulture) + "\r\n");
                filewriter.WriteComment(sensorClassRM.GetString("Input2UseText", fileCulture) + " = " + SensorClass.Sensor.GetIO2Use(sensorConfig.ConfigIO2Use, fileCulture) + "\r\n");


                /*Get and write averaging data*/
                if (SensorProxy != null)
                    SensorProxy.GetSensorAveragingAndAutotrackSettings(ref sensorConfig);

                // When SensorProxy is set, the averaging limits come from the ref refresh just
                // above. Moisture and unscaled limits use "F2".
                filewriter.WriteComment(sensorClassRM.GetString("AveragingText", fileCulture) + "\r\n");
                filewriter.WriteComment(sensorClassRM.GetString("MoistureText", fileCulture) + " " + sensorClassRM.GetString("LowText", fileCulture) + " = " + sensorConfig.AverageIncludeLow.ToString("F2") + "\r\n");
                filewriter.WriteComment(sensorClassRM.GetString("MoistureText", fileCulture) + " " + sensorClassRM.GetString("HighText", fileCulture) + " = " + sensorConfig.AverageIncludeHigh.ToString("F2") + "\r\n");
                filewriter.WriteComment(sensorClassRM.GetString("UnscaledText", fileCulture) + " " + sensorClassRM.GetString("LowText", fileCulture) + " = " + sensorConfig.UnscaledIncludeLow.ToString("F2") + "\r\n");
                filewriter.WriteComment(sensorClassRM.GetString("UnscaledText", fileCulture) + " " + sensorClassRM.GetString("HighText", fileCulture) + " = " + sensorConfig.UnscaledIncludeHigh.ToString("F2") + "\r\n");

                // Sensor.GetAverageHoldDelay turns the hold delay into text, while the two
                // autotrack values use plain ToString() in the current culture.
                filewriter.WriteComment(sensorClassRM.GetString("AvgHoldText", fileCulture) + " " + sensorClassRM.GetString("DelayText", fileCulture) + " = " + Sensor.GetAverageHoldDelay(sensorConfig.AverageHoldDelay, fileCulture) + "\r\n");
                filewriter.WriteComment(sensorClassRM.GetString("ConfigAutotrackTime", fileCulture) + " = " + sensorConfig.AutotrackTime.ToString() + "\r\n");
                filewriter.WriteComment(sensorClassRM.GetString("ConfigAutotrackDeviationThreshold", fileCulture) + " = " + sensorConfig.AutotrackDeviationThreshold.ToString() + "\r\n");

                if (BackupProgressUpdated != null)
                {
                    BackupUpdateEventArgs UpdateBackupEventArgs = new BackupUpdateEventArgs() { BackupProgress = 30 }; //30 %
                    BackupProgressUpdated(this, UpdateBackupEventArgs);
                }

                /*Get and write the signal processing settings*/
                if (SensorProxy != null)
                    SensorProxy.GetSensorFilterSettings(ref sensorConfig);

                // This section follows the same pattern: an optional ref refresh, then one line
                // per setting, with each coded value turned into text in fileCulture by a
                // SensorClass.Sensor helper.
                filewriter.WriteComment(sensorClassRM.GetString("SigProcText", fileCulture) + "\r\n");
                // Both unscaled types go through one helper and differ only by the " 1" and " 2"
                // suffix.
                filewriter.WriteComment(sensorClassRM.GetString("UnscaledType", fileCulture) + " 1 = " + SensorClass.Sensor.GetMeasurementModeStringExtention(sensorConfig.UnscaledType, fileCulture) + "\r\n");
                filewriter.WriteComment(sensorClassRM.GetString("UnscaledType", fileCulture) + " 2 = " + SensorClass.Sensor.GetMeasurementModeStringExtention(sensorConfig.UnscaledType2, fileCulture) + "\r\n");
                filewriter.WriteComment(sensorClassRM.GetString("AveragingModeText", fileCulture) + " = " + SensorClass.Sensor.GetAveragingModeStringExtention(sensorConfig.ConfigAveragingMode, fileCulture) + "\r\n");
                filewriter.WriteComment(sensorClassRM.GetString("FiltTimeText", fileCulture) + " = " + SensorClass.Sensor.GetSmoothingTime(sensorConfig.SmoothingTime, fileCulture) + "\r\n");
                // Positive and negative slew share the SlewRateText label and are told apart by "
                // + =" and " - =".
                filewriter.WriteComment(sensorClassRM.GetString("SlewRateText", fileCulture) + " + = " + SensorClass.Sensor.GetSlewRateStringExtension(sensorConfig.PositiveSlew, fileCulture) + "\r\n");
                filewriter.WriteComment(sensorClassRM.GetString("SlewRateText", fileCulture) + " - = " + SensorClass.Sensor.GetSlewRateStringExtension(sensorConfig.NegativeSlew, fileCulture) + "\r\n");
                filewriter.WriteComment(sensorClassRM.GetString("DSPText", fileCulture) + " = " + SensorClass.Sensor.GetDSPType(sensorConfig.DSPType, fileCulture) + "\r\n");
                filewriter.WriteComment(sensorClassRM.GetString("FilterInclude", fileCulture) + " = " + sensorConfig.FilterInclude.ToString() + "\r\n");

                if (BackupProgressUpdated != null)
                {
                    BackupUpdateEventArgs UpdateBackupEventArgs = new BackupUpdateEventArgs() { BackupProgress = 35 }; //35 %
                    BackupProgressUpdated(this, UpdateBackupEventArgs);
                }

                /*Get and write advanced signal settings*/
                if (SensorProxy != null)
                    SensorProxy.GetSensorSignalCalibrationSettings(ref sensorConfig);

                // Orbiter arm type and calibration type are rendered in
                // Thread.CurrentThread.CurrentUICulture rather than fileCulture, so they do not
                // follow the English substitution made for "zh".
                filewriter.WriteComment(sensorClassRM.GetString("ConfigOrbiterArmType", fileCulture) + " = " + SensorClass.Sensor.GetOrbiterArmType(sensorConfig.ConfigOrbArmType, Thread.CurrentThread.CurrentUICulture) + "\r\n");
                filewriter.WriteComment(sensorClassRM.GetString("OrbiterArmID", fileCulture) + " = " + sensorConfig.OrbiterArmID + "\r\n");
                filewriter.WriteComment(sensorClassRM.GetString("ConfigCalibrationType", fileCulture) + " = " + SensorClass.Sensor.GetCalibrationType(sensorConfig.ConfigCalibrationType, Thread.CurrentThread.CurrentUICulture) + "\r\n");

                // Water and air calibration frequency and amplitude print with two decimals. The
                // temperature offsets and coefficients below print with four.
                filewriter.WriteComment(sensorClassRM.GetString("WaterText", fileCulture) + " " + sensorClassRM.GetString("FrequencyText", fileCulture) + " = " + sensorConfig.FrequencyWaterCalibration.ToString("F2") + "\r\n");
                filewriter.WriteComment(sensorClassRM.GetString("AirText", fileCulture) + " " + sensorClassRM.GetString("FrequencyText", fileCulture) + " = " + sensorConfig.FrequencyAirCalibration.ToString("F2") + "\r\n");
                filewriter.WriteComment(sensorClassRM.GetString("WaterText", fileCulture) + " " + sensorClassRM.GetString("AmplitudeText", fileCulture) + " = " + sensorConfig.AmplitudeWaterCalibration.ToString("F2") + "\r\n");
                filewriter.WriteComment(sensorClassRM.GetString("AirText", fileCulture) + " " + sensorClassRM.GetString("AmplitudeText", fileCulture) + " = " + sensorConfig.AmplitudeAirCalibration.ToString("F2") + "\r\n");
                filewriter.WriteComment(sensorClassRM.GetString("ElectronicsTemperatureOffset", fileCulture) + " = " + sensorConfig.ElectronicsTemperatureOffset.ToString("F4") + "\r\n");
                filewriter.WriteComment(sensorClassRM.GetString("ElectronicsFrequencyCoefficient", fileCulture) + " = " + sensorConfig.ElectronicsFrequencyCoefficient.ToString("F4") + "\r\n");
                filewriter.WriteComment(sensorClassRM.GetString("ElectronicsAmplitudeCoefficient", fileCulture) + " = " + sensorConfig.ElectronicsAmplitudeCoefficient.ToString("F4") + "\r\n");
                filewriter.WriteComment(sensorClassRM.GetString("ResonatorTemperatureOffset", fileCulture) + " = " + sensorConfig.ResonatorTemperatureOffset.ToString("F4") + "\r\n");
                filewriter.WriteComment(sensorClassRM.GetString("ResonatorFrequencyCoefficient", fileCulture) + " = " + sensorConfig.ResonatorFrequencyCoefficient.ToString("F4") + "\r\n");
                filewriter.WriteComment(sensorClassRM.GetString("ResonatorAmplitudeCoefficient", fileCulture) + " = " + sensorConfig.ResonatorAmplitudeCoefficient.ToString("F4") + "\r\n");
                filewriter.WriteComment(sensorClassRM.GetString("MaterialTemperatureOffset", fileCulture) + " = " + sensorConfig.MaterialTemperatureOffset.ToString("F4") + "\r\n");
                filewriter.WriteComment(sensorClassRM.GetString("MaterialFrequencyCoefficient", fileCulture) + " = " + sensorConfig.MaterialFrequencyCoefficient.ToString("F4") + "\r\n");
                filewriter.WriteComment(sensorClassRM.GetString("MaterialAmplitudeCoefficient", fileCulture) + " = " + sensorConfig.MaterialAmplitudeCoefficient.ToString("F4") + "\r\n");
                if (BackupProgressUpdated != null)
                {
                    BackupUpdateEventArgs UpdateBackupEventArgs = new BackupUpdateEventArgs() { BackupProgress = 40 }; //40 %
                    BackupProgressUpdated(this, UpdateBackupEventArgs);
                }

                /*Get and write the diagnostic data*/
                if (SensorProxy != null)
                    SensorProxy.GetSensorDiagnostics(sensorConfig.ID, (int)Sensor.CalibrationQueryRange.WATER);
                // The diagnostics object kept here is used both for the readable summary and for
                // the DiagnosticsData section. Without SensorProxy its values are zero,
                // and the temperatures below are the ones stored with the configuration.
                DiagnosticsData sensorDiagData = SensorProxy != null ? SensorProxy.GetSensorDiagnostics(sensorConfig.ID, (int)Sensor.CalibrationQueryRange.WATER) : new DiagnosticsData { ResonatorGraphData = new List<Point>() };
                // Run time in minutes is fetched once and is written only in DiagnosticsData, not
                // in the readable summary.
                int runTimeInMinutes = SensorProxy != null ? SensorProxy.GetRunTimeInMinutes(sensorConfig.ID) : 0;
                filewriter.WriteComment(sensorClassRM.GetString("DiagnosticsText", fileCulture) + "\r\n");

                // Diagnostic values are concatenated without a format string, so they appear in
                // the current culture's default form.
                filewriter.WriteComment(sensorClassRM.GetString("UncompFreqText", fileCulture) + " = " + sensorDiagData.UncompensatedFrequency + "\r\n");
                filewriter.WriteComment(sensorClassRM.GetString("AmplitudeText", fileCulture) + " = " + sensorDiagData.UncompensatedAmplitude + "\r\n");
                filewriter.WriteComment(sensorClassRM.GetString("ElectronicsTempText", fileCulture) + " = " + sensorDiagData.ElectronicsTemperature + "\r\n");
                filewriter.WriteComment(sensorClassRM.GetString("ResonatorTempText", fileCulture) + " = " + sensorDiagData.ResonatorTemperature + "\r\n");
                filewriter.WriteComment(sensorClassRM.GetString("MaterialTempText", fileCulture) + " = " + sensorDiagData.MaterialTemperature + "\r\n");

                // With SensorProxy, the text from GetMinMaxTemp is split on runs of whitespace,
                // with the minimum first and the maximum second; "12.5   48.25" gives ["12.5",
                // "48.25"]. Without it, the stored MinimumTemperature and MaximumTemperature are
                // turned into strings, so both paths share the parsing below.
                String[] minMaxTemp = SensorProxy != null ? System.Text.RegularExpressions.Regex.Split(SensorProxy.GetMinMaxTemp(sensorConfig.ID), @"\s+") : new[] { sensorConfig.MinimumTemperature.ToString(), sensorConfig.MaximumTemperature.ToString() };

                double minTemp = System.Math.Round(Convert.ToDouble(minMaxTemp[0]), 2);
                double maxTemp = System.Math.Round(Convert.ToDouble(minMaxTemp[1]), 2);

                // These rounded values are written again as the MinimumTemperature and
                // MaximumTemperature elements in DiagnosticsData.
                filewriter.WriteComment(sensorClassRM.GetString("MinText", fileCulture) + " " + sensorClassRM.GetString("TemperatureText", fileCulture) + " = " + minTemp + "\r\n");
                filewriter.WriteComment(sensorClassRM.GetString("MaxText", fileCulture) + " " + sensorClassRM.GetString("TemperatureText", fileCulture) + " = " + maxTemp + "\r\n");

                if (BackupProgressUpdated != null)
                {
                    BackupUpdateEventArgs UpdateBackupEventArgs = new BackupUpdateEventArgs() { BackupProgress = 45 }; //45 %
                    BackupProgressUpdated(this, UpdateBackupEventArgs);
                }

                /*Write the event log data*/

                int i = 45;
                //Write the Title Header

                if (sensorConfig.IsHS0102())
                {
                    // Like the calibration table, the event log table is written only for HS0102
                    // configurations. Otherwise no records are read and EventLogData stays empty.
                    filewriter.WriteComment(rm.GetString("EventLogText", fileCulture) + "\r\n");

                    // The columns are tab-separated in the same order as each row written in the
                    // loop.
                    filewriter.WriteComment(rm.GetString("MinutesRunText", fileCulture) + "\t" + rm.GetString("EventDescriptionText", fileCulture) + "\t" +
                                            rm.GetString("CorruptCountText", fileCulture) + "\t" + rm.GetString("FlashWritesText", fileCulture) + "\t" +
                                            rm.GetString("ResetCountText", fileCulture) + "\t" + rm.GetString("ResetCauseText", fileCulture) + "\r\n");

                    // Record numbers run from 1 to 47, so i climbs from 45 to 92, and the last
                    // event before completion reports 92 percent. The loop and its progress steps
                    // run even without SensorProxy; nothing is then read or written.
                    for (int recordNumber = 1; recordNumber < 48; recordNumber++)
                    {
                        // Each record has its own try, so a failed read or write skips only that
                        // record, and progress still advances.
                        try
                        {
                            if (SensorProxy != null)                                    //Service connected
                            {
                                //Get each record from the service
                                EventLogEventEntry eventLogRecord = SensorProxy.GetEventLogEvent(sensorConfig.ID, recordNumber);
                                // The entry is stored before its comment is written, so a record
                                // whose summary line throws still appears in EventLogData.
                                eventLogList.Add(eventLogRecord);                       //Store it for later

                                // EventDescription is concatenated through its own ToString(). The
                                // reset cause goes through GetResetCause, so that column follows
                                // the UI culture.
                                filewriter.WriteComment(eventLogRecord.MinutesRun + "\t" + eventLogRecord.EventDescription + "\t" +
                                    eventLogRecord.CorruptCount.ToString() + "\t" + eventLogRecord.FlashWrites.ToString() + "\t" +
                                    eventLogRecord.ResetCount.ToString() + "\t" + GetResetCause((int)eventLogRecord.ResestCause) + "\r\n");
                            }
                        }
                        catch
                        {
                        }
                        i++;

                        if (BackupProgressUpdated != null)
                        {
                            BackupUpdateEventArgs UpdateBackupEventArgs = new BackupUpdateEventArgs() { BackupProgress = i }; //i%
                            BackupProgressUpdated(this, UpdateBackupEventArgs);
                        }
                    }
                }


                /*Write the sensor configuration*/

                foreach (PropertyInfo property in typeof(SensorConfiguration).GetProperties())
                {
                    try
                    {
                        // The list of properties comes from the declared SensorConfiguration type,
                        // and each value is read back by name from the runtime object. A getter
                        // that throws, or a null value whose ToString() fails, lands in the catch.
                        object propValue = sensorConfig.GetType().GetProperty(property.Name).GetValue(sensorConfig, null);
                        // Each public property becomes one element named after it, holding the
                        // value's ToString().
                        filewriter.WriteElementString(property.Name, propValue.ToString());
                    }
                    catch
                    {
                        // A failed or null value becomes an empty element, so every property still
                        // has an element of its own.
                        filewriter.WriteElementString(property.Name, string.Empty);
                    }

                }

                // This closes ConfigurationData, which now holds both the readable summary and the
                // property dump.
                filewriter.WriteEndElement();
                /*Write the calibration records*/
                filewriter.WriteStartElement("CalibrationData");

                // records is null without SensorProxy and for non-HS0102 configurations, and in
                // both cases the CalibrationData element is left empty.
                if (records != null)
                {
                    //Write each sensor calibration record
                    int counter = 0;
                    foreach (CalibrationRecord calRecord in records)
                    {
                        // Points are named from Point0 upward, in the order the service returned
                        // them. Points whose Include flag is false are written too.
                        filewriter.WriteStartElement("Point" + counter); //ROOT
                        // These values use plain ToString(), so SampleTime stays in raw minutes
                        // rather than the date shown in the summary table.
                        filewriter.WriteElementString("SampleTime", calRecord.SampleTime.ToString());
                        filewriter.WriteElementString("ModeF", calRecord.ModeF.ToString());
                        filewriter.WriteElementString("ModeA", calRecord.ModeA.ToString());
                        filewriter.WriteElementString("ModeV", calRecord.ModeV.ToString());
                        filewriter.WriteElementString("ModeE", calRecord.ModeE.ToString());
                        filewriter.WriteElementString("ModeI", calRecord.ModeI.ToString());
                        filewriter.WriteElementString("Moisture", calRecord.Moisture.ToString());
                        filewriter.WriteElementString("Include", calRecord.Include.ToString());
                        filewriter.WriteElementString("Note", calRecord.Note.ToString());
                        filewriter.WriteEndElement();
                        counter++;
                    }
                }
                filewriter.WriteEndElement();

                /*Event Logs*/
                filewriter.WriteStartElement("EventLogData");

                // Records are numbered from 0 in the order they were stored, so the first
                // successful read becomes Record0 whatever its record number was.
                int recordCounter = 0;
                foreach (EventLogEventEntry eventLogRecord in eventLogList)
                {
                    filewriter.WriteStartElement("Record" + recordCounter);
                    filewriter.WriteElementString("MinutesRun", eventLogRecord.MinutesRun.ToString());

                    filewriter.WriteStartElement("EventDescription");

                    // Here EventDescription is broken into one element per flag, whereas the
                    // summary printed its ToString().
                    filewriter.WriteElementString("DataInvalid", eventLogRecord.EventDescription.DataInvalid.ToString());
                    filewriter.WriteElementString("Unreliable", eventLogRecord.EventDescription.Unreliable.ToString());
                    filewriter.WriteElementString("Offscale", eventLogRecord.EventDescription.Offscale.ToString());
                    filewriter.WriteElementString("SensorTooHot", eventLogRecord.EventDescription.SensorTooHot.ToString());
                    filewriter.WriteElementString("SensorTooCold", eventLogRecord.EventDescription.SensorTooCold.ToString());
                    filewriter.WriteElementString("AutoTrackStatus", eventLogRecord.EventDescription.AutoTrackStatus.ToString());
                    filewriter.WriteElementString("MaterialTemperatureTooHot", eventLogRecord.EventDescription.MaterialTemperatureTooHot.ToString());
                    filewriter.WriteElementString("MaterialTemperatureTooCold", eventLogRecord.EventDescription.MaterialTemperatureTooCold.ToString());
                    filewriter.WriteElementString("CalibrationOutOfRange", eventLogRecord.EventDescription.CalibrationOutOfRange.ToString());
                    filewriter.WriteElementString("FrequencyOrAmplitudeOutOfRange", eventLogRecord.EventDescription.FrequencyOrAmplitudeOutOfRange.ToString());
                    filewriter.WriteElementString("InternalSupplyVoltageOutOfTolerance", eventLogRecord.EventDescription.InternalSupplyVoltageOutOfTolerance.ToString());
                    filewriter.WriteElementString("RFRecalibrationError", eventLogRecord.EventDescription.RFRecalibrationError.ToString());

                    filewriter.WriteEndElement();

                    filewriter.WriteElementString("CorruptCount", eventLogRecord.CorruptCount.ToString());
                    filewriter.WriteElementString("FlashWrites", eventLogRecord.FlashWrites.ToString());
                    filewriter.WriteElementString("ResetCount", eventLogRecord.ResetCount.ToString());
                    // The reset cause is written as its integer value, not the localized text used
                    // in the summary.
                    filewriter.WriteElementString("ResestCause", Convert.ToInt32(eventLogRecord.ResestCause).ToString());

                    filewriter.WriteEndElement();
                    recordCounter++;
                }

                // This closes EventLogData, which is empty when no entry was stored.
                filewriter.WriteEndElement();

                /*Write the diagnostic info*/
                filewriter.WriteStartElement("DiagnosticsData");

                // These three elements come from the locals computed for the summary, and they
                // precede the reflected DiagnosticsData properties.
                filewriter.WriteElementString("MinimumTemperature", minTemp.ToString());
                filewriter.WriteElementString("MaximumTemperature", maxTemp.ToString());
                filewriter.WriteElementString("RunTime", runTimeInMinutes.ToString());


                // Every public DiagnosticsData property goes through the same reflection pattern
                // as the configuration dump, except ResonatorGraphData.
                foreach (PropertyInfo property in typeof(DiagnosticsData).GetProperties())
                {

                    // ToString() on a list of points gives the type name, not its contents. So the
                    // graph is expanded into Point0, Point1 and so on, each with X and Y children.
                    if (property.Name == "ResonatorGraphData") //array not parseable
                    {
                        filewriter.WriteStartElement("ResonatorGraphData");

                        int counter = 0;
                        // Without SensorProxy the list is empty, so the element has no children.
                        foreach (System.Windows.Point point in sensorDiagData.ResonatorGraphData)
                        {
                            filewriter.WriteStartElement("Point" + counter);
                            filewriter.WriteElementString("X", point.X.ToString());
                            filewriter.WriteElementString("Y", point.Y.ToString());
                            counter++;
                            filewriter.WriteEndElement();
                        }

                        filewriter.WriteEndElement();
                        // continue keeps the generic path below from writing a second
                        // ResonatorGraphData element.
                        continue;
                    }

                    try
                    {
                        object property_value = sensorDiagData.GetType().GetProperty(property.Name).GetValue(sensorDiagData, null);
                        // As in the configuration dump, a null value or a throwing getter gives an
                        // empty element through the catch.
                        filewriter.WriteElementString(property.Name, property_value.ToString());
                    }
                    catch
                    {
                        filewriter.WriteElementString(property.Name, string.Empty);
                    }

                }
                // This closes DiagnosticsData; the root element is still open at this point.
                filewriter.WriteEndElement();
                // This closes the root DalvevioSensorBackup element, always with a separate end
                // tag.
                filewriter.WriteFullEndElement();                                                                                       //Close root element
                // WriteEndDocument would close any element still open. The root is already closed
                // here, so it only ends the document.
                filewriter.WriteEndDocument();

                // 100 percent is reported after the document end is written but before the finally
                // block disposes the writer. Handlers therefore run before the writer is disposed.
                if (BackupProgressUpdated != null)
                {
                    BackupUpdateEventArgs UpdateBackupEventArgs = new BackupUpdateEventArgs() { BackupProgress = 100 }; //100 %
                    BackupProgressUpdated(this, UpdateBackupEventArgs);
                }

            }
            finally
            {
                // Make sure that the writer is properly closed.
                if (filewriter != null) ((IDisposable)filewriter).Dispose();
            }
        }
    }
}
