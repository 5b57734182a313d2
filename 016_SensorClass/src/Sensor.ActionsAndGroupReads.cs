/*
 * Wraps numbered sensor parameters in request helpers: byte-array reads for parameters 106 to 116
 * and 119, action commands 1 to 5 and 13 to 15, and grouped reads that fill many cached fields of
 * the partial Sensor class at once. Most single requests come in two forms. The bool overload
 * either calls the direct form, or appends a SensorUpdate to taskqueue and returns at once, so its
 * return value then carries no sensor reply. Actions follow one rule: a "!" reply means HS_SUCCESS
 * and anything else HS_FAIL, and calibration outcomes are also reported through the
 * AirWaterCalWritten event. The interface, signal-processing and system-calibration readers parse
 * one text reply by token position when IsHS0102() is true, and fall back to many single reads
 * when it is false, when the token count differs or when parsing throws.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using HydroLinkProtocol;

namespace SensorClass
{
    public partial class Sensor
    {

        #region unqueued commands


        #region Actions

        /// <summary>
        /// When AddToQueue is true nothing is sent. A READ task for parameter 105 is appended to
        /// taskqueue and a one-byte array is returned, which callers must not treat as sensor data.
        /// </summary>
        public byte[] ResetFastTrendAverageMoisture(bool AddToQueue)
        {
            if (!AddToQueue)
            {
                return ResetFastTrendAverageMoisture();
            }
            else
            {
                // SensorUpdate is declared without new and filled field by field. This compiles
                // only because it is a value type whose every field is assigned before Add
                // receives a copy of it.
                SensorUpdate NewTask;
                NewTask.MessageTyperequired = HydroLink.MessageType.READ;
                NewTask.ReturnValue = "";
                NewTask.SendParameter = Parameter.FASTTRENDAVERAGEMOISTURE;
                NewTask.ParamNumber = 105;
                taskqueue.Add(NewTask);

                // The returned new byte[1] is a single zero byte; nothing for parameter 105 has
                // been read at this point.
                return new byte[1];
            }
        }

        /// <summary>
        /// Requests parameter 106 as a byte array, caches the reply in slowtrendrawunscaled and
        /// returns that same reference, so the caller and the cached field share one array.
        /// </summary>
        public byte[] ResetSlowTrendRawUnscaled()
        {
            slowtrendrawunscaled = ReadSensorByteArray(106);
            return slowtrendrawunscaled;
        }

        /// <summary>
        /// False performs the read of 106 now. True only queues a READ task with
        /// SLOWTRENDRAWUNSCALED and returns a one-byte array, leaving slowtrendrawunscaled
        /// untouched.
        /// </summary>
        public byte[] ResetSlowTrendRawUnscaled(bool AddToQueue)
        {
            if (!AddToQueue)
            {
                return ResetSlowTrendRawUnscaled();
            }
            else
            {
                SensorUpdate NewTask;
                NewTask.MessageTyperequired = HydroLink.MessageType.READ;
                NewTask.ReturnValue = "";
                NewTask.SendParameter = Parameter.SLOWTRENDRAWUNSCALED;
                NewTask.ParamNumber = 106;
                taskqueue.Add(NewTask);

                return new byte[1];
            }
        }

        /// <summary>
        /// Reads parameter 107 and overwrites slowtrendrawmoisture with the reply before returning
        /// it.
        /// </summary>
        public byte[] ResetSlowTrendRawMoisture()
        {
            slowtrendrawmoisture = ReadSensorByteArray(107);
            return slowtrendrawmoisture;
        }

        /// <summary>
        /// This is the queued form for 107. Its task carries an empty ReturnValue, as every READ
        /// task in this file does.
        /// </summary>
        public byte[] ResetSlowTrendRawMoisture(bool AddToQueue)
        {
            if (!AddToQueue)
            {
                return ResetSlowTrendRawMoisture();
            }
            else
            {
                SensorUpdate NewTask;
                NewTask.MessageTyperequired = HydroLink.MessageType.READ;
                NewTask.ReturnValue = "";
                NewTask.SendParameter = Parameter.SLOWTRENDRAWMOISTURE;
                NewTask.ParamNumber = 107;
                taskqueue.Add(NewTask);

                return new byte[1];
            }
        }

        /// <summary>
        /// Reads parameter 108 into slowtrendsmoothunscaled and returns the cached array.
        /// </summary>
        public byte[] ResetSlowTrendSmoothUnscaled()
        {
            slowtrendsmoothunscaled = ReadSensorByteArray(108);
            return slowtrendsmoothunscaled;
        }

        /// <summary>
        /// A true flag queues the request instead of reading, so the returned byte[1] never comes
        /// from the sensor.
        /// </summary>
        public byte[] ResetSlowTrendSmoothUnscaled(bool AddToQueue)
        {
            if (!AddToQueue)
            {
                return ResetSlowTrendSmoothUnscaled();
            }
            else
            {
                // The queued task pairs parameter number 108 with SendParameter
                // SLOWTRENDSMOOTHUNSCALED.
                SensorUpdate NewTask;
                NewTask.MessageTyperequired = HydroLink.MessageType.READ;
                NewTask.ReturnValue = "";
                NewTask.SendParameter = Parameter.SLOWTRENDSMOOTHUNSCALED;
                NewTask.ParamNumber = 108;
                taskqueue.Add(NewTask);

                return new byte[1];
            }
        }

        /// <summary>
        /// Reads parameter 109, replacing slowtrendsmoothmoisture on every call, and returns it.
        /// </summary>
        public byte[] ResetSlowTrendSmoothMoisture()
        {
            slowtrendsmoothmoisture = ReadSensorByteArray(109);
            return slowtrendsmoothmoisture;
        }

        /// <summary>
        /// On true, slowtrendsmoothmoisture is not updated by this call; only the parameterless
        /// overload writes it.
        /// </summary>
        public byte[] ResetSlowTrendSmoothMoisture(bool AddToQueue)
        {
            if (!AddToQueue)
            {
                return ResetSlowTrendSmoothMoisture();
            }
            else
            {
                SensorUpdate NewTask;
                NewTask.MessageTyperequired = HydroLink.MessageType.READ;
                NewTask.ReturnValue = "";
                NewTask.SendParameter = Parameter.SLOWTRENDSMOOTHMOISTURE;
                NewTask.ParamNumber = 109;
                taskqueue.Add(NewTask);

                return new byte[1];
            }
        }

        /// <summary>
        /// Reads parameter 110 into slowtrendaverageunscaled and returns the same array.
        /// </summary>
        public byte[] ResetSlowTrendAverageUnscaled()
        {
            slowtrendaverageunscaled = ReadSensorByteArray(110);
            return slowtrendaverageunscaled;
        }

        /// <summary>
        /// Queued form for parameter 110 with SendParameter SLOWTRENDAVERAGEUNSCALED. The one-byte
        /// return on true holds no reply.
        /// </summary>
        public byte[] ResetSlowTrendAverageUnscaled(bool AddToQueue)
        {
            if (!AddToQueue)
            {
                return ResetSlowTrendAverageUnscaled();
            }
            else
            {
                SensorUpdate NewTask;
                NewTask.MessageTyperequired = HydroLink.MessageType.READ;
                NewTask.ReturnValue = "";
                NewTask.SendParameter = Parameter.SLOWTRENDAVERAGEUNSCALED;
                NewTask.ParamNumber = 110;
                taskqueue.Add(NewTask);

                return new byte[1];
            }
        }

        /// <summary>
        /// Reads parameter 111 into slowtrendaveragemoisture and returns it.
        /// </summary>
        public byte[] ResetSlowTrendAverageMoisture()
        {
            slowtrendaveragemoisture = ReadSensorByteArray(111);
            return slowtrendaveragemoisture;
        }

        /// <summary>
        /// On false it delegates to the direct read of 111. On true it only queues, and returns a
        /// one-byte array.
        /// </summary>
        public byte[] ResetSlowTrendAverageMoisture(bool AddToQueue)
        {
            if (!AddToQueue)
            {
                return ResetSlowTrendAverageMoisture();
            }
            else
            {
                SensorUpdate NewTask;
                NewTask.MessageTyperequired = HydroLink.MessageType.READ;
                NewTask.ReturnValue = "";
                NewTask.SendParameter = Parameter.SLOWTRENDAVERAGEMOISTURE;
                NewTask.ParamNumber = 111;
                taskqueue.Add(NewTask);

                return new byte[1];
            }
        }

        /// <summary>
        /// Reads parameter 112 into datalog and returns the cached array.
        /// </summary>
        public byte[] ResetDataLog()
        {
            datalog = ReadSensorByteArray(112);
            return datalog;
        }

        /// <summary>
        /// Queued form for 112 with SendParameter DATALOG. The datalog field stays as it was when
        /// the flag is true.
        /// </summary>
        public byte[] ResetDataLog(bool AddToQueue)
        {
            if (!AddToQueue)
            {
                return ResetDataLog();
            }
            else
            {
                SensorUpdate NewTask;
                NewTask.MessageTyperequired = HydroLink.MessageType.READ;
                NewTask.ReturnValue = "";
                NewTask.SendParameter = Parameter.DATALOG;
                NewTask.ParamNumber = 112;
                taskqueue.Add(NewTask);

                return new byte[1];
            }
        }

        /// <summary>
        /// Reads parameter 113 into datalogextended and returns it.
        /// </summary>
        public byte[] ResetDataLogExtended()
        {
            datalogextended = ReadSensorByteArray(113);
            return datalogextended;
        }

        /// <summary>
        /// Queued form for 113 with SendParameter DATALOGEXTENDED; it follows the same true/false
        /// split as the other read overloads.
        /// </summary>
        public byte[] ResetDataLogExtended(bool AddToQueue)
        {
            if (!AddToQueue)
            {
                return ResetDataLogExtended();
            }
            else
            {
                SensorUpdate NewTask;
                NewTask.MessageTyperequired = HydroLink.MessageType.READ;
                NewTask.ReturnValue = "";
                NewTask.SendParameter = Parameter.DATALOGEXTENDED;
                NewTask.ParamNumber = 113;
                taskqueue.Add(NewTask);

                return new byte[1];
            }
        }

        /// <summary>
        /// Reads parameter 114 into datalogdoubleextended and returns it.
        /// </summary>
        public byte[] ResetDataLogDoubleExtended()
        {
            datalogdoubleextended = ReadSensorByteArray(114);
            return datalogdoubleextended;
        }

        /// <summary>
        /// Queued form for 114. On true, only a READ task is added and a one-byte array is
        /// returned.
        /// </summary>
        public byte[] ResetDataLogDoubleExtended(bool AddToQueue)
        {
            if (!AddToQueue)
            {
                return ResetDataLogDoubleExtended();
            }
            else
            {
                SensorUpdate NewTask;
                NewTask.MessageTyperequired = HydroLink.MessageType.READ;
                NewTask.ReturnValue = "";
                NewTask.SendParameter = Parameter.DATALOGDOUBLEEXTENDED;
                NewTask.ParamNumber = 114;
                taskqueue.Add(NewTask);

                return new byte[1];
            }
        }

        /// <summary>
        /// Reads parameter 115 into datalogmultiple and returns it.
        /// </summary>
        public byte[] ResetDataLogMultiple()
        {
            datalogmultiple = ReadSensorByteArray(115);
            return datalogmultiple;
        }

        /// <summary>
        /// Reads parameter 119 but stores it in datalogmultiple2, the same field
        /// ResetDataLogMultiple2 fills from parameter 116. The field therefore holds whichever of
        /// the two was read last.
        /// </summary>
        public byte[] ResetDataLogMultipleFilteredUnscaled()
        {
            datalogmultiple2 = ReadSensorByteArray(119);
            return datalogmultiple2;
        }

        /// <summary>
        /// Queued form for parameter 115 with SendParameter DATALOGMULTIPLE. On false it performs
        /// the direct read of 115.
        /// </summary>
        public byte[] ResetDataLogMultiple(bool AddToQueue)
        {
            if (!AddToQueue)
            {
                return ResetDataLogMultiple();
            }
            else
            {
                SensorUpdate NewTask;
                NewTask.MessageTyperequired = HydroLink.MessageType.READ;
                NewTask.ReturnValue = "";
                NewTask.SendParameter = Parameter.DATALOGMULTIPLE;
                NewTask.ParamNumber = 115;
                taskqueue.Add(NewTask);

                return new byte[1];
            }
        }

        /// <summary>
        /// Reads parameter 116 into datalogmultiple2 and returns it.
        /// </summary>
        public byte[] ResetDataLogMultiple2()
        {
            datalogmultiple2 = ReadSensorByteArray(116);
            return datalogmultiple2;
        }

        /// <summary>
        /// Queued form for parameter 116. When the flag is true, datalogmultiple2 is left
        /// unchanged.
        /// </summary>
        public byte[] ResetDataLogMultiple2(bool AddToQueue)
        {
            if (!AddToQueue)
            {
                return ResetDataLogMultiple2();
            }
            else
            {
                SensorUpdate NewTask;
                NewTask.MessageTyperequired = HydroLink.MessageType.READ;
                NewTask.ReturnValue = "";
                NewTask.SendParameter = Parameter.DATALOGMULTIPLE2;
                NewTask.ParamNumber = 116;
                taskqueue.Add(NewTask);

                return new byte[1];
            }
        }




        /// <summary>
        /// Sends action 1 and reports HS_SUCCESS only when the reply equals "!". Any other text,
        /// including an empty or null reply, gives HS_FAIL.
        /// </summary>
        public HS_STATUS ActionCommitToFlash()
        {
            if (String.Compare(ActionToSensor(1), "!") == 0)
                return HS_STATUS.HS_SUCCESS;
            else
                return HS_STATUS.HS_FAIL;
        }

        /// <summary>
        /// On true the task is queued and HS_SUCCESS is returned straight away. That only means the
        /// ACTION task for parameter 1 was added, not that the sensor accepted it.
        /// </summary>
        public HS_STATUS ActionCommitToFlash(bool AddToQueue)
        {
            if (!AddToQueue)
            {
                return ActionCommitToFlash();
            }
            else
            {
                SensorUpdate NewTask;
                NewTask.MessageTyperequired = HydroLink.MessageType.ACTION;
                NewTask.ReturnValue = "";
                NewTask.SendParameter = Parameter.COMMITTOFLASH;
                NewTask.ParamNumber = 1;
                taskqueue.Add(NewTask);

                return HS_STATUS.HS_SUCCESS;
            }
        }

        /// <summary>
        /// IsAveraging is cleared before action 2 is sent, so it reads false even when the sensor
        /// rejects the command and HS_FAIL is returned.
        /// </summary>
        public HS_STATUS ActionAverageOFF()
        {
            IsAveraging = false;
            if (String.Compare(ActionToSensor(2), "!") == 0)
                return HS_STATUS.HS_SUCCESS;
            else
                return HS_STATUS.HS_FAIL;
        }

        /// <summary>
        /// Clears IsAveraging up front in both branches. On the direct branch ActionAverageOFF()
        /// clears it again; on the queued branch the flag is already false before the task has been
        /// sent.
        /// </summary>
        public HS_STATUS ActionAverageOFF(bool AddToQueue)
        {
            IsAveraging = false;
            if (!AddToQueue)
            {
                return ActionAverageOFF();
            }
            else
            {
                SensorUpdate NewTask;
                NewTask.MessageTyperequired = HydroLink.MessageType.ACTION;
                NewTask.ReturnValue = "";
                NewTask.SendParameter = Parameter.AVERAGEOFF;
                NewTask.ParamNumber = 2;
                taskqueue.Add(NewTask);

                return HS_STATUS.HS_SUCCESS;
            }
        }



        /// <summary>
        /// Unlike the OFF action, IsAveraging becomes true only after action 3 is answered with
        /// "!", so a failed reply leaves the previous value.
        /// </summary>
        public HS_STATUS ActionAverageON()
        {
            if (String.Compare(ActionToSensor(3), "!") == 0)
            {
                IsAveraging = true;
                return HS_STATUS.HS_SUCCESS;
            }
            else
                return HS_STATUS.HS_FAIL;
        }

        /// <summary>
        /// The queued branch does not touch IsAveraging, so after queuing the flag keeps its old
        /// value.
        /// </summary>
        public HS_STATUS ActionAverageON(bool AddToQueue)
        {
            if (!AddToQueue)
            {
                return ActionAverageON();
            }
            else
            {
                SensorUpdate NewTask;
                NewTask.MessageTyperequired = HydroLink.MessageType.ACTION;
                NewTask.ReturnValue = "";
                NewTask.SendParameter = Parameter.AVERAGEON;
                NewTask.ParamNumber = 3;
                taskqueue.Add(NewTask);

                return HS_STATUS.HS_SUCCESS;
            }
        }

        /// <summary>
        /// Sends action 4, keeps the raw reply in calibratestatus and maps it to an
        /// AirWaterCalWritten status. A reply of "0" or "1" reads the air and water calibration
        /// values back and signals HS_SUCCESS. A reply of "2" reads them back and signals HS_FAIL,
        /// while "5" only signals HS_BUSY. The raw reply string is returned unchanged.
        /// </summary>
        public string ActionCalibrateStatus()
        {
            try
            {
                calibratestatus = ActionToSensor(4);

                int temp;

                // If TryParse fails, temp is set to -1. A reply that is not a number is therefore
                // handled like an unknown status and reports HS_BUSY without reading anything.
                if (!int.TryParse(calibratestatus,out temp))
                    temp = -1;
                // Both the 0/1 branch and the 2 branch refresh the four air and water values
                // before raising the event, so handlers see freshly read values.
                if (temp == 1 || temp == 0)
                {
                    ReadCalibrationData();
                    // Each raise checks the event for null first, so with no subscribers the
                    // status is only returned, never reported.
                    if (AirWaterCalWritten != null)
                        AirWaterCalWritten(this, HS_STATUS.HS_SUCCESS);
                }
                else if (temp == 2)
                {
                    ReadCalibrationData();
                    if (AirWaterCalWritten != null)
                        AirWaterCalWritten(this, HS_STATUS.HS_FAIL);
                }
                else
                {
                    if (AirWaterCalWritten != null)
                        AirWaterCalWritten(this, HS_STATUS.HS_BUSY);
                }

                return calibratestatus;
            }
            catch
            {
                // Any exception in the try block, whether from the request, the calibration reads
                // or an event handler, raises HS_FAIL here and returns "0". The try block treats
                // that same text as a success status, so only the event carries this failure.
                if (AirWaterCalWritten != null)
                    AirWaterCalWritten(this, HS_STATUS.HS_FAIL);
                return "0";
            }
        }

        /// <summary>
        /// The queued form returns an empty string rather than a status, and raises no event.
        /// </summary>
        public string ActionCalibrateStatus(bool AddToQueue)
        {
            if (!AddToQueue)
            {
                return ActionCalibrateStatus();
            }
            else
            {
                SensorUpdate NewTask;
                NewTask.MessageTyperequired = HydroLink.MessageType.ACTION;
                NewTask.ReturnValue = "";
                NewTask.SendParameter = Parameter.CALIBRATESTATUS;
                NewTask.ParamNumber = 4;
                taskqueue.Add(NewTask);

                return "";
            }
        }

        /// <summary>
        /// Action 5 is sent only when the configuration is none of HPORBPRE214, HPORBPOST214,
        /// HPORB2, HM07, HT02, HL01 and HP03 and the sensor is not in multi mode, or whenever
        /// IsModeRestricted is true. For example, HM07 with IsModeRestricted false is refused,
        /// while HM07 with IsModeRestricted true sends the command.
        /// </summary>
        public HS_STATUS ActionCalibrate()
        {
            if (((customconfigs != SensorConfig.HPORBPRE214) && (customconfigs != SensorConfig.HPORBPOST214) && (customconfigs != SensorConfig.HPORB2) && (customconfigs != SensorConfig.HM07) && (customconfigs != SensorConfig.HT02) && (customconfigs != SensorConfig.HL01) && (customconfigs != SensorConfig.HP03) && (!IsMultiMode)) || (IsModeRestricted))
            {
                string temp = ActionToSensor(5);

                // Command 5 is sent once and the reply captured in temp decides the result.
                // Either a "0" or a "!" reply counts as success.
                if ((String.Compare(temp, "0") == 0) || (String.Compare(temp, "!") == 0))
                {
                    return HS_STATUS.HS_SUCCESS;
                }
                else {
                    return HS_STATUS.HS_FAIL;
                }
            }
            else {

                // A refused calibration never reaches the sensor. It reports HS_FAIL through
                // AirWaterCalWritten as well as through the return value, whereas the path that
                // sends the command raises no event.
                if (AirWaterCalWritten != null)
                    AirWaterCalWritten(this, HS_STATUS.HS_FAIL);
                return HS_STATUS.HS_FAIL;
            }
        }

        /// <summary>
        /// No configuration check is made when queuing; action 5 is added to taskqueue for any
        /// configuration and HS_SUCCESS is returned.
        /// </summary>
        public HS_STATUS ActionCalibrate(bool AddToQueue)
        {
            if (!AddToQueue)
            {
                return ActionCalibrate();
            }
            else
            {
                SensorUpdate NewTask;
                NewTask.MessageTyperequired = HydroLink.MessageType.ACTION;
                NewTask.ReturnValue = "";
                NewTask.SendParameter = Parameter.CALIBRATE;
                NewTask.ParamNumber = 5;
                taskqueue.Add(NewTask);

                return HS_STATUS.HS_SUCCESS;
            }
        }

        /// <summary>
        /// Sends action 13 with the payload id, a space and the new address; for example,
        /// NewAddress 7 gives id followed by " 7". sensoraddress changes to NewAddress only when
        /// the reply is "!", so a failed change keeps the old address cached.
        /// </summary>
        public HS_STATUS ActionUpdateAddress(int NewAddress)
        {
            string addresstosend = id + " " + Convert.ToString(NewAddress);

            if (string.Compare(ActionToSensor(13, addresstosend), "!") == 0)
            {
                sensoraddress = NewAddress;
                return HS_STATUS.HS_SUCCESS;

            }
            else
                return HS_STATUS.HS_FAIL;
        }

        /// <summary>
        /// The queued branch leaves sensoraddress unchanged; only the direct overload updates it on
        /// success.
        /// </summary>
        public HS_STATUS ActionUpdateAddress(int NewAddress, bool AddToQueue)
        {
            if (!AddToQueue)
            {
                return ActionUpdateAddress(NewAddress);
            }
            else
            {
                // The queued task carries the same payload as the direct call: the id, a space,
                // then the new address.
                SensorUpdate NewTask;
                NewTask.MessageTyperequired = HydroLink.MessageType.ACTION;
                NewTask.ReturnValue = id + " " + Convert.ToString(NewAddress);
                NewTask.SendParameter = Parameter.CHANGEADDRESS;
                NewTask.ParamNumber = 13;
                taskqueue.Add(NewTask);

                return HS_STATUS.HS_SUCCESS;
            }
        }

        /// <summary>
        /// Sends action 14; only a "!" reply counts as success.
        /// </summary>
        public HS_STATUS ActionBackupConfigurationToFlash()
        {
            if (String.Compare(ActionToSensor(14), "!") == 0)
                return HS_STATUS.HS_SUCCESS;
            else
                return HS_STATUS.HS_FAIL;
        }

        /// <summary>
        /// Sends action 15 with the same single-reply rule as action 14.
        /// </summary>
        public HS_STATUS ActionRestoreConfigurationToFlash()
        {
            if (String.Compare(ActionToSensor(15), "!") == 0)
                return HS_STATUS.HS_SUCCESS;
            else
                return HS_STATUS.HS_FAIL;
        }

        #endregion




        #region Read Routines


        /// <summary>
        /// In multi or mode-restricted operation, the eighteen per-mode coefficients come from one
        /// reply to parameter 319. The single coefficient, SSD and input reads then run in every
        /// mode.
        /// </summary>
        public void ReadCalibrationCoefficients()
        {
            if (IsMultiMode || IsModeRestricted)
            {
                string[] alltempcals;

                // Splitting on runs of whitespace means a reply that starts with a space gives an
                // empty first element and shifts every coefficient one place.
                alltempcals = Regex.Split(ReadSensorString(319), "\\s+");

                // Tokens come in groups of three (A, B, C) for modes F, A, V, E and I, then for
                // the unsuffixed set; token 4 is B for mode A and token 15 is A for the unsuffixed
                // set. Fewer than 18 tokens leaves every per-mode field as it was, and extra
                // tokens are ignored.
                if (alltempcals.Length >= 18)
                {
                    // TryParse uses the current culture and writes 0 into the field when a token
                    // does not parse, so a bad token zeroes that coefficient rather than keeping
                    // the old one.
                    double.TryParse(alltempcals[0], out calibcoeffAModeF);
                    double.TryParse(alltempcals[1], out calibcoeffBModeF);
                    double.TryParse(alltempcals[2], out calibcoeffCModeF);
                    double.TryParse(alltempcals[3], out calibcoeffAModeA);
                    double.TryParse(alltempcals[4], out calibcoeffBModeA);
                    double.TryParse(alltempcals[5], out calibcoeffCModeA);
                    double.TryParse(alltempcals[6], out calibcoeffAModeV);
                    double.TryParse(alltempcals[7], out calibcoeffBModeV);
                    double.TryParse(alltempcals[8], out calibcoeffCModeV);
                    double.TryParse(alltempcals[9], out calibcoeffAModeE);
                    double.TryParse(alltempcals[10], out calibcoeffBModeE);
                    double.TryParse(alltempcals[11], out calibcoeffCModeE);
                    double.TryParse(alltempcals[12], out calibcoeffAModeI);
                    double.TryParse(alltempcals[13], out calibcoeffBModeI);
                    double.TryParse(alltempcals[14], out calibcoeffCModeI);
                    double.TryParse(alltempcals[15], out calibcoeffAMode);
                    double.TryParse(alltempcals[16], out calibcoeffBMode);
                    double.TryParse(alltempcals[17], out calibcoeffCMode);
                }
            }

            // These three reads run in every mode, after the per-mode block when it applies.
            ReadCalibrationCoefficientA();
            ReadCalibrationCoefficientB();
            ReadCalibrationCoefficientC();

            ReadCalibrationSSD(0);
            // BRIX coefficients A to D are read only for the HT01, HT02, HT03, HPSE2, HPSE3 and
            // HPBX01 configurations.
            if ((CustomConfigs == SensorConfig.HT01) || (CustomConfigs == SensorConfig.HT02) || (CustomConfigs == SensorConfig.HT03) || (CustomConfigs == SensorConfig.HPSE2) || (CustomConfigs == SensorConfig.HPSE3) || (CustomConfigs == SensorConfig.HPBX01))
            {
                ReadBRIXCoefficientA();
                ReadBRIXCoefficientB();
                ReadBRIXCoefficientC();
                ReadBRIXCoefficientD();
            }
            ReadInputUse();
            // The calibration type, rules, name and current selection are read only in multi or
            // mode-restricted operation, matching the gate on the per-mode block at the top.
            if (IsMultiMode || IsModeRestricted)
            {
                ReadConfigCalibrationType();
                ReadConfigCalibrationRules();
                ReadConfigCalibrationName();
                ReadCurrentCalibrationInUse();
            }
        }

        

        /// <summary>
        /// Reads the output, input, IO2 and material temperature alarm settings one parameter at a
        /// time. ReadConfigInterfaceConfiguration falls back to this whenever its single-reply
        /// parse cannot be used.
        /// </summary>
        public void ReadIOConfiguration()
        {
            ReadConfigOutputType();
            ReadConfigOutputVariable();
            ReadConfigOutput2Variable();
            ReadOutputLowMoisture();
            ReadOutputHighMoisture();
            ReadInputUse();
            ReadIO2Use();
            ReadConfigMaterialTempLowAlarm();
            ReadConfigMaterialTempHighAlarm();
            ReadAlarmMode();
        }



        /// <summary>
        /// Reads the air and water frequency and amplitude calibration values.
        /// ActionCalibrateStatus calls it after a status of 0, 1 or 2.
        /// </summary>
        public void ReadCalibrationData()
        {
            ReadFrequencyAirCalibration();
            ReadFrequencyWaterCalibration();
            ReadAmplitudeAirCalibration();
            ReadAmplitudeWaterCalibration();
        }

        /// <summary>
        /// Writes the four cached calibration properties back in the same order ReadCalibrationData
        /// reads them. It then raises AirWaterCalWritten with HS_SUCCESS without checking, in this
        /// method, whether any write worked.
        /// </summary>
        public void WriteCalibrationData()
        {
            WriteFrequencyAirCalibration(FrequencyAirCalibration);
            WriteFrequencyWaterCalibration(FrequencyWaterCalibration);
            WriteAmplitudeAirCalibration(AmplitudeAirCalibration);
            WriteAmplitudeWaterCalibration(AmplitudeWaterCalibration);
            if (AirWaterCalWritten != null)
                AirWaterCalWritten(this, HS_STATUS.HS_SUCCESS);
        }

        /// <summary>
        /// Reads the temperature offset, frequency coefficient and amplitude coefficient for the
        /// electronics, resonator and material, grouped by kind: offsets first, then frequency,
        /// then amplitude.
        /// </summary>
        public void ReadTemperatureCompensation()
        {
            ReadElectronicsTemperatureOffset();
            ReadResonatorTemperatureOffset();
            ReadMaterialTemperatureOffset();
            ReadElectronicsFrequencyCoefficient();
            ReadResonatorFrequencyCoefficient();
            ReadMaterialFrequencyCoefficient();
            ReadElectronicsAmplitudeCoefficient();
            ReadResonatorAmplitudeCoefficient();
            ReadMaterialAmplitudeCoefficient();
        }

        /// <summary>
        /// For HS0102 sensors the interface settings come from one reply to parameter 316. Other
        /// sensors, a reply without exactly nine tokens, or any parse exception all fall back to
        /// ReadIOConfiguration.
        /// </summary>
        public void ReadConfigInterfaceConfiguration()
        {
            if (IsHS0102())
            {

                string datastring = ReadSensorString(316);
                // Splitting on single spaces and dropping empty entries tolerates repeated spaces
                // between values, but tabs and other whitespace are not treated as separators.
                string[] allconfigs = datastring.Split(' ');
                List<string> OKconfigs = new List<string>();

                foreach (var config in allconfigs)
                {
                    if (!string.IsNullOrEmpty(config))
                        OKconfigs.Add(config);
                }

                // Only tokens 0 to 6 are parsed here; tokens 7 and 8 must be present for the count
                // check but are not used.
                if (OKconfigs.Count == 9)
                {

                    try
                    {
                        configoutputtype = Convert.ToInt32(OKconfigs[0]);

                        // The variable number is the first run of digits in token 1, so "12V"
                        // gives outputvariable 12. A token with no digits makes Match.Value empty,
                        // int.Parse throws and the catch falls back to ReadIOConfiguration.
                        var result = Regex.Match(OKconfigs[1], @"\d+").Value;
                        outputvariable = int.Parse(result);

                        switch (OKconfigs[1][OKconfigs[1].Length - 1])
                        {
                            case 'F':
                                {
                                    configOutput1VariableMode = 0;
                                    break;
                                }
                            case 'A':
                                {
                                    configOutput1VariableMode = 1;
                                    break;
                                }
                            case 'V':
                                {
                                    configOutput1VariableMode = 2;
                                    break;
                                }
                            case 'E':
                                {
                                    configOutput1VariableMode = 3;
                                    break;
                                }
                            case 'I':
                                {
                                    configOutput1VariableMode = 4;
                                    break;
                                }
                            case 'G':
                                {
                                    break;
                                }
                            case 'H':
                                {
                                    break;
                                }
                        }

                        // Token 2 is parsed the same way for output 2; for example, "3E" gives
                        // output2variable 3 and configOutput2VariableMode 3.
                        var result2 = Regex.Match(OKconfigs[2], @"\d+").Value;
                        output2variable = int.Parse(result2);

                        switch (OKconfigs[2][OKconfigs[2].Length - 1])
                        {
                            case 'F':
                                {
                                    configOutput2VariableMode = 0;
                                    break;
                                }
                            case 'A':
                                {
                                    configOutput2VariableMode = 1;
                                    break;
                                }
                            case 'V':
                                {
                                    configOutput2VariableMode = 2;
                                    break;
                                }
                            case 'E':
                                {
                                    configOutput2VariableMode = 3;
                                    break;
                                }
                            case 'I':
                                {
                                    configOutput2VariableMode = 4;
                                    break;
                                }
                            case 'G':
                                {
                                    break;
                                }
                            case 'H':
                                {
                                    break;
                                }
                        }

                        // The moisture limits are parsed with the invariant culture, so a '.'
                        // decimal separator is accepted whatever the current culture is. The
                        // integer fields use Convert.ToInt32 without a culture.
                        outputlowmoisture = Convert.ToDouble(OKconfigs[3], CultureInfo.InvariantCulture);
                        outputhighmoisture = Convert.ToDouble(OKconfigs[4], CultureInfo.InvariantCulture);
                        inputuse = Convert.ToInt32(OKconfigs[5]);
                        io2use = Convert.ToInt32(OKconfigs[6]);
                    }
                    catch {

                        // Parsing stops at the first bad token, so fields before it have already
                        // been assigned when ReadIOConfiguration runs.
                        ReadIOConfiguration();
                    }

                }
                else
                {

                    // A wrong token count, such as eight or ten values, skips the bulk parse
                    // entirely.
                    ReadIOConfiguration();
                }

                // IO2 use is read separately even after a successful bulk parse, so io2use
                // from OKconfigs[6] is overwritten here.
                ReadIO2Use();
            }
            else
            { 
                // When IsHS0102() is false the individual reads are always used, and the extra IO2
                // read below is not made.
                ReadIOConfiguration();
            }

                
        }

        /// <summary>
        /// On HS0102 sensors the signal-processing settings come from one reply to parameter 317,
        /// which must have exactly 18 tokens. Otherwise the filter, averaging/autotrack and
        /// signal-processing groups are read one parameter at a time.
        /// </summary>
        public void ReadConfigSigProcConfiguration()
        {
            if (IsHS0102())
            {

                string datastring = ReadSensorString(317);
                string[] allconfigs = datastring.Split(' ');
                List<string> OKconfigs = new List<string>();

                foreach (var config in allconfigs)
                {
                    if (!string.IsNullOrEmpty(config))
                        OKconfigs.Add(config);
                }

                if (OKconfigs.Count == 18)
                {

                    try
                    {
                        // Tokens map by position. Tokens 0 to 5 are the hold delay, smooth time,
                        // positive and negative slew, DSP type and autotrack time, as integers.
                        // Tokens 6 to 10 are the autotrack deviation and the include limits, as
                        // invariant-culture doubles. Tokens 11 and 12 are the averaging mode and
                        // the measurement time.
                        avholddelay = Convert.ToInt32(OKconfigs[0]);
                        smoothtime = Convert.ToInt32(OKconfigs[1]);
                        slewpos = Convert.ToInt32(OKconfigs[2]);
                        slewneg = Convert.ToInt32(OKconfigs[3]);
                        dsptype = Convert.ToInt32(OKconfigs[4]);
                        autotracktime = Convert.ToInt32(OKconfigs[5]);
                        autotrackdeviation = Convert.ToDouble(OKconfigs[6], CultureInfo.InvariantCulture);
                        averageincludelow = Convert.ToDouble(OKconfigs[7], CultureInfo.InvariantCulture);
                        averageincludehigh = Convert.ToDouble(OKconfigs[8], CultureInfo.InvariantCulture);
                        unscaledincludelow = Convert.ToDouble(OKconfigs[9], CultureInfo.InvariantCulture);
                        unscaledincludehigh = Convert.ToDouble(OKconfigs[10], CultureInfo.InvariantCulture);
                        configaveragingmode = Convert.ToInt32(OKconfigs[11]);
                        confighydrolabmeasurementtime = Convert.ToInt32(OKconfigs[12]);
                        // Token 13 is skipped. Token 14 is the high material temperature alarm and
                        // token 15 the low one, the reverse of the low-then-high order of the
                        // include limits. Tokens 16 and 17 are the two unscaled types.
                        configMaterialTempHighAlarm = Convert.ToDouble(OKconfigs[14], CultureInfo.InvariantCulture);
                        configMaterialTempLowAlarm = Convert.ToDouble(OKconfigs[15], CultureInfo.InvariantCulture);
                        unscaledtype = Convert.ToInt32(OKconfigs[16]);
                        unscaledtype2 = Convert.ToInt32(OKconfigs[17]);
                    }
                    catch {

                        // The fallback runs three groups in turn, so the averaging mode, smooth
                        // time, slews, DSP type, hold delay, unscaled types and include limits are
                        // each requested more than once.
                        ReadFilterSettings();
                        ReadAveragingAndAutotrackSettings();
                        ReadSigProcConfiguration();
                    }

                }
                else
                {

                    // Same three-group fallback when the token count is not 18.
                    ReadFilterSettings();
                    ReadAveragingAndAutotrackSettings();
                    ReadSigProcConfiguration();
                }
            }
            else
            { 
                ReadFilterSettings();
                ReadAveragingAndAutotrackSettings();
                ReadSigProcConfiguration();
            }


        }

        /// <summary>
        /// On HS0102 sensors the signal calibration values are parsed from a single reply when it
        /// has exactly 13 tokens; otherwise ReadSignalCalibrationSettings reads them one by one.
        /// </summary>
        public void ReadConfigSystemCalibration()
        {
            if (IsHS0102())
            {

                string datastring = ReadSensorString(317);
                string[] allconfigs = datastring.Split(' ');
                List<string> OKconfigs = new List<string>();

                foreach (var config in allconfigs)
                {
                    if (!string.IsNullOrEmpty(config))
                        OKconfigs.Add(config);
                }

                if (OKconfigs.Count == 13)
                {
                    try
                    {
                        // The order is air and water frequency, air and water amplitude, then the
                        // electronics, resonator and material temperature offsets, frequency
                        // coefficients and amplitude coefficients, all as invariant-culture
                        // doubles.
                        frequencyaircal = Convert.ToDouble(OKconfigs[0], CultureInfo.InvariantCulture);
                        frequencywatercal = Convert.ToDouble(OKconfigs[1], CultureInfo.InvariantCulture);
                        amplitudeaircal = Convert.ToDouble(OKconfigs[2], CultureInfo.InvariantCulture);
                        amplitudewatercal = Convert.ToDouble(OKconfigs[3], CultureInfo.InvariantCulture);
                        electempoffset = Convert.ToDouble(OKconfigs[4], CultureInfo.InvariantCulture);
                        restempoffset = Convert.ToDouble(OKconfigs[5], CultureInfo.InvariantCulture);
                        materialtempoffset = Convert.ToDouble(OKconfigs[6], CultureInfo.InvariantCulture);
                        elecfreqcoeff = Convert.ToDouble(OKconfigs[7], CultureInfo.InvariantCulture);
                        resfreqcoeff = Convert.ToDouble(OKconfigs[8], CultureInfo.InvariantCulture);
                        matfreqcoeff = Convert.ToDouble(OKconfigs[9], CultureInfo.InvariantCulture);
                        elecampcoeff = Convert.ToDouble(OKconfigs[10], CultureInfo.InvariantCulture);
                        resampcoeff = Convert.ToDouble(OKconfigs[11], CultureInfo.InvariantCulture);
                        matampcoeff = Convert.ToDouble(OKconfigs[12], CultureInfo.InvariantCulture);
                    }
                    catch { 

                        // The fallback also reads the orbiter arm type and ID, which the 13-token
                        // parse does not set.
                        ReadSignalCalibrationSettings();
                    
                    }

                }
                else
                {

                    ReadSignalCalibrationSettings();
                }
            }
            else
            { 
                ReadSignalCalibrationSettings();
            }

            
        }

        /// <summary>
        /// Reads the unscaled types, averaging mode, smoothing and slew limits, DSP type, and the
        /// filter include and seed point settings, one request each.
        /// </summary>
        public void ReadFilterSettings()
        {
            ReadUnscaledType();
            ReadUnscaledType2();
            ReadConfigAveragingMode();
            ReadSmoothTime();
            ReadPositiveSlew();
            ReadNegativeSlew();
            ReadDSPType();
            ReadFilterInclude();
            ReadFilterSeedPoint();
        }

        /// <summary>
        /// Reads the averaging hold delay and mode, the include limits for averaged and unscaled
        /// values, and the autotrack time and deviation threshold.
        /// </summary>
        public void ReadAveragingAndAutotrackSettings()
        {
            ReadAverageHoldDelay();
            ReadConfigAveragingMode();
            ReadAverageIncludeLow();
            ReadAverageIncludeHigh();
            ReadUnscaledIncludeLow();
            ReadUnscaledIncludeHigh();
            ReadAutotrackTime();
            ReadAutotrackDeviationThreshold();
        }

        /// <summary>
        /// Reads the orbiter arm details, then the water and air calibration points, then the
        /// temperature compensation values. These are grouped by electronics, resonator and
        /// material, rather than by kind as in ReadTemperatureCompensation.
        /// </summary>
        public void ReadSignalCalibrationSettings()
        {
            ReadConfigOrbArmType();
            ReadOrbiterArmID();
            ReadFrequencyWaterCalibration();
            ReadFrequencyAirCalibration();
            ReadAmplitudeWaterCalibration();
            ReadAmplitudeAirCalibration();
            ReadElectronicsTemperatureOffset();
            ReadElectronicsFrequencyCoefficient();
            ReadElectronicsAmplitudeCoefficient();
            ReadResonatorTemperatureOffset();
            ReadResonatorFrequencyCoefficient();
            ReadResonatorAmplitudeCoefficient();
            ReadMaterialTemperatureOffset();
            ReadMaterialFrequencyCoefficient();
            ReadMaterialAmplitudeCoefficient();
        }

        /// <summary>
        /// Overlaps ReadFilterSettings and ReadAveragingAndAutotrackSettings but leaves out the
        /// averaging mode, filter include, seed point and autotrack settings.
        /// </summary>
        public void ReadSigProcConfiguration()
        {
            ReadUnscaledType();
            ReadUnscaledType2();
            ReadSmoothTime();
            ReadPositiveSlew();
            ReadNegativeSlew();
            ReadDSPType();
            ReadAverageHoldDelay();
            ReadAverageIncludeHigh();
            ReadAverageIncludeLow();
            ReadUnscaledIncludeHigh();
            ReadUnscaledIncludeLow();
        }

        /// <summary>
        /// Reads the firmware version, checksum, sensor ID, corrupt count and flash write count in
        /// sequence.
        /// </summary>
        public void ReadFirmwareDetails()
        {
            ReadSensorFirmwareVersion();
            ReadFirmwareChecksum();
            ReadSensorID();
            ReadCorruptCount();
            ReadFlashWrites();
        }

        /// <summary>
        /// Reads the secondary protocol type, address, baud rate and parity, one request each.
        /// </summary>
        public void ReadModbusSettings()
        {
            ReadConfigSecondaryProtocol();
            ReadConfigSecondaryProtocolAddress();
            ReadConfigSecondaryProtocolBaudRate();
            ReadConfigSecondaryProtocolParity();
        }


        /// <summary>
        /// Requests each live value separately: raw and filtered values for both unscaled channels
        /// and for moisture, the average unscaled and moisture values, BRIX, strain and five
        /// temperature readings.
        /// </summary>
        public void ReadLiveData()
        {
            ReadRawUnscaled();
            ReadRawUnscaled2();
            ReadRawMoisture();
            ReadFilteredUnscaled();
            ReadFilteredUnscaled2();
            ReadFilteredMoisture();
            ReadAverageUnscaled();
            ReadAverageMoisture();
            ReadBRIX();
            ReadStrain();
            ReadElectronicsTemperature();
            ReadResonatorTemperature();
            ReadMaterialTemperature();
            ReadMinimumTemperature();
            ReadMaximumTemperature();
        }

        /// <summary>
        /// Builds a LiveData holding the LiveDataRequired selection and lets it update this sensor
        /// in Mode.Standard with the FastTrend flag. It then raises SensorLiveDataUpdated if anyone
        /// is subscribed, and does not keep the LiveData instance.
        /// </summary>
        public void ReadSelectedLiveData(Boolean FastTrend)
        {

            LiveData TempData = new LiveData();
            TempData.DataValues = LiveDataRequired;

            TempData.UpdateSensorLiveData(this,FastTrend,Mode.Standard);
            if (SensorLiveDataUpdated != null)
                SensorLiveDataUpdated();

        }

        /// <summary>
        /// Returns the raw text reply for parameter 321 without parsing it or updating any cached
        /// field.
        /// </summary>
        public string ReadAllUnscaledDataString()
        {
            return ReadSensorString(321);
        }

        /// <summary>
        /// Parses the parameter 321 reply into a new UnscaledData and the matching cached fields.
        /// It returns null when the whitespace split yields fewer than 19 tokens, so callers must
        /// check for null.
        /// </summary>
        public UnscaledData ReadAllUnscaledData()
        {
            string datastring = ReadSensorString(321);
            string[] alltemplives;

            alltemplives = Regex.Split(datastring, "\\s+");

            UnscaledData Current = new UnscaledData();

            // Tokens 0 to 14 are the raw, filtered and average unscaled values, in that order, for
            // modes F, A, V, E and I (the mode V average is token 8). Tokens 15 to 17 are the
            // electronics, resonator and material temperatures, and token 18 is the averaging
            // status. Extra tokens are ignored.
            if (alltemplives.Length >= 19)
            {
                // Each chained assignment stores the same parsed value in the cached field and in
                // Current. A token that is not a number throws FormatException out of this method
                // after the earlier fields have already been overwritten.
                rawunscaledmodef = Current.RawUnscaledModeF = Convert.ToDouble(alltemplives[0], CultureInfo.InvariantCulture);
                filteredunscaledmodef = Current.FilteredUnscaledModeF = Convert.ToDouble(alltemplives[1], CultureInfo.InvariantCulture);
                averageunscaledmodef = Current.AverageUnscaledModeF = Convert.ToDouble(alltemplives[2], CultureInfo.InvariantCulture);


                rawunscaledmodea = Current.RawUnscaledModeA = Convert.ToDouble(alltemplives[3], CultureInfo.InvariantCulture);
                filteredunscaledmodea = Current.FilteredUnscaledModeA = Convert.ToDouble(alltemplives[4], CultureInfo.InvariantCulture);
                averageunscaledmodea = Current.AverageUnscaledModeA = Convert.ToDouble(alltemplives[5], CultureInfo.InvariantCulture);

                rawunscaledmodev = Current.RawUnscaledModeV = Convert.ToDouble(alltemplives[6], CultureInfo.InvariantCulture);
                filteredunscaledmodev = Current.FilteredUnscaledModeV = Convert.ToDouble(alltemplives[7], CultureInfo.InvariantCulture);
                averageunscaledmodev = Current.AverageUnscaledModeV = Convert.ToDouble(alltemplives[8], CultureInfo.InvariantCulture);

                rawunscaledmodee = Current.RawUnscaledModeE = Convert.ToDouble(alltemplives[9], CultureInfo.InvariantCulture);
                filteredunscaledmodee = Current.FilteredUnscaledModeE = Convert.ToDouble(alltemplives[10], CultureInfo.InvariantCulture);
                averageunscaledmodee = Current.AverageUnscaledModeE = Convert.ToDouble(alltemplives[11], CultureInfo.InvariantCulture);

                rawunscaledmodei = Current.RawUnscaledModeI = Convert.ToDouble(alltemplives[12], CultureInfo.InvariantCulture);
                filteredunscaledmodei = Current.FilteredUnscaledModeI = Convert.ToDouble(alltemplives[13], CultureInfo.InvariantCulture);
                averageunscaledmodei = Current.AverageUnscaledModeI = Convert.ToDouble(alltemplives[14], CultureInfo.InvariantCulture);


                electemp = Current.ElectronicsTemperature = Convert.ToDouble(alltemplives[15], CultureInfo.InvariantCulture);
                restemp = Current.ResonatorTemperature = Convert.ToDouble(alltemplives[16], CultureInfo.InvariantCulture);
                mattemp = Current.MaterialTemperature = Convert.ToDouble(alltemplives[17], CultureInfo.InvariantCulture);

                // The integer status is kept in averagingstatus and converted to a bool that is
                // true for any non-zero value: "0" gives false, and "1" or "2" give true.
                Current.AveragingStatus = Convert.ToBoolean(averagingstatus = Convert.ToInt32(alltemplives[18]));
            }
            else
            {
                return null;
            }
            return Current;

        }

        /// <summary>
        /// Returns the raw text reply for parameter 322 unparsed, leaving every cached field as it
        /// was.
        /// </summary>
        public string ReadAllMoistureDataString()
        {
            return ReadSensorString(322);
        }

        #endregion






        #endregion


    }

}
