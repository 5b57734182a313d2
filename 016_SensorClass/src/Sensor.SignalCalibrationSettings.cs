namespace SensorClass
{
	using System;
    using System.Runtime.Serialization.Json;
	using HydroLinkProtocol;

	/// <summary>
	/// This class holds generic aspects of each sensor type
	/// and defines methods with which the calling program
	/// can obtain information and interact with the sensor
	/// as well as process the raw data into meaningful data.
	/// </summary>
	public partial class Sensor
	{
		/// <summary>
		/// Write the sensor frequency water calibration value.
		/// May require the sensor to be reset for the value to
		/// take effect.
		/// </summary>
		/// <param name="Number">The new value for this configuration field.</param>
		/// <returns>SUCCESS or FAIL indicating whether the action was successful
		/// or not</returns>
		public HS_STATUS WriteFrequencyWaterCalibration(double Number, bool AddToQueue)
		{
			// When not queuing, the call goes to the single-argument overload, which performs the
			// write at once.
			if (!AddToQueue)
			{
				return WriteFrequencyWaterCalibration(Number);
			}
			else
			{
				// Non-positive values are dropped without being queued, yet success is still
				// returned, so callers cannot detect the rejection through the queued path.
				if (Number > 0) 
				{
					SensorUpdate item;
					// Queued items store the parameter both as a Parameter value and as its
					// numeric register, 10 for the frequency water calibration; both must name the
					// same register.
					item.MessageTyperequired = HydroLink.MessageType.SEND;
					item.ReturnValue = Number;
					item.SendParameter = Parameter.FREQUENCYWATERCAL;
					item.ParamNumber = 10;
					taskqueue.Add(item);
				}
				return HS_STATUS.HS_SUCCESS;
			}
		}

		/// <summary>
		/// Read the sensor frequency air calibration value
		/// </summary>
		/// <returns></returns>
		public double ReadFrequencyAirCalibration()
		{
			frequencyaircal = ReadSensorDouble(11);
			return frequencyaircal;
		}

		public double ReadFrequencyAirCalibration(bool AddToQueue)
		{
			if (!AddToQueue)
			{
				return ReadFrequencyAirCalibration();
			}
			else
			{
				SensorUpdate item;
				item.MessageTyperequired = HydroLink.MessageType.READ;
				// Read items carry no payload; the value is fetched when the queue is processed,
				// so the 0 returned below is not the sensor value.
				item.ReturnValue = 0;
				item.SendParameter = Parameter.FREQUENCYAIRCAL;
				item.ParamNumber = 11;
				taskqueue.Add(item);
				return 0;
			}
		}

		/// <summary>
		/// Write the sensor frequency air calibration value.
		/// May require the sensor to be reset for the value to
		/// take effect.
		/// </summary>
		/// <param name="Number">The new value for this configuration field.</param>
		/// <returns>SUCCESS or FAIL indicating whether the action was successful
		/// or not</returns>
		public HS_STATUS WriteFrequencyAirCalibration(double Number)
		{
			// Calibration values must be strictly positive; zero or negative values fail before
			// any write is attempted.
			if (Number > 0)
			{
				if (WriteToSensor(11, Number) == HS_STATUS.HS_SUCCESS)
				{
					// The cached field is updated only after the sensor reports success, so a
					// failed write leaves the previous value in place.
					frequencyaircal = Number;
					return HS_STATUS.HS_SUCCESS;
				}
				else
				{
					return HS_STATUS.HS_FAIL;
				}
			}
			else
				return HS_STATUS.HS_FAIL;
		}
		public HS_STATUS WriteFrequencyAirCalibration(double Number, bool AddToQueue)
		{
			if (!AddToQueue)
			{
				return WriteFrequencyAirCalibration(Number);
			}
			else
			{
				// Same rule as the direct write: only positive values are queued, but success is
				// returned either way.
				if (Number > 0)
				{
					SensorUpdate item;
					item.MessageTyperequired = HydroLink.MessageType.SEND;
					item.ReturnValue = Number;
					item.SendParameter = Parameter.FREQUENCYAIRCAL;
					item.ParamNumber = 11;
					taskqueue.Add(item);
				}
				return HS_STATUS.HS_SUCCESS;
			}
		}

		/// <summary>
		/// Read the sensor amplitude water calibration
		/// </summary>
		/// <returns></returns>
		public double ReadAmplitudeWaterCalibration()
		{
			amplitudewatercal = ReadSensorDouble(39);
			return amplitudewatercal;
		}

		public double ReadAmplitudeWaterCalibration(bool AddToQueue)
		{
			if (!AddToQueue)
			{
				return ReadAmplitudeWaterCalibration();
			}
			else
			{
				SensorUpdate item;
				item.MessageTyperequired = HydroLink.MessageType.READ;
				item.ReturnValue = 0;
				item.SendParameter = Parameter.AMPLITUDEWATERCAL;
				item.ParamNumber = 39;
				taskqueue.Add(item);
				return 0;
			}
		}

		/// <summary>
		/// Write the sensor amplitude water calibration value.
		/// May require the sensor to be reset for the value to
		/// take effect.
		/// </summary>
		/// <param name="Number">The new value for this configuration field.</param>
		/// <returns>SUCCESS or FAIL indicating whether the action was successful
		/// or not</returns>
		public HS_STATUS WriteAmplitudeWaterCalibration(double Number)
		{
			// Strictly positive values only; zero fails without contacting the sensor.
			if (Number > 0)
			{
				if (WriteToSensor(39, Number) == HS_STATUS.HS_SUCCESS)
				{
					amplitudewatercal = Number;
					return HS_STATUS.HS_SUCCESS;
				}
				else
				{
					return HS_STATUS.HS_FAIL;
				}
			}
			else
				return HS_STATUS.HS_FAIL;
		}
		public HS_STATUS WriteAmplitudeWaterCalibration(double Number, bool AddToQueue)
		{
			if (!AddToQueue)
			{
				return WriteAmplitudeWaterCalibration(Number);
			}
			else
			{
				// Non-positive values are skipped but still reported as success.
				if (Number > 0)
				{
					SensorUpdate item;
					item.MessageTyperequired = HydroLink.MessageType.SEND;
					item.ReturnValue = Number;
					item.SendParameter = Parameter.AMPLITUDEWATERCAL;
					item.ParamNumber = 39;
					taskqueue.Add(item);
				}
				return HS_STATUS.HS_SUCCESS;
			}
		}

		/// <summary>
		/// Read the sensor amplitude air calibration
		/// </summary>
		/// <returns></returns>
		public double ReadAmplitudeAirCalibration()
		{
			amplitudeaircal = ReadSensorDouble(40);
			return amplitudeaircal;
		}

		public double ReadAmplitudeAirCalibration(bool AddToQueue)
		{
			if (!AddToQueue)
			{
				return ReadAmplitudeAirCalibration();
			}
			else
			{
				SensorUpdate item;
				item.MessageTyperequired = HydroLink.MessageType.READ;
				item.ReturnValue = 0;
				item.SendParameter = Parameter.AMPLITUDEAIRCAL;
				item.ParamNumber = 40;
				taskqueue.Add(item);
				return 0;
			}
		}

		/// <summary>
		/// Write the sensor amplitude air calibration value.
		/// May require the sensor to be reset for the value to
		/// take effect.
		/// </summary>
		/// <param name="Number">The new value for this configuration field.</param>
		/// <returns>SUCCESS or FAIL indicating whether the action was successful
		/// or not</returns>
		public HS_STATUS WriteAmplitudeAirCalibration(double Number)
		{
			// Strictly positive values only, as for the other calibration values.
			if (Number > 0) 
			{
				if (WriteToSensor(40, Number) == HS_STATUS.HS_SUCCESS)
				{
					amplitudeaircal = Number;
					return HS_STATUS.HS_SUCCESS;
				}
				else
				{
					return HS_STATUS.HS_FAIL;
				}
			}
			else
				return HS_STATUS.HS_FAIL;
		}
		public HS_STATUS WriteAmplitudeAirCalibration(double Number, bool AddToQueue)
		{
			if (!AddToQueue)
			{
				return WriteAmplitudeAirCalibration(Number);
			}
			else
			{
				// Non-positive values are skipped but still reported as success.
				if (Number > 0)
				{
					SensorUpdate item;
					item.MessageTyperequired = HydroLink.MessageType.SEND;
					item.ReturnValue = Number;
					item.SendParameter = Parameter.AMPLITUDEAIRCAL;
					item.ParamNumber = 40;
					taskqueue.Add(item);
				}
				return HS_STATUS.HS_SUCCESS;
			}
		}

		/// <summary>
		/// Read the sensor electronics temperature offset
		/// </summary>
		/// <returns></returns>
		public double ReadElectronicsTemperatureOffset()
		{
			// The five configurations excluded here are the same set used by every
			// temperature-offset and resonator/material frequency-coefficient method; keep the
			// lists in step when adding a model.
			if (customconfigs != SensorConfig.BP01 && 
				customconfigs != SensorConfig.HP02V2 && 
				customconfigs != SensorConfig.HM05V1PRE15 && 
				customconfigs != SensorConfig.HM05V1POST15 && 
				customconfigs != SensorConfig.HM06)
			{
				// The sensor holds this offset as an integer in tenths, so a raw 25 reads back as
				// 2.5 and a raw -13 as -1.3.
				electempoffset = Convert.ToDouble(ReadSensorInt(52))/10;
			}
			else
			{
				// For excluded configurations no request goes to the sensor; the cached field and
				// the return value both become CommsError, so callers cannot tell this apart from
				// a failed read.
				electempoffset = CommsError;
			}
			return electempoffset;
		}

		public double ReadElectronicsTemperatureOffset(bool AddToQueue)
		{
			if (!AddToQueue)
			{
				return ReadElectronicsTemperatureOffset();
			}
			else
			{
				SensorUpdate item;
				item.MessageTyperequired = HydroLink.MessageType.READ;
				item.ReturnValue = 0;
				item.SendParameter = Parameter.ELECTEMPOFFSET;
				item.ParamNumber = 52;
				taskqueue.Add(item);
				return 0;
			}
		}

		/// <summary>
		/// Write the sensor electronics temperature offset value.
		/// May require the sensor to be reset for the value to
		/// take effect.
		/// </summary>
		/// <param name="Number">The new value for this configuration field.</param>
		/// <returns>SUCCESS or FAIL indicating whether the action was successful
		/// or not</returns>
		public HS_STATUS WriteElectronicsTemperatureOffset(double Number)
		{
			if (customconfigs != SensorConfig.BP01 && 
				customconfigs != SensorConfig.HP02V2 && 
				customconfigs != SensorConfig.HM05V1PRE15 && 
				customconfigs != SensorConfig.HM05V1POST15 && 
				customconfigs != SensorConfig.HM06)
			{
				// Scaled to tenths before sending, so 2.5 is written as 25. Convert.ToInt32 rounds
				// to the nearest integer with halves going to even, so 0.25 becomes 2 and 0.35
				// becomes 4; finer precision is lost.
				if (WriteToSensor(52, Convert.ToInt32(Number * 10)) == HS_STATUS.HS_SUCCESS)
				{
					// The cached value keeps the unrounded Number, so after writing 0.25 the cache
					// holds 0.25 while the sensor holds 0.2 until the next read.
					electempoffset = Number;
					return HS_STATUS.HS_SUCCESS;
				}
				else
				{
					return HS_STATUS.HS_FAIL;
				}
			}
			else
			{
				// Excluded configurations fail without any traffic to the sensor.
				return HS_STATUS.HS_FAIL;
			}
		}

		public HS_STATUS WriteElectronicsTemperatureOffset(double Number, bool AddToQueue)
		{
			if (!AddToQueue)
			{
				return WriteElectronicsTemperatureOffset(Number);
			}
			else
			{
				// Unlike the direct write, the queued path does not check the configuration, so an
				// item is queued and success is returned even for configurations the direct write
				// rejects.
				SensorUpdate item;
				item.MessageTyperequired = HydroLink.MessageType.SEND;
				item.ReturnValue = Number;
				item.SendParameter = Parameter.ELECTEMPOFFSET;
				item.ParamNumber = 52;
				taskqueue.Add(item);
				return HS_STATUS.HS_SUCCESS;
			}
		}

		/// <summary>
		/// Read the sensor resonator temperature offset
		/// </summary>
		/// <returns></returns>
		public double ReadResonatorTemperatureOffset()
		{
			if (customconfigs != SensorConfig.BP01 && 
				customconfigs != SensorConfig.HP02V2 && 
				customconfigs != SensorConfig.HM05V1PRE15 && 
				customconfigs != SensorConfig.HM05V1POST15 && 
				customconfigs != SensorConfig.HM06)
			{
				// Same tenths encoding as the electronics offset: a raw 25 reads as 2.5.
				restempoffset = Convert.ToDouble(ReadSensorInt(53))/10;
			}
			else
			{
				restempoffset = CommsError;				
			}
			return restempoffset;
		}

		public double ReadResonatorTemperatureOffset(bool AddToQueue)
		{
			if (!AddToQueue)
			{
				return ReadResonatorTemperatureOffset();
			}
			else
			{
				SensorUpdate item;
				item.MessageTyperequired = HydroLink.MessageType.READ;
				item.ReturnValue = 0;
				item.SendParameter = Parameter.RESTEMPOFFSET;
				item.ParamNumber = 53;
				taskqueue.Add(item);
				return 0;
			}
		}

		/// <summary>
		/// Write the sensor resonator temperature offset value.
		/// May require the sensor to be reset for the value to
		/// take effect.
		/// </summary>
		/// <param name="Number">The new value for this configuration field.</param>
		/// <returns>SUCCESS or FAIL indicating whether the action was successful
		/// or not</returns>
		public HS_STATUS WriteResonatorTemperatureOffset(double Number)
		{
			if (customconfigs != SensorConfig.BP01 && 
				customconfigs != SensorConfig.HP02V2 && 
				customconfigs != SensorConfig.HM05V1PRE15 && 
				customconfigs != SensorConfig.HM05V1POST15 && 
				customconfigs != SensorConfig.HM06)
			{
				// Tenths encoding with Convert.ToInt32 rounding, as for the electronics offset;
				// the cache keeps the unrounded Number.
				if (WriteToSensor(53, Convert.ToInt32(Number * 10)) == HS_STATUS.HS_SUCCESS)
				{
					restempoffset = Number;
					return HS_STATUS.HS_SUCCESS;
				}
				else
				{
					return HS_STATUS.HS_FAIL;
				}
			}
			else
			{
				return HS_STATUS.HS_FAIL;
			}
		}

		public HS_STATUS WriteResonatorTemperatureOffset(double Number, bool AddToQueue)
		{
			if (!AddToQueue)
			{
				return WriteResonatorTemperatureOffset(Number);
			}
			else
			{
				// No configuration check here, so success is returned even where the direct write
				// would fail.
				SensorUpdate item;
				item.MessageTyperequired = HydroLink.MessageType.SEND;
				item.ReturnValue = Number;
				item.SendParameter = Parameter.RESTEMPOFFSET;
				item.ParamNumber = 53;
				taskqueue.Add(item);
				return HS_STATUS.HS_SUCCESS;
			}
		}

		/// <summary>
		/// Read the sensor material temperature offset
		/// </summary>
		/// <returns></returns>
		public double ReadMaterialTemperatureOffset()
		{
			if (customconfigs != SensorConfig.BP01 && 
				customconfigs != SensorConfig.HP02V2 && 
				customconfigs != SensorConfig.HM05V1PRE15 && 
				customconfigs != SensorConfig.HM05V1POST15 && 
				customconfigs != SensorConfig.HM06)
			{
				// Same tenths encoding as the other temperature offsets.
				materialtempoffset = Convert.ToDouble(ReadSensorInt(54))/10;
			}
			else
			{
				materialtempoffset = CommsError;
			}
			return materialtempoffset;
		}

		public double ReadMaterialTemperatureOffset(bool AddToQueue)
		{
			if (!AddToQueue)
			{
				return ReadMaterialTemperatureOffset();
			}
			else
			{
				SensorUpdate item;
				item.MessageTyperequired = HydroLink.MessageType.READ;
				item.ReturnValue = 0;
				item.SendParameter = Parameter.MATERIALTEMPOFFSET;
				item.ParamNumber = 54;
				taskqueue.Add(item);
				return 0;
			}
		}

		/// <summary>
		/// Write the sensor material temperature offset value.
		/// May require the sensor to be reset for the value to
		/// take effect.
		/// </summary>
		/// <param name="Number">The new value for this configuration field.</param>
		/// <returns>SUCCESS or FAIL indicating whether the action was successful
		/// or not</returns>
		public HS_STATUS WriteMaterialTemperatureOffset(double Number)
		{
			// This write has no configuration check, unlike the read above, so it is attempted on
			// every model. The value is sent in tenths, e.g. -1.25 is sent as -12 after
			// half-to-even rounding.
			if (WriteToSensor(54, Convert.ToInt32(Number * 10)) == HS_STATUS.HS_SUCCESS)
			{
				materialtempoffset = Number;
				return HS_STATUS.HS_SUCCESS;
			}
			else
			{
				return HS_STATUS.HS_FAIL;
			}
		}

		public HS_STATUS WriteMaterialTemperatureOffset(double Number, bool AddToQueue)
		{
			if (!AddToQueue)
			{
				return WriteMaterialTemperatureOffset(Number);
			}
			else
			{
				SensorUpdate item;
				item.MessageTyperequired = HydroLink.MessageType.SEND;
				item.ReturnValue = Number;
				item.SendParameter = Parameter.MATERIALTEMPOFFSET;
				item.ParamNumber = 54;
				taskqueue.Add(item);
				return HS_STATUS.HS_SUCCESS;
			}
		}

		/// <summary>
		/// Read the sensor electronics frequency coefficient
		/// </summary>
		/// <returns></returns>
		public double ReadElectronicsFrequencyCoefficient()
		{
			elecfreqcoeff = ReadSensorDouble(12);
			return elecfreqcoeff;
		}

		public double ReadElectronicsFrequencyCoefficient(bool AddToQueue)
		{
			if (!AddToQueue)
			{
				return ReadElectronicsFrequencyCoefficient();
			}
			else
			{
				SensorUpdate item;
				item.MessageTyperequired = HydroLink.MessageType.READ;
				item.ReturnValue = 0;
				item.SendParameter = Parameter.ELECFREQCOEFF;
				item.ParamNumber = 12;
				taskqueue.Add(item);
				return 0;
			}
		}

		/// <summary>
		/// Write the sensor electronics frequency coefficient value.
		/// May require the sensor to be reset for the value to
		/// take effect.
		/// </summary>
		/// <param name="Number">The new value for this configuration field.</param>
		/// <returns>SUCCESS or FAIL indicating whether the action was successful
		/// or not</returns>
		public HS_STATUS WriteElectronicsFrequencyCoefficient(double Number)
		{
			// No range or configuration check applies to this coefficient; any value, including
			// zero or negative, is sent.
			if (WriteToSensor(12, Number) == HS_STATUS.HS_SUCCESS)
			{
				elecfreqcoeff = Number;
				return HS_STATUS.HS_SUCCESS;
			}
			else
			{
				return HS_STATUS.HS_FAIL;
			}
		}

		public HS_STATUS WriteElectronicsFrequencyCoefficient(double Number, bool AddToQueue)
		{
			if (!AddToQueue)
			{
				return WriteElectronicsFrequencyCoefficient(Number);
			}
			else
			{
				SensorUpdate item;
				item.MessageTyperequired = HydroLink.MessageType.SEND;
				item.ReturnValue = Number;
				item.SendParameter = Parameter.ELECFREQCOEFF;
				item.ParamNumber = 12;
				taskqueue.Add(item);
				return HS_STATUS.HS_SUCCESS;
			}
		}

		/// <summary>
		/// Read the sensor resonator frequency coefficient
		/// </summary>
		/// <returns></returns>
		public double ReadResonatorFrequencyCoefficient()
		{
			// The same five configurations are excluded here as for the temperature offsets.
			if (customconfigs != SensorConfig.BP01 && 
				customconfigs != SensorConfig.HP02V2 && 
				customconfigs != SensorConfig.HM05V1PRE15 && 
				customconfigs != SensorConfig.HM05V1POST15 && 
				customconfigs != SensorConfig.HM06)
			{
				// Read as a double, not scaled into tenths like the temperature offsets.
				resfreqcoeff = ReadSensorDouble(55);
			}
			else
			{
				resfreqcoeff = CommsError;
			}
			return resfreqcoeff;
		}

		public double ReadResonatorFrequencyCoefficient(bool AddToQueue)
		{
			if (!AddToQueue)
			{
				return ReadResonatorFrequencyCoefficient();
			}
			else
			{
				SensorUpdate item;
				item.MessageTyperequired = HydroLink.MessageType.READ;
				item.ReturnValue = 0;
				item.SendParameter = Parameter.RESFREQCOEFF;
				item.ParamNumber = 55;
				taskqueue.Add(item);
				return 0;
			}
		}

		/// <summary>
		/// Write the sensor resonator frequency coefficient value.
		/// May require the sensor to be reset for the value to
		/// take effect.
		/// </summary>
		/// <param name="Number">The new value for this configuration field.</param>
		/// <returns>SUCCESS or FAIL indicating whether the action was successful
		/// or not</returns>
		public HS_STATUS WriteResonatorFrequencyCoefficient(double Number)
		{
			if (customconfigs != SensorConfig.BP01 && 
				customconfigs != SensorConfig.HP02V2 && 
				customconfigs != SensorConfig.HM05V1PRE15 && 
				customconfigs != SensorConfig.HM05V1POST15 && 
				customconfigs != SensorConfig.HM06)
			{
				if (WriteToSensor(55, Number) == HS_STATUS.HS_SUCCESS)
				{
					resfreqcoeff = Number;
					return HS_STATUS.HS_SUCCESS;
				}
				else
				{
					return HS_STATUS.HS_FAIL;
				}
			}
			else
			{
				return HS_STATUS.HS_FAIL;
			}
		}

		public HS_STATUS WriteResonatorFrequencyCoefficient(double Number, bool AddToQueue)
		{
			if (!AddToQueue)
			{
				return WriteResonatorFrequencyCoefficient(Number);
			}
			else
			{
				// Queued without the configuration check done by the direct write.
				SensorUpdate item;
				item.MessageTyperequired = HydroLink.MessageType.SEND;
				item.ReturnValue = Number;
				item.SendParameter = Parameter.RESFREQCOEFF;
				item.ParamNumber = 55;
				taskqueue.Add(item);
				return HS_STATUS.HS_SUCCESS;
			}
		}

		/// <summary>
		/// Read the sensor material frequency coefficient
		/// </summary>
		/// <returns></returns>
		public double ReadMaterialFrequencyCoefficient()
		{
			if (customconfigs != SensorConfig.BP01 && 
				customconfigs != SensorConfig.HP02V2 && 
				customconfigs != SensorConfig.HM05V1PRE15 && 
				customconfigs != SensorConfig.HM05V1POST15 && 
				customconfigs != SensorConfig.HM06)
			{
				matfreqcoeff = ReadSensorDouble(56);
			}
			else
			{
				matfreqcoeff = CommsError;
			}
			return matfreqcoeff;
		}

		public double ReadMaterialFrequencyCoefficient(bool AddToQueue)
		{
			if (!AddToQueue)
			{
				return ReadMaterialFrequencyCoefficient();
			}
			else
			{
				SensorUpdate item;
				item.MessageTyperequired = HydroLink.MessageType.READ;
				item.ReturnValue = 0;
				item.SendParameter = Parameter.MATERIALFREQCOEFF;
				item.ParamNumber = 56;
				taskqueue.Add(item);
				return 0;
			}
		}

		/// <summary>
		/// Write the sensor material frequency coefficient value.
		/// May require the sensor to be reset for the value to
		/// take effect.
		/// </summary>
		/// <param name="Number">The new value for this configuration field.</param>
		/// <returns>SUCCESS or FAIL indicating whether the action was successful
		/// or not</returns>
		public HS_STATUS WriteMaterialFrequencyCoefficient(double Number)
		{
			if (customconfigs != SensorConfig.BP01 && 
				customconfigs != SensorConfig.HP02V2 && 
				customconfigs != SensorConfig.HM05V1PRE15 && 
				customconfigs != SensorConfig.HM05V1POST15 && 
				customconfigs != SensorConfig.HM06)
			{
				if (WriteToSensor(56, Number) == HS_STATUS.HS_SUCCESS)
				{
					matfreqcoeff = Number;
					return HS_STATUS.HS_SUCCESS;
				}
				else
				{
					return HS_STATUS.HS_FAIL;
				}
			}
			else
			{
				return HS_STATUS.HS_FAIL;
			}
		}

		public HS_STATUS WriteMaterialFrequencyCoefficient(double Number, bool AddToQueue)
		{
			if (!AddToQueue)
			{
				return WriteMaterialFrequencyCoefficient(Number);
			}
			else
			{
				// Queued without the configuration check done by the direct write.
				SensorUpdate item;
				item.MessageTyperequired = HydroLink.MessageType.SEND;
				item.ReturnValue = Number;
				item.SendParameter = Parameter.MATERIALFREQCOEFF;
				item.ParamNumber = 56;
				taskqueue.Add(item);
				return HS_STATUS.HS_SUCCESS;
			}
		}

		/// <summary>
		/// Read the sensor electronics amplitude coefficient
		/// </summary>
		/// <returns></returns>
		public double ReadElectronicsAmplitudeCoefficient()
		{
			// This is an allow-list, unlike the exclusion lists above: any configuration not named
			// here, including newly added ones, gets CommsError. UNSPECIFIED is allowed, so a
			// sensor of unknown configuration is still read.
			switch (customconfigs)
			{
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
					elecampcoeff = ReadSensorDouble(57);
					break;
				default:
					elecampcoeff = CommsError;
					break;
			}
			return elecampcoeff;
		}

		public double ReadElectronicsAmplitudeCoefficient(bool AddToQueue)
		{
			if (!AddToQueue)
			{
				return ReadElectronicsAmplitudeCoefficient();
			}
			else
			{
				SensorUpdate item;
				item.MessageTyperequired = HydroLink.MessageType.READ;
				item.ReturnValue = 0;
				item.SendParameter = Parameter.ELECAMPCOEFF;
				item.ParamNumber = 57;
				taskqueue.Add(item);
				return 0;
			}
		}

		/// <summary>
		/// Write the sensor electronics amplitude coefficient value.
		/// May require the sensor to be reset for the value to
		/// take effect.
		/// </summary>
		/// <param name="Number">The new value for this configuration field.</param>
		/// <returns>SUCCESS or FAIL indicating whether the action was successful
		/// or not</returns>
		public HS_STATUS WriteElectronicsAmplitudeCoefficient(double Number)
		{
			// Must match the list in ReadElectronicsAmplitudeCoefficient; an unlisted
			// configuration fails without contacting the sensor.
			switch (customconfigs)
			{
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
					if (WriteToSensor(57, Number) == HS_STATUS.HS_SUCCESS)
					{
						elecampcoeff = Number;
						return HS_STATUS.HS_SUCCESS;
					}
					else
					{
						return HS_STATUS.HS_FAIL;
					}
				default:
					return HS_STATUS.HS_FAIL;
			}
		}

		public HS_STATUS WriteElectronicsAmplitudeCoefficient(double Number, bool AddToQueue)
		{
			if (!AddToQueue)
			{
				return WriteElectronicsAmplitudeCoefficient(Number);
			}
			else
			{
				// Queued without the allow-list check done by the direct write.
				SensorUpdate item;
				item.MessageTyperequired = HydroLink.MessageType.SEND;
				item.ReturnValue = Number;
				item.SendParameter = Parameter.ELECAMPCOEFF;
				item.ParamNumber = 57;
				taskqueue.Add(item);
				return HS_STATUS.HS_SUCCESS;
			}
		}

		/// <summary>
		/// Read the sensor resonator amplitude coefficient
		/// </summary>
		/// <returns></returns>
		public double ReadResonatorAmplitudeCoefficient()
		{
			// The same allow-list as the electronics amplitude coefficient; keep all
			// amplitude-coefficient lists identical.
			switch (customconfigs)
			{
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
					resampcoeff = ReadSensorDouble(58);
					break;
				default:
					resampcoeff = CommsError;
					break;
			}
			return resampcoeff;
		}

		public double ReadResonatorAmplitudeCoefficient(bool AddToQueue)
		{
			if (!AddToQueue)
			{
				return ReadResonatorAmplitudeCoefficient();
			}
			else
			{
				SensorUpdate item;
				item.MessageTyperequired = HydroLink.MessageType.READ;
				item.ReturnValue = 0;
				item.SendParameter = Parameter.RESAMPCOEFF;
				item.ParamNumber = 58;
				taskqueue.Add(item);
				return 0;
			}
		}

		/// <summary>
		/// Write the sensor resonator amplitude coefficient value.
		/// May require the sensor to be reset for the value to
		/// take effect.
		/// </summary>
		/// <param name="Number">The new value for this configuration field.</param>
		/// <returns>SUCCESS or FAIL indicating whether the action was successful
		/// or not</returns>
		public HS_STATUS WriteResonatorAmplitudeCoefficient(double Number)
		{
			// Allow-list shared with the read above; unlisted configurations fail without any
			// sensor traffic.
			switch (customconfigs)
			{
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
					if (WriteToSensor(58, Number) == HS_STATUS.HS_SUCCESS)
					{
						resampcoeff = Number;
						return HS_STATUS.HS_SUCCESS;
					}
					else
					{
						return HS_STATUS.HS_FAIL;
					}
				default:
					return HS_STATUS.HS_FAIL;
			}
		}

		public HS_STATUS WriteResonatorAmplitudeCoefficient(double Number, bool AddToQueue)
		{
			if (!AddToQueue)
			{
				return WriteResonatorAmplitudeCoefficient(Number);
			}
			else
			{
				// Queued without the allow-list check done by the direct write.
				SensorUpdate item;
				item.MessageTyperequired = HydroLink.MessageType.SEND;
				item.ReturnValue = Number;
				item.SendParameter = Parameter.RESAMPCOEFF;
				item.ParamNumber = 58;
				taskqueue.Add(item);
				return HS_STATUS.HS_SUCCESS;
			}
		}

		/// <summary>
		/// Read the sensor material amplitude coefficient
		/// </summary>
		/// <returns></returns>
		public double ReadMaterialAmplitudeCoefficient()
		{
			// The same allow-list as the other amplitude coefficients; unlisted configurations
			// return CommsError without a read.
			switch (customconfigs)
			{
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
					matampcoeff = ReadSensorDouble(59);
					break;
				default:
					matampcoeff = CommsError;
					break;
			}
			return matampcoeff;
		}

		public double ReadMaterialAmplitudeCoefficient(bool AddToQueue)
		{
			if (!AddToQueue)
			{
				return ReadMaterialAmplitudeCoefficient();
			}
			else
			{
				// The queued read is added for every configuration; the allow-list above applies
				// only to the direct read.
				SensorUpdate item;
				item.MessageTyperequired = HydroLink.MessageType.READ;
				item.ReturnValue = 0;
				item.SendParameter = Parameter.MATAMPCOEFF;
				item.ParamNumber = 59;
				taskqueue.Add(item);
				return 0;
			}
		}
	}
}
