/*
 * Reads and writes the sensor's calibration, Brix coefficient, output, input and IO2 settings, and
 * keeps a cached copy of each in fields of the partial Sensor class. Most settings come as a set
 * of four members: a direct read, a direct write, and queued overloads of each that take a
 * Boolean. A direct read calls ReadSensorDouble, ReadSensorInt or ReadSensorString with a fixed
 * parameter number and stores the result in the matching field. A direct write calls WriteToSensor
 * and updates the field only when the result is HS_SUCCESS. A queued call does no I/O here; it
 * adds a SensorUpdate to taskqueue (Query_Request for reads, Set_Request carrying the value for
 * writes) and returns a 0 placeholder or HS_SUCCESS. Several members first check customconfigs,
 * IsMultiMode or IsModeRestricted; a read that fails this check gives the sentinel -99 and sends
 * nothing to the sensor.
 */
using System;
using System.IO.Ports;
using HydroLinkProtocol;
using System.Reflection;

namespace SensorClass
{
    public partial class Sensor
    {
        /// <summary>
        /// Writes parameter 3 for the given table and mode. On success it stores Number through
        /// reflection in the field named "calibcoeffCMode" followed by the trimmed result of
        /// GetModeString(ModeToWrite). Each Mode that can be passed needs a field with that exact
        /// name. If there is none, GetField returns null and SetValue throws after the sensor has
        /// already accepted the write.
        /// </summary>
        public HS_STATUS WriteCalibrationCoefficientC(double Number, int TableNumber = 0, Mode ModeToWrite = Mode.Standard)
        {

            // The field is set only after the sensor accepts the value, so a failed write leaves
            // the cached coefficient for that mode unchanged.
            if ((WriteToSensor(3, TableNumber, Number, ModeToWrite)) == HS_STATUS.HS_SUCCESS)
            {
                // BindingFlags includes NonPublic, so the lookup can find private fields; renaming
                // a field breaks this only at run time.
                GetType().GetField("calibcoeffCMode" + (GetModeString(ModeToWrite)).Trim(), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(this, Number);
                return HS_STATUS.HS_SUCCESS;
            }

            return HS_STATUS.HS_FAIL;
        }

        /// <summary>
        /// Reads parameter 4 in Legacy mode for the given table and caches it in calibssd. A call
        /// with no arguments binds here with table 0, not to the Boolean overload.
        /// </summary>
        public double ReadCalibrationSSD(int TableNumber = 0)
        {
            this.calibssd = ReadSensorDouble(4, Mode.Legacy, TableNumber);
            return this.calibssd;
        }
        /// <summary>
        /// With AddToQueue false, the call with no arguments binds to the table overload, so it
        /// reads table 0 directly.
        /// </summary>
        public double ReadCalibrationSSD(Boolean AddToQueue)
        {
            if (!AddToQueue)
                return ReadCalibrationSSD();

            // The queued path returns 0.0 at once; that value is a placeholder and is not the
            // sensor reading.
            SensorUpdate update = new SensorUpdate();
            update.MessageTyperequired = HydroLink.MessageType.Query_Request;
            update.ReturnValue = 0;
            update.SendParameter = Parameter.CALIBSSD;
            update.ParamNumber = 4;

            this.taskqueue.Add(update);
            return 0.0;
        }
        /// <summary>
        /// Writes parameter 4 without a table or mode. A call with a single double binds here
        /// rather than to the table overload, because C# prefers a candidate that does not fill in
        /// optional parameters.
        /// </summary>
        public HS_STATUS WriteCalibrationSSD(double Number)
        {
            if ((this.WriteToSensor(4, Number)) == HS_STATUS.HS_SUCCESS)
            {
                this.calibssd = Number;
                return HS_STATUS.HS_SUCCESS;
            }
            return HS_STATUS.HS_FAIL;
        }
        /// <summary>
        /// With AddToQueue false, WriteCalibrationSSD(Number) resolves to the one-parameter
        /// overload above, not to the table overload below.
        /// </summary>
        public HS_STATUS WriteCalibrationSSD(double Number, Boolean AddToQueue)
        {
            if (!AddToQueue)
                return WriteCalibrationSSD(Number);

            SensorUpdate update = new SensorUpdate();
            update.MessageTyperequired = HydroLink.MessageType.Set_Request;
            // ReturnValue carries the value to be written, so whatever drains taskqueue can send
            // it with the Set_Request.
            update.ReturnValue = Number;
            update.SendParameter = Parameter.CALIBSSD;
            update.ParamNumber = 4;

            this.taskqueue.Add(update);
            return HS_STATUS.HS_SUCCESS;
        }
        /// <summary>
        /// Passes both the table number and Legacy mode to WriteToSensor, matching the table read
        /// above. It is reached only when a table argument is given explicitly.
        /// </summary>
        public HS_STATUS WriteCalibrationSSD(double Number, int TableNumber = 0)
        {
            if ((WriteToSensor(4, TableNumber, Number, Mode.Legacy)) == HS_STATUS.HS_SUCCESS)
            {
                // This overload writes parameter 4 in Legacy mode. It caches into
                // calibssd through reflection by field name, so renaming that field breaks this
                // line at run time rather than at compile time.
                GetType().GetField("calibssd", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(this, Number);
                return HS_STATUS.HS_SUCCESS;
            }
            return HS_STATUS.HS_FAIL;
        }
        /// <summary>
        /// Brix coefficients A, B, C and D map to parameters 25, 26, 27 and 28. Each has the same
        /// read, queued read, write and queued write members with no range checks.
        /// </summary>
        public double ReadBRIXCoefficientA()
        {
            this.brixcoeffA = ReadSensorDouble(25);
            return this.brixcoeffA;
        }
        /// <summary>
        /// Queued reads leave brixcoeffA untouched here; the returned 0.0 is only a placeholder.
        /// </summary>
        public double ReadBRIXCoefficientA(Boolean AddToQueue)
        {
            if (!AddToQueue)
                return ReadBRIXCoefficientA();

            SensorUpdate update = new SensorUpdate();
            update.MessageTyperequired = HydroLink.MessageType.Query_Request;
            update.ReturnValue = 0.0;
            update.SendParameter = Parameter.BRIXCOEFFA;
            update.ParamNumber = 25;

            this.taskqueue.Add(update);
            return 0.0;
        }
        /// <summary>
        /// Any double is passed to the sensor; brixcoeffA changes only when WriteToSensor reports
        /// HS_SUCCESS.
        /// </summary>
        public HS_STATUS WriteBRIXCoefficientA(double Number)
        {
            if ((this.WriteToSensor(25, Number)) == HS_STATUS.HS_SUCCESS)
            {
                this.brixcoeffA = Number;
                return HS_STATUS.HS_SUCCESS;
            }
            return HS_STATUS.HS_FAIL;
        }
        public HS_STATUS WriteBRIXCoefficientA(double Number, Boolean AddToQueue)
        {
            if (!AddToQueue)
                return WriteBRIXCoefficientA(Number);

            SensorUpdate update = new SensorUpdate();
            update.MessageTyperequired = HydroLink.MessageType.Set_Request;
            update.ReturnValue = Number;
            update.SendParameter = Parameter.BRIXCOEFFA;
            update.ParamNumber = 25;

            this.taskqueue.Add(update);
            return HS_STATUS.HS_SUCCESS;
        }
        /// <summary>
        /// Same pattern as coefficient A, on parameter 26 and field brixcoeffB.
        /// </summary>
        public double ReadBRIXCoefficientB()
        {
            this.brixcoeffB = ReadSensorDouble(26);
            return this.brixcoeffB;
        }
        public double ReadBRIXCoefficientB(Boolean AddToQueue)
        {
            if (!AddToQueue)
                return ReadBRIXCoefficientB();

            SensorUpdate update = new SensorUpdate();
            update.MessageTyperequired = HydroLink.MessageType.Query_Request;
            update.ReturnValue = 0.0;
            update.SendParameter = Parameter.BRIXCOEFFB;
            update.ParamNumber = 26;

            this.taskqueue.Add(update);
            return 0.0;
        }
        public HS_STATUS WriteBRIXCoefficientB(double Number)
        {
            if ((this.WriteToSensor(26, Number)) == HS_STATUS.HS_SUCCESS)
            {
                this.brixcoeffB = Number;
                return HS_STATUS.HS_SUCCESS;
            }
            return HS_STATUS.HS_FAIL;
        }
        public HS_STATUS WriteBRIXCoefficientB(double Number, Boolean AddToQueue)
        {
            if (!AddToQueue)
                return WriteBRIXCoefficientB(Number);

            SensorUpdate update = new SensorUpdate();
            update.MessageTyperequired = HydroLink.MessageType.Set_Request;
            update.ReturnValue = Number;
            update.SendParameter = Parameter.BRIXCOEFFB;
            update.ParamNumber = 26;

            this.taskqueue.Add(update);
            return HS_STATUS.HS_SUCCESS;
        }

        /// <summary>
        /// Same pattern as coefficient A, on parameter 27 and field brixcoeffC.
        /// </summary>
        public double ReadBRIXCoefficientC()
        {
            this.brixcoeffC = ReadSensorDouble(27);
            return this.brixcoeffC;
        }
        public double ReadBRIXCoefficientC(Boolean AddToQueue)
        {
            if (!AddToQueue)
                return ReadBRIXCoefficientC();

            SensorUpdate update = new SensorUpdate();
            update.MessageTyperequired = HydroLink.MessageType.Query_Request;
            update.ReturnValue = 0.0;
            update.SendParameter = Parameter.BRIXCOEFFC;
            update.ParamNumber = 27;

            this.taskqueue.Add(update);
            return 0.0;
        }
        public HS_STATUS WriteBRIXCoefficientC(double Number)
        {
            if ((this.WriteToSensor(27, Number)) == HS_STATUS.HS_SUCCESS)
            {
                this.brixcoeffC = Number;
                return HS_STATUS.HS_SUCCESS;
            }
            return HS_STATUS.HS_FAIL;
        }
        public HS_STATUS WriteBRIXCoefficientC(double Number, Boolean AddToQueue)
        {
            if (!AddToQueue)
                return WriteBRIXCoefficientC(Number);

            SensorUpdate update = new SensorUpdate();
            update.MessageTyperequired = HydroLink.MessageType.Set_Request;
            update.ReturnValue = Number;
            update.SendParameter = Parameter.BRIXCOEFFC;
            update.ParamNumber = 27;

            this.taskqueue.Add(update);
            return HS_STATUS.HS_SUCCESS;
        }
        /// <summary>
        /// Same pattern as coefficient A, on parameter 28 and field brixcoeffD.
        /// </summary>
        public double ReadBRIXCoefficientD()
        {
            this.brixcoeffD = ReadSensorDouble(28);
            return this.brixcoeffD;
        }
        public double ReadBRIXCoefficientD(Boolean AddToQueue)
        {
            if (!AddToQueue)
                return ReadBRIXCoefficientD();

            SensorUpdate update = new SensorUpdate();
            update.MessageTyperequired = HydroLink.MessageType.Query_Request;
            update.ReturnValue = 0.0;
            update.SendParameter = Parameter.BRIXCOEFFD;
            update.ParamNumber = 28;

            this.taskqueue.Add(update);
            return 0.0;
        }
        public HS_STATUS WriteBRIXCoefficientD(double Number)
        {
            if ((this.WriteToSensor(28, Number)) == HS_STATUS.HS_SUCCESS)
            {
                this.brixcoeffD = Number;
                return HS_STATUS.HS_SUCCESS;
            }
            return HS_STATUS.HS_FAIL;
        }
        public HS_STATUS WriteBRIXCoefficientD(double Number, Boolean AddToQueue)
        {
            if (!AddToQueue)
                return WriteBRIXCoefficientD(Number);

            SensorUpdate update = new SensorUpdate();
            update.MessageTyperequired = HydroLink.MessageType.Set_Request;
            update.ReturnValue = Number;
            update.SendParameter = Parameter.BRIXCOEFFD;
            update.ParamNumber = 28;

            this.taskqueue.Add(update);
            return HS_STATUS.HS_SUCCESS;
        }
        /// <summary>
        /// Reads parameter 5 as an integer and caches it in configoutputtype.
        /// </summary>
        public int ReadConfigOutputType()
        {
            this.configoutputtype = ReadSensorInt(5);
            return this.configoutputtype;
        }
        public int ReadConfigOutputType(Boolean AddToQueue)
        {
            if (!AddToQueue)
                return ReadConfigOutputType();

            SensorUpdate update = new SensorUpdate();
            update.MessageTyperequired = HydroLink.MessageType.Query_Request;
            update.ReturnValue = 0;
            update.SendParameter = Parameter.CONFIGOUTPUTTYPE;
            update.ParamNumber = 5;

            this.taskqueue.Add(update);
            return 0;
        }
        /// <summary>
        /// Only 0, 1 and 2 are accepted. For example, 3 returns HS_FAIL without contacting the
        /// sensor and leaves configoutputtype unchanged.
        /// </summary>
        public HS_STATUS WriteConfigOutputType(int Number)
        {
            if (Number >= 0 && Number < 3)
            {
                if ((this.WriteToSensor(5, Number)) == HS_STATUS.HS_SUCCESS)
                {
                    this.configoutputtype = Number;
                    return HS_STATUS.HS_SUCCESS;
                }
                return HS_STATUS.HS_FAIL;
            }
            else
            {
                return HS_STATUS.HS_FAIL;
            }
        }
        public HS_STATUS WriteConfigOutputType(int Number, Boolean AddToQueue)
        {
            if (!AddToQueue)
                return WriteConfigOutputType(Number);

            // The range is checked before queuing, so a value outside 0 to 2 is never added to
            // taskqueue.
            if (Number >= 0 && Number < 3)
            {
                SensorUpdate update = new SensorUpdate();
                update.MessageTyperequired = HydroLink.MessageType.Set_Request;
                update.ReturnValue = Number;
                update.SendParameter = Parameter.CONFIGOUTPUTTYPE;
                update.ParamNumber = 5;

                this.taskqueue.Add(update);
            }
            else
                return HS_STATUS.HS_FAIL;
            return HS_STATUS.HS_SUCCESS;
        }
        /// <summary>
        /// Reads parameter 47 when IsMultiMode is true, or when IsModeRestricted is true, or when
        /// customconfigs is HPORBPOST214, HPORB2, HL01, HM07, HP03 or HPSE2. Otherwise it caches
        /// and returns -99 without contacting the sensor.
        /// </summary>
        public int ReadUnscaledType2()
        {
            // By De Morgan, the negated chain of != tests is true when customconfigs equals one of
            // the listed values or IsModeRestricted is set; IsMultiMode then opens the read on its
            // own.
            if (!(customconfigs != SensorConfig.HPORBPOST214 && customconfigs != SensorConfig.HPORB2 && customconfigs != SensorConfig.HL01 && customconfigs != SensorConfig.HM07 &&
                customconfigs != SensorConfig.HP03 && customconfigs != SensorConfig.HPSE2 && !IsModeRestricted) || IsMultiMode)
            {
                this.unscaledtype2 = ReadSensorInt(47);
            }
            else
            {
                this.unscaledtype2 = -99;
            }
            return this.unscaledtype2;
        }
        public int ReadUnscaledType2(Boolean AddToQueue)
        {
            if (!AddToQueue)
                return ReadUnscaledType2();

            SensorUpdate update = new SensorUpdate();
            update.MessageTyperequired = HydroLink.MessageType.Query_Request;
            update.ReturnValue = 0;
            update.SendParameter = Parameter.UNSCALEDTYPE2;
            update.ParamNumber = 47;

            this.taskqueue.Add(update);
            return 0;
        }
        /// <summary>
        /// Uses the same gate as the read, with HT02 also in the list. Within the gate, only values
        /// 0 to 4 are written; anything else falls through to HS_FAIL.
        /// </summary>
        public HS_STATUS WriteUnscaledType2(int Number)
        {
            if (!(customconfigs != SensorConfig.HPORBPOST214 && customconfigs != SensorConfig.HPORB2 && customconfigs != SensorConfig.HT02 && 
                customconfigs != SensorConfig.HL01 && customconfigs != SensorConfig.HM07 && customconfigs != SensorConfig.HP03 && 
                customconfigs != SensorConfig.HPSE2 && !IsModeRestricted) || IsMultiMode)
            {
                if (Number >= 0 && Number < 5)
                {
                    if ((this.WriteToSensor(47, Number)) == HS_STATUS.HS_SUCCESS)
                    {
                        this.unscaledtype2 = Number;
                        return HS_STATUS.HS_SUCCESS;
                    }
                    return HS_STATUS.HS_FAIL;
                }
            }
            
            return HS_STATUS.HS_FAIL;
        }
        /// <summary>
        /// Before queuing it checks the value range 0 to 4 only.
        /// </summary>
        public HS_STATUS WriteUnscaledType2(int Number, Boolean AddToQueue)
        {
            if (!AddToQueue)
                return WriteUnscaledType2(Number);

            if (Number >= 0 && Number < 5)
            {
                SensorUpdate update = new SensorUpdate();
                update.MessageTyperequired = HydroLink.MessageType.Set_Request;
                update.ReturnValue = Number;
                update.SendParameter = Parameter.UNSCALEDTYPE2;
                update.ParamNumber = 47;

                this.taskqueue.Add(update);
            }
            else
                return HS_STATUS.HS_FAIL;
            return HS_STATUS.HS_SUCCESS;
        }

        /// <summary>
        /// Reads parameter 79 only for HPORBPOST214, HPORB2 or HPORB3; other configurations cache
        /// and return -99.
        /// </summary>
        public int ReadConfigOrbArmType()
        {
            if (!(customconfigs != SensorConfig.HPORBPOST214 && customconfigs != SensorConfig.HPORB2) || customconfigs == SensorConfig.HPORB3)
            {
                this.configorbarmtype = ReadSensorInt(79);
            }
            else
            {
                this.configorbarmtype = -99;
            }
            return this.configorbarmtype;
        }
        /// <summary>
        /// Reads parameter 308 as a string only for HPORB3. Any other configuration caches the
        /// string "-99" and returns it, mirroring the integer sentinel.
        /// </summary>
        public String ReadOrbiterArmID()
        {
            if (customconfigs == SensorConfig.HPORB3)
            {
                this.orbiterArmID = ReadSensorString(308);
                return this.orbiterArmID;
            }
            else
            {
                this.orbiterArmID = "-99";
                return "-99";
            }
        }
        public int ReadConfigOrbArmType(Boolean AddToQueue)
        {
            if (!AddToQueue)
                return ReadConfigOrbArmType();

            SensorUpdate update = new SensorUpdate();
            update.MessageTyperequired = HydroLink.MessageType.Query_Request;
            update.ReturnValue = 0;
            update.SendParameter = Parameter.CONFIGORBARMTYPE;
            update.ParamNumber = 79;

            this.taskqueue.Add(update);
            return 0;
        }
        /// <summary>
        /// Uses the same gate as ReadConfigOrbArmType. Only the listed values 0, 16, 32, 33, 34 and
        /// 35 reach WriteToSensor; any other value, or a configuration outside the gate, returns
        /// HS_FAIL.
        /// </summary>
        public HS_STATUS WriteConfigOrbArmType(int Number)
        {
            if (!(customconfigs != SensorConfig.HPORBPOST214 && customconfigs != SensorConfig.HPORB2) || customconfigs == SensorConfig.HPORB3)
            {
                if (Number == 0 || Number == 16 || Number == 32 || Number == 33 || Number == 34 || Number == 35)
                {
                    if ((this.WriteToSensor(79, Number)) == HS_STATUS.HS_SUCCESS)
                    {
                        this.configorbarmtype = Number;
                        return HS_STATUS.HS_SUCCESS;
                    }
                    return HS_STATUS.HS_FAIL;
                }
            }
            
            return HS_STATUS.HS_FAIL;
        }
        /// <summary>
        /// The queued form checks only that Number is one of the six allowed values.
        /// </summary>
        public HS_STATUS WriteConfigOrbArmType(int Number, Boolean AddToQueue)
        {
            if (!AddToQueue)
                return WriteConfigOrbArmType(Number);

            if (Number == 0 || Number == 16 || Number == 32 || Number == 33 || Number == 34 || Number == 35)
            {
                SensorUpdate update = new SensorUpdate();
                update.MessageTyperequired = HydroLink.MessageType.Set_Request;
                update.ReturnValue = Number;
                update.SendParameter = Parameter.CONFIGORBARMTYPE;
                update.ParamNumber = 79;

                this.taskqueue.Add(update);
            }
            else
                return HS_STATUS.HS_FAIL;
            return HS_STATUS.HS_SUCCESS;
        }
        /// <summary>
        /// In multi-mode or mode-restricted operation, parameter 6 is read as a string that may
        /// hold the variable and a Mode name separated by a space. Otherwise it is read as a plain
        /// integer, and configOutput1VariableMode is left as it was.
        /// </summary>
        public int ReadConfigOutputVariable()
        {
            if (IsMultiMode || IsModeRestricted)
            {
                string rawstring = this.ReadSensorString(6);
                // Examples: "3 Standard" gives outputvariable 3 and the mode from Enum.Parse; "3"
                // gives 3 with mode -1; "3 " splits to ["3", ""], so the mode is also -1.
                if (rawstring.Contains(" "))
                {
                    // Splitting on a single space means a double space leaves splits[1] empty,
                    // which also gives -1 for the mode.
                    String[] splits = rawstring.Split(' ');
                    // Convert.ToInt32 throws FormatException if the first token is not an integer.
                    this.outputvariable = Convert.ToInt32(splits[0]);
                    if (splits.Length > 1 && !String.IsNullOrEmpty(splits[1]))
                    {
                        // Enum.Parse is case-sensitive here and throws ArgumentException if the
                        // token is not a Mode name or a number.
                        this.configOutput1VariableMode = (int)Enum.Parse(typeof(Mode), splits[1]);
                    }
                    else
                    {
                        // -1 marks that the sensor reported no mode for output 1.
                        this.configOutput1VariableMode = -1;
                    }
                }
                else
                {
                    this.outputvariable = Convert.ToInt32(rawstring);
                    this.configOutput1VariableMode = -1;
                }
            }
            else
                this.outputvariable = this.ReadSensorInt(6);
            
            return this.outputvariable;
        }
        public int ReadConfigOutputVariable(Boolean AddToQueue)
        {
            if (!AddToQueue)
                return ReadConfigOutputVariable();

            SensorUpdate update = new SensorUpdate();
            update.MessageTyperequired = HydroLink.MessageType.Query_Request;
            update.ReturnValue = 0;
            update.SendParameter = Parameter.CONFIGOUTPUTVARIABLE;
            update.ParamNumber = 6;

            this.taskqueue.Add(update);
            return 0;
        }
        public HS_STATUS WriteConfigOutputVariable(int Number)
        {
            // Allows 0 to 14; 15 or a negative value fails before any write.
            if (Number >= 0 && Number < 15)
            {
                // The cached outputvariable changes only when the sensor takes the write.
                if ((this.WriteToSensor(6, Number)) == HS_STATUS.HS_SUCCESS)
                {
                    this.outputvariable = Number;
                    return HS_STATUS.HS_SUCCESS;
                }
                return HS_STATUS.HS_FAIL;
            }
            else
            {
                return HS_STATUS.HS_FAIL;
            }
        }
        /// <summary>
        /// Writes parameter 6 with a mode and, on success, caches the variable and the mode number.
        /// A mode whose integer value is negative falls back to the plain write, which leaves
        /// configOutput1VariableMode unchanged.
        /// </summary>
        public HS_STATUS WriteConfigOutputVariable(int Number, Mode MeasurementMode)
        {
            if (Number >= 0 && Number < 15)
            {
                if ((int)MeasurementMode >= 0)
                {
                    if ((this.WriteToSensor(6, Number, MeasurementMode)) == HS_STATUS.HS_SUCCESS)
                    {
                        this.outputvariable = Number;
                        this.configOutput1VariableMode = (int)MeasurementMode;
                        return HS_STATUS.HS_SUCCESS;
                    }
                    return HS_STATUS.HS_FAIL;
                }
                // A successful fallback still updates outputvariable, through the one-argument
                // overload.
                return WriteConfigOutputVariable(Number);
            }
            return HS_STATUS.HS_FAIL;
        }
        /// <summary>
        /// The queued form carries no mode, only the variable number.
        /// </summary>
        public HS_STATUS WriteConfigOutputVariable(int Number, Boolean AddToQueue)
        {
            if (!AddToQueue)
                return WriteConfigOutputVariable(Number);

            if (Number >= 0 && Number < 15)
            {
                SensorUpdate update = new SensorUpdate();
                update.MessageTyperequired = HydroLink.MessageType.Set_Request;
                update.ReturnValue = Number;
                update.SendParameter = Parameter.CONFIGOUTPUTVARIABLE;
                update.ParamNumber = 6;

                this.taskqueue.Add(update);
            }
            else
                return HS_STATUS.HS_FAIL;
            return HS_STATUS.HS_SUCCESS;
        }
        /// <summary>
        /// Reads parameter 29 unless customconfigs is the zero value of SensorConfig or one of
        /// HM05V1PRE15, HM05V1POST15, HM06 or HP02V2. Unlike the other gated reads, the -99 here is
        /// returned without being stored in output2variable.
        /// </summary>
        public int ReadConfigOutput2Variable()
        {
            if (customconfigs != 0 && customconfigs != SensorConfig.HM05V1PRE15 && customconfigs != SensorConfig.HM05V1POST15 && customconfigs != SensorConfig.HM06 && customconfigs != SensorConfig.HP02V2)
            {
                if (IsMultiMode || IsModeRestricted)
                {
                    // Parses the string in the same way as ReadConfigOutputVariable, filling
                    // output2variable and configOutput2VariableMode instead.
                    string rawstring = this.ReadSensorString(29);
                    if (rawstring.Contains(" "))
                    {
                        String[] splits = rawstring.Split(' ');
                        this.output2variable = Convert.ToInt32(splits[0]);
                        if (splits.Length > 1 && !String.IsNullOrEmpty(splits[1]))
                        {
                            this.configOutput2VariableMode = (int)Enum.Parse(typeof(Mode), splits[1]);
                        }
                        else
                        {
                            this.configOutput2VariableMode = -1;
                        }
                    }
                    else
                    {
                        this.output2variable = Convert.ToInt32(rawstring);
                        this.configOutput2VariableMode = -1;
                    }
                }
                else
                    this.output2variable = ReadSensorInt(29);

                return this.output2variable;
            }
            // output2variable keeps its previous value in this case.
            return -99;
        }
        public int ReadConfigOutput2Variable(Boolean AddToQueue)
        {
            if (!AddToQueue)
                return ReadConfigOutput2Variable();

            SensorUpdate update = new SensorUpdate();
            update.MessageTyperequired = HydroLink.MessageType.Query_Request;
            update.ReturnValue = 0;
            update.SendParameter = Parameter.CONFIGOUTPUTVARIABLE2;
            update.ParamNumber = 29;

            this.taskqueue.Add(update);
            return 0;
        }
        public HS_STATUS WriteConfigOutput2Variable(int Number)
        {
            // Number <= 14 gives the same range, 0 to 14, as output 1.
            if (Number >= 0 && Number <= 14)
            {
                if ((this.WriteToSensor(29, Number)) == HS_STATUS.HS_SUCCESS)
                {
                    this.output2variable = Number;
                    return HS_STATUS.HS_SUCCESS;
                }
                return HS_STATUS.HS_FAIL;
            }
            else
            {
                return HS_STATUS.HS_FAIL;
            }
        }
        /// <summary>
        /// Unlike the output 1 overload, the fallback to the plain write is chosen when the mode is
        /// Legacy, not when the mode value is negative. Any other mode is sent with the write and
        /// cached in configOutput2VariableMode.
        /// </summary>
        public HS_STATUS WriteConfigOutput2Variable(int Number, Mode MeasurementMode)
        {
            if (Number >= 0 && Number <= 14)
            {
                if (MeasurementMode != Mode.Legacy)
                {
                    if ((this.WriteToSensor(29, Number, MeasurementMode)) == HS_STATUS.HS_SUCCESS)
                    {
                        this.output2variable = Number;
                        this.configOutput2VariableMode = (int)MeasurementMode;
                        return HS_STATUS.HS_SUCCESS;
                    }
                    return HS_STATUS.HS_FAIL;
                }
                else
                {
                    return WriteConfigOutput2Variable(Number);
                }
            }
            return HS_STATUS.HS_FAIL;
        }
        /// <summary>
        /// Checks only the range 0 to 14 before queuing; it does not apply the configuration gate
        /// used by the read.
        /// </summary>
        public HS_STATUS WriteConfigOutput2Variable(int Number, Boolean AddToQueue)
        {
            if (!AddToQueue)
                return WriteConfigOutput2Variable(Number);

            if (Number >= 0 && Number <= 14)
            {
                SensorUpdate update = new SensorUpdate();
                update.MessageTyperequired = HydroLink.MessageType.Set_Request;
                update.ReturnValue = Number;
                update.SendParameter = Parameter.CONFIGOUTPUTVARIABLE2;
                update.ParamNumber = 29;

                this.taskqueue.Add(update);
            }
            else
                return HS_STATUS.HS_FAIL;
            return HS_STATUS.HS_SUCCESS;
        }
        /// <summary>
        /// Reads parameter 7 as a double into outputlowmoisture.
        /// </summary>
        public double ReadOutputLowMoisture()
        {
            this.outputlowmoisture = ReadSensorDouble(7);
            return this.outputlowmoisture;
        }
        public double ReadOutputLowMoisture(Boolean AddToQueue)
        {
            if (!AddToQueue)
                return ReadOutputLowMoisture();

            SensorUpdate update = new SensorUpdate();
            update.MessageTyperequired = HydroLink.MessageType.Query_Request;
            update.ReturnValue = 0.0;
            update.SendParameter = Parameter.OUTPUTLOWMOISTURE;
            update.ParamNumber = 7;

            this.taskqueue.Add(update);
            return 0.0;
        }
        /// <summary>
        /// No range check is done here; whether the value is accepted depends on what WriteToSensor
        /// reports.
        /// </summary>
        public HS_STATUS WriteOutputLowMoisture(double Number)
        {
            if ((this.WriteToSensor(7, Number)) == HS_STATUS.HS_SUCCESS)
            {
                this.outputlowmoisture = Number;
                return HS_STATUS.HS_SUCCESS;
            }
            return HS_STATUS.HS_FAIL;
        }
        public HS_STATUS WriteOutputLowMoisture(double Number, Boolean AddToQueue)
        {
            if (!AddToQueue)
                return WriteOutputLowMoisture(Number);

            SensorUpdate update = new SensorUpdate();
            update.MessageTyperequired = HydroLink.MessageType.Set_Request;
            update.ReturnValue = Number;
            update.SendParameter = Parameter.OUTPUTLOWMOISTURE;
            update.ParamNumber = 7;

            this.taskqueue.Add(update);
            return HS_STATUS.HS_SUCCESS;
        }
        /// <summary>
        /// Reads parameter 8 as a double into outputhighmoisture.
        /// </summary>
        public double ReadOutputHighMoisture()
        {
            this.outputhighmoisture = ReadSensorDouble(8);
            return this.outputhighmoisture;
        }
        public double ReadOutputHighMoisture(Boolean AddToQueue)
        {
            if (!AddToQueue)
                return ReadOutputHighMoisture();

            SensorUpdate update = new SensorUpdate();
            update.MessageTyperequired = HydroLink.MessageType.Query_Request;
            update.ReturnValue = 0.0;
            update.SendParameter = Parameter.OUTPUTHIGHMOISTURE;
            update.ParamNumber = 8;

            this.taskqueue.Add(update);
            return 0.0;
        }
        /// <summary>
        /// Like the low-moisture write, any double is passed through; the cache changes only on
        /// HS_SUCCESS.
        /// </summary>
        public HS_STATUS WriteOutputHighMoisture(double Number)
        {
            if ((this.WriteToSensor(8, Number)) == HS_STATUS.HS_SUCCESS)
            {
                this.outputhighmoisture = Number;
                return HS_STATUS.HS_SUCCESS;
            }
            return HS_STATUS.HS_FAIL;
        }
        public HS_STATUS WriteOutputHighMoisture(double Number, Boolean AddToQueue)
        {
            if (!AddToQueue)
                return WriteOutputHighMoisture(Number);

            SensorUpdate update = new SensorUpdate();
            update.MessageTyperequired = HydroLink.MessageType.Set_Request;
            update.ReturnValue = Number;
            update.SendParameter = Parameter.OUTPUTHIGHMOISTURE;
            update.ParamNumber = 8;

            this.taskqueue.Add(update);
            return HS_STATUS.HS_SUCCESS;
        }
        /// <summary>
        /// Reads parameter 9 as an integer into inputuse.
        /// </summary>
        public int ReadInputUse()
        {
            this.inputuse = ReadSensorInt(9);
            return this.inputuse;
        }
        public int ReadInputUse(Boolean AddToQueue)
        {
            if (!AddToQueue)
                return ReadInputUse();

            SensorUpdate update = new SensorUpdate();
            update.MessageTyperequired = HydroLink.MessageType.Query_Request;
            update.ReturnValue = 0;
            update.SendParameter = Parameter.INPUTUSE;
            update.ParamNumber = 9;

            this.taskqueue.Add(update);
            return 0;
        }
        /// <summary>
        /// Values 0 to 5 are written; for example, 6 returns HS_FAIL with no sensor traffic.
        /// </summary>
        public HS_STATUS WriteInputUse(int Number)
        {
            if (Number >= 0 && Number < 6)
            {
                if ((this.WriteToSensor(9, Number)) == HS_STATUS.HS_SUCCESS)
                {
                    this.inputuse = Number;
                    return HS_STATUS.HS_SUCCESS;
                }
                return HS_STATUS.HS_FAIL;
            }
            return HS_STATUS.HS_FAIL;
        }
        public HS_STATUS WriteInputUse(int Number, Boolean AddToQueue)
        {
            if (!AddToQueue)
                return WriteInputUse(Number);

            // Only values 0 to 5 are added to taskqueue.
            if (Number >= 0 && Number < 6)
            {
                SensorUpdate update = new SensorUpdate();
                update.MessageTyperequired = HydroLink.MessageType.Set_Request;
                update.ReturnValue = Number;
                update.SendParameter = Parameter.INPUTUSE;
                update.ParamNumber = 9;

                this.taskqueue.Add(update);
            }
            return HS_STATUS.HS_SUCCESS;
        }
        /// <summary>
        /// Reads parameter 24 unless customconfigs is the zero value, HM05V1PRE15 or HM05V1POST15.
        /// In those cases -99 is cached in io2use and returned.
        /// </summary>
        public int ReadIO2Use()
        {
            if (customconfigs != 0 && customconfigs != SensorConfig.HM05V1PRE15 && customconfigs != SensorConfig.HM05V1POST15)
            {
                this.io2use = ReadSensorInt(24);
            }
            else
            {
                this.io2use = -99;
            }
            return this.io2use;
        }
        public int ReadIO2Use(Boolean AddToQueue)
        {
            if (!AddToQueue)
                return ReadIO2Use();

            SensorUpdate update = new SensorUpdate();
            update.MessageTyperequired = HydroLink.MessageType.Query_Request;
            update.ReturnValue = 0;
            update.SendParameter = Parameter.IO2USE;
            update.ParamNumber = 24;

            this.taskqueue.Add(update);
            return 0;
        }
        /// <summary>
        /// Uses the same configuration gate as the read. Within it, values 0 to 9 are allowed,
        /// except that 6 is accepted only for HL01.
        /// </summary>
        public HS_STATUS WriteIO2Use(int Number)
        {
            if (customconfigs != 0 && customconfigs != SensorConfig.HM05V1PRE15 && customconfigs != SensorConfig.HM05V1POST15)
            {
                // Example: Number 6 with customconfigs HL01 passes and is written; the same call
                // on any other configuration returns HS_FAIL without a write, as does 10 on any
                // configuration.
                if (Number >= 0 && Number < 10 && ((Number != 6) || customconfigs == SensorConfig.HL01))
                {
                    if ((this.WriteToSensor(24, Number)) == HS_STATUS.HS_SUCCESS)
                    {
                        this.io2use = Number;
                        return HS_STATUS.HS_SUCCESS;
                    }
                    return HS_STATUS.HS_FAIL;
                }
            }
            
            return HS_STATUS.HS_FAIL;
        }
        public HS_STATUS WriteIO2Use(int Number, Boolean AddToQueue)
        {
            if (!AddToQueue)
                return WriteIO2Use(Number);

            // Before queuing, only the range 0 to 9 is checked; the HL01 rule for 6 and the
            // configuration gate are applied only on the direct path.
            if (Number >= 0 && Number < 10)
            {
                SensorUpdate update = new SensorUpdate();
                update.MessageTyperequired = HydroLink.MessageType.Set_Request;
                update.ReturnValue = Number;
                update.SendParameter = Parameter.IO2USE;
                update.ParamNumber = 24;

                this.taskqueue.Add(update);
            }
            return HS_STATUS.HS_SUCCESS;
        }
        /// <summary>
        /// Reads parameter 10 as a double into frequencywatercal.
        /// </summary>
        public double ReadFrequencyWaterCalibration()
        {
            this.frequencywatercal = ReadSensorDouble(10);
            return this.frequencywatercal;
        }
        public double ReadFrequencyWaterCalibration(Boolean AddToQueue)
        {
            if (!AddToQueue)
                return ReadFrequencyWaterCalibration();

            SensorUpdate update = new SensorUpdate();
            update.MessageTyperequired = HydroLink.MessageType.Query_Request;
            update.ReturnValue = 0.0;
            update.SendParameter = Parameter.FREQUENCYWATERCAL;
            update.ParamNumber = 10;

            this.taskqueue.Add(update);
            return 0.0;
        }
        /// <summary>
        /// Only strictly positive values are written. Zero, negative values and NaN (NaN &gt; 0 is
        /// false) return HS_FAIL without a write.
        /// </summary>
        public HS_STATUS WriteFrequencyWaterCalibration(double Number)
        {
            if (Number > 0)
            {
                if ((this.WriteToSensor(10, Number)) == HS_STATUS.HS_SUCCESS)
                {
                    this.frequencywatercal = Number;
                    return HS_STATUS.HS_SUCCESS;
                }
                return HS_STATUS.HS_FAIL;
            }
            return HS_STATUS.HS_FAIL;
        }
    }
}
