/*
 * Reads and writes the sensor's identity, digital I/O, DAC, calibration, filter and
 * secondary-protocol settings, each addressed by a fixed parameter number. A direct call goes
 * through WriteToSensor or one of the ReadSensor helpers, and the matching private field is
 * updated so it holds the last value read or confirmed. Overloads with an AddToQueue flag either
 * call the direct method or append a SensorUpdate to taskqueue and return at once, so no sensor
 * traffic happens in that call. Many parameters are gated on customconfigs, IsMultiMode,
 * IsModeRestricted or HasModbus. Gated reads return a marker such as -99, "-99" or CommsError
 * instead of contacting the sensor, and gated writes return HS_FAIL.
 */
using System;
using System.Runtime.InteropServices;
using HydroLinkProtocol;
using System.Linq;

namespace SensorClass
{
    /// <summary>
    /// Sensor Interface class
    /// </summary>
    public partial class Sensor
    {
        /// <summary>
        /// Write PLL Power/Attenuator value
        /// </summary>
        /// <param name="Number">0-4095</param>
        /// <param name="AddToQueue">True = Add to queue for sending later</param>
        /// <returns>Success or fail/param>
        public HS_STATUS WritePLLPower(int Number, bool AddToQueue)
        {
            // The direct path hands the value to WriteDACAttenuator. The queued path builds a
            // WRITE task for parameter 327, so the two paths meet the sensor through different
            // routes.
            if (!AddToQueue)
            {
                return WriteDACAttenuator(Number);
            }
            else
            {
                if (Number >= 0 && Number < 5)
                {
                    // A SensorUpdate bundles the message type, the value to send (ReturnValue),
                    // the Parameter tag and the wire parameter number. Adding it to taskqueue does
                    // not contact the sensor, so nothing is written by this method.
                    SensorUpdate task = new SensorUpdate { MessageTyperequired = HydroLink.MessageType.WRITE, ReturnValue = Number, SendParameter = Parameter.DACATTENUATOR, ParamNumber = 327 };
                    taskqueue.Add(task);
                }
                else
                    return HS_STATUS.HS_FAIL;

                // HS_SUCCESS here only means the task was queued; whether the sensor accepts the
                // value is not known when this returns.
                return HS_STATUS.HS_SUCCESS;
            }
        }

        /// <summary>
        /// Write Remote Loop 2 DAC value
        /// </summary>
        /// <param name="Number">12 Bit or 0-4095 value</param>
        /// <returns>Success or fail</returns>
        public HS_STATUS WriteDACLoop2(int Number)
        {
            // The value must fit 12 bits, 0 to 4095. Anything else fails before WriteToSensor is
            // called, so a bad value never reaches parameter 37.
            if (Number >= 0 && Number < 4096)
            {
                // dacloop2 is updated only after the write succeeds. On a failed write it keeps
                // its previous value, so it reflects the last confirmed setting.
                if (WriteToSensor(37, Number) == HS_STATUS.HS_SUCCESS)
                {
                    //Flag Task Completed
                    dacloop2 = Number;

                    return HS_STATUS.HS_SUCCESS;
                }
                else
                    return HS_STATUS.HS_FAIL;


            }

            return HS_STATUS.HS_FAIL;



        }
        /// <summary>
        /// Write Remote Loop 2 DAC value (0-20mA)
        /// </summary>
        /// <param name="mANumber">mA value</param>
        /// <returns>Success or fail</returns>
        public HS_STATUS WriteDACLoop2mA(double mANumber)
        {
            // Convert.ToInt32 rounds to the nearest integer, with halves going to the even value.
            // For example 10.0 mA gives 10.0 * 512 / 4 = 1280 counts, and 4.0 mA gives 512.
            int Number = Convert.ToInt32((mANumber * 512.0) / 4.0); // /4.0 to out of 20mA, *512 Counts per mA

            // A negative mA input gives a negative count, and a large one gives 4096 or more.
            // Either fails here without any write, using the same 12-bit limit as
            // WriteDACLoop2(int).
            if (Number >= 0 && Number < 4096)
            {
                if (WriteToSensor(37, Number) == HS_STATUS.HS_SUCCESS)
                {
                    //Flag Task Completed
                    dacloop2 = Number;

                    return HS_STATUS.HS_SUCCESS;
                }
                else
                    return HS_STATUS.HS_FAIL;
            }

            return HS_STATUS.HS_FAIL;
        }

        /// <summary>
        /// Write Remote Loop 2 DAC value
        /// </summary>
        /// <param name="Number">12 Bit or 0-4095 value</param>
        /// <param name="AddToQueue">True = Add to queue for sending later</param>
        /// <returns>Success or fail/param>
        public HS_STATUS WriteDACLoop2(int Number, bool AddToQueue)
        {
            // Without queuing, this overload is just WriteDACLoop2(Number), including its range
            // check and cache update.
            if (!AddToQueue)
            {
                return WriteDACLoop2(Number);
            }
            else
            {
                // The queued path repeats the 0 to 4095 check so that out-of-range values are
                // rejected before they enter taskqueue.
                if (Number >= 0 && Number < 4096)
                {
                    SensorUpdate task = new SensorUpdate { MessageTyperequired = HydroLink.MessageType.WRITE, ReturnValue = Number, SendParameter = Parameter.DACLOOP2, ParamNumber = 37 };
                    taskqueue.Add(task);
                }
                else
                    return HS_STATUS.HS_FAIL;

                return HS_STATUS.HS_SUCCESS;
            }
        }

        /// <summary>
        /// Read DigitalInput1
        /// </summary>
        /// <returns>Digital Input 1 level, 1=High, 0=Low</returns>
        public int ReadDigitalInput1()
        {
            // The value from ReadSensorInt is stored as is. There is no 0/1 check here, so
            // whatever the helper returns for parameter 32, an error value included, becomes
            // digitalinput.
            digitalinput = ReadSensorInt(32);

            return digitalinput;
        }

        /// <summary>
        /// Read DigitalInput1
        /// </summary>
        /// <param name="AddToQueue">True = Add to queue for sending later</param>
        /// <returns>Digital Input 1 level, 1=High, 0=Low</returns>
        public int ReadDigitalInput1(bool AddToQueue)
        {
            // A queued read returns 0 straight away. That 0 is a placeholder, not the input level,
            // and the real value arrives only when the queued task is serviced.
            if (!AddToQueue)
            {
                return ReadDigitalInput1();
            }
            else
            {
                // For READ tasks, ReturnValue starts as a typed placeholder: 0 for integer
                // parameters, 0.0 for doubles and "" for strings.
                SensorUpdate task = new SensorUpdate { MessageTyperequired = HydroLink.MessageType.READ, ReturnValue = 0, SendParameter = Parameter.DIGITALINPUT, ParamNumber = 32 };
                taskqueue.Add(task);

                return 0;
            }
        }

        /// <summary>
        /// Read DigitalIO2
        /// </summary>
        /// <returns>Digital IO 2 status 0 or 1</returns>
        public int ReadDigitalIO2()
        {
            // Parameter 35 is shared with WriteDigitalIO2, so digitalio2 holds whichever of the
            // last read or last successful write happened most recently.
            digitalio2 = ReadSensorInt(35);

            return digitalio2;
        }

        /// <summary>
        /// Read DigitalIO2
        /// </summary>
        /// <param name="AddToQueue">True = Add to queue for sending later</param>
        /// <returns>Digital IO 2 status 0 or 1</returns>
        public int ReadDigitalIO2(bool AddToQueue)
        {
            if (!AddToQueue)
            {
                return ReadDigitalIO2();
            }
            else
            {
                // Same parameter number 35 and Parameter.DIGITALIO2 as the queued write, differing
                // only in the message type.
                SensorUpdate task = new SensorUpdate { MessageTyperequired = HydroLink.MessageType.READ, ReturnValue = 0, SendParameter = Parameter.DIGITALIO2, ParamNumber = 35 };
                taskqueue.Add(task);

                return 0;
            }
        }


        /// <summary>
        /// Only 0 or 1 is accepted. Any other integer fails without contacting the sensor, and
        /// digitalio2 changes only after a successful write.
        /// </summary>
        public HS_STATUS WriteDigitalIO2(int Number)
        {
            if (Number == 0 || Number == 1)
            {
                if (WriteToSensor(35, Number) == HS_STATUS.HS_SUCCESS)
                {
                    //Flag Task Completed
                    digitalio2 = Number;

                    return HS_STATUS.HS_SUCCESS;
                }
                else
                    return HS_STATUS.HS_FAIL;
            }

            return HS_STATUS.HS_FAIL;
        }

        /// <summary>
        /// Write Digital IO 2 (0, 1)
        /// </summary>
        /// <param name="Number">0 or 1</param>
        /// <param name="AddToQueue">True = Add to queue for sending later</param>
        /// <returns>Success or fail/param>
        public HS_STATUS WriteDigitalIO2(int Number, bool AddToQueue)
        {
            // The direct path delegates so that the 0/1 check and the cache update live in one
            // place.
            if (!AddToQueue)
            {
                return WriteDigitalIO2(Number);
            }
            else
            {
                // The queued path applies the same 0/1 check before building the task.
                if (Number == 0 || Number == 1)
                {
                    SensorUpdate task = new SensorUpdate { MessageTyperequired = HydroLink.MessageType.WRITE, ReturnValue = Number, SendParameter = Parameter.DIGITALIO2, ParamNumber = 35 };
                    taskqueue.Add(task);
                }
                else
                    return HS_STATUS.HS_FAIL;

                return HS_STATUS.HS_SUCCESS;
            }
        }

        /// <summary>
        /// Read Sensor Corrupt Save Count
        /// </summary>
        /// <returns>Corrupt Count</returns>
        public int ReadCorruptCount()
        {
            // Reads the count from parameter 36 and keeps it in corruptcount. No range check is
            // applied to the returned integer.
            corruptcount = ReadSensorInt(36);

            return corruptcount;
        }

        /// <summary>
        /// Read Sensor Corrupt Save Count
        /// </summary>
        /// <param name="AddToQueue">True = Add to queue for sending later</param>
        /// <returns>Corrup Count</returns>
        public int ReadCorruptCount(bool AddToQueue)
        {
            if (!AddToQueue)
            {
                return ReadCorruptCount();
            }
            else
            {
                // Queued corrupt-count read. The method returns 0 right away, so callers must not
                // treat that 0 as a real count.
                SensorUpdate task = new SensorUpdate { MessageTyperequired = HydroLink.MessageType.READ, ReturnValue = 0, SendParameter = Parameter.CORRUPTCOUNT, ParamNumber = 36 };
                taskqueue.Add(task);

                return 0;
            }
        }


        /// <summary>
        /// Read Sesnsor Flash Write Count
        /// </summary>
        /// <returns>Flash Write Count</returns>
        public int ReadFlashWrites()
        {
            // Reads the flash write counter from parameter 34 into flashwrites on every call;
            // there is no caching shortcut.
            flashwrites = ReadSensorInt(34);

            return flashwrites;
        }

        /// <summary>
        /// Read Sesnsor Flash Write Count
        /// </summary>
        /// <param name="AddToQueue">True = Add to queue for sending later</param>
        /// <returns>Flash Write Count</returns>
        public int ReadFlashWrites(bool AddToQueue)
        {
            if (!AddToQueue)
            {
                return ReadFlashWrites();
            }
            else
            {
                // Queued flash-write-count read with the usual integer placeholder of 0.
                SensorUpdate task = new SensorUpdate { MessageTyperequired = HydroLink.MessageType.READ, ReturnValue = 0, SendParameter = Parameter.FLASHWRITES, ParamNumber = 34 };
                taskqueue.Add(task);

                return 0;
            }
        }

        /// <summary>
        /// Read Unscaled Type
        /// </summary>
        /// <returns>Unscaled Type 0-4</returns>
        public int ReadUnscaledType()
        {
            // The read goes ahead when customconfigs is in the listed set, when IsMultiMode is
            // set, or when IsModeRestricted is set. Otherwise -99 is stored and returned so the
            // cached value shows the setting is not available.
            if (!(customconfigs == SensorConfig.HPORBPOST214 || customconfigs == SensorConfig.HPORB2 || customconfigs == SensorConfig.HL01 ||
                customconfigs == SensorConfig.HM07 || customconfigs == SensorConfig.HP03 || customconfigs == SensorConfig.HPSE2  ||
                 IsMultiMode) &&
                !IsModeRestricted)
            {
                unscaledtype = -99;
                return unscaledtype;
            }

            // Parameter 38 is read only once the configuration gate has passed.
            unscaledtype = ReadSensorInt(38);

            return unscaledtype;


        }

        /// <summary>
        /// Read Unscaled Type
        /// </summary>
        /// <param name="AddToQueue">True = Add to queue for sending later</param>
        /// <returns>Unscaled Type 0-4</returns>
        public int ReadUnscaledType(bool AddToQueue)
        {
            if (!AddToQueue)
            {
                return ReadUnscaledType();
            }
            else
            {
                SensorUpdate task = new SensorUpdate { MessageTyperequired = HydroLink.MessageType.READ, ReturnValue = 0, SendParameter = Parameter.UNSCALEDTYPE, ParamNumber = 38 };
                taskqueue.Add(task);

                return 0;
            }
        }

        /// <summary>
        /// Write Unscaled Type
        /// </summary>
        /// <param name="Number">Unscaled Type 0-4</param>
        /// <returns>Success or fail</returns>
        public HS_STATUS WriteUnscaledType(int Number)
        {
            // The write gate lets the call through when the configuration is listed, when
            // IsMultiMode is set, or when IsModeRestricted is set. Otherwise it fails before the
            // range check.
            if (!(customconfigs == SensorConfig.HPORBPOST214 || customconfigs == SensorConfig.HPORB2 ||
                 customconfigs == SensorConfig.HT02 || customconfigs == SensorConfig.HL01 || customconfigs == SensorConfig.HM07 ||
                 customconfigs == SensorConfig.HP03 || customconfigs == SensorConfig.HPSE2 || IsMultiMode) && !IsModeRestricted)
            {
                return HS_STATUS.HS_FAIL;
            }

            // Unscaled type must be 0 to 4. For example, 5 fails without a write and leaves
            // unscaledtype unchanged.
            if (Number >= 0 && Number < 5)
            {
                if (WriteToSensor(38, Number) == HS_STATUS.HS_SUCCESS)
                {
                    //Flag Task Completed
                    unscaledtype = Number;

                    return HS_STATUS.HS_SUCCESS;
                }
                else
                    return HS_STATUS.HS_FAIL;


            }

            return HS_STATUS.HS_FAIL;



        }

        /// <summary>
        /// Write Unscaled Type
        /// </summary>
        /// <param name="Number">Unscaled Type 0-4</param>
        /// <param name="AddToQueue">True = Add to queue for sending later</param>
        /// <returns>Success or fail/param>
        public HS_STATUS WriteUnscaledType(int Number, bool AddToQueue)
        {
            if (!AddToQueue)
            {
                return WriteUnscaledType(Number);
            }
            else
            {
                // Queued path: only the 0 to 4 range is checked before the WRITE task for
                // parameter 38 is added.
                if (Number >= 0 && Number < 5)
                {
                    SensorUpdate task = new SensorUpdate { MessageTyperequired = HydroLink.MessageType.WRITE, ReturnValue = Number, SendParameter = Parameter.UNSCALEDTYPE, ParamNumber = 38 };
                    taskqueue.Add(task);
                }
                else
                    return HS_STATUS.HS_FAIL;

                return HS_STATUS.HS_SUCCESS;
            }
        }

        /// <summary>
        /// Read Sensor Firmware Build Date
        /// </summary>
        /// <returns>Firmware Build Date</returns>
        public string ReadFirmwareChecksum()
        {
            // Parameter 51 is read as a string and cached in firmwarechecksum. The result is
            // returned exactly as ReadSensorString gives it.
            firmwarechecksum = ReadSensorString(51);

            return firmwarechecksum;
        }

        /// <summary>
        /// Read Sensor Firmware Build Date
        /// </summary>
        /// <param name="AddToQueue">True = Add to queue for sending later</param>
        /// <returns>Firmware Build Date</returns>
        public string ReadFirmwareChecksum(bool AddToQueue)
        {
            if (!AddToQueue)
            {
                return ReadFirmwareChecksum();
            }
            else
            {
                // String reads use "" both as the task placeholder and as the immediate return
                // value.
                SensorUpdate task = new SensorUpdate { MessageTyperequired = HydroLink.MessageType.READ, ReturnValue = "", SendParameter = Parameter.FIRMWARECHECKSUM, ParamNumber = 51 };
                taskqueue.Add(task);

                return "";
            }
        }

        /// <summary>
        /// Accepts 0.0 to 100.0 inclusive as a double. WriteToSensor is called with the double
        /// overload, and remoteloop is updated only on success.
        /// </summary>
        public HS_STATUS WriteRemoteLoop(double Number)
        {
            if (Number >= 0.0 && Number <= 100.0)
            {
                if (WriteToSensor(70, Number) == HS_STATUS.HS_SUCCESS)
                {
                    //Flag Task Completed
                    remoteloop = Number;

                    return HS_STATUS.HS_SUCCESS;
                }
                else
                    return HS_STATUS.HS_FAIL;


            }

            return HS_STATUS.HS_FAIL;
        }

        /// <summary>
        /// Write Remote Loop 1 Measure 0-20mA Level
        /// </summary>
        /// <param name="Number">0-100</param>
        /// <param name="AddToQueue">True = Add to queue for sending later</param>
        /// <returns>Success or fail/param>
        public HS_STATUS WriteRemoteLoop(double Number, bool AddToQueue)
        {
            if (!AddToQueue)
            {
                return WriteRemoteLoop(Number);
            }
            else
            {
                if (Number >= 0.0 && Number < 100.0)
                {
                    SensorUpdate task = new SensorUpdate { MessageTyperequired = HydroLink.MessageType.WRITE, ReturnValue = Number, SendParameter = Parameter.REMOTELOOP, ParamNumber = 70 };
                    taskqueue.Add(task);
                }
                else
                    return HS_STATUS.HS_FAIL;

                return HS_STATUS.HS_SUCCESS;
            }
        }

        /// <summary>
        /// Read DSP Measurement Type
        /// </summary>
        /// <returns>DSP Type 0-9</returns>
        public int ReadDSPType()
        {
            // Same three-way gate as the unscaled-type read (a listed configuration, IsMultiMode
            // or IsModeRestricted). A blocked read caches and returns -99.
            if (!(customconfigs == SensorConfig.HPORBPOST214 || customconfigs == SensorConfig.HPORB2 || customconfigs == SensorConfig.HPSE2 ||
                 customconfigs == SensorConfig.HT02 || customconfigs == SensorConfig.HL01 ||
                 customconfigs == SensorConfig.HM07 || customconfigs == SensorConfig.HP03 || IsMultiMode) &&
                !IsModeRestricted)
            {
                dsptype = -99;
                return dsptype;
            }

            // Parameter 77 holds the DSP measurement type and is read only after the gate passes.
            dsptype = ReadSensorInt(77);

            return dsptype;
        }

        /// <summary>
        /// Read DSP Measurement Type
        /// </summary>
        /// <param name="AddToQueue">True = Add to queue for sending later</param>
        /// <returns>DSP Type 0-9</returns>
        public int ReadDSPType(bool AddToQueue)
        {
            if (!AddToQueue)
            {
                return ReadDSPType();
            }
            else
            {
                SensorUpdate task = new SensorUpdate { MessageTyperequired = HydroLink.MessageType.READ, ReturnValue = 0, SendParameter = Parameter.DSPTYPE, ParamNumber = 77 };
                taskqueue.Add(task);

                return 0;
            }
        }

        /// <summary>
        /// Write DSP Type
        /// </summary>
        /// <param name="Number">DSP Type 0-5</param>
        /// <returns>Success or fail</returns>
        public HS_STATUS WriteDSPType(int Number)
        {
            // A configuration gate runs first, so an unsupported configuration fails even for an
            // in-range value.
            if (!(customconfigs == SensorConfig.HPORBPOST214 || customconfigs == SensorConfig.HPORB2 ||
                 customconfigs == SensorConfig.HT02 || customconfigs == SensorConfig.HL01 || customconfigs == SensorConfig.HM07 ||
                 customconfigs == SensorConfig.HP03 || customconfigs == SensorConfig.HPSE2 || IsMultiMode) && !IsModeRestricted)
            {
                return HS_STATUS.HS_FAIL;
            }

            // DSP type must be 0 to 5 inclusive. For example, 6 fails without a write.
            if (Number >= 0 && Number < 6)
            {
                if (WriteToSensor(77, Number) == HS_STATUS.HS_SUCCESS)
                {
                    //Flag Task Completed
                    dsptype = Number;

                    return HS_STATUS.HS_SUCCESS;
                }
                else
                    return HS_STATUS.HS_FAIL;

            }

            return HS_STATUS.HS_FAIL;

        }

        /// <summary>
        /// Write DSP Type
        /// </summary>
        /// <param name="Number">DSP Type 0-5</param>
        /// <param name="AddToQueue">True = Add to queue for sending later</param>
        /// <returns>Success or fail/param>
        public HS_STATUS WriteDSPType(int Number, bool AddToQueue)
        {
            // This gate runs before the AddToQueue split, so it applies to both paths.
            // Configurations outside the list that are not mode restricted return HS_FAIL
            // without writing or queuing anything.
            if (!(customconfigs == SensorConfig.HPORBPOST214 ||
                 customconfigs == SensorConfig.HPORB2 ||
                 customconfigs == SensorConfig.HT02 ||
                 customconfigs == SensorConfig.HL01 ||
                 customconfigs == SensorConfig.HM07 ||
                 customconfigs == SensorConfig.HP03 ||
                 customconfigs == SensorConfig.HPSE2 ||
                 IsMultiMode) &&
                !IsModeRestricted)
            {
                return HS_STATUS.HS_FAIL;
            }

            // After the gate, the direct path delegates to WriteDSPType(Number), which evaluates
            // the same gate again before the range check.
            if (!AddToQueue)
            {
                return WriteDSPType(Number);
            }
            else
            {
                // The queued path checks the 0 to 5 range and adds a WRITE task for parameter 77.
                if (Number >= 0 && Number < 6)
                {
                    SensorUpdate task = new SensorUpdate { MessageTyperequired = HydroLink.MessageType.WRITE, ReturnValue = Number, SendParameter = Parameter.DSPTYPE, ParamNumber = 77 };
                    taskqueue.Add(task);
                }
                else
                    return HS_STATUS.HS_FAIL;

                return HS_STATUS.HS_SUCCESS;
            }
        }

        /// <summary>
        /// Read Hydro Lab Zone Measurement Time
        /// </summary>
        /// <returns>Zone Measurement Time</returns>
        public int ReadHydroLabMeasurementTime()
        {
            // Only HL01 and HL02 configurations have this parameter. Every other configuration
            // caches and returns -99 without contacting the sensor.
            if (customconfigs != SensorConfig.HL01 && customconfigs != SensorConfig.HL02)
            {
                confighydrolabmeasurementtime = -99;
                return confighydrolabmeasurementtime;
            }

            // Parameter 300 is read once the HL01/HL02 check has passed.
            confighydrolabmeasurementtime = ReadSensorInt(300);

            return confighydrolabmeasurementtime;
        }

        /// <summary>
        /// Read Hydro Lab Zone Measurement Time
        /// </summary>
        /// <param name="AddToQueue">True = Add to queue for sending later</param>
        /// <returns>Zone Measurement Time</returns>
        public int ReadHydroLabMeasurementTime(bool AddToQueue)
        {
            if (!AddToQueue)
            {
                return ReadHydroLabMeasurementTime();
            }
            else
            {
                SensorUpdate task = new SensorUpdate { MessageTyperequired = HydroLink.MessageType.READ, ReturnValue = 0, SendParameter = Parameter.CONFIGHYDROLABMEASUREMENTTIME, ParamNumber = 300 };
                taskqueue.Add(task);

                return 0;
            }
        }

        /// <summary>
        /// Write Hydro Lab Zone Measurement Time
        /// </summary>
        /// <param name="Number">Zone Measurement Time 0-7</param>
        /// <returns>Success or fail</returns>
        public HS_STATUS WriteConfigHydroLabMeasurementTime(int Number)
        {
            // Same HL01/HL02 restriction as the read; other configurations fail at once.
            if (customconfigs != SensorConfig.HL01 && customconfigs != SensorConfig.HL02)
            {
                return HS_STATUS.HS_FAIL;
            }

            // Values outside the accepted range fail before any write, and
            // confighydrolabmeasurementtime changes only after a successful write.
            if (Number >= 0 && Number < 7)
            {
                if (WriteToSensor(300, Number) == HS_STATUS.HS_SUCCESS)
                {
                    //Flag Task Completed
                    confighydrolabmeasurementtime = Number;

                    return HS_STATUS.HS_SUCCESS;
                }
                else
                    return HS_STATUS.HS_FAIL;

            }

            return HS_STATUS.HS_FAIL;

        }

        /// <summary>
        /// Write Hydro Lab Zone Measurement Time
        /// </summary>
        /// <param name="Number">Zone Measurement Time 0-7</param>
        /// <param name="AddToQueue">True = Add to queue for sending later</param>
        /// <returns>Success or fail</returns>
        public HS_STATUS WriteConfigHydroLabMeasurementTime(int Number, bool AddToQueue)
        {
            if (!AddToQueue)
            {
                return WriteConfigHydroLabMeasurementTime(Number);
            }
            else
            {
                // The queued path checks the same numeric range before adding a WRITE task for
                // parameter 300.
                if (Number >= 0 && Number < 7)
                {
                    SensorUpdate task = new SensorUpdate { MessageTyperequired = HydroLink.MessageType.WRITE, ReturnValue = Number, SendParameter = Parameter.CONFIGHYDROLABMEASUREMENTTIME, ParamNumber = 300 };
                    taskqueue.Add(task);
                }
                else
                    return HS_STATUS.HS_FAIL;

                return HS_STATUS.HS_SUCCESS;
            }
        }

        public double ReadConfigMaterialTempLowAlarm()
        {
            // The sensor is read only when IsMultiMode or IsModeRestricted is set. Otherwise
            // CommsError is cached and returned, so callers see the same value they would get for
            // a communication failure.
            configMaterialTempLowAlarm = (IsMultiMode || IsModeRestricted) ?
                ReadSensorDouble(301) : CommsError;

            return configMaterialTempLowAlarm;
        }

        public HS_STATUS WriteConfigMaterialTempLowAlarm(double valueToWrite)
        {
            // Because && short-circuits, WriteToSensor is not called at all when neither mode flag
            // is set. Both a blocked call and a failed write return HS_FAIL.
            if ((IsMultiMode || IsModeRestricted) &&
                WriteToSensor(301, valueToWrite) == HS_STATUS.HS_SUCCESS)
            {
                configMaterialTempLowAlarm = valueToWrite;
                return HS_STATUS.HS_SUCCESS;
            }

            return HS_STATUS.HS_FAIL;
        }

        public double ReadConfigMaterialTempHighAlarm()
        {
            // Same pattern as the low alarm, using parameter 302 and the same CommsError result
            // when neither mode flag is set.
            configMaterialTempHighAlarm = (IsMultiMode || IsModeRestricted) ?
                ReadSensorDouble(302) : CommsError;
            return configMaterialTempHighAlarm;
        }

        public HS_STATUS WriteConfigMaterialTempHighAlarm(double valueToWrite)
        {
            // configMaterialTempHighAlarm is updated only when the mode gate passes and the write
            // to 302 succeeds.
            if ((IsMultiMode || IsModeRestricted) &&
                WriteToSensor(302, valueToWrite) == HS_STATUS.HS_SUCCESS)
            {
                configMaterialTempHighAlarm = valueToWrite;
                return HS_STATUS.HS_SUCCESS;
            }

            return HS_STATUS.HS_FAIL;
        }

        public string ReadConfigCalibrationName()
        {
            // The name is fetched through ReadSensorCalibrationItemString with 0 as the first
            // argument and parameter 303. When neither mode flag is set, "-99" is cached instead.
            configCalibrationName = (IsMultiMode || IsModeRestricted) ?
                ReadSensorCalibrationItemString(0, 303) : "-99";
            return configCalibrationName;
        }

        public HS_STATUS WriteConfigCalibrationName(string nameToWrite)
        {
            // The outgoing text is "0 " followed by the name, matching the 0 passed as the first
            // argument on the read side. The cache stores the bare name without the prefix.
            if ((IsMultiMode || IsModeRestricted) &&
                WriteToSensor(303, "0 " + nameToWrite) == HS_STATUS.HS_SUCCESS)
            {
                configCalibrationName = nameToWrite;
                return HS_STATUS.HS_SUCCESS;
            }

            return HS_STATUS.HS_FAIL;
        }

        public Guid ReadCurrentCalibrationInUse()
        {
            // This read has no mode gate and always asks parameter 304 for its text.
            var calibrationInUseText = ReadSensorCalibrationItemString(0, 304);
            try
            {
                // The text is trimmed before parsing, because the Guid constructor rejects
                // surrounding whitespace. It accepts the standard formats, with or without hyphens
                // and braces.
                currentCalibrationInUse = new Guid(calibrationInUseText.Trim());
            }
            catch
            {
                // Any failure, including unparseable or null text, is caught and recorded as
                // Guid.Empty. Callers therefore cannot tell "no calibration" apart from a failed
                // read.
                currentCalibrationInUse = default(Guid);
            }
            return currentCalibrationInUse;

        }
        public HS_STATUS WriteCurrentCalibrationInUse(Guid valueToWrite)
        {
            if (IsMultiMode || IsModeRestricted)
            {
                // The Guid is added to the string through its default "D" format (32 hex digits
                // with hyphens), after the same "0 " prefix used for the calibration name.
                if (WriteToSensor(304, "0 " + valueToWrite) == HS_STATUS.HS_SUCCESS)
                {
                    currentCalibrationInUse = valueToWrite;
                    return HS_STATUS.HS_SUCCESS;
                }
            }
            return HS_STATUS.HS_FAIL;
        }

        public int ReadConfigCalibrationType()
        {
            if (IsMultiMode || IsModeRestricted)
            {
                // Parameter 323 is read as a double in Mode.Legacy with a third argument of 0,
                // then rounded to int. Convert.ToInt32 rounds halves to even, so 2.5 becomes 2 and
                // 3.5 becomes 4.
                configCalibrationType = Convert.ToInt32(ReadSensorDouble(323, Mode.Legacy, 0));
                return configCalibrationType;
            }

            // When the mode gate fails, -99 is returned but configCalibrationType is left
            // untouched.
            return -99;
        }

        public HS_STATUS WriteConfigCalibrationType(int tableNumber, int valueToWrite)
        {
            // Uses WriteCalibrationMessageToSensor with the caller's tableNumber. The cached type
            // does not record which table was written.
            if ((IsMultiMode || IsModeRestricted) &&
                WriteCalibrationMessageToSensor(323, tableNumber, valueToWrite) == HS_STATUS.HS_SUCCESS)
            {
                configCalibrationType = valueToWrite;
                return HS_STATUS.HS_SUCCESS;
            }

            return HS_STATUS.HS_FAIL;
        }

        public int ReadConfigCalibrationRules()
        {
            if (IsMultiMode || IsModeRestricted)
            {
                // Same read pattern as the calibration type, using parameter 324.
                configCalibrationRules = Convert.ToInt32(ReadSensorDouble(324, Mode.Legacy, 0));
                return configCalibrationRules;
            }

            return -99;
        }

        public HS_STATUS WriteConfigCalibrationRules(int tableNumber, int valueToWrite)
        {
            // Unlike the type write, this one goes through the four-argument WriteToSensor
            // overload with tableNumber and Mode.Legacy. Only the value is cached.
            if ((IsMultiMode || IsModeRestricted) &&
                WriteToSensor(324, tableNumber, valueToWrite, Mode.Legacy) == HS_STATUS.HS_SUCCESS)
            {
                configCalibrationRules = valueToWrite;
                return HS_STATUS.HS_SUCCESS;
            }

            return HS_STATUS.HS_FAIL;
        }

        public string ReadAlarmMode()
        {
            // The alarm mode is kept as a raw string from parameter 326. "-99" stands for not
            // available when neither mode flag is set.
            alarmMode = (IsMultiMode || IsModeRestricted) ?
                ReadSensorString(326) : "-99";
            return alarmMode;
        }

        /// <summary>
        /// Private writer. It is reachable only from within Sensor, while the matching read is
        /// public.
        /// </summary>
        private HS_STATUS WriteAlarmMode(string value)
        {
            if ((IsMultiMode || IsModeRestricted) &&
                WriteToSensor(326, value) == HS_STATUS.HS_SUCCESS)
            {
                alarmMode = value;
                return HS_STATUS.HS_SUCCESS;
            }

            return HS_STATUS.HS_FAIL;
        }

        public int ReadConfigSecondaryProtocol()
        {
            // Secondary-protocol settings are read from the sensor only when HasModbus is set.
            if (HasModbus)
            {
                configSecondaryProtocol = ReadSensorInt(328);
                return configSecondaryProtocol;
            }

            // Without Modbus, 0 is cached and returned as the protocol value. No sensor call is
            // made, so this is a fixed default rather than a device reading.
            configSecondaryProtocol = 0;
            return 0;
        }

        public HS_STATUS WriteConfigSecondaryProtocol(int Number)
        {
            // Only 0 or 2 is accepted, and only with Modbus. For example, 1 fails without a write,
            // the same as any call when HasModbus is false.
            if (HasModbus && (Number == 0 || Number == 2))
            {
                if (WriteToSensor(328, Number) == HS_STATUS.HS_SUCCESS)
                {
                    configSecondaryProtocol = Number;
                    return HS_STATUS.HS_SUCCESS;
                }

                return HS_STATUS.HS_FAIL;
            }

            return HS_STATUS.HS_FAIL;
        }

        public int ReadConfigSecondaryProtocolBaudRate()
        {
            if (HasModbus)
            {
                // Parameter 329 holds the baud-rate code, not the rate itself.
                configSecondaryProtocolBaudRate = ReadSensorInt(329);
                return configSecondaryProtocolBaudRate;
            }

            // Without Modbus, the code 3 is set through the ConfigSecondaryProtocolBaudRate
            // property rather than the field, and 3 is returned.
            ConfigSecondaryProtocolBaudRate = 3;
            return 3;
        }

        public HS_STATUS WriteConfigSecondaryProtocolBaudRate(int Number)
        {
            // Accepts baud codes 0 through 6 inclusive when HasModbus is set. Anything else fails
            // before WriteToSensor.
            if (HasModbus && Number >= 0 && Number <= 6)
            {
                if (WriteToSensor(329, Number) == HS_STATUS.HS_SUCCESS)
                {
                    configSecondaryProtocolBaudRate = Number;
                    return HS_STATUS.HS_SUCCESS;
                }

                return HS_STATUS.HS_FAIL;
            }

            return HS_STATUS.HS_FAIL;
        }

        public int ReadConfigSecondaryProtocolParity()
        {
            if (HasModbus)
            {
                configSecondaryProtocolParity = ReadSensorInt(330);
                return configSecondaryProtocolParity;
            }

            // Without Modbus, parity code 0 is cached and returned.
            configSecondaryProtocolParity = 0;
            return 0;
        }

        public HS_STATUS WriteConfigSecondaryProtocolParity(int Number)
        {
            // Parity codes 0 to 3 inclusive are accepted. For example, 4 fails without a write.
            if (HasModbus && Number >= 0 && Number <= 3)
            {
                if (WriteToSensor(330, Number) == HS_STATUS.HS_SUCCESS)
                {
                    configSecondaryProtocolParity = Number;
                    return HS_STATUS.HS_SUCCESS;
                }

                return HS_STATUS.HS_FAIL;
            }

            return HS_STATUS.HS_FAIL;
        }

        public int ReadConfigSecondaryProtocolAddress()
        {
            if (HasModbus)
            {
                configSecondaryProtocolAddress = ReadSensorInt(331);
                return configSecondaryProtocolAddress;
            }

            // Without Modbus, address 1 is set through the ConfigSecondaryProtocolAddress property
            // and returned.
            ConfigSecondaryProtocolAddress = 1;
            return 1;
        }

        public HS_STATUS WriteConfigSecondaryProtocolAddress(int Number)
        {
            // 1 to 247 is the Modbus range for individual device addresses, so 0 and 248 or more
            // fail before any write.
            if (HasModbus && Number >= 1 && Number <= 247)
            {
                if (WriteToSensor(331, Number) == HS_STATUS.HS_SUCCESS)
                {
                    configSecondaryProtocolAddress = Number;
                    return HS_STATUS.HS_SUCCESS;
                }

                return HS_STATUS.HS_FAIL;
            }

            return HS_STATUS.HS_FAIL;
        }

        public double ReadFilterInclude()
        {
            // Parameter 320 is read as a double. CommsError stands in when neither mode flag is
            // set.
            filterInclude = (IsMultiMode || IsModeRestricted) ?
                ReadSensorDouble(320) : CommsError;

            return filterInclude;
        }

        public HS_STATUS WriteFilterInclude(double valueToWrite)
        {
            // filterInclude is updated only after the gated write to 320 succeeds.
            if ((IsMultiMode || IsModeRestricted) &&
                WriteToSensor(320, valueToWrite) == HS_STATUS.HS_SUCCESS)
            {
                filterInclude = valueToWrite;
                return HS_STATUS.HS_SUCCESS;
            }

            return HS_STATUS.HS_FAIL;
        }

        public double ReadFilterSeedPoint()
        {
            // The integer from parameter 335, or the marker -99, is widened to double to fit the
            // field and return type.
            filterSeedPoint = (IsMultiMode || IsModeRestricted) ? ReadSensorInt(335) : -99;
            return filterSeedPoint;
        }

        public HS_STATUS WriteFilterSeedPoint(int valueToWrite)
        {
            // The write takes an int although the read returns a double. The int is stored in
            // filterSeedPoint after a successful write.
            if ((IsMultiMode || IsModeRestricted) &&
                WriteToSensor(335, valueToWrite) == HS_STATUS.HS_SUCCESS)
            {
                filterSeedPoint = valueToWrite;
                return HS_STATUS.HS_SUCCESS;
            }

            return HS_STATUS.HS_FAIL;
        }
        /// <summary>
        /// Read Sensore Serial Number Hex
        /// </summary>
        /// <returns>S/N in Hex as a string</returns>
        public string ReadSensorID()
        {
            // Parameter 33 is read as a string on every call, with no configuration gate, and
            // cached in id.
            id = ReadSensorString(33);
            return id;
        }

        /// <summary>
        /// Read Sensore Serial Number Hex
        /// </summary>
        /// <param name="AddToQueue">True = Add to queue for sending later</param>
        /// <returns></returns>
        public string ReadSensorID(bool AddToQueue)
        {
            if (!AddToQueue)
            {
                return ReadSensorID();
            }
            else
            {
                // Queued identity read with the "" placeholder.
                SensorUpdate task = new SensorUpdate { MessageTyperequired = HydroLink.MessageType.READ, ReturnValue = "", SendParameter = Parameter.ID, ParamNumber = 33 };
                taskqueue.Add(task);

                return "";
            }

        }

        /// <summary>
        /// Read Sensor Name
        /// </summary>
        /// <returns>Sensor Name</returns>
        public string ReadSensorName()
        {
            // The name read is allowed only for the five listed configurations. All others cache
            // and return "-99" without contacting the sensor.
            if (!(customconfigs == SensorConfig.HPORB2 || customconfigs == SensorConfig.HT02 ||
                customconfigs == SensorConfig.HM07 || customconfigs == SensorConfig.HL01 ||
                customconfigs == SensorConfig.HP03))
            {
                sensorname = "-99";
                return sensorname;
            }

            // Parameter 41 holds the sensor name as a string.
            sensorname = ReadSensorString(41);

            return sensorname;
        }

        /// <summary>
        /// Read Sensor Name
        /// </summary>
        /// <param name="AddToQueue">True = Add to queue for sending later</param>
        /// <returns>Sensor Name</returns>
        public string ReadSensorName(bool AddToQueue)
        {
            if (!AddToQueue)
            {
                return ReadSensorName();
            }
            else
            {
                // Queued name read with the "" placeholder.
                SensorUpdate task = new SensorUpdate { MessageTyperequired = HydroLink.MessageType.READ, ReturnValue = "", SendParameter = Parameter.SENSORNAME, ParamNumber = 41 };
                taskqueue.Add(task);

                return "";
            }
        }

        /// <summary>
        /// Write Sensor Name
        /// </summary>
        /// <param name="NewName">New Sensor Name</param>
        /// <returns>Success or fail</returns>
        public HS_STATUS WriteSensorName(string NewName)
        {
            // status starts as HS_FAIL, so every path that does not reach a successful write
            // returns failure.
            HS_STATUS status = HS_STATUS.HS_FAIL;

            // Each listed configuration falls through to the same write of NewName to parameter
            // 41. The name is cached only when that write succeeds.
            switch (customconfigs)
            {
                case SensorConfig.HP03:
                case SensorConfig.HM07:
                case SensorConfig.HT02:
                case SensorConfig.HPORB2:
                case SensorConfig.HL01:
                case SensorConfig.HL02:
                case SensorConfig.HP04:
                case SensorConfig.HM08:
                case SensorConfig.HMXT:
                case SensorConfig.HPORB3:
                case SensorConfig.HPSE2:
                case SensorConfig.HPSE3:
                case SensorConfig.HT03:
                case SensorConfig.HPXT2:
                case SensorConfig.HPXT_EX:
                case SensorConfig.HMXT_EX:
                case SensorConfig.CMP01:
                case SensorConfig.HPBX01:
                    if (WriteToSensor(41, NewName) == HS_STATUS.HS_SUCCESS)
                    {
                        //Flag Task Completed
                        sensorname = NewName;

                        status = HS_STATUS.HS_SUCCESS;
                    }
                    else
                    {
                        status = HS_STATUS.HS_FAIL;
                    }
                    break;
                // Configurations not listed above get HS_FAIL without any sensor call.
                default:
                    status = HS_STATUS.HS_FAIL;
                    break;
            }
            return status;
        }

        /// <summary>
        /// Write Sensor Name
        /// </summary>
        /// <param name="NewName">New Sensor Name</param>
        /// <returns>Success or fail</returns>
        public HS_STATUS WriteSensorName(string NewName, bool AddToQueue)
        {
            if (!AddToQueue)
            {
                return WriteSensorName(NewName);
            }
            else
            {
                // The queued path adds NewName as given, with no configuration or content check.
                SensorUpdate task = new SensorUpdate { MessageTyperequired = HydroLink.MessageType.WRITE, ReturnValue = NewName, SendParameter = Parameter.SENSORNAME, ParamNumber = 41 };
                taskqueue.Add(task);
            }


            // On the queued path HS_SUCCESS only means the task was added.
            return HS_STATUS.HS_SUCCESS;
        }

        /// <summary>
        /// Read Sensor Firmware Version
        /// </summary>
        /// <returns>Firmware Version String</returns>
        public string ReadSensorFirmwareVersion()
        {
            // Parameter 50 is read as a string and cached in firmwareversion.
            firmwareversion = ReadSensorString(50);

            // The version text is searched for either of two fixed markers. A match triggers a
            // second round trip, and producttype is set only in that case.
            if (firmwareversion.Contains("HS0077") || firmwareversion.Contains("HS0089"))
            {
                // ReadSensorType runs after firmwareversion has been stored, so it can use the
                // version just read. When neither marker is present, producttype keeps its old
                // value.
                producttype = this.ReadSensorType();
            }

            return firmwareversion;
        }

        /// <summary>
        /// Read Sensor Firmware Version
        /// </summary>
        /// <param name="AddToQueue">True = Add to queue for sending later</param>
        /// <returns>Firmware Version String</returns>
        public string ReadSensorFirmwareVersion(bool AddToQueue)
        {
            if (!AddToQueue)
            {
                return ReadSensorFirmwareVersion();
            }
            else
            {
                SensorUpdate task = new SensorUpdate { MessageTyperequired = HydroLink.MessageType.READ, ReturnValue = "", SendParameter = Parameter.FIRMWAREVERSION, ParamNumber = 50 };
                taskqueue.Add(task);

                return "";
            }
        }

        public double ReadRawMoisture()
        {
            // The parameterless read uses the default mode of ReadSensorDouble and always writes
            // into rawmoisture.
            rawmoisture = ReadSensorDouble(60);

            return rawmoisture;
        }

        public double ReadRawMoisture(Mode ModeToRead)
        {
            // Reads parameter 60 for the requested mode with a third argument of 0. The returned
            // value is the same one placed in the per-mode field.
            double fm = ReadSensorDouble(60, ModeToRead, 0);
            // Each mode has its own cache field. Standard maps to rawmoisturemodef, and Legacy
            // shares rawmoisture with the parameterless overload. A mode not listed is returned
            // without being cached.
            switch (ModeToRead)
            {
                case Mode.Standard:
                    rawmoisturemodef = fm;
                    break;
                case Mode.ModeA:
                    rawmoisturemodea = fm;
                    break;
                case Mode.ModeV:
                    rawmoisturemodev = fm;
                    break;
                case Mode.ModeE:
                    rawmoisturemodee = fm;
                    break;
                case Mode.ModeI:
                    rawmoisturemodei = fm;
                    break;
                case Mode.Legacy:
                    rawmoisture = fm;
                    break;
            }
            return fm;
        }

        /// <summary>
        /// Read Raw Moisture
        /// </summary>
        /// <param name="AddToQueue">True = Add to queue for sending later</param>
        /// <returns>Raw Moisture Level</returns>
        public double ReadRawMoisture(bool AddToQueue)
        {
            if (!AddToQueue)
            {
                return ReadRawMoisture();
            }
            else
            {
                // Raw moisture is a double, so the placeholder is 0.0 to keep the queued task's
                // value type consistent.
                SensorUpdate task = new SensorUpdate { MessageTyperequired = HydroLink.MessageType.READ, ReturnValue = 0.0, SendParameter = Parameter.RAWMOISTURE, ParamNumber = 60 };
                taskqueue.Add(task);

                return 0;
            }

        }

        /// <summary>
        /// Read Filtered Moisture
        /// </summary>
        /// <returns>Filtered Moisture</returns>
        public double ReadFilteredMoisture()
        {
            // Parameter 61 holds the filtered value. Like the raw read, it uses ReadSensorDouble's
            // default mode and caches in filteredmoisture.
            filteredmoisture = ReadSensorDouble(61);

            return filteredmoisture;
        }

        public double ReadFilteredMoisture(Mode ModeToRead)
        {
            // Same per-mode pattern as the raw moisture read, but for parameter 61.
            double fm = ReadSensorDouble(61, ModeToRead, 0);
            switch (ModeToRead)
            {
                case Mode.Standard:
                    filteredmoisturemodef = fm;
                    break;
                case Mode.ModeA:
                    filteredmoisturemodea = fm;
                    break;
                case Mode.ModeV:
                    filteredmoisturemodev = fm;
                    break;
                case Mode.ModeE:
                    filteredmoisturemodee = fm;
                    break;
                case Mode.ModeI:
                    filteredmoisturemodei = fm;
                    break;
                // Legacy writes into filteredmoisture, the same field the parameterless overload
                // updates, so the two stay interchangeable for that mode.
                case Mode.Legacy:
                    filteredmoisture = fm;
                    break;
            }
            return fm;
        }

        /// <summary>
        /// Read Filtered Moisture
        /// </summary>
        /// <param name="AddToQueue">True = Add to queue for sending later</param>
        /// <returns>Filtered Moisture</returns>
        public double ReadFilteredMoisture(bool AddToQueue)
        {
            if (!AddToQueue)
            {
                return ReadFilteredMoisture();
            }
            else
            {
                // Queued filtered-moisture read. The 0 returned right away is a placeholder, not a
                // measurement.
                SensorUpdate task = new SensorUpdate { MessageTyperequired = HydroLink.MessageType.READ, ReturnValue = 0.0, SendParameter = Parameter.FILTEREDMOISTURE, ParamNumber = 61 };
                taskqueue.Add(task);

                return 0;
            }

        }

    }
}
