/*
 * Defines the status, live-data and measurement-mode codes for the sensor, and saves a sensor's
 * settings to a text file and loads them back. BackupSensor writes one "label = value" line per
 * setting. Labels come from localized resource strings in the caller's culture, and coded settings
 * are turned into words or fixed numbers. RestoreSensor reads such a file, learns its language
 * from the localized configuration heading, and collects every line holding '=' into a dictionary.
 * It then maps each value back to a code through the same resource strings, calls the sensor's
 * write methods and commits to flash. GetMeasurementMode and GetOPVariable do the text-to-code
 * reverse lookups, and IsBrixConfiguration decides which coefficient set is saved.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using HydroLinkProtocol;
using System.Resources;
using System.Globalization;

namespace SensorClass
{
    public partial class Sensor
    {
        // Status that can be returned by API functions
        public enum HS_STATUS : int
        {
            HS_SUCCESS = 0,                     // Operation successful
            HS_FAIL = 1,                        // Operation failed
            HS_BUSY = 2,                        // System busy try again later
            NoError = HS_SUCCESS,               // Same as HS_SUCCESS
            Other = 3,                          // Any other failure
            /// <summary>
            /// HS_RT_STATUS_NOTCALIB has its own value 4, distinct from HS_FAIL and Other, so a
            /// caller can tell this status apart from a general failure.
            /// </summary>
            HS_RT_STATUS_NOTCALIB = 4,          // Sensor not calibrated
        }

        // Live Data Command Type
        public enum LiveDataType : int
        {
            /// <summary>
            /// The numbers are set explicitly and do not follow declaration order. Together the
            /// members cover every value from 0 to 13 exactly once; for example,
            /// MaterialTemperature is 6 and RawUnscaled2 is 7. Reordering the lines changes no
            /// code, but editing a number does.
            /// </summary>
            RawMoisture = 0,                    // Raw Moisture Output
            FilteredMoisture = 1,               // Filtered Moisture Output
            AverageMoisture = 2,                // Average Moisture Output
            RawUnscaled = 3,                    // Raw Unscaled Output
            FilteredUnscaled = 4,               // Filtered Unscaled Output
            AverageUnscaled = 5,                // Average Unscaled Output
            RemoteValue = 9,                    // Remote Value Output
            BRIX = 10,                          // BRIX Output
            Strain = 11,                        // Strain Output
            RawUnscaled2 = 7,                   // Raw Unscaled Output 2
            FilteredUnscaled2 = 8,              // Filtered Unscaled Output 2
            ElectronicsTemperature = 12,        // Electronics Board Temperature
            MaterialTemperature = 6,            // Material Temperature
            ResonatorTemperature = 13,          // Resonator Board Temperature

        }

        // Measurement Mode of the sensor
        public enum Mode : int
        {
            /// <summary>
            /// Legacy is -1, and mode_INVALID and None below share that value. Standard through
            /// ModeI take 0 to 4, the same numbers GetMeasurementMode returns for the localized
            /// mode texts.
            /// </summary>
            Legacy = -1,
            Standard = 0,
            ModeA = 1,
            ModeV = 2,
            ModeE = 3,
            ModeI = 4,
            // Each mode also has the names below. Enum.ToString picks one of the names that share
            // a value by a binary search over the values sorted, so this declaration order is the
            // one that makes ToString give the letters F, A, V, E and I that the wire and the
            // property names use.
            mode_INVALID = Legacy,
            mode_FREQ = Standard,
            mode_AMP = ModeA,
            mode_VOLTAGE = ModeV,
            mode_EXC = ModeE,
            mode_INDUCTANCE = ModeI,
            /// <summary>
            /// The single-letter names share values with ModeA, ModeE, ModeV, ModeI and Standard.
            /// Adding another name with an existing value changes no number, but it can change
            /// which name ToString returns.
            /// </summary>
            A = ModeA,
            E = ModeE,
            V = ModeV,
            I = ModeI,
            F = Standard,
            Finish = Standard,
            Aggregate = ModeA,
            Volumetric = ModeV,
            Empty = ModeE,
            Interrogation = ModeI,
            None = Legacy,
            Mode_F = Standard,
            /// <summary>
            /// All is 5, one past ModeI, and is the only member whose value no other name shares.
            /// </summary>
            All = 5,
        }

        // Live Data was updated
        public delegate void LiveDataUpdated();

        // Raised on completion of an Air and Water Calibration
        public delegate void AirWaterCalWrite(Sensor SensorUpdated, HS_STATUS Result);

        /// <summary>
        /// Writes the current sensor values to BackupFile as UTF-16 text, replacing any existing
        /// file. Labels come from the resource set in RequiredCulture, so only a reader comparing
        /// against the same resource strings, as RestoreSensor does, can map them back.
        /// RestoreSensor finds values by label, not by line position, so the order of lines after
        /// the configuration heading can change without breaking restore.
        /// </summary>
        public void BackupSensor(FileInfo BackupFile, CultureInfo RequiredCulture, string SoftwareVersionInfo)
        {
            // Reused for every coded setting below; each switch assigns it in all cases, including
            // default, before it is written.
            string strMessage;

            // Labels are looked up per call in RequiredCulture; ResourceManager falls back to
            // parent or neutral resources when that culture has no entry of its own.
            ResourceManager resxManager = new ResourceManager("SensorClass.LanguageFolder.LanguageStrings", Assembly.GetExecutingAssembly());

            // The folder is created first because StreamWriter cannot open a file in a directory
            // that does not exist.
            if (!Directory.Exists(BackupFile.DirectoryName))
                Directory.CreateDirectory(BackupFile.DirectoryName);

            // append is false, so an existing backup is overwritten. Encoding.Unicode is UTF-16,
            // which RestoreSensor also reads with, so both sides must keep the same encoding.
            StreamWriter oFileWriter = new StreamWriter(BackupFile.FullName, false, System.Text.Encoding.Unicode);
            // Line endings are fixed to CRLF whatever the platform default; ReadLine on restore
            // accepts them.
            oFileWriter.NewLine = "\r\n";

            oFileWriter.WriteLine("#===========================================#");
            // The caller's version text only appears in the header; no line before the
            // configuration heading is stored on restore.
            oFileWriter.WriteLine(" Dalvevio Sensor Backup " + SoftwareVersionInfo); 
            oFileWriter.WriteLine("#===========================================#");
            oFileWriter.WriteLine();
            // Date and time use the short "g" pattern of RequiredCulture. The line has no '=', so
            // restore never stores it.
            oFileWriter.WriteLine(DateTime.Now.ToString("g", RequiredCulture));
            oFileWriter.WriteLine();
            // Name, ID and address are joined with ':' rather than '='. Restore therefore skips
            // these identity lines and leaves the target sensor's name and address as they are.
            oFileWriter.WriteLine(resxManager.GetString("NameText", RequiredCulture) + ":" + SensorName);
            oFileWriter.WriteLine(resxManager.GetString("SensorText", RequiredCulture) + ":" + ID);
            oFileWriter.WriteLine(resxManager.GetString("AddressText", RequiredCulture) + ":" + SensorAddress.ToString());
            // This heading, SensorText plus a space plus ConfigurationText in RequiredCulture, is
            // the marker RestoreSensor searches for to learn the file's language. Only lines after
            // it are parsed.
            oFileWriter.WriteLine(resxManager.GetString("SensorText", RequiredCulture) + " " + resxManager.GetString("ConfigurationText", RequiredCulture));
            oFileWriter.WriteLine();

            // Only one coefficient set is written, picked by IsBrixConfiguration. Both sets use
            // the keys A to D, so restore tells them apart by the heading line written just above
            // them.
            if (IsBrixConfiguration())
            {
                // The word "Brix" is a literal, not a resource, so this heading is "Brix "
                // followed by the localized CoeffsText. That is exactly the text RestoreSensor
                // compares against.
                oFileWriter.WriteLine("Brix " + resxManager.GetString("CoeffsText", RequiredCulture));
                // Brix coefficients keep two decimals: 1.236 is saved as "1.24" and restored as
                // 1.24. ToString is given no culture here, so the current thread culture sets the
                // decimal separator.
                oFileWriter.WriteLine("A = " + BrixCoeffA.ToString("F2"));
                oFileWriter.WriteLine("B = " + BrixCoeffB.ToString("F2"));
                oFileWriter.WriteLine("C = " + BrixCoeffC.ToString("F2"));
                oFileWriter.WriteLine("D = " + BrixCoeffD.ToString("F2"));
            }
            else
            {
                oFileWriter.WriteLine(resxManager.GetString("MoistureText", RequiredCulture) + " % " + resxManager.GetString("CoeffsText", RequiredCulture));
                // Moisture coefficients keep four decimals, so 0.123456 is stored as "0.1235". The
                // line labelled D holds CalibrationSSD, and restore sends D back through
                // WriteCalibrationSSD.
                oFileWriter.WriteLine("A = " + CalibrationCoefficientA.ToString("F4"));
                oFileWriter.WriteLine("B = " + CalibrationCoefficientB.ToString("F4"));
                oFileWriter.WriteLine("C = " + CalibrationCoefficientC.ToString("F4"));
                oFileWriter.WriteLine("D = " + CalibrationSSD.ToString("F4"));
            }

            // The output type text comes from GetOPTypeText. Restore recognises "4-20mA", "0-20mA
            // (0-10V)" and the localized CompatibilityText, and leaves the type unchanged for any
            // other text.
            oFileWriter.WriteLine(resxManager.GetString("OPTypeText", RequiredCulture) + " = " + GetOPTypeText(ConfigOutputType, RequiredCulture));
            // Both output variables are saved as text and turned back into indexes by
            // GetOPVariable, which returns 0 for text it does not recognise.
            oFileWriter.WriteLine(resxManager.GetString("OPVarText", RequiredCulture) + " 1 = " + GetOPConfigStringExtention(ConfigOutputVariable, RequiredCulture));
            oFileWriter.WriteLine(resxManager.GetString("OPVarText", RequiredCulture) + " 2 = " + GetOPConfigStringExtention(ConfigOutput2Variable, RequiredCulture));
            // These keys end in " %", unlike the averaging keys written later, which join
            // MoistureText with HighText or LowText without '%'. Each limit therefore gets its own
            // dictionary entry on restore.
            oFileWriter.WriteLine(resxManager.GetString("HighText", RequiredCulture) + " % = " + ConfigOutputHighMoisture.ToString("F2"));
            oFileWriter.WriteLine(resxManager.GetString("LowText", RequiredCulture) + " % = " + ConfigOutputLowMoisture.ToString("F2"));
            // This section heading has no '=', so restore skips it.
            oFileWriter.WriteLine(resxManager.GetString("DigitalText", RequiredCulture) + " " + resxManager.GetString("InputText", RequiredCulture) + "/" + resxManager.GetString("OutputText", RequiredCulture));

            // Input 1 use codes 0 to 2 are saved as words. Any other code writes an empty value,
            // which restore matches against none of the three texts, so the input use stays
            // unchanged.
            switch (ConfigInputUse)
            {
                case 0:
                    strMessage = resxManager.GetString("UnusedText", RequiredCulture);
                    break;
                case 1:
                    strMessage = resxManager.GetString("AvgHoldText", RequiredCulture);
                    break;
                case 2:
                    strMessage = resxManager.GetString("MoisTempText", RequiredCulture);
                    break;
                default:
                    strMessage = "";
                    break;
            }

            oFileWriter.WriteLine(resxManager.GetString("Input1UseText", RequiredCulture) + " = " + strMessage);

            // IO 2 codes 1 to 4 append the localized OutputText in parentheses; code 2, for
            // example, becomes BinEmptyText + " (" + OutputText + ")". Restore builds the same
            // strings to compare, so the suffix format must match on both sides.
            switch (ConfigIO2Use)
            {
                case 0:
                    strMessage = resxManager.GetString("UnusedText", RequiredCulture);
                    break;
                case 1:
                    strMessage = resxManager.GetString("MoisTempText", RequiredCulture) + " (" + resxManager.GetString("OutputText", RequiredCulture) + ")";
                    break;
                case 2:
                    strMessage = resxManager.GetString("BinEmptyText", RequiredCulture) + " (" + resxManager.GetString("OutputText", RequiredCulture) + ")";
                    break;
                case 3:
                    strMessage = resxManager.GetString("DataInvalidText", RequiredCulture) + " (" + resxManager.GetString("OutputText", RequiredCulture) + ")";
                    break;
                case 4:
                    strMessage = resxManager.GetString("ProbeOKText", RequiredCulture) + " (" + resxManager.GetString("OutputText", RequiredCulture) + ")";
                    break;
                default:
                    strMessage = "";
                    break;
            }

            oFileWriter.WriteLine(resxManager.GetString("Input2UseText", RequiredCulture) + " = " + strMessage);
            oFileWriter.WriteLine(resxManager.GetString("AveragingText", RequiredCulture));
            oFileWriter.WriteLine(resxManager.GetString("MoistureText", RequiredCulture) + " " + resxManager.GetString("LowText", RequiredCulture) + " = " + AverageIncludeLow.ToString("F2"));
            oFileWriter.WriteLine(resxManager.GetString("MoistureText", RequiredCulture) + " " + resxManager.GetString("HighText", RequiredCulture) + " = " + AverageIncludeHigh.ToString("F2"));
            oFileWriter.WriteLine(resxManager.GetString("UnscaledText", RequiredCulture) + " " + resxManager.GetString("LowText", RequiredCulture) + " = " + UnscaledIncludeLow.ToString("F2"));
            oFileWriter.WriteLine(resxManager.GetString("UnscaledText", RequiredCulture) + " " + resxManager.GetString("HighText", RequiredCulture) + " = " + UnscaledIncludeHigh.ToString("F2"));

            // The hold delay code is saved as a fixed decimal string: code 3 becomes "1.5", and
            // restore maps "1.5" back to 3. These literals use '.' in every culture and are
            // compared as text, so they must stay identical on both sides. Codes above 5 write an
            // empty value, which restore ignores.
            switch (AverageHoldDelay)
            {
                case 0:
                    strMessage = "0";
                    break;
                case 1:
                    strMessage = "0.5";
                    break;
                case 2:
                    strMessage = "1.0";
                    break;
                case 3:
                    strMessage = "1.5";
                    break;
                case 4:
                    strMessage = "2.0";
                    break;
                case 5:
                    strMessage = "5.0";
                    break;
                default:
                    strMessage = "";
                    break;
            }

            oFileWriter.WriteLine(resxManager.GetString("AvgHoldText", RequiredCulture) + " " + resxManager.GetString("DelayText", RequiredCulture) + " = " + strMessage);
            oFileWriter.WriteLine(resxManager.GetString("SigProcText", RequiredCulture));

            // Smoothing codes 0 to 5 are saved as the listed decimal strings. Any other value is
            // written as its plain number: 8 becomes "8", and restore's final else turns it back
            // into 8 with Convert.ToInt32.
            switch (SmoothingTime)
            {
                case 0:
                    strMessage = "0";
                    break;
                case 1:
                    strMessage = "1.0";
                    break;
                case 2:
                    strMessage = "2.5";
                    break;
                case 3:
                    strMessage = "5.0";
                    break;
                case 4:
                    strMessage = "7.5";
                    break;
                case 5:
                    strMessage = "10.0";
                    break;
                default:
                    strMessage = SmoothingTime.ToString();
                    break;
            }

            oFileWriter.WriteLine(resxManager.GetString("FiltTimeText", RequiredCulture) + " = " + strMessage);
            // Slew rates are written through GetSlewRateStringExtension. Restore understands only
            // the localized None, Light, Medium and Heavy texts, as codes 0 to 3, and leaves the
            // slew unchanged for any other text.
            oFileWriter.WriteLine(resxManager.GetString("SlewRateText", RequiredCulture) + " + = " + GetSlewRateStringExtension(PositiveSlew, RequiredCulture));
            oFileWriter.WriteLine(resxManager.GetString("SlewRateText", RequiredCulture) + " - = " + GetSlewRateStringExtension(NegativeSlew, RequiredCulture));

            // DSP types 0 to 5 map to None through VeryHeavy. Restore uses the same six resource
            // keys, in the same order, to recover the code.
            switch (DSPType)
            {
                case 0:
                    strMessage = resxManager.GetString("NoneText", RequiredCulture);
                    break;
                case 1:
                    strMessage = resxManager.GetString("VeryLightText", RequiredCulture);
                    break;
                case 2:
                    strMessage = resxManager.GetString("LightText", RequiredCulture);
                    break;
                case 3:
                    strMessage = resxManager.GetString("MediumText", RequiredCulture);
                    break;
                case 4:
                    strMessage = resxManager.GetString("HeavyText", RequiredCulture);
                    break;
                case 5:
                    strMessage = resxManager.GetString("VeryHeavyText", RequiredCulture);
                    break;
                default:
                    strMessage = "";
                    break;
            }

            oFileWriter.WriteLine(resxManager.GetString("DSPText", RequiredCulture) + " = " + strMessage);
            // In the diagnostics section, temperatures are written with plain ToString and
            // coefficients and offsets with four decimals. Of these lines, restore reads back only
            // the electronics frequency coefficient; the rest stay in the file only.
            oFileWriter.WriteLine(resxManager.GetString("DiagnosticsText", RequiredCulture));
            oFileWriter.WriteLine(resxManager.GetString("ElectronicText", RequiredCulture) + " " + resxManager.GetString("TemperatureText", RequiredCulture) + " = " + ElectronicsTemperature.ToString());
            oFileWriter.WriteLine(resxManager.GetString("ResonatorText", RequiredCulture) + " " + resxManager.GetString("TemperatureText", RequiredCulture) + " = " + ResonatorTemperature.ToString());
            oFileWriter.WriteLine(resxManager.GetString("MaterialText", RequiredCulture) + " " + resxManager.GetString("TemperatureText", RequiredCulture) + " = " + MaterialTemperature.ToString());
            oFileWriter.WriteLine(resxManager.GetString("FrequencyText", RequiredCulture) + " " + resxManager.GetString("CoeffsText", RequiredCulture));
            // Its key, ElectronicText + " " + CoeffsText, is the one RestoreSensor looks up. The
            // amplitude lines below carry longer keys containing TempCompText, so they do not
            // collide with it.
            oFileWriter.WriteLine(resxManager.GetString("ElectronicText", RequiredCulture) + " " + resxManager.GetString("CoeffsText", RequiredCulture) + " = " + ElectronicsFrequencyCoefficient.ToString("F4"));
            oFileWriter.WriteLine(resxManager.GetString("ResonatorText", RequiredCulture) + " " + resxManager.GetString("CoeffsText", RequiredCulture) + " = " + ResonatorFrequencyCoefficient.ToString("F4"));
            oFileWriter.WriteLine(resxManager.GetString("MaterialText", RequiredCulture) + " " + resxManager.GetString("CoeffsText", RequiredCulture) + " = " + MaterialFrequencyCoefficient.ToString("F4"));
            oFileWriter.WriteLine(resxManager.GetString("AmplitudeText", RequiredCulture) + " " + resxManager.GetString("ElectronicText", RequiredCulture) + " " + resxManager.GetString("TempCompText", RequiredCulture) + " " + resxManager.GetString("CoeffsText", RequiredCulture) + " = " + ElectronicsAmplitudeCoefficient.ToString("F4"));
            oFileWriter.WriteLine(resxManager.GetString("AmplitudeText", RequiredCulture) + " " + resxManager.GetString("ResonatorText", RequiredCulture) + " " + resxManager.GetString("TempCompText", RequiredCulture) + " " + resxManager.GetString("CoeffsText", RequiredCulture) + " = " + ResonatorAmplitudeCoefficient.ToString("F4"));
            oFileWriter.WriteLine(resxManager.GetString("AmplitudeText", RequiredCulture) + " " + resxManager.GetString("MaterialText", RequiredCulture) + " " + resxManager.GetString("TempCompText", RequiredCulture) + " " + resxManager.GetString("CoeffsText", RequiredCulture) + " = " + MaterialAmplitudeCoefficient.ToString("F4"));
            oFileWriter.WriteLine(resxManager.GetString("ElectronicText", RequiredCulture) + " " + resxManager.GetString("OffsetText", RequiredCulture) + " = " + ElectronicsTemperatureOffset.ToString("F4"));
            oFileWriter.WriteLine(resxManager.GetString("ResonatorText", RequiredCulture) + " " + resxManager.GetString("OffsetText", RequiredCulture) + " = " + ResonatorTemperatureOffset.ToString("F4"));
            oFileWriter.WriteLine(resxManager.GetString("MaterialText", RequiredCulture) + " " + resxManager.GetString("OffsetText", RequiredCulture) + " = " + MaterialTemperatureOffset.ToString("F4"));
            oFileWriter.WriteLine(resxManager.GetString("MinText", RequiredCulture) + " " + resxManager.GetString("TemperatureText", RequiredCulture) + " = " + MinimumTemperature.ToString());
            oFileWriter.WriteLine(resxManager.GetString("MaxText", RequiredCulture) + " " + resxManager.GetString("TemperatureText", RequiredCulture) + " = " + MaximumTemperature.ToString());
            // Air and water calibration points are saved with two decimals; 1234.567, for example,
            // becomes "1234.57".
            oFileWriter.WriteLine(resxManager.GetString("WaterText", RequiredCulture) + " = " + FrequencyWaterCalibration.ToString("F2"));
            oFileWriter.WriteLine(resxManager.GetString("AirText", RequiredCulture) + " = " + FrequencyAirCalibration.ToString("F2"));
            oFileWriter.WriteLine(resxManager.GetString("AmplitudeText", RequiredCulture) + " " + resxManager.GetString("WaterText", RequiredCulture) + " = " + AmplitudeWaterCalibration.ToString("F2"));
            oFileWriter.WriteLine(resxManager.GetString("AmplitudeText", RequiredCulture) + " " + resxManager.GetString("AirText", RequiredCulture) + " = " + AmplitudeAirCalibration.ToString("F2"));

            // Takes the first two letters of the culture name: "de-DE" gives "de" and the value
            // "4". Languages not listed write an empty value. A culture name shorter than two
            // characters makes Substring throw ArgumentOutOfRangeException, and the file is left
            // unfinished.
            switch (RequiredCulture.Name.Substring(0, 2))
            {
                case "en":
                    strMessage = "0";
                    break;
                case "nl":
                    strMessage = "2";
                    break;
                case "fr":
                    strMessage = "3";
                    break;
                case "de":
                    strMessage = "4";
                    break;
                case "it":
                    strMessage = "5";
                    break;
                case "es":
                    strMessage = "6";
                    break;
                case "ru":
                    strMessage = "8";
                    break;
                default:
                    strMessage = "";
                    break;
            }

            // The language number is stored, but RestoreSensor does not read it; restore takes the
            // file language from the configuration heading instead.
            oFileWriter.WriteLine(resxManager.GetString("LanguageText", RequiredCulture) + " = " + strMessage);
            oFileWriter.WriteLine(resxManager.GetString("FirmwareText", RequiredCulture));
            // The firmware version line has no '=', so it is not restored.
            oFileWriter.WriteLine(resxManager.GetString("VersionText", RequiredCulture) + " " + FirmwareVersion);
            // Measurement modes are written through GetMeasurementModeStringExtention, and restore
            // turns the text back into 0 to 4 with GetMeasurementMode.
            oFileWriter.WriteLine(resxManager.GetString("MeasurementModeText", RequiredCulture) + " = " + GetMeasurementModeStringExtention(UnscaledType, RequiredCulture));
            oFileWriter.WriteLine(resxManager.GetString("MeasurementModeText", RequiredCulture) + " 2 = " + GetMeasurementModeStringExtention(UnscaledType2, RequiredCulture));
            // Close flushes the buffered text to disk; until this call the file may be incomplete.
            oFileWriter.Close();
        }
        /// <summary>
        /// Reverses the localized mode names by comparing MeasurementMode with each mode text in
        /// RequiredCulture, returning 0 to 4 to match Mode.Standard through Mode.ModeI. The first
        /// match wins, and text that matches none also returns 0, so an unrecognised value restores
        /// as Standard. The comparison is exact and case-sensitive, so the caller must trim the
        /// value first, as RestoreSensor does.
        /// </summary>
        public static int GetMeasurementMode(string MeasurementMode, CultureInfo RequiredCulture)
        {
            ResourceManager resxManager = new ResourceManager("SensorClass.LanguageFolder.LanguageStrings", Assembly.GetExecutingAssembly());

            if (resxManager.GetString("StdModeText", RequiredCulture) == MeasurementMode)
                return 0;
            else if (resxManager.GetString("ModeAText", RequiredCulture) == MeasurementMode)
                return 1;
            else if (resxManager.GetString("ModeVText", RequiredCulture) == MeasurementMode)
                return 2;
            else if (resxManager.GetString("ModeEText", RequiredCulture) == MeasurementMode)
                return 3;
            else if (resxManager.GetString("ModeIText", RequiredCulture) == MeasurementMode)
                return 4;
            else
                return 0;
        }
        /// <summary>
        /// True only when the first output variable code is 11. BackupSensor uses this to save the
        /// Brix coefficients instead of the moisture ones.
        /// </summary>
        public bool IsBrixConfiguration()
        {
            if (ConfigOutputVariable == 11)
                return true;
            else
                return false;

        }
        /// <summary>
        /// Turns an output-variable text back into an index from 0 to 11 by rebuilding each
        /// candidate from resource words in RequiredCulture. For example, FilteredText + " US"
        /// gives 4 and RawText + " US 2" gives 10. "Brix" is compared as a literal in every
        /// language. Checks run in order and the first exact, case-sensitive match wins; unknown
        /// text returns 0, the same as raw moisture.
        /// </summary>
        private static int GetOPVariable(string TextOPVariable, CultureInfo RequiredCulture)
        {
            ResourceManager resxManager = new ResourceManager("SensorClass.LanguageFolder.LanguageStrings", Assembly.GetExecutingAssembly());

            if (resxManager.GetString("RawText", RequiredCulture) + " " + resxManager.GetString("MoistureText", RequiredCulture) == TextOPVariable)
                return 0;
            else if (resxManager.GetString("FilteredText", RequiredCulture) + " " + resxManager.GetString("MoistureText", RequiredCulture) == TextOPVariable)
                return 1;
            else if (resxManager.GetString("AverageText", RequiredCulture) + " " + resxManager.GetString("MoistureText", RequiredCulture) == TextOPVariable)
                return 2;
            else if (resxManager.GetString("RawText", RequiredCulture) + " US" == TextOPVariable)
                return 3;
            else if (resxManager.GetString("FilteredText", RequiredCulture) + " US" == TextOPVariable)
                return 4;
            else if (resxManager.GetString("AverageText", RequiredCulture) + " US" == TextOPVariable)
                return 5;
            else if (resxManager.GetString("RemValueText", RequiredCulture) == TextOPVariable)
                return 6;
            else if ("Brix" == TextOPVariable)
                return 7;
            else if (resxManager.GetString("StrainText", RequiredCulture) == TextOPVariable)
                return 8;
            else if (resxManager.GetString("MaterialText", RequiredCulture) + " " + resxManager.GetString("TemperatureText", RequiredCulture) == TextOPVariable)
                return 9;
            else if (resxManager.GetString("RawText", RequiredCulture) + " US 2" == TextOPVariable)
                return 10;
            else if (resxManager.GetString("FilteredText", RequiredCulture) + " US 2" == TextOPVariable)
                return 11;
            else
                return 0;
        }
        /// <summary>
        /// Reads a file written by BackupSensor and writes its settings to the sensor section by
        /// section, then commits to flash. Progress is reported as 0, 15, 30, 45, 60, 75, 90 and
        /// 100. Any exception is caught and reported as RestoreSensorComplete(false) without being
        /// rethrown: a missing file, a missing key or an unparsable number all end this way. Writes
        /// made before the failure are not undone, and the flash commit is skipped.
        /// </summary>
        public void RestoreSensor(string FileName)
        {
            try
            {
                // Progress is raised only when a handler is attached; the null check keeps the
                // call from throwing when none is.
                if (RestoreSensorProgress != null) RestoreSensorProgress(0);
                ResourceManager resxManager = new ResourceManager("SensorClass.LanguageFolder.LanguageStrings", Assembly.GetExecutingAssembly());
                // English is the fallback when no heading is found. In that case the first loop
                // has already read to the end, the second loop stores nothing, and the first
                // lookup of "A" throws, ending in a false result.
                CultureInfo cultureInfoSensorFile = CultureInfo.CreateSpecificCulture("en");
                // This reader must use the same UTF-16 encoding BackupSensor writes with, or no
                // label will match.
                StreamReader fileReader = new StreamReader(FileName, System.Text.Encoding.Unicode);
                // Maps the configuration heading, as it reads in each supported language, to that
                // culture.
                Dictionary<string, CultureInfo> cultureInfo = new Dictionary<string, CultureInfo>();
                Dictionary<string, string> sensorConfiguration = new Dictionary<string, string>();
                // Set when the Brix coefficient heading is seen; it decides which writers receive
                // the values A to D.
                bool brixFile = false;
                // Add Sensor Configuration text for different languages - needed to access file values.
                cultureInfo.Add(resxManager.GetString("SensorText", CultureInfo.CreateSpecificCulture("en")) + " " + resxManager.GetString("ConfigurationText", CultureInfo.CreateSpecificCulture("en")), CultureInfo.CreateSpecificCulture("en"));
                // Seven languages are registered: en, de, es, fr, nl, ru and it. If two of them
                // produced the same heading text, Add would throw on the duplicate key and the
                // restore would fail at once.
                cultureInfo.Add(resxManager.GetString("SensorText", CultureInfo.CreateSpecificCulture("de")) + " " + resxManager.GetString("ConfigurationText", CultureInfo.CreateSpecificCulture("de")), CultureInfo.CreateSpecificCulture("de"));
                cultureInfo.Add(resxManager.GetString("SensorText", CultureInfo.CreateSpecificCulture("es")) + " " + resxManager.GetString("ConfigurationText", CultureInfo.CreateSpecificCulture("es")), CultureInfo.CreateSpecificCulture("es"));
                cultureInfo.Add(resxManager.GetString("SensorText", CultureInfo.CreateSpecificCulture("fr")) + " " + resxManager.GetString("ConfigurationText", CultureInfo.CreateSpecificCulture("fr")), CultureInfo.CreateSpecificCulture("fr"));
                cultureInfo.Add(resxManager.GetString("SensorText", CultureInfo.CreateSpecificCulture("nl")) + " " + resxManager.GetString("ConfigurationText", CultureInfo.CreateSpecificCulture("nl")), CultureInfo.CreateSpecificCulture("nl"));
                cultureInfo.Add(resxManager.GetString("SensorText", CultureInfo.CreateSpecificCulture("ru")) + " " + resxManager.GetString("ConfigurationText", CultureInfo.CreateSpecificCulture("ru")), CultureInfo.CreateSpecificCulture("ru"));
                cultureInfo.Add(resxManager.GetString("SensorText", CultureInfo.CreateSpecificCulture("it")) + " " + resxManager.GetString("ConfigurationText", CultureInfo.CreateSpecificCulture("it")), CultureInfo.CreateSpecificCulture("it"));

                // Determine file language
                while (!fileReader.EndOfStream)
                {
                    // Lines are trimmed so that surrounding spaces do not stop the heading from
                    // matching a dictionary key.
                    string readLine = fileReader.ReadLine().Trim();

                    // The first line equal to a known heading fixes the culture used for every
                    // later label. The loop stops there and leaves the rest of the file for the
                    // next loop.
                    if (cultureInfo.ContainsKey(readLine))
                    {
                        cultureInfoSensorFile = cultureInfo[readLine];
                        break;
                    }
                }

                // Read in sensor configuration
                while (!fileReader.EndOfStream)
                {
                    // Only lines that contain '=' are stored. Section headings and the firmware
                    // version line have no '=', so they are ignored, but the Brix coefficient
                    // heading is noted.
                    string readLine = fileReader.ReadLine().Trim();
                    // The comparison uses the file's culture, so a German file is recognised by
                    // "Brix " plus the German CoeffsText.
                    if (readLine == "Brix " + resxManager.GetString("CoeffsText", cultureInfoSensorFile))
                        brixFile = true;

                    if (readLine.Contains("="))
                    {
                        // Only the first two parts are kept: "High % = 80.00" gives key "High %"
                        // and value "80.00". A value that itself held a '=' would be cut off
                        // there.
                        string[] readLines = readLine.Split('=');
                        string configurationKey = readLines[0].Trim();
                        string configurationValue = readLines[1].Trim();
                        // Add throws on a repeated key, so two lines with the same label make the
                        // whole restore fail through the catch.
                        sensorConfiguration.Add(configurationKey, configurationValue);
                    }
                }
                // The file is closed before anything is written to the sensor.
                fileReader.Close();

                // Restore Calibration Coefficients
                if (RestoreSensorProgress != null) RestoreSensorProgress(15);
                // The branch follows the file's coefficient heading, which BackupSensor writes as
                // "Brix" for a Brix configuration, so the "A".."D" values go back to the set they
                // were read from, whatever the sensor is set to now.
                if (brixFile)
                {
                    // Each coefficient is parsed from the text saved with two decimals, so a Brix
                    // value restores at the precision it was saved with.
                    WriteBRIXCoefficientA(Convert.ToDouble(sensorConfiguration["A"]));
                    WriteBRIXCoefficientB(Convert.ToDouble(sensorConfiguration["B"]));
                    WriteBRIXCoefficientC(Convert.ToDouble(sensorConfiguration["C"]));
                    WriteBRIXCoefficientD(Convert.ToDouble(sensorConfiguration["D"]));
                }
                else
                {
                    WriteCalibrationCoefficientA(Convert.ToDouble(sensorConfiguration["A"]));
                    WriteCalibrationCoefficientB(Convert.ToDouble(sensorConfiguration["B"]));
                    WriteCalibrationCoefficientC(Convert.ToDouble(sensorConfiguration["C"]));
                    WriteCalibrationSSD(Convert.ToDouble(sensorConfiguration["D"]));
                }

                // Restore Output Configuration
                if (RestoreSensorProgress != null) RestoreSensorProgress(30);
                // Each setting is read by its localized label, and a missing label throws
                // KeyNotFoundException, which the catch handles. An output type text matching none
                // of the three options leaves the current type as it is.
                if (sensorConfiguration[resxManager.GetString("OPTypeText", cultureInfoSensorFile)] == "4-20mA")
                    WriteConfigOutputType(0);
                else if (sensorConfiguration[resxManager.GetString("OPTypeText", cultureInfoSensorFile)] == "0-20mA (0-10V)")
                    WriteConfigOutputType(1);
                else if (sensorConfiguration[resxManager.GetString("OPTypeText", cultureInfoSensorFile)] == resxManager.GetString("CompatibilityText", cultureInfoSensorFile))
                    WriteConfigOutputType(2);

                // GetOPVariable maps the text to an index and returns 0 for text it does not
                // recognise.
                WriteConfigOutputVariable(Convert.ToInt32(GetOPVariable(sensorConfiguration[resxManager.GetString("OPVarText", cultureInfoSensorFile) + " 1"], cultureInfoSensorFile)));
                WriteConfigOutput2Variable(Convert.ToInt32(GetOPVariable(sensorConfiguration[resxManager.GetString("OPVarText", cultureInfoSensorFile) + " 2"], cultureInfoSensorFile)));
                // The high and low output limits are parsed as doubles from the two-decimal
                // strings BackupSensor wrote.
                WriteOutputHighMoisture(Convert.ToDouble(sensorConfiguration[resxManager.GetString("HighText", cultureInfoSensorFile) + " %"]));
                WriteOutputLowMoisture(Convert.ToDouble(sensorConfiguration[resxManager.GetString("LowText", cultureInfoSensorFile) + " %"]));

                // Restore IO Setup
                if (RestoreSensorProgress != null) RestoreSensorProgress(45);
                // Input 1 is restored by comparing the stored word with the same three resource
                // strings the backup used; an empty or unknown value writes nothing.
                if (sensorConfiguration[resxManager.GetString("Input1UseText", cultureInfoSensorFile)] == resxManager.GetString("UnusedText", cultureInfoSensorFile))
                    WriteInputUse(0);
                else if (sensorConfiguration[resxManager.GetString("Input1UseText", cultureInfoSensorFile)] == resxManager.GetString("AvgHoldText", cultureInfoSensorFile))
                    WriteInputUse(1);
                else if (sensorConfiguration[resxManager.GetString("Input1UseText", cultureInfoSensorFile)] == resxManager.GetString("MoisTempText", cultureInfoSensorFile))
                    WriteInputUse(2);

                // IO 2 texts are rebuilt with the " (OutputText)" suffix for codes 1 to 4, while
                // code 0 has none, mirroring the backup.
                if (sensorConfiguration[resxManager.GetString("Input2UseText", cultureInfoSensorFile)] == resxManager.GetString("UnusedText", cultureInfoSensorFile))
                    WriteIO2Use(0);
                else if (sensorConfiguration[resxManager.GetString("Input2UseText", cultureInfoSensorFile)] == resxManager.GetString("MoisTempText", cultureInfoSensorFile) + " (" + resxManager.GetString("OutputText", cultureInfoSensorFile) + ")")
                    WriteIO2Use(1);
                else if (sensorConfiguration[resxManager.GetString("Input2UseText", cultureInfoSensorFile)] == resxManager.GetString("BinEmptyText", cultureInfoSensorFile) + " (" + resxManager.GetString("OutputText", cultureInfoSensorFile) + ")")
                    WriteIO2Use(2);
                else if (sensorConfiguration[resxManager.GetString("Input2UseText", cultureInfoSensorFile)] == resxManager.GetString("DataInvalidText", cultureInfoSensorFile) + " (" + resxManager.GetString("OutputText", cultureInfoSensorFile) + ")")
                    WriteIO2Use(3);
                else if (sensorConfiguration[resxManager.GetString("Input2UseText", cultureInfoSensorFile)] == resxManager.GetString("ProbeOKText", cultureInfoSensorFile) + " (" + resxManager.GetString("OutputText", cultureInfoSensorFile) + ")")
                    WriteIO2Use(4);

                // Restore Sensor Operation
                if (RestoreSensorProgress != null) RestoreSensorProgress(60);
                // The averaging limits use keys that join MoistureText or UnscaledText with
                // LowText or HighText, without '%'. This keeps them apart from the output limit
                // keys.
                WriteAverageIncludeLow(Convert.ToDouble(sensorConfiguration[resxManager.GetString("MoistureText", cultureInfoSensorFile) + " " + resxManager.GetString("LowText", cultureInfoSensorFile)]));
                WriteAverageIncludeHigh(Convert.ToDouble(sensorConfiguration[resxManager.GetString("MoistureText", cultureInfoSensorFile) + " " + resxManager.GetString("HighText", cultureInfoSensorFile)]));
                WriteUnscaledIncludeLow(Convert.ToDouble(sensorConfiguration[resxManager.GetString("UnscaledText", cultureInfoSensorFile) + " " + resxManager.GetString("LowText", cultureInfoSensorFile)]));
                WriteUnscaledIncludeHigh(Convert.ToDouble(sensorConfiguration[resxManager.GetString("UnscaledText", cultureInfoSensorFile) + " " + resxManager.GetString("HighText", cultureInfoSensorFile)]));
                // The delay text is compared with the same literal strings the backup writes, so
                // "1.5" maps to 3. Text outside the six leaves the delay unchanged.
                if (sensorConfiguration[resxManager.GetString("AvgHoldText", cultureInfoSensorFile) + " " + resxManager.GetString("DelayText", cultureInfoSensorFile)] == "0")
                    WriteAverageHoldDelay(0);
                else if (sensorConfiguration[resxManager.GetString("AvgHoldText", cultureInfoSensorFile) + " " + resxManager.GetString("DelayText", cultureInfoSensorFile)] == "0.5")
                    WriteAverageHoldDelay(1);
                else if (sensorConfiguration[resxManager.GetString("AvgHoldText", cultureInfoSensorFile) + " " + resxManager.GetString("DelayText", cultureInfoSensorFile)] == "1.0")
                    WriteAverageHoldDelay(2);
                else if (sensorConfiguration[resxManager.GetString("AvgHoldText", cultureInfoSensorFile) + " " + resxManager.GetString("DelayText", cultureInfoSensorFile)] == "1.5")
                    WriteAverageHoldDelay(3);
                else if (sensorConfiguration[resxManager.GetString("AvgHoldText", cultureInfoSensorFile) + " " + resxManager.GetString("DelayText", cultureInfoSensorFile)] == "2.0")
                    WriteAverageHoldDelay(4);
                else if (sensorConfiguration[resxManager.GetString("AvgHoldText", cultureInfoSensorFile) + " " + resxManager.GetString("DelayText", cultureInfoSensorFile)] == "5.0")
                    WriteAverageHoldDelay(5);

                // Restore Signal Processing
                if (RestoreSensorProgress != null) RestoreSensorProgress(75);
                // The smoothing text is matched against the six fixed strings first. Anything else
                // is treated as a plain integer code, and text that is not an integer makes
                // Convert.ToInt32 throw, so the restore fails.
                if (sensorConfiguration[resxManager.GetString("FiltTimeText", cultureInfoSensorFile)] == "0")
                    WriteSmoothTime(0);
                else if (sensorConfiguration[resxManager.GetString("FiltTimeText", cultureInfoSensorFile)] == "1.0")
                    WriteSmoothTime(1);
                else if (sensorConfiguration[resxManager.GetString("FiltTimeText", cultureInfoSensorFile)] == "2.5")
                    WriteSmoothTime(2);
                else if (sensorConfiguration[resxManager.GetString("FiltTimeText", cultureInfoSensorFile)] == "5.0")
                    WriteSmoothTime(3);
                else if (sensorConfiguration[resxManager.GetString("FiltTimeText", cultureInfoSensorFile)] == "7.5")
                    WriteSmoothTime(4);
                else if (sensorConfiguration[resxManager.GetString("FiltTimeText", cultureInfoSensorFile)] == "10.0")
                    WriteSmoothTime(5);
                else
                    WriteSmoothTime(Convert.ToInt32(sensorConfiguration[resxManager.GetString("FiltTimeText", cultureInfoSensorFile)]));

                // Positive slew accepts None, Light, Medium and Heavy as codes 0 to 3; VeryLight
                // and VeryHeavy, which DSP uses, are not among them.
                if (sensorConfiguration[resxManager.GetString("SlewRateText", cultureInfoSensorFile) + " +"] == resxManager.GetString("NoneText", cultureInfoSensorFile))
                    WritePositiveSlew(0);
                else if (sensorConfiguration[resxManager.GetString("SlewRateText", cultureInfoSensorFile) + " +"] == resxManager.GetString("LightText", cultureInfoSensorFile))
                    WritePositiveSlew(1);
                else if (sensorConfiguration[resxManager.GetString("SlewRateText", cultureInfoSensorFile) + " +"] == resxManager.GetString("MediumText", cultureInfoSensorFile))
                    WritePositiveSlew(2);
                else if (sensorConfiguration[resxManager.GetString("SlewRateText", cultureInfoSensorFile) + " +"] == resxManager.GetString("HeavyText", cultureInfoSensorFile))
                    WritePositiveSlew(3);

                // Negative slew uses the same four texts and codes as positive slew.
                if (sensorConfiguration[resxManager.GetString("SlewRateText", cultureInfoSensorFile) + " -"] == resxManager.GetString("NoneText", cultureInfoSensorFile))
                    WriteNegativeSlew(0);
                else if (sensorConfiguration[resxManager.GetString("SlewRateText", cultureInfoSensorFile) + " -"] == resxManager.GetString("LightText", cultureInfoSensorFile))
                    WriteNegativeSlew(1);
                else if (sensorConfiguration[resxManager.GetString("SlewRateText", cultureInfoSensorFile) + " -"] == resxManager.GetString("MediumText", cultureInfoSensorFile))
                    WriteNegativeSlew(2);
                else if (sensorConfiguration[resxManager.GetString("SlewRateText", cultureInfoSensorFile) + " -"] == resxManager.GetString("HeavyText", cultureInfoSensorFile))
                    WriteNegativeSlew(3);

                // DSP type recognises six texts as codes 0 to 5, in the same order BackupSensor
                // writes them.
                if (sensorConfiguration[resxManager.GetString("DSPText", cultureInfoSensorFile)] == resxManager.GetString("NoneText", cultureInfoSensorFile))
                    WriteDSPType(0);
                else if (sensorConfiguration[resxManager.GetString("DSPText", cultureInfoSensorFile)] == resxManager.GetString("VeryLightText", cultureInfoSensorFile))
                    WriteDSPType(1);
                else if (sensorConfiguration[resxManager.GetString("DSPText", cultureInfoSensorFile)] == resxManager.GetString("LightText", cultureInfoSensorFile))
                    WriteDSPType(2);
                else if (sensorConfiguration[resxManager.GetString("DSPText", cultureInfoSensorFile)] == resxManager.GetString("MediumText", cultureInfoSensorFile))
                    WriteDSPType(3);
                else if (sensorConfiguration[resxManager.GetString("DSPText", cultureInfoSensorFile)] == resxManager.GetString("HeavyText", cultureInfoSensorFile))
                    WriteDSPType(4);
                else if (sensorConfiguration[resxManager.GetString("DSPText", cultureInfoSensorFile)] == resxManager.GetString("VeryHeavyText", cultureInfoSensorFile))
                    WriteDSPType(5);

                // Restore Diagnostics
                if (RestoreSensorProgress != null) RestoreSensorProgress(90);
                // From the diagnostics section, only the electronics frequency coefficient is
                // written back. The temperatures, other coefficients, offsets and calibration
                // points in the file are not restored.
                WriteElectronicsFrequencyCoefficient(Convert.ToDouble(sensorConfiguration[resxManager.GetString("ElectronicText", cultureInfoSensorFile) + " " + resxManager.GetString("CoeffsText", cultureInfoSensorFile)]));
                // Measurement modes go back through GetMeasurementMode, so an unrecognised text
                // becomes 0.
                WriteUnscaledType(GetMeasurementMode(sensorConfiguration[resxManager.GetString("MeasurementModeText", cultureInfoSensorFile)], cultureInfoSensorFile));
                WriteUnscaledType2(GetMeasurementMode(sensorConfiguration[resxManager.GetString("MeasurementModeText", cultureInfoSensorFile) + " 2"], cultureInfoSensorFile));
                // The commit runs only after every write above has returned; an exception earlier
                // skips it.
                ActionCommitToFlash();
                if (RestoreSensorProgress != null) RestoreSensorProgress(100);
                // Completion is reported as true only after the commit call returns.
                if (RestoreSensorComplete != null) RestoreSensorComplete(true);
            }
            catch
            {
                // The catch swallows every exception type. Callers learn of the failure only
                // through this event, and only if a handler is attached.
                if (RestoreSensorComplete != null) RestoreSensorComplete(false);
            }
        }
    }
}
