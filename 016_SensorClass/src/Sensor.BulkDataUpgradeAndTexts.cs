using System;
using System.Text;
using System.IO;
using System.Threading;
using System.Text.RegularExpressions;
using System.Globalization;


namespace SensorClass
{
    /// <summary>
    /// The sensor class provides a number of functions for obtaining data from 
    /// and configureing the operation of a sensor including:  
    ///  - Reading of all temperatures
    ///  - Reading of all conductivities
    ///  - Reading and writing of conguration parameters
    ///  - Reading the firmware checksum 
    /// </summary>
    #region Sensor
    public partial class Sensor
    {
        /// <summary>
        /// Returns a MoistureData class containing information extracted from the 
        /// sensor's all-in-one command response string. 
        /// 
        /// </summary>
        /// <returns>A MoistureData class if the command was successful</returns>
        public MoistureData ReadAllMoistureData()
        {
            // The reply is whitespace-separated fields. Fields 0 to 14 hold raw, filtered and
            // average moisture in triples for modes F, A, V, E and I. Fields 15 to 17 are the
            // electronics, resonator and material temperatures, and field 18 is the averaging
            // status.
            string responsestr = ReadSensorString(0x142);
            string[] responsedata = Regex.Split(responsestr, @"\s+");
            MoistureData moisturedata = new MoistureData();

            if (responsedata.Length >= 0x13)
            {


                // Each value is stored both in the returned object and in the matching instance
                // field, so the fields keep the last reading.
                moisturedata.RawMoistureModeF = rawmoisturemodef = Convert.ToDouble(responsedata[0x0], CultureInfo.InvariantCulture);
                moisturedata.FilteredMoistureModeF = filteredmoisturemodef = Convert.ToDouble(responsedata[0x1], CultureInfo.InvariantCulture);
                moisturedata.AverageMoistureModeF = averagemoisturemodef = Convert.ToDouble(responsedata[0x2], CultureInfo.InvariantCulture);


                moisturedata.RawMoistureModeA = rawmoisturemodea = Convert.ToDouble(responsedata[0x3], CultureInfo.InvariantCulture);
                moisturedata.FilteredMoistureModeA = filteredmoisturemodea = Convert.ToDouble(responsedata[0x4], CultureInfo.InvariantCulture);
                moisturedata.AverageMoistureModeA = averagemoisturemodea = Convert.ToDouble(responsedata[0x5], CultureInfo.InvariantCulture);


                moisturedata.RawMoistureModeV = rawmoisturemodev = Convert.ToDouble(responsedata[0x6], CultureInfo.InvariantCulture);
                moisturedata.FilteredMoistureModeV = filteredmoisturemodev = Convert.ToDouble(responsedata[0x7], CultureInfo.InvariantCulture);
                moisturedata.AverageMoistureModeV = averagemoisturemodev = Convert.ToDouble(responsedata[0x8], CultureInfo.InvariantCulture);


                moisturedata.RawMoistureModeE = rawmoisturemodee = Convert.ToDouble(responsedata[0x9], CultureInfo.InvariantCulture);
                moisturedata.FilteredMoistureModeE = filteredmoisturemodee = Convert.ToDouble(responsedata[0xA], CultureInfo.InvariantCulture);
                moisturedata.AverageMoistureModeE = averagemoisturemodee = Convert.ToDouble(responsedata[0xB], CultureInfo.InvariantCulture);


                moisturedata.RawMoistureModeI = rawmoisturemodei = Convert.ToDouble(responsedata[0xC], CultureInfo.InvariantCulture);
                moisturedata.FilteredMoistureModeI = filteredmoisturemodei = Convert.ToDouble(responsedata[0xD], CultureInfo.InvariantCulture);
                moisturedata.AverageMoistureModeI = averagemoisturemodei = Convert.ToDouble(responsedata[0xE], CultureInfo.InvariantCulture);


                moisturedata.ElectronicsTemperature = electemp = Convert.ToDouble(responsedata[0xF], CultureInfo.InvariantCulture);
                moisturedata.ResonatorTemperature = restemp = Convert.ToDouble(responsedata[0x10], CultureInfo.InvariantCulture);
                moisturedata.MaterialTemperature = mattemp = Convert.ToDouble(responsedata[0x11], CultureInfo.InvariantCulture);


                // The status field is parsed as an integer; any non-zero value reads as true.
                moisturedata.AveragingStatus = Convert.ToBoolean(averagingstatus = Convert.ToInt32(responsedata[0x12]));
            }
            else
            {
                return null;
            }

            return moisturedata;

        }

        /// <summary>
        /// Returns a string containing all Auto track  data
        /// </summary>
        /// <remarks>This method is typically used for user event logging</remarks>
        /// <returns>A string containing all auto track information</returns>
        public string ReadAllAutoTrackDataString()
        {
            return ReadSensorString(0x145);
        }


        /// <summary>
        /// Returns a AutoTrackData class containing information extracted from the 
        /// sensor's all-in-one command response string. 
        /// 
        /// </summary>
        /// <returns>A AutoTrackData class if the command was successful</returns>
        public AutoTrackData ReadAllAutoTrackData()
        {

            // Fields alternate value and deviation for each mode: 0/1 for F, 2/3 for A, 4/5 for V,
            // 6/7 for E and 8/9 for I. Fields 10 to 12 are the temperatures and field 13 is the
            // status.
            string responsestr = ReadSensorString(0x145);

            string[] responsedata = Regex.Split(responsestr, @"\s+");

            AutoTrackData autotrackdata = new AutoTrackData();

            // The same 19-field minimum is used as for moisture data, even though only fields 0 to
            // 13 are read.
            if (responsedata.Length >= 0x13)
            {
                autotrackdata.AutoTrackValueModeF = autotrackvaluemodef = Convert.ToDouble(responsedata[0x0], CultureInfo.InvariantCulture);
                autotrackdata.AutoTrackValueModeA = autotrackvaluemodea = Convert.ToDouble(responsedata[0x2], CultureInfo.InvariantCulture);
                autotrackdata.AutoTrackValueModeV = autotrackvaluemodev = Convert.ToDouble(responsedata[0x4], CultureInfo.InvariantCulture);
                autotrackdata.AutoTrackValueModeE = autotrackvaluemodee = Convert.ToDouble(responsedata[0x6], CultureInfo.InvariantCulture);
                autotrackdata.AutoTrackValueModeI = autotrackvaluemodei = Convert.ToDouble(responsedata[0x8], CultureInfo.InvariantCulture);

                autotrackdata.AutoTrackDeviationModeF = autotrackdeviationmodef = Convert.ToDouble(responsedata[0x1], CultureInfo.InvariantCulture);
                autotrackdata.AutoTrackDeviationModeA = autotrackdeviationmodea = Convert.ToDouble(responsedata[0x3], CultureInfo.InvariantCulture);
                autotrackdata.AutoTrackDeviationModeV = autotrackdeviationmodev = Convert.ToDouble(responsedata[0x5], CultureInfo.InvariantCulture);
                autotrackdata.AutoTrackDeviationModeE = autotrackdeviationmodee = Convert.ToDouble(responsedata[0x7], CultureInfo.InvariantCulture);
                autotrackdata.AutoTrackDeviationModeI = autotrackdeviationmodei = Convert.ToDouble(responsedata[0x9], CultureInfo.InvariantCulture);

                autotrackdata.ElectronicsTemperature = electemp = Convert.ToDouble(responsedata[0xA], CultureInfo.InvariantCulture);
                autotrackdata.ResonatorTemperature = restemp = Convert.ToDouble(responsedata[0xB], CultureInfo.InvariantCulture);
                autotrackdata.MaterialTemperature = mattemp = Convert.ToDouble(responsedata[0xC], CultureInfo.InvariantCulture);

                autotrackdata.AutoTrackStatus = Convert.ToBoolean(autotrackstatus = Convert.ToInt32(responsedata[0xD]));
            }
            else
            {
                return null;
            }

            return autotrackdata;

        }

        /// <summary>
        /// Engages a firmware update to the sensor
        /// </summary>
        /// <param name="FileName">A string containing the fully qualified name of the firmware file</param>
        public void UpgradeSensorFirmware(object FileName)
        {
            // The file is scanned twice: first as text to find the header line whose first six
            // characters match the running firmware version, then as raw bytes to skip to that
            // image. The number after the last '#' on the matching line selects which image in the
            // file to send; zero means no line matched before the "@" line ends the header.
            try
            {
                string filename = (string)FileName;
                byte[] bytefromfile = new byte[1];
                UTF8Encoding UTFEncode = new UTF8Encoding(true);
                StreamReader ReadFile = new StreamReader(filename, UTFEncode);
                string LineFromFile = "";
                int SkipFile2 = 0;
                // The scan stops at the first matching line or at a line that is exactly "@".
                // ReadLine returns null at end of file, so a file without an "@" line and without
                // a match makes Substring throw, which the catch reports as a failed upgrade. A
                // line shorter than six characters also throws.
                while (SkipFile2 == 0 && LineFromFile != "@")
                {
                    LineFromFile = ReadFile.ReadLine();
                    if (LineFromFile.Substring(0, 6) == this.FirmwareVersion.Substring(0, 6))
                        SkipFile2 = Convert.ToInt32(LineFromFile.Substring(LineFromFile.LastIndexOf("#") + 1));
                }
                ReadFile.Close();
                FileStream hexfile = new FileStream(filename, FileMode.Open, FileAccess.Read);

                // Only runs when a match was found. The header is skipped byte by byte up to the
                // '@' (0x40), and the two bytes after it are discarded as the line ending.
                if (SkipFile2 > 0)
                {
                    // read header - until the '@' character
                    while (bytefromfile[0] != 0x40)
                        hexfile.Read(bytefromfile, 0, 1);
                    hexfile.ReadByte();
                    hexfile.ReadByte();
                }
                // Each image before the selected one occupies 65538 bytes and is skipped in one
                // read. For example, SkipFile2 = 3 skips 2 * 65538 = 131076 bytes, so sending
                // starts at the third image.
                if (SkipFile2 > 1)
                {
                    // read bootloader area
                    byte[] bootloaderdata = new byte[65538 * (SkipFile2 - 1)];
                    hexfile.Read(bootloaderdata, 0, bootloaderdata.Length);
                }
                bytefromfile = new byte[128];
                string datafrombytefromfile = "";
                int pageno = 0;
                int i = 0;
                // Always sends 0x200 (512) pages of 128 bytes each, which is 65536 bytes. The two
                // spare bytes per 65538-byte image are the ones skipped after the '@' or between
                // images. A page that cannot be read in full ends the upgrade as failed.
                while (pageno < 0x200)
                {
                    datafrombytefromfile = "";
                    if (hexfile.Read(bytefromfile, 0, 128) < 128)
                        throw new System.SystemException("Upgrade Failed.  Firmware file is incomplete");
                    int j = 0;
                    // Each byte becomes one char in the range 0 to 255. This keeps a one-to-one
                    // byte-to-character mapping for the page string that PrivateWriteFlash
                    // receives.
                    while (j < bytefromfile.Length)
                    {
                        datafrombytefromfile += Convert.ToChar(bytefromfile[j++]).ToString();
                    }

                    // Each page is tried up to three times. A return value of 0 is treated as
                    // success and leaves the loop early with i below 3.
                    i = 0;
                    do
                    {
                        if (PrivateWriteFlash(pageno, datafrombytefromfile) == 0)
                            break;
                        i++;
                    } while (i < 3);

                    // i reaches 3 only when all three attempts returned non-zero. The exception
                    // goes to the catch, which reports failure through
                    // SensorUpgradeComplete(false).
                    if (i >= 3)
                        throw new System.SystemException("Upgrade Failed.  Data could not be sent");

                    pageno++;
                    // Progress is reported after each page as a percentage of 512 pages. Integer
                    // division gives pageno * 100 / 512, so page 1 reports 0, page 6 reports 1,
                    // and page 512 reports 100.
                    if (FirmwareUpdateProgress != null)
                        FirmwareUpdateProgress(Convert.ToInt32(pageno * 100 / 512));
                }

                // Sent only after all 512 pages have been written. The fixed text is passed
                // unchanged to PrivateUpdateFlash.
                PrivateUpdateFlash("HANG ON EVERYBODY");


                // After the flash update, the firmware details are polled until neither the
                // version nor the checksum reads "-99". The loop gives up after 10 retries,
                // sleeping one second between them, which is about 10 seconds in all.
                bool readsoftversion = false;
                int readsoftversioncnt = 0;
                do
                {
                    ReadFirmwareDetails();
                    ReadFirmwareChecksum();
                    // The loop also ends once 10 retries are used up, and the upgrade is then
                    // still reported as complete. A caller must check FirmwareVersion and
                    // FirmwareChecksum itself to tell whether the sensor came back.
                    if ((FirmwareVersion != "-99" && FirmwareChecksum != "-99") || readsoftversioncnt >= 10)
                    {
                        readsoftversion = true;
                    }
                    else
                    {
                        readsoftversioncnt++;
                        Thread.Sleep(1000);
                    }
                } while (!readsoftversion);

                if (SensorUpgradeComplete != null)
                    SensorUpgradeComplete(true);

            }
            catch
            {
                if (SensorUpgradeComplete != null)
                    SensorUpgradeComplete(false);
            }
        }

        /// <summary>
        /// Determines if the sensor type is a HS0102
        /// </summary>
        /// <returns>True if the sensor is a HS0102</returns>
        public bool IsHS0102()
        {
            // Returns true only for the configurations listed here.
            switch (CustomConfigs)
            {
                case SensorConfig.HM05V2PRE214:
                case SensorConfig.HM05V2POST214:
                case SensorConfig.HM14:
                case SensorConfig.HM54V1POST214:
                case SensorConfig.HP05:
                case SensorConfig.HP05V1POST214:
                case SensorConfig.HPORB3:
                case SensorConfig.HT03:
                case SensorConfig.HPSE3:
                case SensorConfig.HPBX01:
                case SensorConfig.HM08:
                case SensorConfig.ETM01:
                case SensorConfig.HMXT:
                case SensorConfig.HMXT_FS:
                case SensorConfig.HMXT_EX:
                case SensorConfig.HMXT_EX_FS:
                case SensorConfig.HL02:
                case SensorConfig.HP04:
                case SensorConfig.CMP01:
                case SensorConfig.HPXT2:
                case SensorConfig.HPXT_EX:
                case SensorConfig.HIGHTEMPPROBE:
                case SensorConfig.HIGHTEMPMIX:
                case SensorConfig.HMHT_FS:
                case SensorConfig.HMHT_EX:
                case SensorConfig.HMHT_EX_FS:
                case SensorConfig.HPORBPRE214:
                case SensorConfig.HPORBPOST214:
                case SensorConfig.HT15V1PRE214:
                case SensorConfig.HT15V1POST214:
                case SensorConfig.HT15V2PRE214:
                case SensorConfig.HT15V2POST214:
                case SensorConfig.HT15V3PRE214:
                case SensorConfig.HT15V3POST214:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Determines if the sensor type is a HS0089 firmware
        /// </summary>
        /// <returns>True if the sensor is a HS0089 type</returns>
        public bool IsHS0089()
        {
            switch (CustomConfigs)
            {
                case SensorConfig.HP03:
                case SensorConfig.HM07:
                case SensorConfig.HT02:
                case SensorConfig.HPORB2:
                case SensorConfig.HL01:
                case SensorConfig.HPSE2:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Determines if the sensor is a brix only device
        /// </summary>
        /// <returns>True if the sensor is a brix only</returns>
        public bool IsBrixOnly()
        {
            switch (CustomConfigs)
            {
                case SensorConfig.HP01:
                case SensorConfig.HP02V1:
                case SensorConfig.HT03:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Static form of IsBrixOnly for a configuration that is not attached to a Sensor instance.
        /// It must list the same models as the instance method.
        /// </summary>
        public static bool IsBrixOnly(SensorConfig ConfigurationType)
        {
            switch (ConfigurationType)
            {
                case SensorConfig.HP01:
                case SensorConfig.HP02V1:
                case SensorConfig.HT03:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Determines if the sensor has a second analogue output
        /// </summary>
        /// <returns>True if the sensor has a second output</returns>
        public bool HasAnalogueOutput2()
        {
            // An HT01 lacks the second output only when its firmware version contains "HS0048".
            // Every configuration not named here returns true.
            if (CustomConfigs == SensorConfig.HM05V1PRE15
                || CustomConfigs == SensorConfig.HM05V1POST15
                || CustomConfigs == SensorConfig.HM06
                || CustomConfigs == SensorConfig.HM07
                || CustomConfigs == SensorConfig.HP02V2
                || (CustomConfigs == SensorConfig.HT01 && FirmwareVersion.Contains("HS0048")))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Determines if the sensor has an IO2 connection
        /// </summary>
        /// <returns>True if the sensor has an IO2 connection</returns>
        public bool HasIO2()
        {
            // Every configuration not named here returns true.
            if (CustomConfigs == SensorConfig.HM05V1PRE15
                || CustomConfigs == SensorConfig.HM05V1POST15
                || CustomConfigs == SensorConfig.HP02V1)
            {
                return false;
            }
            return true;
        }

        //-------------------------------------------------------
        //functions that convert codes into text
        //-------------------------------------------------------

        /// <summary>
        /// Extends the Measurement mode description
        /// </summary>
        /// <param name="MeasurementMode">The measurement mode as an integer</param>
        /// <param name="RequiredCulture">The required culture specification</param>
        /// <returns>A string containing the measurment mode text</returns>
        public static string GetMeasurementModeStringExtention(int MeasurementMode, CultureInfo RequiredCulture)
        {
            string result;

            // Each call builds a new ResourceManager for the embedded LanguageStrings resources;
            // the other converters below do the same. GetString returns null when a key is missing
            // for the culture and no fallback has it.
            System.Resources.ResourceManager LocRM =
                  new System.Resources.ResourceManager("SensorClass.LanguageFolder.LanguageStrings",
                  System.Reflection.Assembly.GetExecutingAssembly());

            switch (MeasurementMode)
            {
                case 0:
                    result = LocRM.GetString("StdModeText", RequiredCulture);
                    break;
                case 1:
                    result = LocRM.GetString("ModeAText", RequiredCulture);
                    break;
                case 2:
                    result = LocRM.GetString("ModeVText", RequiredCulture);
                    break;
                case 3:
                    result = LocRM.GetString("ModeEText", RequiredCulture);
                    break;
                case 4:
                    result = LocRM.GetString("ModeIText", RequiredCulture);
                    break;
                // Unknown codes give an empty string rather than an exception; most converters
                // below do the same.
                default:
                    result = "";
                    break;
            }

            return result;

        }

        /// <summary>
        /// Extends the Averaging string
        /// </summary>
        /// <param name="AveragingMode">The averaging mode as an integer</param>
        /// <param name="RequiredCulture">The culture specification for the language</param>
        /// <returns>A string containing the averaging mode description</returns>
        public static string GetAveragingModeStringExtention(int AveragingMode, CultureInfo RequiredCulture)
        {
            string result;

            System.Resources.ResourceManager LocRM =
                  new System.Resources.ResourceManager("SensorClass.LanguageFolder.LanguageStrings",
                  System.Reflection.Assembly.GetExecutingAssembly());

            switch (AveragingMode)
            {
                case 0:
                    result = LocRM.GetString("RawText", RequiredCulture);
                    break;
                case 1:
                    result = LocRM.GetString("FilteredText", RequiredCulture);
                    break;
                default:
                    result = "";
                    break;
            }

            return result;

        }

        /// <summary>
        /// Extends the Slew Rate Text
        /// </summary>
        /// <param name="SlewRateValue">Slew Rate Value as an Integer</param>
        /// <param name="RequiredCulture">The culture specification for the language</param>
        /// <returns>A string containing the slew rate description</returns>
        public static string GetSlewRateStringExtension(int SlewRateValue, CultureInfo RequiredCulture)
        {
            string result;

            System.Resources.ResourceManager LocRM =
                  new System.Resources.ResourceManager("SensorClass.LanguageFolder.LanguageStrings",
                  System.Reflection.Assembly.GetExecutingAssembly());

            switch (SlewRateValue)
            {
                case 0:
                    result = LocRM.GetString("NoneText", RequiredCulture);
                    break;
                case 1:
                    result = LocRM.GetString("LightText", RequiredCulture);
                    break;
                case 2:
                    result = LocRM.GetString("MediumText", RequiredCulture);
                    break;
                case 3:
                    result = LocRM.GetString("HeavyText", RequiredCulture);
                    break;
                default:
                    result = "";
                    break;
            }

            return result;

        }

        /// <summary>
        /// Extends the output text
        /// </summary>
        /// <param name="OPConfigValue">The output value to be described</param>
        /// <param name="RequiredCulture">The language specifications</param>
        /// <returns>A string containing the output description</returns>
        public static string GetOPConfigStringExtention(int OPConfigValue, CultureInfo RequiredCulture)
        {
            string result;

            System.Resources.ResourceManager LocRM =
                  new System.Resources.ResourceManager("SensorClass.LanguageFolder.LanguageStrings",
                  System.Reflection.Assembly.GetExecutingAssembly());

            switch (OPConfigValue)
            {
                case 0:
                    result = LocRM.GetString("RawMoistureText", RequiredCulture);
                    break;
                case 1:
                    result = LocRM.GetString("FilteredMoistureText", RequiredCulture);
                    break;
                case 2:
                    result = LocRM.GetString("AverageMoistureText", RequiredCulture);
                    break;
                case 3:
                    result = LocRM.GetString("RawUnscaledText", RequiredCulture);
                    break;
                case 4:
                    result = LocRM.GetString("FilteredUnscaledText", RequiredCulture);
                    break;
                case 5:
                    result = LocRM.GetString("AverageUnscaledText", RequiredCulture);
                    break;
                case 6:
                    // Resource text is joined with fixed English suffixes such as " US" and " 2",
                    // which are not localized.
                    result = LocRM.GetString("RemValueText", RequiredCulture) + " US";
                    break;
                case 7:
                    result = "Brix";
                    break;
                case 8:
                    result = LocRM.GetString("StrainText", RequiredCulture);
                    break;
                case 9:
                    result = LocRM.GetString("MaterialTempText", RequiredCulture);
                    break;
                case 10:
                    result = LocRM.GetString("RawUnscaledText", RequiredCulture) + " 2";
                    break;
                case 11:
                    result = LocRM.GetString("FilteredUnscaledText", RequiredCulture) + " 2";
                    break;
                case 12:
                    // Codes 12 and 14 give the same text.
                    result = "AutoTrack Value";
                    break;
                case 13:
                    result = "AutoTrack Deviation";
                    break;
                case 14:
                    result = "AutoTrack Value";
                    break;
                // Any code outside 0 to 14 is described as electronics temperature, not as an
                // empty string.
                default:
                    result = LocRM.GetString("ElectronicsTemperatureText", RequiredCulture);
                    break;
            }

            return result;

        }

        /// <summary>
        /// Extends the output type text 
        /// </summary>
        /// <param name="ConfigOutputType">The output configuration as an Integer</param>
        /// <param name="RequiredCulture">The culture specification for the language</param>
        /// <returns>A string containing the output type description</returns>
        public static string GetOPTypeText(int ConfigOutputType, CultureInfo RequiredCulture)
        {
            System.Resources.ResourceManager LocRM =
                  new System.Resources.ResourceManager("SensorClass.LanguageFolder.LanguageStrings",
                  System.Reflection.Assembly.GetExecutingAssembly());

            string result;

            switch (ConfigOutputType)
            {
                case 0:
                    result = "4-20mA";
                    break;
                case 1:
                    result = "0-20mA (0-10V)";
                    break;
                case 2:
                    result = LocRM.GetString("CompatibilityText", RequiredCulture);
                    break;
                default:
                    result = "";
                    break;
            }

            return result;
        }

        /// <summary>
        /// Extends the IO2 use description
        /// </summary>
        /// <param name="ConfigIO2Use">The IO2 use as an Integer</param>
        /// <param name="RequiredCulture">The culture specification for the language</param>
        /// <returns>A string containing the IO2 use description</returns>
        public static string GetIO2Use(int ConfigIO2Use, CultureInfo RequiredCulture)
        {

            System.Resources.ResourceManager LocRM =
                new System.Resources.ResourceManager("SensorClass.LanguageFolder.LanguageStrings",
                System.Reflection.Assembly.GetExecutingAssembly());

            string result;
            switch (ConfigIO2Use)
            {
                case 0:
                    result = LocRM.GetString("UnusedText", RequiredCulture);
                    break;
                case 1:
                    result = LocRM.GetString("MoisTempText", RequiredCulture) + " (" +
                        LocRM.GetString("OutputText", RequiredCulture) + ")";
                    break;
                case 2:
                    result = LocRM.GetString("BinEmptyText", RequiredCulture) + " (" +
                        LocRM.GetString("OutputText", RequiredCulture) + ")";
                    break;
                case 3:
                    result = LocRM.GetString("DataInvalidText", RequiredCulture) + " (" +
                        LocRM.GetString("OutputText", RequiredCulture) + ")";
                    break;
                case 4:
                    result = LocRM.GetString("ProbeOKText", RequiredCulture) + " (" +
                        LocRM.GetString("OutputText", RequiredCulture) + ")";
                    break;
                default:
                    result = "";
                    break;
            }
            return result;
        }


        /// <summary>
        /// Extends the input use text
        /// </summary>
        /// <param name="ConfigInputUse">The input user as an Integer</param>
        /// <param name="RequiredCulture">The culture specification for the language</param>
        /// <returns>A string containing the input use description</returns>
        public static string GetInput1Use(int ConfigInputUse, CultureInfo RequiredCulture)
        {
            System.Resources.ResourceManager LocRM =
                new System.Resources.ResourceManager("SensorClass.LanguageFolder.LanguageStrings",
                System.Reflection.Assembly.GetExecutingAssembly());

            string result;
            switch (ConfigInputUse)
            {
                case 0:
                    result = LocRM.GetString("UnusedText", RequiredCulture);
                    break;
                case 1:
                    result = LocRM.GetString("AvgHoldText", RequiredCulture);
                    break;
                case 2:
                    result = LocRM.GetString("MoisTempText", RequiredCulture);
                    break;
                default:
                    result = "";
                    break;
            }
            return result;

        }

        /// <summary>
        /// Extends the average hold delay description
        /// </summary>
        /// <param name="AverageHoldDelay">The average hold delay as an integer</param>
        /// <param name="RequiredCulture">The culture specification for the language</param>
        /// <returns>A string containing the average hold delay description</returns> 
        public static string GetAverageHoldDelay(int AverageHoldDelay, CultureInfo RequiredCulture)
        {

            System.Resources.ResourceManager LocRM =
                new System.Resources.ResourceManager("SensorClass.LanguageFolder.LanguageStrings",
                System.Reflection.Assembly.GetExecutingAssembly());

            string result;
            switch (AverageHoldDelay)
            {
                case 0:
                    result = "0";
                    break;
                case 1:
                    result = "0.5";
                    break;
                case 2:
                    result = "1.0";
                    break;
                case 3:
                    result = "1.5";
                    break;
                case 4:
                    result = "2.0";
                    break;
                case 5:
                    result = "5.0";
                    break;
                default:
                    result = "";
                    break;
            }
            return result;
        }


        /// <summary>
        /// Extends the Smoothing Time Description
        /// </summary>
        /// <param name="SmoothingTime">The smoothing time in seconds represented as an integer</param>
        /// <param name="requiredCulture">The culture specification for the language</param>
        /// <returns>A string containing the description</returns>
        public static string GetSmoothingTime(int SmoothingTime, CultureInfo requiredCulture)
        {
            System.Resources.ResourceManager LocRM =
                new System.Resources.ResourceManager("SensorClass.LanguageFolder.LanguageStrings",
                System.Reflection.Assembly.GetExecutingAssembly());

            string result;
            switch (SmoothingTime)
            {
                case 0:
                    result = "0";
                    break;
                case 1:
                    result = "1.0";
                    break;
                case 2:
                    result = "2.5";
                    break;
                case 3:
                    result = "5.0";
                    break;
                case 4:
                    result = "7.5";
                    break;
                case 5:
                    result = "10.0";
                    break;
                default:
                    // Codes above 5 are shown as the plain number.
                    result = SmoothingTime.ToString();
                    break;
            }
            return result;

        }

        /// <summary>
        /// Extends the DSP Filter Description
        /// </summary>
        /// <param name="DSPType">The DSP filter type as an integer</param>
        /// <param name="RequiredCulture">The culture specification for the language</param>
        /// <returns>A string containing the DSP type description</returns>
        public static string GetDSPType(int DSPType, CultureInfo RequiredCulture)
        {
            System.Resources.ResourceManager LocRM =
                new System.Resources.ResourceManager("SensorClass.LanguageFolder.LanguageStrings",
                System.Reflection.Assembly.GetExecutingAssembly());

            string result;
            switch (DSPType)
            {
                case 0:
                    result = LocRM.GetString("NoneText", RequiredCulture);
                    break;
                case 1:
                    result = LocRM.GetString("VeryLightText", RequiredCulture);
                    break;
                case 2:
                    result = LocRM.GetString("LightText", RequiredCulture);
                    break;
                case 3:
                    result = LocRM.GetString("MediumText", RequiredCulture);
                    break;
                case 4:
                    result = LocRM.GetString("HeavyText", RequiredCulture);
                    break;
                case 5:
                    result = LocRM.GetString("VeryHeavyText", RequiredCulture);
                    break;
                default:
                    result = "";
                    break;
            }
            return result;

        }


        /// <summary>
        /// Extends the Calibration Type Description
        /// </summary>
        /// <param name="CalibrationType">The calibration type as an Integer</param>
        /// <param name="RequiredCulture">The culture specification for the language</param>
        /// <returns>A string containing the Calibration type Description</returns>
        public static string GetCalibrationType(int CalibrationType, CultureInfo RequiredCulture)
        {
            System.Resources.ResourceManager LocRM =
                new System.Resources.ResourceManager("SensorClass.LanguageFolder.LanguageStrings",
                System.Reflection.Assembly.GetExecutingAssembly());

            string result;
            switch (CalibrationType)
            {
                case 0:
                    result = LocRM.GetString("ConfigCalibrationType_Undefined", RequiredCulture);
                    break;
                case 1:
                    result = LocRM.GetString("ConfigCalibrationType_Polynomial", RequiredCulture);
                    break;
                case 2:
                    result = LocRM.GetString("ConfigCalibrationType_Exponential", RequiredCulture);
                    break;
                default:
                    result = "";
                    break;
            }
            return result;
        }

        /// <summary>
        /// Extends the Averaging Mode Description
        /// </summary>
        /// <param name="AveragingMode">The averaging mode as an Integer</param>
        /// <param name="RequiredCulture">The culture specification for the language</param>
        /// <returns>A string containing the averaging mode description</returns>
        public static string GetAveragingMode(int AveragingMode, CultureInfo RequiredCulture)
        {
            System.Resources.ResourceManager LocRM =
                new System.Resources.ResourceManager("SensorClass.LanguageFolder.LanguageStrings",
                System.Reflection.Assembly.GetExecutingAssembly());

            string result;
            switch (AveragingMode)
            {
                case 0:
                    result = LocRM.GetString("ConfigAveragingMode_Raw", RequiredCulture);
                    break;
                case 1:
                    result = LocRM.GetString("ConfigAveragingMode_Filtered", RequiredCulture);
                    break;
                default:
                    result = "";
                    break;
            }
            return result;
        }


        /// <summary>
        /// Extends the orbiter arm type
        /// </summary>
        /// <param name="ArmType">The arm type as an Integer</param>
        /// <param name="RequiredCulture">The culture specification</param>
        /// <returns>A string containing the orbiter arm description</returns>
        public static string GetOrbiterArmType(int ArmType, CultureInfo RequiredCulture)
        {
            // Arm codes are grouped by the high nibble: 0x1_ is ORBA1 and 0x2_ is ORBA2 in four
            // lengths. The names are fixed and not localized, and RequiredCulture is not used.
            string result;
            switch (ArmType)
            {
                case 0:
                    result = "Undefined";
                    break;
                case 0x10:
                    result = "ORBA1";
                    break;
                case 0x20:
                    result = "ORBA2 560";
                    break;
                case 0x21:
                    result = "ORBA2 700";
                    break;
                case 0x22:
                    result = "ORBA2 1200";
                    break;
                case 0x23:
                    result = "ORBA2 1420";
                    break;
                default:
                    result = "";
                    break;
            }
            return result;
        }
    }
    #endregion
}
