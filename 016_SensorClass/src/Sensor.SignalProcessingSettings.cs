/*
 * Reads and writes a sensor's signal-processing settings over HydroLink, each one by its Parameter
 * number. Each direct method calls ReadSensorInt, ReadSensorDouble, ReadSensorString or
 * WriteToSensor right away and keeps the result in a matching field. Most settings also have an
 * overload taking AddToQueue, which puts a SensorUpdate on taskqueue and returns at once instead
 * of talking to the sensor. Many writes check a range and some check customconfigs before anything
 * is sent, and a cached field changes only after WriteToSensor returns HS_SUCCESS. Reads refused
 * for a configuration give CommsError instead of contacting the sensor.
 */
namespace SensorClass //1.3.3.0
{
    using HydroLinkProtocol;
    using System;

    public partial class Sensor
    {
        #region Public Methods

        /// <summary>
        /// Writes the material amplitude coefficient with no range check. Only the configurations
        /// in the case labels below reach the sensor; the default branch returns HS_FAIL for every
        /// other configuration without sending anything. The default label comes first, but C#
        /// switch matching does not depend on label order.
        /// </summary>
        public HS_STATUS WriteMaterialAmplitudeCoefficient(double Number)
        {
            switch (customconfigs)
            {
                default: return HS_STATUS.HS_FAIL;
                case SensorConfig.HP03:
                case SensorConfig.HM07:
                case SensorConfig.HT02:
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
                case SensorConfig.HIGHTEMPPROBE:
                case SensorConfig.HIGHTEMPMIX:
                case SensorConfig.HMHT_FS:
                case SensorConfig.HMHT_EX:
                case SensorConfig.HMHT_EX_FS:
                case SensorConfig.HPXT_EX:
                case SensorConfig.HMXT_EX:
                case SensorConfig.HMXT_FS:
                case SensorConfig.HMXT_EX_FS:
                case SensorConfig.ETM01:
                case SensorConfig.CMP01:
                case SensorConfig.HPBX01:
                case SensorConfig.UNSPECIFIED:
                    // matampcoeff changes only when WriteToSensor reports success, so after a
                    // failed send the field keeps its previous value.
                    if (this.WriteToSensor((int)Parameter.MATAMPCOEFF, Number) == HS_STATUS.HS_SUCCESS)
                    {
                        this.matampcoeff = Number;
                        return HS_STATUS.HS_SUCCESS;
                    }
                    else
                        return HS_STATUS.HS_FAIL;
            }
        }

        /// <summary>
        /// With AddToQueue false this is the same as the one-argument overload. With true it sends
        /// nothing: it queues a Write SensorUpdate carrying the value and returns HS_SUCCESS at
        /// once, so success here means only that the request was added to taskqueue.
        /// </summary>
        public HS_STATUS WriteMaterialAmplitudeCoefficient(double Number, bool AddToQueue)
        {
            if (AddToQueue)
            {
                SensorUpdate NewUpdate = new SensorUpdate();
                NewUpdate.MessageTyperequired = HydroLink.MessageType.Write;
                // For Write updates ReturnValue carries the value to send; the queued reads below
                // put a typed placeholder here instead (0, 0.0 or an empty string) that matches
                // the setting's type.
                NewUpdate.ReturnValue = Number;
                NewUpdate.SendParameter = Parameter.MATAMPCOEFF;
                // SendParameter and ParamNumber name the same setting, once as the enum and once
                // as its int value; every queued overload in this class fills both.
                NewUpdate.ParamNumber = ((int)Parameter.MATAMPCOEFF);
                taskqueue.Add(NewUpdate);


                // matampcoeff is left unchanged on the queued path, because nothing has been
                // confirmed by the sensor yet.
                return HS_STATUS.HS_SUCCESS;
            }
            else
                return this.WriteMaterialAmplitudeCoefficient(Number);
        }

        /// <summary>
        /// Reads the setting straight from the sensor, stores the result in avholddelay and returns
        /// it, so the field follows the latest direct read.
        /// </summary>
        public int ReadAverageHoldDelay()
        {
            avholddelay = this.ReadSensorInt((int)Parameter.AVHOLDDELAY);
            return avholddelay;
        }

        /// <summary>
        /// The queued read returns 0 at once. That 0 is a placeholder, not a reading, and
        /// avholddelay is not changed on this path.
        /// </summary>
        public int ReadAverageHoldDelay(bool AddToQueue)
        {
            if (AddToQueue)
            {
                SensorUpdate NewUpdate = new SensorUpdate();
                NewUpdate.MessageTyperequired = HydroLink.MessageType.Read;
                NewUpdate.ReturnValue = 0;
                NewUpdate.SendParameter = Parameter.AVHOLDDELAY;
                NewUpdate.ParamNumber = ((int)Parameter.AVHOLDDELAY);
                taskqueue.Add(NewUpdate);
                return 0;
            }
            else
                return this.ReadAverageHoldDelay();
        }

        public HS_STATUS WriteAverageHoldDelay(int Number)
        {
            // Accepts 0 to 7 inclusive. For example, 7 is sent, while 8 or -1 return HS_FAIL
            // without any traffic to the sensor.
            if ((Number >= 0) && (Number < 8))
            {
                if (this.WriteToSensor((int)Parameter.AVHOLDDELAY, Number) == HS_STATUS.HS_SUCCESS)
                {
                    // The cache is updated only after the sensor accepts the write, so a rejected
                    // send leaves the old value in avholddelay.
                    this.avholddelay = Number;
                    return HS_STATUS.HS_SUCCESS;
                }
                else
                    return HS_STATUS.HS_FAIL;
            }
            else
                return HS_STATUS.HS_FAIL;
        }

        public HS_STATUS WriteAverageHoldDelay(int Number, bool AddToQueue)
        {
            if (AddToQueue)
            {
                // The same 0 to 7 range as the direct write decides whether a SensorUpdate is
                // added to taskqueue.
                if ((Number >= 0) && (Number < 8))
                {
                    SensorUpdate NewUpdate = new SensorUpdate();
                    NewUpdate.MessageTyperequired = HydroLink.MessageType.Write;
                    NewUpdate.ReturnValue = Number;
                    NewUpdate.SendParameter = Parameter.AVHOLDDELAY;
                    NewUpdate.ParamNumber = ((int)Parameter.AVHOLDDELAY);
                    taskqueue.Add(NewUpdate);
                }
                

                return HS_STATUS.HS_SUCCESS;
            }
            else
                return this.WriteAverageHoldDelay(Number);
        }

        /// <summary>
        /// Stores the integer read from the sensor in smoothtime and returns it; the value is not
        /// range-checked on the way in.
        /// </summary>
        public int ReadSmoothTime()
        {
            smoothtime = this.ReadSensorInt((int)Parameter.SMOOTHTIME);
            return smoothtime;
        }

        public int ReadSmoothTime(bool AddToQueue)
        {
            // Queues a Read for SMOOTHTIME and returns 0 as a placeholder; smoothtime keeps its
            // earlier value.
            if (AddToQueue)
            {
                SensorUpdate NewUpdate = new SensorUpdate();
                NewUpdate.MessageTyperequired = HydroLink.MessageType.Read;
                NewUpdate.ReturnValue = 0;
                NewUpdate.SendParameter = Parameter.SMOOTHTIME;
                NewUpdate.ParamNumber = ((int)Parameter.SMOOTHTIME);
                taskqueue.Add(NewUpdate);
                return 0;
            }
            else
                return this.ReadSmoothTime();
        }

        public HS_STATUS WriteSmoothTime(int Number)
        {
            // The upper limit of 5 applies only when customconfigs is UNSPECIFIED or HM05V1PRE15.
            // For those, 6 fails at once; any other configuration may send 6 or more. A negative
            // value skips this branch and fails at the final else for every configuration.
            if (Number > 5 && (customconfigs == SensorConfig.UNSPECIFIED || customconfigs == SensorConfig.HM05V1PRE15))
            {
                return HS_STATUS.HS_FAIL;
            }
            else if (Number >= 0)
            {
                // smoothtime is updated only after WriteToSensor reports success.
                if (this.WriteToSensor((int)Parameter.SMOOTHTIME, Number) == HS_STATUS.HS_SUCCESS)
                {
                    this.smoothtime = Number;
                    return HS_STATUS.HS_SUCCESS;
                }
                else
                    return HS_STATUS.HS_FAIL;
            }
            else
                return HS_STATUS.HS_FAIL;
        }

        public HS_STATUS WriteSmoothTime(int Number, bool AddToQueue)
        {
            if (AddToQueue)
            {
                // When queueing, only Number >= 0 decides whether a SensorUpdate is added.
                if (Number >= 0)
                {
                    SensorUpdate NewUpdate = new SensorUpdate();
                    NewUpdate.MessageTyperequired = HydroLink.MessageType.Write;
                    NewUpdate.ReturnValue = Number;
                    NewUpdate.SendParameter = Parameter.SMOOTHTIME;
                    NewUpdate.ParamNumber = ((int)Parameter.SMOOTHTIME);
                    taskqueue.Add(NewUpdate);
                }
                

                return HS_STATUS.HS_SUCCESS;
            }
            else
                return this.WriteSmoothTime(Number);
        }

        /// <summary>
        /// Reads the mixer mask as a string and keeps it in mixermask before returning it.
        /// </summary>
        public string ReadMixerMask()
        {
            mixermask = this.ReadSensorString((int)Parameter.MIXERMASK);
            return mixermask;
        }

        /// <summary>
        /// Queues a Read for MIXERMASK and returns an empty string as a placeholder, which callers
        /// must not treat as the mask itself.
        /// </summary>
        public string ReadMixerMask(bool AddToQueue)
        {
            if (AddToQueue)
            {
                SensorUpdate NewUpdate = new SensorUpdate();
                NewUpdate.MessageTyperequired = HydroLink.MessageType.Read;
                NewUpdate.ReturnValue = "";
                NewUpdate.SendParameter = Parameter.MIXERMASK;
                NewUpdate.ParamNumber = ((int)Parameter.MIXERMASK);
                taskqueue.Add(NewUpdate);
                return "";
            }
            else
                return this.ReadMixerMask();
        }

        public HS_STATUS WriteMixerMask(string NewValue)
        {
            // NewValue is passed to WriteToSensor as given; its format and length are not checked
            // here.
            if (this.WriteToSensor((int)Parameter.MIXERMASK, NewValue) == HS_STATUS.HS_SUCCESS)
            {
                // string.Copy gives mixermask its own string instance instead of holding the
                // caller's reference.
                this.mixermask = string.Copy(NewValue);
                return HS_STATUS.HS_SUCCESS;
            }
            else
                return HS_STATUS.HS_FAIL;
        }

        public HS_STATUS WriteMixerMask(string NewValue, bool AddToQueue)
        {
            if (AddToQueue)
            {
                // The queued write stores the caller's string itself as ReturnValue, with no copy,
                // and reports HS_SUCCESS without sending.
                SensorUpdate NewUpdate = new SensorUpdate();
                NewUpdate.MessageTyperequired = HydroLink.MessageType.Write;
                NewUpdate.ReturnValue = NewValue;
                NewUpdate.SendParameter = Parameter.MIXERMASK;
                NewUpdate.ParamNumber = ((int)Parameter.MIXERMASK);
                taskqueue.Add(NewUpdate);
                return HS_STATUS.HS_SUCCESS;
            }
            else
                return this.WriteMixerMask(NewValue);
        }

        /// <summary>
        /// Reads the positive slew setting, caches it in slewpos and returns it.
        /// </summary>
        public int ReadPositiveSlew()
        {
            slewpos = this.ReadSensorInt((int)Parameter.SLEWPOS);
            return slewpos;
        }

        public int ReadPositiveSlew(bool AddToQueue)
        {
            if (AddToQueue)
            {
                // Queues a Read for SLEWPOS and returns 0 as a placeholder value.
                SensorUpdate NewUpdate = new SensorUpdate();
                NewUpdate.MessageTyperequired = HydroLink.MessageType.Read;
                NewUpdate.ReturnValue = 0;
                NewUpdate.SendParameter = Parameter.SLEWPOS;
                NewUpdate.ParamNumber = ((int)Parameter.SLEWPOS);
                taskqueue.Add(NewUpdate);
                return 0;
            }
            else
                return this.ReadPositiveSlew();
        }

        public HS_STATUS WritePositiveSlew(int Number)
        {
            // Slew values run from 0 to 50 inclusive, so 50 is sent and 51 fails.
            // WriteNegativeSlew uses the same bounds.
            if ((Number >= 0) && (Number <= 50))
            {
                if (this.WriteToSensor((int)Parameter.SLEWPOS, Number) == HS_STATUS.HS_SUCCESS)
                {
                    this.slewpos = Number;
                    return HS_STATUS.HS_SUCCESS;
                }
                else
                    return HS_STATUS.HS_FAIL;
            }
            else
                return HS_STATUS.HS_FAIL;
        }

        public HS_STATUS WritePositiveSlew(int Number, bool AddToQueue)
        {
            if (AddToQueue)
            {
                // The same 0 to 50 bounds decide whether the write is queued.
                if ((Number >= 0) && (Number <= 50))
                {
                    SensorUpdate NewUpdate = new SensorUpdate();
                    NewUpdate.MessageTyperequired = HydroLink.MessageType.Write;
                    NewUpdate.ReturnValue = Number;
                    NewUpdate.SendParameter = Parameter.SLEWPOS;
                    NewUpdate.ParamNumber = ((int)Parameter.SLEWPOS);
                    taskqueue.Add(NewUpdate);
                }

                return HS_STATUS.HS_SUCCESS;
            }
            else
                return this.WritePositiveSlew(Number);
        }

        /// <summary>
        /// Reads the negative slew setting, caches it in slewneg and returns it.
        /// </summary>
        public int ReadNegativeSlew()
        {
            slewneg = this.ReadSensorInt((int)Parameter.SLEWNEG);
            return slewneg;
        }

        public int ReadNegativeSlew(bool AddToQueue)
        {
            if (AddToQueue)
            {
                SensorUpdate NewUpdate = new SensorUpdate();
                NewUpdate.MessageTyperequired = HydroLink.MessageType.Read;
                NewUpdate.ReturnValue = 0;
                NewUpdate.SendParameter = Parameter.SLEWNEG;
                NewUpdate.ParamNumber = ((int)Parameter.SLEWNEG);
                taskqueue.Add(NewUpdate);
                return 0;
            }
            else
                return this.ReadNegativeSlew();
        }

        public HS_STATUS WriteNegativeSlew(int Number)
        {
            // Works like WritePositiveSlew with the same 0 to 50 inclusive range, but uses SLEWNEG
            // and updates slewneg.
            if ((Number >= 0) && (Number <= 50))
            {
                if (this.WriteToSensor((int)Parameter.SLEWNEG, Number) == HS_STATUS.HS_SUCCESS)
                {
                    this.slewneg = Number;
                    return HS_STATUS.HS_SUCCESS;
                }
                else
                    return HS_STATUS.HS_FAIL;
            }
            else
                return HS_STATUS.HS_FAIL;
        }

        public HS_STATUS WriteNegativeSlew(int Number, bool AddToQueue)
        {
            if (AddToQueue)
            {
                // The same 0 to 50 bounds as the direct write decide whether a SensorUpdate is
                // queued.
                if ((Number >= 0) && (Number <= 50))
                {
                    SensorUpdate NewUpdate = new SensorUpdate();
                    NewUpdate.MessageTyperequired = HydroLink.MessageType.Write;
                    NewUpdate.ReturnValue = Number;
                    NewUpdate.SendParameter = Parameter.SLEWNEG;
                    NewUpdate.ParamNumber = ((int)Parameter.SLEWNEG);
                    taskqueue.Add(NewUpdate);
                }
                

                return HS_STATUS.HS_SUCCESS;
            }
            else
                return this.WriteNegativeSlew(Number);
        }

        /// <summary>
        /// The autotrack time is read as a double and cached in autotracktime.
        /// </summary>
        public double ReadAutotrackTime()
        {
            autotracktime = this.ReadSensorDouble((int)Parameter.AUTOTRACKTIME);
            return autotracktime;
        }

        public double ReadAutotrackTime(bool AddToQueue)
        {
            if (AddToQueue)
            {
                // Queues a Read for AUTOTRACKTIME and returns 0.0 as a placeholder; autotracktime
                // is not touched.
                SensorUpdate NewUpdate = new SensorUpdate();
                NewUpdate.MessageTyperequired = HydroLink.MessageType.Read;
                NewUpdate.ReturnValue = 0.0;
                NewUpdate.SendParameter = Parameter.AUTOTRACKTIME;
                NewUpdate.ParamNumber = ((int)Parameter.AUTOTRACKTIME);
                taskqueue.Add(NewUpdate);
                return 0.0;
            }
            else
                return this.ReadAutotrackTime();
        }

        public HS_STATUS WriteAutotrackTime(double Number)
        {
            // The range runs from 0 up to but not including 101. Fractional values such as 100.5
            // are sent, while 101.0 and any negative value fail.
            if (Number >= 0 && Number < 101)
            {
                if (this.WriteToSensor((int)Parameter.AUTOTRACKTIME, Number) == HS_STATUS.HS_SUCCESS)
                {
                    this.autotracktime = Number;
                    return HS_STATUS.HS_SUCCESS;
                }
                else
                    return HS_STATUS.HS_FAIL;
            }
            else
                return HS_STATUS.HS_FAIL;
        }

        public HS_STATUS WriteAutotrackTime(double Number, bool AddToQueue)
        {
            if (AddToQueue)
            {
                // The same range, 0 up to but not including 101, decides whether the write is
                // queued.
                if (Number >= 0 && Number < 101)
                {
                    SensorUpdate NewUpdate = new SensorUpdate();
                    NewUpdate.MessageTyperequired = HydroLink.MessageType.Write;
                    NewUpdate.ReturnValue = Number;
                    NewUpdate.SendParameter = Parameter.AUTOTRACKTIME;
                    NewUpdate.ParamNumber = ((int)Parameter.AUTOTRACKTIME);
                    taskqueue.Add(NewUpdate);
                }

                return HS_STATUS.HS_SUCCESS;
            }
            else
                return this.WriteAutotrackTime(Number);
        }

        /// <summary>
        /// Reads the autotrack deviation threshold as a double and caches it in
        /// autotrackdeviationthreshold.
        /// </summary>
        public double ReadAutotrackDeviationThreshold()
        {
            autotrackdeviationthreshold = this.ReadSensorDouble((int)Parameter.AUTOTRACKDEVIATIONTHRESHOLD);
            return autotrackdeviationthreshold;
        }

        public double ReadAutotrackDeviationThreshold(bool AddToQueue)
        {
            if (AddToQueue)
            {
                SensorUpdate NewUpdate = new SensorUpdate();
                NewUpdate.MessageTyperequired = HydroLink.MessageType.Read;
                NewUpdate.ReturnValue = 0.0;
                NewUpdate.SendParameter = Parameter.AUTOTRACKDEVIATIONTHRESHOLD;
                NewUpdate.ParamNumber = ((int)Parameter.AUTOTRACKDEVIATIONTHRESHOLD);
                taskqueue.Add(NewUpdate);
                return 0.0;
            }
            else
                return this.ReadAutotrackDeviationThreshold();
        }

        public HS_STATUS WriteAutotrackDeviationThreshold(double Number)
        {
            // Both bounds are inclusive here: 0.0 and 100.0 are sent, while 100.01 or -0.1 fail
            // before any send.
            if ((Number >= 0.0) && (Number <= 100.0))
            {
                if (this.WriteToSensor((int)Parameter.AUTOTRACKDEVIATIONTHRESHOLD, Number) == HS_STATUS.HS_SUCCESS)
                {
                    this.autotrackdeviationthreshold = Number;
                    return HS_STATUS.HS_SUCCESS;
                }
                else
                    return HS_STATUS.HS_FAIL;
            }
            else
                return HS_STATUS.HS_FAIL;
        }

        public HS_STATUS WriteAutotrackDeviationThreshold(double Number, bool AddToQueue)
        {
            if (AddToQueue)
            {
                // Queues values from 0 up to but not including 100.0.
                if (Number >= 0 && Number < 100.0)
                {
                    SensorUpdate NewUpdate = new SensorUpdate();
                    NewUpdate.MessageTyperequired = HydroLink.MessageType.Write;
                    NewUpdate.ReturnValue = Number;
                    NewUpdate.SendParameter = Parameter.AUTOTRACKDEVIATIONTHRESHOLD;
                    NewUpdate.ParamNumber = ((int)Parameter.AUTOTRACKDEVIATIONTHRESHOLD);
                    taskqueue.Add(NewUpdate);
                }
                

                return HS_STATUS.HS_SUCCESS;
            }
            else
                return this.WriteAutotrackDeviationThreshold(Number);
        }

        public double ReadAverageIncludeLow()
        {
            // For HM05V1PRE15 and HM05V1POST15 the sensor is not asked. averageincludelow is set
            // to CommsError and that value is returned, so callers must compare the result against
            // CommsError before using it as a limit.
            if (customconfigs != SensorConfig.HM05V1PRE15 &&
                customconfigs != SensorConfig.HM05V1POST15)
            {
                averageincludelow = this.ReadSensorDouble((int)Parameter.AVERAGEINCLUDELOW);
            }
            else
                averageincludelow = CommsError;

            return averageincludelow;
        }

        public double ReadAverageIncludeLow(bool AddToQueue)
        {
            // Queues a Read for AVERAGEINCLUDELOW and returns 0.0 as a placeholder; the
            // configuration is not checked on this path.
            if (AddToQueue)
            {
                SensorUpdate NewUpdate = new SensorUpdate();
                NewUpdate.MessageTyperequired = HydroLink.MessageType.Read;
                NewUpdate.ReturnValue = 0.0;
                NewUpdate.SendParameter = Parameter.AVERAGEINCLUDELOW;
                NewUpdate.ParamNumber = ((int)Parameter.AVERAGEINCLUDELOW);
                taskqueue.Add(NewUpdate);
                return 0.0;
            }
            else
                return this.ReadAverageIncludeLow();
        }

        public HS_STATUS WriteAverageIncludeLow(double Number)
        {
            // Any double is accepted. The only check is the configuration, which rejects
            // HM05V1PRE15 and HM05V1POST15 with HS_FAIL before sending.
            if (customconfigs != SensorConfig.HM05V1PRE15 &&
                customconfigs != SensorConfig.HM05V1POST15)
            {
                if (this.WriteToSensor((int)Parameter.AVERAGEINCLUDELOW, Number) == HS_STATUS.HS_SUCCESS)
                {
                    this.averageincludelow = Number;
                    return HS_STATUS.HS_SUCCESS;
                }
                else
                    return HS_STATUS.HS_FAIL;
            }
            else
                return HS_STATUS.HS_FAIL;
        }

        public HS_STATUS WriteAverageIncludeLow(double Number, bool AddToQueue)
        {
            // Queues the value without a range check and returns HS_SUCCESS once it is added to
            // taskqueue.
            if (AddToQueue)
            {
                SensorUpdate NewUpdate = new SensorUpdate();
                NewUpdate.MessageTyperequired = HydroLink.MessageType.Write;
                NewUpdate.ReturnValue = Number;
                NewUpdate.SendParameter = Parameter.AVERAGEINCLUDELOW;
                NewUpdate.ParamNumber = ((int)Parameter.AVERAGEINCLUDELOW);
                taskqueue.Add(NewUpdate);
                return HS_STATUS.HS_SUCCESS;
            }
            else
                return this.WriteAverageIncludeLow(Number);
        }

        public double ReadAverageIncludeHigh()
        {
            // Uses the same configuration rule as ReadAverageIncludeLow and caches the result, or
            // CommsError, in averageincludehigh.
            if (customconfigs != SensorConfig.HM05V1PRE15 &&
                customconfigs != SensorConfig.HM05V1POST15)
            {
                averageincludehigh = this.ReadSensorDouble((int)Parameter.AVERAGEINCLUDEHIGH);
            }
            else
                averageincludehigh = CommsError;

            return averageincludehigh;
        }

        public double ReadAverageIncludeHigh(bool AddToQueue)
        {
            if (AddToQueue)
            {
                SensorUpdate NewUpdate = new SensorUpdate();
                NewUpdate.MessageTyperequired = HydroLink.MessageType.Read;
                NewUpdate.ReturnValue = 0.0;
                NewUpdate.SendParameter = Parameter.AVERAGEINCLUDEHIGH;
                NewUpdate.ParamNumber = ((int)Parameter.AVERAGEINCLUDEHIGH);
                taskqueue.Add(NewUpdate);
                return 0.0;
            }
            else
                return this.ReadAverageIncludeHigh();
        }

        public HS_STATUS WriteAverageIncludeHigh(double Number)
        {
            // Rejects HM05V1PRE15 and HM05V1POST15 the same way WriteAverageIncludeLow does; for
            // every other configuration any double is sent.
            if (customconfigs != SensorConfig.HM05V1PRE15 &&
                customconfigs != SensorConfig.HM05V1POST15)
            {
                if (this.WriteToSensor((int)Parameter.AVERAGEINCLUDEHIGH, Number) == HS_STATUS.HS_SUCCESS)
                {
                    this.averageincludehigh = Number;
                    return HS_STATUS.HS_SUCCESS;
                }
                else
                    return HS_STATUS.HS_FAIL;
            }
            else
                return HS_STATUS.HS_FAIL;
        }

        public HS_STATUS WriteAverageIncludeHigh(double Number, bool AddToQueue)
        {
            // Queues the value and returns HS_SUCCESS straight away, without contacting the
            // sensor.
            if (AddToQueue)
            {
                SensorUpdate NewUpdate = new SensorUpdate();
                NewUpdate.MessageTyperequired = HydroLink.MessageType.Write;
                NewUpdate.ReturnValue = Number;
                NewUpdate.SendParameter = Parameter.AVERAGEINCLUDEHIGH;
                NewUpdate.ParamNumber = ((int)Parameter.AVERAGEINCLUDEHIGH);
                taskqueue.Add(NewUpdate);
                return HS_STATUS.HS_SUCCESS;
            }
            else
                return this.WriteAverageIncludeHigh(Number);
        }

        public double ReadUnscaledIncludeLow()
        {
            // The unscaled limits exclude one more configuration than the averaged ones:
            // UNSPECIFIED also gets CommsError here, as do HM05V1PRE15 and HM05V1POST15.
            if (customconfigs != SensorConfig.HM05V1PRE15 &&
                customconfigs != SensorConfig.HM05V1POST15 &&
                customconfigs != SensorConfig.UNSPECIFIED)
            {
                unscaledincludelow = this.ReadSensorDouble((int)Parameter.UNSCALEDINCLUDELOW);
            }
            else
                unscaledincludelow = CommsError;

            return unscaledincludelow;
        }

        public double ReadUnscaledIncludeLow(bool AddToQueue)
        {
            if (AddToQueue)
            {
                SensorUpdate NewUpdate = new SensorUpdate();
                NewUpdate.MessageTyperequired = HydroLink.MessageType.Read;
                NewUpdate.ReturnValue = 0.0;
                NewUpdate.SendParameter = Parameter.UNSCALEDINCLUDELOW;
                NewUpdate.ParamNumber = ((int)Parameter.UNSCALEDINCLUDELOW);
                taskqueue.Add(NewUpdate);
                return 0.0;
            }
            else
                return this.ReadUnscaledIncludeLow();
        }

        public HS_STATUS WriteUnscaledIncludeLow(double Number)
        {
            // Uses the same three excluded configurations as ReadUnscaledIncludeLow. Any double is
            // sent for the others, and unscaledincludelow is updated only after success.
            if (customconfigs != SensorConfig.HM05V1PRE15 &&
                customconfigs != SensorConfig.HM05V1POST15 &&
                customconfigs != SensorConfig.UNSPECIFIED)
            {
                if (this.WriteToSensor((int)Parameter.UNSCALEDINCLUDELOW, Number) == HS_STATUS.HS_SUCCESS)
                {
                    this.unscaledincludelow = Number;
                    return HS_STATUS.HS_SUCCESS;
                }
                else
                    return HS_STATUS.HS_FAIL;
            }
            else
                return HS_STATUS.HS_FAIL;
        }

        public HS_STATUS WriteUnscaledIncludeLow(double Number, bool AddToQueue)
        {
            // Queues the value and reports HS_SUCCESS once it is added, without a range check.
            if (AddToQueue)
            {

                SensorUpdate NewUpdate = new SensorUpdate();
                NewUpdate.MessageTyperequired = HydroLink.MessageType.Write;
                NewUpdate.ReturnValue = Number;
                NewUpdate.SendParameter = Parameter.UNSCALEDINCLUDELOW;
                NewUpdate.ParamNumber = ((int)Parameter.UNSCALEDINCLUDELOW);
                taskqueue.Add(NewUpdate);
                return HS_STATUS.HS_SUCCESS;
            }
            else
                return this.WriteUnscaledIncludeLow(Number);
        }

        public double ReadUnscaledIncludeHigh()
        {
            // Uses the same three-configuration exclusion as ReadUnscaledIncludeLow, caching the
            // result or CommsError in unscaledincludehigh.
            if (customconfigs != SensorConfig.HM05V1PRE15 &&
                customconfigs != SensorConfig.HM05V1POST15 &&
                customconfigs != SensorConfig.UNSPECIFIED)
            {
                unscaledincludehigh = this.ReadSensorDouble((int)Parameter.UNSCALEDINCLUDEHIGH);
            }
            else
                unscaledincludehigh = CommsError;

            return unscaledincludehigh;
        }

        public double ReadUnscaledIncludeHigh(bool AddToQueue)
        {
            if (AddToQueue)
            {
                SensorUpdate NewUpdate = new SensorUpdate();
                NewUpdate.MessageTyperequired = HydroLink.MessageType.Read;
                NewUpdate.ReturnValue = 0.0;
                NewUpdate.SendParameter = Parameter.UNSCALEDINCLUDEHIGH;
                NewUpdate.ParamNumber = ((int)Parameter.UNSCALEDINCLUDEHIGH);
                taskqueue.Add(NewUpdate);
                return 0.0;
            }
            else
                return this.ReadUnscaledIncludeHigh();
        }

        public HS_STATUS WriteUnscaledIncludeHigh(double Number)
        {
            // Uses the same configuration rule as WriteUnscaledIncludeLow; unscaledincludehigh
            // changes only after the sensor accepts the value.
            if (customconfigs != SensorConfig.HM05V1PRE15 &&
                customconfigs != SensorConfig.HM05V1POST15 &&
                customconfigs != SensorConfig.UNSPECIFIED)
            {
                if (this.WriteToSensor((int)Parameter.UNSCALEDINCLUDEHIGH, Number) == HS_STATUS.HS_SUCCESS)
                {
                    this.unscaledincludehigh = Number;
                    return HS_STATUS.HS_SUCCESS;
                }
                else
                    return HS_STATUS.HS_FAIL;
            }
            else
                return HS_STATUS.HS_FAIL;
        }

        public HS_STATUS WriteUnscaledIncludeHigh(double Number, bool AddToQueue)
        {
            // Queues the value and reports HS_SUCCESS once it is added, without a range check.
            if (AddToQueue)
            {
                SensorUpdate NewUpdate = new SensorUpdate();
                NewUpdate.MessageTyperequired = HydroLink.MessageType.Write;
                NewUpdate.ReturnValue = Number;
                NewUpdate.SendParameter = Parameter.UNSCALEDINCLUDEHIGH;
                NewUpdate.ParamNumber = ((int)Parameter.UNSCALEDINCLUDEHIGH);
                taskqueue.Add(NewUpdate);
                return HS_STATUS.HS_SUCCESS;
            }
            else
                return this.WriteUnscaledIncludeHigh(Number);
        }

        public int ReadConfigAveragingMode()
        {
            // By De Morgan this condition reads the sensor when IsMultiMode or IsModeRestricted is
            // true, or when customconfigs is HM07, HP03, HPORB2, HL01 or HT02. For example, a
            // sensor with neither flag set and customconfigs HM08 gets CommsError cast to int, and
            // that value is also stored in configaveragingmode.
            if (!(!IsMultiMode &&
                !IsModeRestricted &&
                customconfigs != SensorConfig.HM07 &&
                customconfigs != SensorConfig.HP03 &&
                customconfigs != SensorConfig.HPORB2 &&
                customconfigs != SensorConfig.HL01) ||
                customconfigs == SensorConfig.HT02)
            {
                configaveragingmode = this.ReadSensorInt((int)Parameter.CONFIGAVERAGINGMODE);
            }
            else
                configaveragingmode = (int)CommsError;

            return configaveragingmode;
        }

        public HS_STATUS WriteConfigAveragingMode(int Number)
        {
            // Uses the same condition as ReadConfigAveragingMode. Number is not range-checked, and
            // this setting has no queued overload.
            if (!(!IsMultiMode &&
                !IsModeRestricted &&
                customconfigs != SensorConfig.HM07 &&
                customconfigs != SensorConfig.HP03 &&
                customconfigs != SensorConfig.HPORB2 &&
                customconfigs != SensorConfig.HL01) ||
                customconfigs == SensorConfig.HT02)
            {
                if (this.WriteToSensor((int)Parameter.CONFIGAVERAGINGMODE, Number) == HS_STATUS.HS_SUCCESS)
                {
                    this.configaveragingmode = Number;
                    return HS_STATUS.HS_SUCCESS;
                }
                else
                    return HS_STATUS.HS_FAIL;
            }
            else
                return HS_STATUS.HS_FAIL;
        }

        public HS_STATUS WriteDACVCO(int Number)
        {
            // DAC values must fit 0 to 4095, the range of a 12-bit number. 4096 or more, and any
            // negative value, fail before any send.
            if (Number >= 0 && Number < 4096)
            {
                if (this.WriteToSensor((int)Parameter.DACVCO, Number) == HS_STATUS.HS_SUCCESS)
                {
                    this.dacvco = Number;
                    return HS_STATUS.HS_SUCCESS;
                }
                else
                    return HS_STATUS.HS_FAIL;
            }
            else
                return HS_STATUS.HS_FAIL;
        }

        public HS_STATUS WriteDACVCO(int Number, bool AddToQueue)
        {
            if (AddToQueue)
            {
                // An out-of-range value returns HS_FAIL here, so HS_SUCCESS from this overload
                // means the request really was queued.
                if (Number >= 0 && Number < 4096)
                {
                    SensorUpdate NewUpdate = new SensorUpdate();
                    NewUpdate.MessageTyperequired = HydroLink.MessageType.Write;
                    NewUpdate.ReturnValue = Number;
                    NewUpdate.SendParameter = Parameter.DACVCO;
                    NewUpdate.ParamNumber = ((int)Parameter.DACVCO);
                    taskqueue.Add(NewUpdate);
                }
                else
                    return HS_STATUS.HS_FAIL;

                return HS_STATUS.HS_SUCCESS;
            }
            else
                return this.WriteDACVCO(Number);
        }

        /// <summary>
        /// Writes the raw DAC code for loop 1. WriteDACLoop1mA writes the same parameter and the
        /// same dacloop1 field, starting from a current in mA.
        /// </summary>
        public HS_STATUS WriteDACLoop1(int Number)
        {
            if (Number >= 0 && Number < 4096)
            {
                if (this.WriteToSensor((int)Parameter.DACLOOP1, Number) == HS_STATUS.HS_SUCCESS)
                {
                    this.dacloop1 = Number;
                    return HS_STATUS.HS_SUCCESS;
                }
                else
                    return HS_STATUS.HS_FAIL;
            }
            else
                return HS_STATUS.HS_FAIL;
        }

        /// <summary>
        /// Converts mA to a DAC code by multiplying by 512/4, which is 128 per mA. For example, 4
        /// mA gives 512 and 20 mA gives 2560. 32 mA gives 4096 and fails, so the highest accepted
        /// current is just under 32 mA, and negative currents give negative codes that fail.
        /// </summary>
        public HS_STATUS WriteDACLoop1mA(double mANumber)
        {
            // Convert.ToInt32 rounds to the nearest integer, with exact halves going to the even
            // neighbour: 10.5 mA gives exactly 1344, and 0.00390625 mA gives 0.5, which rounds to
            // 0. A product outside the int range, or NaN, makes Convert.ToInt32 throw
            // OverflowException instead of returning HS_FAIL.
            int Number = Convert.ToInt32((mANumber * 512.0 / 4.0));
            if (Number >= 0 && Number < 4096)
            {
                if (this.WriteToSensor((int)Parameter.DACLOOP1, Number) == HS_STATUS.HS_SUCCESS)
                {
                    // dacloop1 stores the converted code, not the mA value, so it matches what
                    // WriteDACLoop1 would have cached for the same code.
                    this.dacloop1 = Number;
                    return HS_STATUS.HS_SUCCESS;
                }
                else
                    return HS_STATUS.HS_FAIL;
            }
            else
                return HS_STATUS.HS_FAIL;
        }

        public HS_STATUS WriteDACLoop1(int Number, bool AddToQueue)
        {
            if (AddToQueue)
            {
                // Only codes from 0 to 4095 are queued; anything else returns HS_FAIL without
                // adding an update.
                if (Number >= 0 && Number < 4096)
                {
                    SensorUpdate NewUpdate = new SensorUpdate();
                    NewUpdate.MessageTyperequired = HydroLink.MessageType.Write;
                    NewUpdate.ReturnValue = Number;
                    NewUpdate.SendParameter = Parameter.DACLOOP1;
                    NewUpdate.ParamNumber = ((int)Parameter.DACLOOP1);
                    taskqueue.Add(NewUpdate);
                }
                else
                    return HS_STATUS.HS_FAIL;

                return HS_STATUS.HS_SUCCESS;
            }
            else
                return this.WriteDACLoop1(Number);
        }

        public HS_STATUS WriteDACAttenuator(int Number)
        {
            // The write is allowed only when customconfigs is HPORB2, HT02, HP03, HM07, HL01,
            // HPORB3, HT03, HP04, CMP01, HM08, HPXT2, HPXT_EX, HMXT, HMXT_EX, HPSE3, HPBX01 or
            // HL02. Every other configuration gets HS_FAIL before the range is checked.
            if (!(customconfigs != SensorConfig.HPORB2 &&
                customconfigs != SensorConfig.HT02 &&
                customconfigs != SensorConfig.HP03 &&
                customconfigs != SensorConfig.HM07 &&
                customconfigs != SensorConfig.HL01 &&
                customconfigs != SensorConfig.HPORB3 &&
                customconfigs != SensorConfig.HT03 &&
                customconfigs != SensorConfig.HP04 &&
                customconfigs != SensorConfig.CMP01 &&
                customconfigs != SensorConfig.HM08 &&
                customconfigs != SensorConfig.HPXT2 &&
                customconfigs != SensorConfig.HPXT_EX &&
                customconfigs != SensorConfig.HMXT &&
                customconfigs != SensorConfig.HMXT_EX &&
                customconfigs != SensorConfig.HPSE3 &&
                customconfigs != SensorConfig.HPBX01) ||
                customconfigs == SensorConfig.HL02)
            {
                // Inside the allowed configurations the code must still fit 0 to 4095, as for the
                // other DAC writes.
                if (Number >= 0 && Number < 4096)
                {
                    if (this.WriteToSensor((int)Parameter.DACATTENUATOR, Number) == HS_STATUS.HS_SUCCESS)
                    {
                        this.dacattenuator = Number;
                        return HS_STATUS.HS_SUCCESS;
                    }
                    else
                        return HS_STATUS.HS_FAIL;
                }
                else
                    return HS_STATUS.HS_FAIL;
            }
            else
                return HS_STATUS.HS_FAIL;
        }

        public HS_STATUS WriteDACAttenuator(int Number, bool AddToQueue)
        {
            if (AddToQueue)
            {
                // Only the 0 to 4095 range is checked before queueing; an out-of-range value
                // returns HS_FAIL.
                if (Number >= 0 && Number < 4096)
                {
                    SensorUpdate NewUpdate = new SensorUpdate();
                    NewUpdate.MessageTyperequired = HydroLink.MessageType.Write;
                    NewUpdate.ReturnValue = Number;
                    NewUpdate.SendParameter = Parameter.DACATTENUATOR;
                    NewUpdate.ParamNumber = ((int)Parameter.DACATTENUATOR);
                    taskqueue.Add(NewUpdate);
                }
                else
                    return HS_STATUS.HS_FAIL;

                return HS_STATUS.HS_SUCCESS;
            }
            else
                return this.WriteDACAttenuator(Number);
        }

        public int ReadPLLPower()
        {
            // The allowed set is HPORB3, HT03, HP04, CMP01, HM08, HPXT2, HPXT_EX, HMXT, HMXT_EX,
            // HPSE3, HPBX01 and HL02, a subset of the DAC attenuator list. Refused configurations
            // get CommsError cast to int.
            if (!(customconfigs != SensorConfig.HPORB3 &&
                customconfigs != SensorConfig.HT03 &&
                customconfigs != SensorConfig.HP04 &&
                customconfigs != SensorConfig.CMP01 &&
                customconfigs != SensorConfig.HM08 &&
                customconfigs != SensorConfig.HPXT2 &&
                customconfigs != SensorConfig.HPXT_EX &&
                customconfigs != SensorConfig.HMXT &&
                customconfigs != SensorConfig.HMXT_EX &&
                customconfigs != SensorConfig.HPSE3 &&
                customconfigs != SensorConfig.HPBX01) ||
                customconfigs == SensorConfig.HL02) 
                {
                // Unlike the other direct reads in this class, the value is returned without being
                // cached in a field.
                return this.ReadSensorInt((int)Parameter.PLLPOWER);
            }
            else
                return (int)CommsError;
        }

        public int ReadPLLPower(bool AddToQueue)
        {
            // Queues a Read for PLLPOWER and returns 0 as a placeholder.
            if (AddToQueue)
            {
                SensorUpdate NewUpdate = new SensorUpdate();
                NewUpdate.MessageTyperequired = HydroLink.MessageType.Read;
                NewUpdate.ReturnValue = 0;
                NewUpdate.SendParameter = Parameter.PLLPOWER;
                NewUpdate.ParamNumber = ((int)Parameter.PLLPOWER);
                taskqueue.Add(NewUpdate);
                return 0;
            }
            else
                return this.ReadPLLPower();
        }

        public HS_STATUS WritePLLPower(int Number)
        {
            // Uses the same configuration set as ReadPLLPower. Inside it, only 0 to 4 inclusive is
            // sent: 4 passes and 5 fails.
            if (!(customconfigs != SensorConfig.HPORB3 &&
                customconfigs != SensorConfig.HT03 &&
                customconfigs != SensorConfig.HP04 &&
                customconfigs != SensorConfig.CMP01 &&
                customconfigs != SensorConfig.HM08 &&
                customconfigs != SensorConfig.HPXT2 &&
                customconfigs != SensorConfig.HPXT_EX &&
                customconfigs != SensorConfig.HMXT &&
                customconfigs != SensorConfig.HMXT_EX &&
                customconfigs != SensorConfig.HPSE3 &&
                customconfigs != SensorConfig.HPBX01) ||
                customconfigs == SensorConfig.HL02)
            {
                if (Number >= 0 && Number < 5)
                {
                    if (this.WriteToSensor((int)Parameter.PLLPOWER, Number) == HS_STATUS.HS_SUCCESS)
                    {
                        this.dacattenuator = Number;
                        return HS_STATUS.HS_SUCCESS;
                    }
                    else
                        return HS_STATUS.HS_FAIL;
                }
                else
                    return HS_STATUS.HS_FAIL;
            }
            else
                return HS_STATUS.HS_FAIL;
        }

        #endregion Public Methods
    }
}
