/*
 * Turns HydroLink messages into typed reads, writes, calibration-table access and actions for a
 * sensor, and picks a SensorConfig from the firmware version string. Every exchange goes through
 * hydrolinkcomms.SendMessage with the shared sensoraddress, txnum and sensortimeout, and leaves
 * its outcome in the instance fields HLStatus, data or byteArrayData, and errortext. Failures are
 * not thrown. Reads return CommsError (as a double, int or string) or a one-byte array, writes
 * return HS_FAIL, and actions return "-99" or "?". Numbers always travel with a dot as the decimal
 * separator and are converted to or from the local culture at this boundary.
 */
using System;
using HydroLinkProtocol;
using System.Globalization;

namespace SensorClass
{
    public partial class Sensor
    {
        /// <summary>
        /// Builds a number from the second space-separated token of FirmwareVersion. It skips any
        /// leading non-digits, splits the rest on '.' or ',', and adds each numeric part scaled
        /// down by its length. Example: "HS0045 V1.52" gives token "V1.52" and parts "1" and "52",
        /// so the result is 1 + 52/100 = 1.52. With only one token the result is 0.0, with no digit
        /// in the token it is 99.0, and any exception (such as a null FirmwareVersion) gives 99.99.
        /// </summary>
        public double GetFirmwareVersionNumber()
        {
            try
            {
                double value = 0.0;
                char splitter;
                // Only tempstring[1] is used later, so any words after the second token are
                // ignored.
                string[] tempstring = FirmwareVersion.Split(new[] { ' ' });
                // The separator is chosen by searching the whole FirmwareVersion, not just the
                // version token, so a '.' anywhere in the string selects '.'.
                if (FirmwareVersion.Contains("."))
                    splitter = '.';
                else
                    splitter = ',';
                if (tempstring.Length > 1)
                {
                    int startpoint = 0;

                    // Leaves startpoint at the first digit, or at the token length if there is
                    // none, which the check below uses to pick the 99.0 result.
                    for (startpoint = 0; startpoint < tempstring[1].Length; startpoint++)//move through the string until you
                    {
                        //find the first numeric entry.
                        if (char.IsDigit(tempstring[1][startpoint]))
                        {
                            break;
                        }
                    }
                    if (startpoint < tempstring[1].Length)
                    {
                        string[] stringvalues = tempstring[1].Substring(startpoint).Split(new[] { splitter });
                        double exponent = 1;
                        double partvalue = 0;
                        double numericpart = 0;

                        // Parts that fail to parse are skipped and do not add to partvalue. The
                        // first part is divided by 1 because 1 raised to any power stays 1. After
                        // that, exponent switches to 10, so a two-character second part "52" is
                        // divided by 10^2 = 100.
                        foreach (string s in stringvalues)
                        {
                            // double.TryParse uses the current culture, but each part has already
                            // had the separator removed by the split, so only digits reach it.
                            if (double.TryParse(s, out numericpart))
                            {
                                partvalue += s.Length;
                                exponent = Math.Pow(exponent, partvalue);
                                value = value + (numericpart / exponent);
                                // Only the first parsed part leaves exponent at 1, so this reset
                                // from the whole-number part to the fractional scale happens once.
                                if (exponent == 1.0)
                                {
                                    partvalue = 0.0;
                                    exponent = 10;
                                }
                            }
                        }
                    }
                    else
                    {
                        value = 99.0; // we haven't found a numeric value so set the version to something realy high
                    }
                }
                return value;
            }
            catch
            {
                // Keeps version parsing from ever throwing, so SetSensorConfig always gets a
                // number.
                return 99.99;
            }
        }

        /// <summary>
        /// Sets customconfigs from the firmware identifier (the text before the first space of
        /// firmwareversion) and, for some identifiers, from the version number or the prodtype
        /// code. A null firmwareversion, or the "-99" text that ActionToSensor returns on failure,
        /// gives UNSPECIFIED.
        /// </summary>
        private void SetSensorConfig(string firmwareversion, int prodtype)
        {

            if (firmwareversion != null && firmwareversion != "-99")
            {
                double ver;
                // Only fverstrings[0], the identifier, is used here. The version number below is
                // read from the FirmwareVersion property, not from this parameter, so that
                // property should already hold the same string.
                string[] fverstrings = firmwareversion.Split(Convert.ToChar(" "));
                string fvstring = fverstrings[0];
                try
                {
                    ver = GetFirmwareVersionNumber();
                }
                catch
                {
                    ver = 0;
                }
                // Identifiers not listed fall to default and give UNSPECIFIED.
                switch (fvstring)
                {
                    case "HS0029":
                        customconfigs = SensorConfig.HP02V1;
                        break;
                    case "HS0045":
                        // Compares as decimal numbers. "1.52" parses to 1.52 and chooses POST15,
                        // while a single-token firmware string parses to 0.0 and chooses PRE15.
                        if (ver < 1.5)
                        {
                            customconfigs = SensorConfig.HM05V1PRE15;
                        }
                        else
                        {
                            customconfigs = SensorConfig.HM05V1POST15;
                        }
                        break;
                    case "HS0046":
                        customconfigs = SensorConfig.HP02V2;
                        break;
                    case "HS0047":
                        customconfigs = SensorConfig.HM06;
                        break;
                    case "HS0063":
                        // Numeric comparison, so "2.2" parses to 2.2, which is at least 2.14 and
                        // chooses POST214, while "2.13" chooses PRE214. The 99.0 no-digit result
                        // also chooses POST214.
                        if (ver >= 2.14)
                        {
                            customconfigs = SensorConfig.HPORBPOST214;
                        }
                        else
                        {
                            customconfigs = SensorConfig.HPORBPRE214;
                        }
                        break;
                    case "HS0048":
                    case "HS0070":
                        customconfigs = SensorConfig.HT01;
                        break;
                    case "HS0089":
                    case "HS0077":
                        // This inner switch has no default, so a prodtype not listed leaves
                        // customconfigs at whatever value it already held.
                        switch (prodtype)
                        {
                            case 0:
                                customconfigs = SensorConfig.UNSPECIFIED;
                                break;
                            case 16:
                                customconfigs = SensorConfig.HPORB2;
                                break;//HPORB V2
                            case 32:
                                customconfigs = SensorConfig.HT02;
                                break; // HT1 V2
                            case 40:
                                customconfigs = SensorConfig.HPSE2;
                                break; //HPSE V2
                            case 64:
                                customconfigs = SensorConfig.HM07;
                                break; //Hm06 V2
                            case 128:
                                customconfigs = SensorConfig.HL01;
                                break;//HL01 V2
                            case 0x100://HP03
                            case 0x108://HP03 ATEX
                                customconfigs = SensorConfig.HP03;
                                break;
                        }
                        break;
                    case "HS0102":
                        // As above, any prodtype not listed here leaves customconfigs unchanged.
                        // The hex cases are plain integers, for example 0x100 = 256 and 0x10C =
                        // 268.
                        switch (prodtype)
                        {
                            case 0:
                                customconfigs = SensorConfig.UNSPECIFIED;
                                break;
                            case 16:
                                customconfigs = SensorConfig.HPORB3;
                                break;//HPORB
                            case 32:
                                customconfigs = SensorConfig.HT03;
                                break; //HT1
                            case 40:
                                customconfigs = SensorConfig.HPSE3;
                                break; //HPSE
                            case 41:
                                customconfigs = SensorConfig.HPBX01;
                                break;//HP01
                            case 64:
                                customconfigs = SensorConfig.HM08;
                                break; //HM08
                            case 1024:
                                customconfigs = SensorConfig.ETM01;
                                break;//ETM01
                            case 72:
                                customconfigs = SensorConfig.HMXT;
                                break; //HMXT V3
                            case 74:
                                customconfigs = SensorConfig.HMXT_FS;
                                break;
                            case 76:
                                customconfigs = SensorConfig.HMXT_EX;
                                break;
                            case 78:
                                customconfigs = SensorConfig.HMXT_EX_FS;
                                break;
                            case 128:
                                customconfigs = SensorConfig.HL02;
                                break;//HL02
                            case 0x100://HP04
                                customconfigs = SensorConfig.HP04;
                                break;
                            case 0x103://CMP01
                                customconfigs = SensorConfig.CMP01;
                                break;
                            case 0x108://HPXT2
                                customconfigs = SensorConfig.HPXT2;
                                break;
                            case 0x10C://HPXT EX
                                customconfigs = SensorConfig.HPXT_EX;
                                break;
                            case 0x201:
                                customconfigs = SensorConfig.HIGHTEMPPROBE;
                                break;
                            case 0x202:
                                customconfigs = SensorConfig.HIGHTEMPMIX;
                                break;
                            case 0x204:
                                customconfigs = SensorConfig.HMHT_FS;
                                break;
                            case 0x206:
                                customconfigs = SensorConfig.HMHT_EX;
                                break;
                            case 0x208:
                                customconfigs = SensorConfig.HMHT_EX_FS;
                                break;
                        }
                        break;
                    default: customconfigs = SensorConfig.UNSPECIFIED;
                        break;
                }
            }
            else
            {
                customconfigs = SensorConfig.UNSPECIFIED;
            }
        }

        /// <summary>
        /// Gives the mode suffix appended to message payloads. Each listed mode maps to a space
        /// followed by one letter, so a caller can concatenate it directly after a number. Any
        /// other value gives an empty string, which adds nothing to the payload.
        /// </summary>
        public static string GetModeString(Mode ModeToConvert)
        {
            string mode;

            switch (ModeToConvert)
            {
                case Mode.Standard:
                    mode = " F";
                    break;
                case Mode.ModeA:
                    mode = " A";
                    break;
                case Mode.ModeV:
                    mode = " V";
                    break;
                case Mode.ModeE:
                    mode = " E";
                    break;
                case Mode.ModeI:
                    mode = " I";
                    break;
                default:
                    mode = string.Empty;
                    break;
            }

            return mode;
        }

        /// <summary>
        /// Basic read for data that is double.
        /// </summary>
        /// <param name="ParameterNumber"></param>
        /// <returns></returns>
        protected double ReadSensorDouble(int ParameterNumber)
        {
            try
            {
                // A READ with no payload. The reply text lands in the shared data field and the
                // status in HLStatus, and both are overwritten by the next call on this instance.
                HLStatus = hydrolinkcomms.SendMessage(
				sensoraddress, txnum, HydroLink.MessageType.READ, 
				ParameterNumber, out data, sensortimeout);	//send message and read return value

                if (HLStatus != HydroLink.HLSTATUS.SUCCESS)
                {
                    errortext = hydrolinkcomms.ErrorText;
                    return CommsError;
                }
                errortext = "";
                
                if(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator==",")
                {
                    data = data.Replace(".",",");
                }
          
                return Convert.ToDouble(data);
            }
            catch
            {
                // Catches both send exceptions and parse failures such as a non-numeric reply, so
                // callers only need to check for CommsError.
                errortext = "Parameter " + Convert.ToString(ParameterNumber) + " Read Exception";
                return CommsError;
            }
        }

        /// <summary>
        /// A call with just a parameter number binds to the one-argument overload above, because C#
        /// prefers the candidate with no omitted optional arguments. This one is reached only when
        /// a mode or table is passed.
        /// </summary>
        protected double ReadSensorDouble(int ParameterNumber, Mode ModeToRead = Mode.Legacy, int TableNumber = 0)
        {
            try
            {
                // The payload is the table number followed by the mode suffix. For example, table
                // 2 with ModeA sends "2 A", and table 0 with an unlisted mode sends "0".
                HLStatus = hydrolinkcomms.SendMessage(sensoraddress, txnum, HydroLink.MessageType.READ, ParameterNumber, (TableNumber.ToString() + GetModeString(ModeToRead)), out data, sensortimeout);
                if (HLStatus != HydroLink.HLSTATUS.SUCCESS || data == null)
                {
                    errortext = hydrolinkcomms.ErrorText;
                    return CommsError;
                }
                errortext = "";

                if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                {
                    data = data.Replace(".", ",");
                }

                return Convert.ToDouble(data);
            }
            catch
            {
                errortext = "Parameter " + Convert.ToString(ParameterNumber) + " Read Exception";
                return CommsError;
            }
        }

        private int ReadSensorInt(int ParameterNumber)
        {
            try
            {
                // Convert.ToInt32 on the reply accepts only whole-number text, so a reply like
                // "12.5" throws, is caught below, and yields the converted CommsError.
                HLStatus = hydrolinkcomms.SendMessage(sensoraddress, txnum, HydroLink.MessageType.READ, ParameterNumber, out data, sensortimeout);
                if (HLStatus != HydroLink.HLSTATUS.SUCCESS)
                {
                    errortext = hydrolinkcomms.ErrorText;
                    return Convert.ToInt32(CommsError);
                }
                errortext = "";
                return Convert.ToInt32(data);
            }
            catch
            {
                errortext = "Parameter " + Convert.ToString(ParameterNumber) + " Read Exception";
                return Convert.ToInt32(CommsError);
            }	//catch
        }

        protected int ReadSensorInt(int ParameterNumber, Mode ModeToRead)
        {
            // Mode-qualified reads are sent only when the sensor reports multi-mode or
            // mode-restricted support. Otherwise the mode is not sent, and the call fails with a
            // fixed message and no traffic.
            if (IsMultiMode || IsModeRestricted)
            {
                try
                {
                    HLStatus = hydrolinkcomms.SendMessage(sensoraddress, txnum, 
					HydroLink.MessageType.READ,	ParameterNumber, GetModeString(ModeToRead),
					out data, sensortimeout);
                    if (HLStatus != HydroLink.HLSTATUS.SUCCESS || data == null)
                    {
                        errortext = hydrolinkcomms.ErrorText;
                        return Convert.ToInt32(CommsError);
                    }
                    errortext = "";
                    return Convert.ToInt32(data);

                }	//try
                catch
                {
                    errortext = "Parameter " + Convert.ToString(ParameterNumber) + " Read Exception";
                    return Convert.ToInt32(CommsError);
                }	//catch
            }
            else
            {
                errortext = "Not supported In this firmware version";
                return Convert.ToInt32(CommsError);
            }
        }

        /// <summary>
        /// Basic read for data that is a string.
        /// </summary>
        /// <param name="ParameterNumber"></param>
        /// <returns></returns>
        protected string ReadSensorString(int ParameterNumber)
        {
            try
            {
                HLStatus = hydrolinkcomms.SendMessage(sensoraddress, txnum, HydroLink.MessageType.READ, ParameterNumber, out data, sensortimeout);
                // This check must come before the general failure test below. Otherwise an
                // INVALID_DATA status would be reported as CommsError instead of returning the
                // reply text.
                if (HLStatus == HydroLink.HLSTATUS.INVALID_DATA)// data out of range - just shouldn't be passed back as a comms failure.
                {
                    errortext = hydrolinkcomms.ErrorText;
                    return data;
                }
                // A "?" reply counts as a failure even when the status is SUCCESS.
                if (HLStatus != HydroLink.HLSTATUS.SUCCESS || data == "?")
                {
                    errortext = hydrolinkcomms.ErrorText;
                    // CommsError is formatted with UKDecimalSeperator, so the failure text is the
                    // same whatever the machine culture.
                    return Convert.ToString(CommsError, UKDecimalSeperator);
                }
                errortext = "";
                return data;
            }
            catch
            {
                errortext = "Parameter " + Convert.ToString(ParameterNumber) + " Read Exception";
                return Convert.ToString(CommsError, UKDecimalSeperator);
            }
        }

        protected string ReadSensorString(int ParameterNumber, Mode ModeToRead)
        {
            if (IsMultiMode || IsModeRestricted)
            {
                try
                {
                    HLStatus = hydrolinkcomms.SendMessage(sensoraddress, txnum, 
					HydroLink.MessageType.READ,	ParameterNumber,
					GetModeString(ModeToRead),
					out data, sensortimeout);
                    // Unlike the plain overload, this path does not treat a "?" reply as a
                    // failure. Its CommsError text is formatted with the current culture, not
                    // UKDecimalSeperator.
                    if (HLStatus != HydroLink.HLSTATUS.SUCCESS || data == null)
                    {
                        errortext = hydrolinkcomms.ErrorText;
                        return Convert.ToString(CommsError);
                    }
                    errortext = "";
                    return data;

                }	//try
                catch
                {
                    errortext = "Parameter " + Convert.ToString(ParameterNumber) + " Read Exception";
                    return Convert.ToString(CommsError);
                }	//catch
            }
            else
            {
                // Sensors without mode support are read without the mode suffix, so ModeToRead has
                // no effect on them.
                return ReadSensorString(ParameterNumber);
            }
        }

        /// <summary>
        /// Read string value for a given (single) value in a calibration table. Use this instead of ReadSensorString primarily to cope with the CMP04 and its table-heavy features. - this differs from ReadCalibrationRecord
        /// </summary>
        /// <param name="CalibrationNumber"></param>
        /// <param name="ParameterNumber"></param>
        /// <returns></returns>
        protected string ReadSensorCalibrationItemString(int CalibrationNumber, int ParameterNumber)
        {
            if (IsMultiMode || IsModeRestricted)
            {
                try
                {
                    // Sends only the calibration number after a leading space, for example " 3"
                    // for table 3. There is no mode suffix.
                    HLStatus = hydrolinkcomms.SendMessage(sensoraddress, txnum,
                    HydroLink.MessageType.READ, ParameterNumber,
                    " " + CalibrationNumber.ToString(),
                    out data, sensortimeout);
                    if (HLStatus != HydroLink.HLSTATUS.SUCCESS || data == null)
                    {
                        errortext = hydrolinkcomms.ErrorText;
                        return Convert.ToString(CommsError);
                    }
                    errortext = "";
                    return data;

                }	//try
                catch
                {
                    errortext = "Parameter " + Convert.ToString(ParameterNumber) + " Read Exception";
                    return Convert.ToString(CommsError);
                }	//catch
            }
            else
            {
                errortext = "Not supported In this firmware version";
                return Convert.ToString(CommsError);
            }
        }

        /// <summary>
        /// Easier to manage way of reading a calibration point's values from a given calibration table number.
        /// </summary>
        /// <param name="TableNumber"></param>
        /// <param name="CalibrationPointNumber"></param>
        /// <returns></returns>
        public string ReadCalibrationRecord(int TableNumber, int CalibrationPointNumber)
        {
            try
            {
                // Parameter 305 carries whole calibration records addressed as "table point". For
                // example, table 1 point 4 sends "1 4", and the reply is returned as raw text for
                // the caller to split.
                string Message = TableNumber.ToString() + " " + CalibrationPointNumber.ToString();
                HLStatus = hydrolinkcomms.SendMessage(
				sensoraddress, txnum, HydroLink.MessageType.READ, 
				305,Message,
				out data, sensortimeout);	//send message and read return value

                if (HLStatus != HydroLink.HLSTATUS.SUCCESS || data == null)
                {
                    errortext = hydrolinkcomms.ErrorText;
                    return Convert.ToString(CommsError, UKDecimalSeperator);
                }
                errortext = "";
                return data;
            }
            catch
            {
                errortext = "Parameter " + Convert.ToString(305) + " Read Exception";
                return Convert.ToString(CommsError, UKDecimalSeperator);
            }


        }

        /// <summary>
        /// Basic method to return byte[] data from the sensor
        /// </summary>
        /// <param name="ParameterNumber"></param>
        /// <returns></returns>
        protected byte[] ReadSensorByteArray(int ParameterNumber)
        {
            try
            {
                // Uses the byte-array form of SendMessage, so the reply goes into byteArrayData
                // rather than data.
                HLStatus = hydrolinkcomms.SendMessage(sensoraddress, txnum, HydroLink.MessageType.READ, ParameterNumber, out byteArrayData, sensortimeout);
                // A one-byte reply is treated as failure. This matches the new byte[1] sentinel
                // returned below, so callers test Length == 1, and a genuine single-byte reply
                // cannot be told apart from an error.
                if (HLStatus != HydroLink.HLSTATUS.SUCCESS || byteArrayData.Length == 1)
                {
                    errortext = hydrolinkcomms.ErrorText;
                    return new byte[1];
                }
                errortext = "";
                return byteArrayData;
            }
            catch
            {
                errortext = "Parameter " + Convert.ToString(ParameterNumber) + " Read Exception";
                return new byte[1];
            }
        }

        protected byte[] ReadSensorByteArray(int ParameterNumber, Mode ModeToRead)
        {
            try
            {
                HLStatus = hydrolinkcomms.SendMessage(sensoraddress, txnum,
                HydroLink.MessageType.READ, ParameterNumber,
                GetModeString(ModeToRead),
                out byteArrayData, sensortimeout);
                if (HLStatus != HydroLink.HLSTATUS.SUCCESS || byteArrayData.Length == 1)
                {
                    errortext = hydrolinkcomms.ErrorText;
                    return new byte[1];
                }
                errortext = "";
                return byteArrayData;
            }
            catch
            {
                errortext = "Parameter " + Convert.ToString(ParameterNumber) + " Read Exception";
                return new byte[1];
            }
        }

        /// <summary>
        /// Basic method for writing data to sensor that is double
        /// </summary>
        /// <param name="Parameter"></param>
        /// <param name="SensorValue"></param>
        /// <returns></returns>
        protected HS_STATUS WriteToSensor(int Parameter, double SensorValue)
        {
            //Convert double to a string for sending
            string tempval = Convert.ToString(SensorValue, UKDecimalSeperator);
            // Forces a dot separator on the wire. For example, 12.5 is sent as "12.5" even if the
            // formatting produced "12,5".
            if (tempval.IndexOf(",") > -1)
            {
                tempval = tempval.Replace(",", ".");
            }

            try
            {
                HLStatus = hydrolinkcomms.SendMessage(sensoraddress,txnum,
				HydroLink.MessageType.WRITE,
				Parameter, tempval,
				out data, sensortimeout);

                // A write succeeds only when the sensor answers exactly "!".
                if (HLStatus != HydroLink.HLSTATUS.SUCCESS || data !="!")
                {
                    errortext = hydrolinkcomms.ErrorText;
                    return HS_STATUS.HS_FAIL;
                }
                errortext = "";
                return HS_STATUS.HS_SUCCESS;
            }
            catch
            {
                errortext = "Parameter " + Convert.ToString(Parameter) + " Write Exception";
                return HS_STATUS.HS_FAIL;
            }
        }

        /// <summary>
        /// Basic method for writing data to sensor that is int
        /// </summary>
        /// <param name="Parameter"></param>
        /// <param name="SensorValue"></param>
        /// <returns></returns>
        protected HS_STATUS WriteToSensor(int Parameter, int SensorValue)
        {
            try
            {
                HLStatus = hydrolinkcomms.SendMessage(sensoraddress, txnum, 
				HydroLink.MessageType.WRITE, Parameter,
				Convert.ToString(SensorValue), 
				out data, sensortimeout);

                // For parameters 6, 29 and 307, any reply other than "?" counts as success. All
                // other parameters require the exact "!" acknowledgement.
                if ((Parameter == 6) || (Parameter == 29)||(Parameter ==307))
                {
                    if (HLStatus != HydroLink.HLSTATUS.SUCCESS || data == "?")
                    {
                        errortext = hydrolinkcomms.ErrorText;
                        return HS_STATUS.HS_FAIL;
                    }
                    errortext = "";
                    return HS_STATUS.HS_SUCCESS;
                }
                else
                {
                    if (HLStatus != HydroLink.HLSTATUS.SUCCESS || data != "!")
                    {
                        errortext = hydrolinkcomms.ErrorText;
                        return HS_STATUS.HS_FAIL;
                    }
                    errortext = "";
                    return HS_STATUS.HS_SUCCESS;
                }
            }
            catch
            {
                errortext = "Parameter " + Convert.ToString(Parameter) + " Write Exception";
                return HS_STATUS.HS_FAIL;
            }
        }

        /// <summary>
        /// Basic method for writing data to sensor that is string
        /// </summary>
        /// <param name="Parameter"></param>
        /// <param name="SensorValue"></param>
        /// <returns></returns>
        protected HS_STATUS WriteToSensor(int Parameter, string SensorValue)
        {
            try
            {
                HLStatus = hydrolinkcomms.SendMessage(sensoraddress, txnum, 
				HydroLink.MessageType.WRITE, Parameter,
				SensorValue,
				out data, sensortimeout);
                
                // The string overload relaxes the reply check only for parameters 6 and 29, not
                // 307.
                if ((Parameter == 6) || (Parameter == 29))
                {
                    if (HLStatus != HydroLink.HLSTATUS.SUCCESS || data == "?")
                    {
                        errortext = hydrolinkcomms.ErrorText;
                        return HS_STATUS.HS_FAIL;
                    }
                    errortext = "";
                    return HS_STATUS.HS_SUCCESS;
                }
                else
                {
                    if (HLStatus != HydroLink.HLSTATUS.SUCCESS || data != "!")
                    {
                        errortext = hydrolinkcomms.ErrorText;
                        return HS_STATUS.HS_FAIL;
                    }
                    errortext = "";
                    return HS_STATUS.HS_SUCCESS;
                }
            }
            catch
            {
                errortext = "Parameter " + Convert.ToString(Parameter) + " Write Exception";
                return HS_STATUS.HS_FAIL;
            }
        }

        /// <summary>
        /// With two arguments, int, double and string values bind to the non-generic overloads
        /// above, because C# prefers a non-generic exact match. This version is reached for other
        /// types or when a Mode is given.
        /// </summary>
        protected HS_STATUS WriteToSensor<T>(int Parameter, T SensorValue, Mode ModeToSet = Mode.Standard)
        {
            string tempval = Convert.ToString(SensorValue, UKDecimalSeperator);
            // GetType is called outside the try, so a null SensorValue throws here and the
            // exception reaches the caller. The comma-to-dot rewrite applies only to int and
            // double values.
            if ((SensorValue.GetType() == typeof(int) || SensorValue.GetType() == typeof(double)) && tempval.IndexOf(",") > -1)
            {
                tempval = tempval.Replace(",", ".");
            }

            try
            {
                // The mode suffix already starts with a space, so 12.5 in Standard mode is sent as
                // "12.5  F", with two spaces.
                HLStatus = hydrolinkcomms.SendMessage(
				sensoraddress, txnum,
				HydroLink.MessageType.WRITE, Parameter,
				tempval + " " + GetModeString(ModeToSet),
				out data, sensortimeout);

                if (HLStatus != HydroLink.HLSTATUS.SUCCESS || data != "!")
                {
                    errortext = hydrolinkcomms.ErrorText;
                    return HS_STATUS.HS_FAIL;
                }
                errortext = "";
                return HS_STATUS.HS_SUCCESS;
            }
            catch
            {
                errortext = "Parameter " + Convert.ToString(Parameter) + " Write Exception";
                return HS_STATUS.HS_FAIL;
            }
        }

        /// <summary>
        /// For sensors with modes and tables, this is required.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="Parameter"></param>
        /// <param name="TableNumber"></param>
        /// <param name="SensorValue"></param>
        /// <param name="ModeToSet"></param>
        /// <returns></returns>
        protected HS_STATUS WriteToSensor<T>(int Parameter ,int TableNumber,
            T SensorValue, Mode ModeToSet = Mode.Standard)
        {
            string tempval = Convert.ToString(SensorValue, UKDecimalSeperator);
            if ((SensorValue.GetType() == typeof(int) || SensorValue.GetType() == typeof(double)) && tempval.IndexOf(",") > -1)
            {
                tempval = tempval.Replace(",", ".");
            }
            try
            {
                // The payload order is table, mode, then value. For example, table 1, ModeA and
                // 2.5 send "1  A 2.5", with the doubled space coming from the mode suffix.
                HLStatus = hydrolinkcomms.SendMessage(
				sensoraddress, txnum,
				HydroLink.MessageType.WRITE, Parameter,
				TableNumber.ToString() + " " + GetModeString(ModeToSet) 
				+ " " + tempval,
				out data, sensortimeout);	//send message and read return value

                if (HLStatus != HydroLink.HLSTATUS.SUCCESS || data != "!")
                {
                    errortext = hydrolinkcomms.ErrorText;
                    return HS_STATUS.HS_FAIL;
                }
                errortext = "";
                return HS_STATUS.HS_SUCCESS;
            }
            catch
            {
                errortext = "Parameter " + Convert.ToString(Parameter) + " Write Exception";
                return HS_STATUS.HS_FAIL;
            }	//catch
        }

        protected HS_STATUS WriteCalibrationMessageToSensor<T>(int Parameter,
            int TableNumber, T SensorValue)
        {
            string tempval = Convert.ToString(SensorValue, UKDecimalSeperator);
            if ((SensorValue.GetType() == typeof(int) || SensorValue.GetType() == typeof(double)) && tempval.IndexOf(",") > -1)
            {
                tempval = tempval.Replace(",", "."); 
            }

            try
            {
                // The payload is a leading space, the table number and the value, with no mode.
                // For example, table 2 and value 7 send " 2 7".
                HLStatus = hydrolinkcomms.SendMessage(
				sensoraddress, txnum, HydroLink.MessageType.WRITE, Parameter,
				" " + TableNumber.ToString() + " " + tempval,
				out data, sensortimeout);	//send message and read return value

                if (HLStatus != HydroLink.HLSTATUS.SUCCESS || data != "!")
                {
                    errortext = hydrolinkcomms.ErrorText;
                    return HS_STATUS.HS_FAIL;
                }
                errortext = "";
                return HS_STATUS.HS_SUCCESS;
            }
            catch
            {
                errortext = "Parameter " + Convert.ToString(Parameter) + " Write Exception";
                return HS_STATUS.HS_FAIL;
            }
        }

        /// <summary>
        /// Easier to manage way of writing a calibration point's values to a given calibration table number.
        /// </summary>
        /// <param name="TableNumber"></param>
        /// <param name="CalibrationPointPosition"></param>
        /// <param name="CalibrationRecordString"></param>
        /// <returns></returns>
        public HS_STATUS WriteCalibrationRecord(int TableNumber, int CalibrationPointPosition, string CalibrationRecordString)
        {
            try
            {
                // Prefixes the record with its address on parameter 305. For example, table 1,
                // position 3 and record "rec" send "1 3 rec". The same addressing is used by
                // ReadCalibrationRecord.
                CalibrationRecordString = TableNumber.ToString() + " " + CalibrationPointPosition.ToString() + " " + CalibrationRecordString;
                HLStatus = hydrolinkcomms.SendMessage(
				sensoraddress, txnum, HydroLink.MessageType.WRITE, 305,
				CalibrationRecordString,	
				out data, sensortimeout);	//send message and read return value

                if (HLStatus != HydroLink.HLSTATUS.SUCCESS || data != "!")
                {
                    errortext = hydrolinkcomms.ErrorText;
                    return HS_STATUS.HS_FAIL;
                }
                errortext = "";
                return HS_STATUS.HS_SUCCESS;
            }
            catch
            {
                errortext = "Parameter " + Convert.ToString(305) + " Write Exception";
                return HS_STATUS.HS_FAIL;
            }


        }

        /// <summary>
        /// Basic method for performing an action to the sensor
        /// </summary>
        /// <param name="Parameter"></param>
        /// <returns></returns>
        protected string ActionToSensor(int Parameter)
        {
            try
            {
                // ACTION messages return the sensor's reply text unchanged, with no
                // acknowledgement check.
                HLStatus = hydrolinkcomms.SendMessage(sensoraddress, txnum, HydroLink.MessageType.ACTION, Parameter, out data, sensortimeout);
                if (HLStatus != HydroLink.HLSTATUS.SUCCESS)
                {
                    errortext = hydrolinkcomms.ErrorText;
                    return "-99";	//return a big old error number to show error
                }

                errortext = "";
                return data;
            }
            catch
            {
                errortext = "Parameter " + Convert.ToString(Parameter) + " Action Exception";
                // Exceptions return "?" while status failures return "-99", so callers can tell a
                // thrown error from a HydroLink failure.
                return "?";
            }
        }

        protected string ActionToSensor(int Parameter, string value)
        {
            try
            {
                // Same as the overload above, but passes value as the action's payload.
                HLStatus = hydrolinkcomms.SendMessage(sensoraddress, txnum, HydroLink.MessageType.ACTION, Parameter, value, out data, sensortimeout);
                if (HLStatus != HydroLink.HLSTATUS.SUCCESS)
                {
                    errortext = hydrolinkcomms.ErrorText;
                    return "-99";	//return a big old error number to show error
                }

                errortext = "";
                return data;
            }
            catch
            {
                errortext = "Parameter " + Convert.ToString(Parameter) + " Action Exception";
                return "?";
            }
        }

    }//class Sensor
}//namespace SensorClass
