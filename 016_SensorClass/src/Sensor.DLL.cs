/*
 * Exposes a sensor's configuration and live readings as COM-visible properties; the fixed Guid and
 * the AutoDispatch class interface let COM clients reach the class by late binding. Each value
 * sits in a private cached field. Every getter just returns that field. Each settable property
 * checks demo: when it is false, the setter calls a matching Write method, sometimes only after a
 * range check that silently drops values out of range; when demo is true, it assigns the field
 * directly and skips that check. The output-variable and output-mode properties depend on each
 * other, and the capability flags at the end are worked out from FirmwareVersion and
 * customconfigs.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using HydroLinkProtocol;

namespace SensorClass {
    [Guid("834CE755-A5FD-4146-9BFF-050CEF734AAF")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public partial class Sensor {
        /// <summary>
        /// Named value for a communications failure; as a const, its -99.0 is compiled into every
        /// place that uses it and cannot change at run time.
        /// </summary>
        const double CommsError = -99.0;
        HydroLink.HLSTATUS HLStatus;

        string data;
        byte[] byteArrayData;
        /// <summary>
        /// The unsuffixed A, B and C fields back CalibrationCoefficientA, B and C, and each
        /// Mode-suffixed set backs the property with the same suffix. Every one of these fields is
        /// assigned only in demo mode by its setter.
        /// </summary>
        double calibcoeffAMode;
        double calibcoeffBMode;
        double calibcoeffCMode;
        double calibssd;
        double calibcoeffAModeF;
        double calibcoeffBModeF;
        double calibcoeffCModeF;
        double calibcoeffAModeA;
        double calibcoeffBModeA;
        double calibcoeffCModeA;
        double calibcoeffAModeV;
        double calibcoeffBModeV;
        double calibcoeffCModeV;
        double calibcoeffAModeE;
        double calibcoeffBModeE;
        double calibcoeffCModeE;
        double calibcoeffAModeI;
        double calibcoeffBModeI;
        double calibcoeffCModeI;
        /// <summary>
        /// Four Brix coefficients, A to D. Unlike the calibration coefficients, each has its own
        /// Write method rather than one shared method taking a mode.
        /// </summary>
        double brixcoeffA;
        double brixcoeffB;
        double brixcoeffC;
        double brixcoeffD;
        /// <summary>
        /// In live mode only 0, 1 and 2 reach the sensor, because ConfigOutputType passes on only
        /// values from 0 up to but not including 3.
        /// </summary>
        int configoutputtype;
        /// <summary>
        /// These back ConfigOutputVariable and ConfigOutput2Variable. The two mode setters re-send
        /// these cached values, so a stale cache means the sensor is sent a stale variable along
        /// with the new mode.
        /// </summary>
        int outputvariable;
        /// <summary>
        /// Unlike nearly every other cached field, the two output-mode fields are assigned by their
        /// setters in both live and demo mode. ConfigOutputVariable and ConfigOutput2Variable read
        /// them when they write, so the cache has to follow each mode change.
        /// </summary>
        int configOutput1VariableMode;
        int output2variable;
        int configOutput2VariableMode;
        double outputlowmoisture;
        double outputhighmoisture;
        /// <summary>
        /// Live-mode ranges: inputuse accepts 0 to 5 and io2use accepts 0 to 9. Values outside
        /// these ranges are dropped without an error.
        /// </summary>
        int inputuse;
        int io2use;
        /// <summary>
        /// The four air and water calibration values must be strictly positive before the live
        /// setters pass them on.
        /// </summary>
        double frequencywatercal;
        double frequencyaircal;
        double amplitudewatercal;
        double amplitudeaircal;
        string sensorname;
        /// <summary>
        /// These are exposed only through MinimumTemperature and MaximumTemperature, which have no
        /// setters.
        /// </summary>
        double mintemp;
        double maxtemp;
        double electempoffset;
        double restempoffset;
        double materialtempoffset;
        double elecfreqcoeff;
        double resfreqcoeff;
        double matfreqcoeff;
        double elecampcoeff;
        double resampcoeff;
        double matampcoeff;
        /// <summary>
        /// Live-mode limits: avholddelay accepts 0 to 7, and smoothtime accepts any value of 0 or
        /// more, with no upper bound.
        /// </summary>
        int avholddelay;
        int smoothtime;
        string mixermask;
        /// <summary>
        /// Both slew limits accept 0 to 50 inclusive in live mode.
        /// </summary>
        int slewpos;
        int slewneg;
        double autotracktime;
        double autotrackdeviationthreshold;
        double averageincludelow;
        double averageincludehigh;
        double unscaledincludelow;
        double unscaledincludehigh;
        int configaveragingmode;
        /// <summary>
        /// The four DAC fields are assigned only in demo mode, and their properties have setters
        /// but no getters, so a client can write these values but never read them back.
        /// </summary>
        int dacvco;
        int dacloop1;
        int dacloop2;
        int dacattenuator;
        /// <summary>
        /// digitalinput is exposed read-only. digitalio2 can be set, but in live mode only to 0 or
        /// 1.
        /// </summary>
        int digitalinput;
        int digitalio2;
        string id;
        /// <summary>
        /// These are counters exposed through getters only.
        /// </summary>
        int flashwrites;
        int corruptcount;
        /// <summary>
        /// Both unscaled-type settings accept 0 to 4 in live mode.
        /// </summary>
        int unscaledtype;
        double rawunscaled2;
        double filteredunscaled2;
        int unscaledtype2;
        string firmwareversion;
        string firmwarechecksum;
        /// <summary>
        /// Live readings: one value per mode plus an unsuffixed value for each of raw, filtered and
        /// average moisture and unscaled. Each is exposed through a getter only, so a client can
        /// never overwrite one.
        /// </summary>
        double rawmoisture;
        double rawmoisturemodef;
        double rawmoisturemodea;
        double rawmoisturemodev;
        double rawmoisturemodee;
        double rawmoisturemodei;
        double filteredmoisture;
        double filteredmoisturemodef;
        double filteredmoisturemodea;
        double filteredmoisturemodev;
        double filteredmoisturemodee;
        double filteredmoisturemodei;
        double averagemoisture;
        double averagemoisturemodef;
        double averagemoisturemodea;
        double averagemoisturemodev;
        double averagemoisturemodee;
        double averagemoisturemodei;
        double rawunscaled;
        double rawunscaledmodef;
        double rawunscaledmodea;
        double rawunscaledmodev;
        double rawunscaledmodee;
        double rawunscaledmodei;
        double filteredunscaled;
        double filteredunscaledmodef;
        double filteredunscaledmodea;
        double filteredunscaledmodev;
        double filteredunscaledmodee;
        double filteredunscaledmodei;
        double averageunscaled;
        double averageunscaledmodef;
        double averageunscaledmodea;
        double averageunscaledmodev;
        double averageunscaledmodee;
        double averageunscaledmodei;
        double brix;
        double strain;
        /// <summary>
        /// Its setter, ConfigOrbArmType, passes any int to WriteConfigOrbArmType with no range
        /// check, unlike the other type settings.
        /// </summary>
        int configorbarmtype;
        string orbiterArmID;
        double electemp;
        double restemp;
        double mattemp;
        int averagingstatus;
        int runtime;
        string sensorstatus;
        double remoteloop;
        int autotrackstatus;
        double autotrackvalue;
        double autotrackvaluemodef;
        double autotrackvaluemodea;
        double autotrackvaluemodev;
        double autotrackvaluemodee;
        double autotrackvaluemodei;
        double autotrackdeviation;
        double autotrackdeviationmodef;
        double autotrackdeviationmodea;
        double autotrackdeviationmodev;
        double autotrackdeviationmodee;
        double autotrackdeviationmodei;
        string logdata;
        int dsptype;
        int producttype;
        /// <summary>
        /// Its property is the only settable one that ignores demo: it always assigns this field
        /// and never calls a Write method.
        /// </summary>
        int confighydrolabmeasurementtime;
        double configMaterialTempLowAlarm;
        double configMaterialTempHighAlarm;
        string configCalibrationName;
        Guid currentCalibrationInUse;
        int configCalibrationType;
        int configCalibrationRules;
        string alarmMode;
        int configSecondaryProtocol;
        int configSecondaryProtocolBaudRate;
        int configSecondaryProtocolParity;
        int configSecondaryProtocolAddress;
        /// <summary>
        /// These back FilterInclude and FilterSeedPoint, whose live setters send any value with no
        /// range check.
        /// </summary>
        double filterInclude;
        int filterSeedPoint;
        /// <summary>
        /// Trend and data-log buffers held as raw bytes. No property below exposes them.
        /// </summary>
        byte[] fasttrendrawunscaled;
        byte[] fasttrendrawmoisture;
        byte[] fasttrendsmoothunscaled;
        byte[] fasttrendsmoothmoisture;
        byte[] fasttrendaverageunscaled;
        byte[] fasttrendaveragemoisture;
        byte[] slowtrendrawunscaled;
        byte[] slowtrendrawmoisture;
        byte[] slowtrendsmoothunscaled;
        byte[] slowtrendsmoothmoisture;
        byte[] slowtrendaverageunscaled;
        byte[] slowtrendaveragemoisture;
        byte[] mixertrendrawmoisture;
        byte[] fasttrendrawunscaled2;
        byte[] fasttrendsmoothunscaled2;
        byte[] datalog;
        byte[] datalogextended;
        byte[] datalogdoubleextended;
        byte[] datalogmultiple;
        byte[] datalogmultiple2;

        /// <summary>
        /// These strings hold diagnostic text. Only resonatorparameters and resonatorgraph are
        /// exposed, both read-only.
        /// </summary>
        string calibratestatus;
        string loopback;
        string resonatorgraph;
        string resonatorparameters;
        string signalparameters;
        string minmaxtemp;
        string hardwarestatus;
        string binaryparameters;
        bool hardwarediagnostic;
        /// <summary>
        /// This setting decides IsModeRestricted, so it changes how both output-variable setters
        /// call their Write methods.
        /// </summary>
        SensorConfig customconfigs;
        /// <summary>
        /// Public events that clients subscribe to with += and unsubscribe from with -=.
        /// </summary>
        public event RestoreSensorProgressDelegate RestoreSensorProgress;
        public event RestoreSensorCompleteDelegate RestoreSensorComplete;
        public event TaskFinished ThisTaskFinished;
        public event AirWaterCalWrite AirWaterCalWritten;
        public event SensorUpgradeCompleteDelegate SensorUpgradeComplete;
        public event SensorFirmwareUpdateDelegate FirmwareUpdateProgress;
        public event LiveDataUpdated SensorLiveDataUpdated;
        /// <summary>
        /// Unlike the members above it, this is a plain delegate field, not an event, so outside
        /// code cannot subscribe to it.
        /// </summary>
        SensorUpdate SensorValueUpdated;
        string errortext;
        /// <summary>
        /// Exposed read-only through SensorAddress. No setter here changes it.
        /// </summary>
        int sensoraddress;
        uint sensortimeout;
        /// <summary>
        /// Exposed read-only through Communications.
        /// </summary>
        HydroLink hydrolinkcomms;
        int txnum;
        bool running;

        /// <summary>
        /// A System.Threading.Timer runs its callbacks on thread-pool threads. Keeping it in a
        /// field also keeps the timer referenced, so the garbage collector does not reclaim it
        /// while it runs.
        /// </summary>
        System.Threading.Timer hardwareDiagnosticTimer;

        /// <summary>
        /// Reading returns the cached calibcoeffAMode. Writing with demo false calls the
        /// one-argument WriteCalibrationCoefficientA and does not assign the field here, so a read
        /// straight after the write shows whatever that method leaves in calibcoeffAMode.
        /// </summary>
        public double CalibrationCoefficientA {
            get {
                return calibcoeffAMode;
            }
            set {
                if (!demo) {
                    WriteCalibrationCoefficientA(value);
                } else {
                    calibcoeffAMode = value;
                }
            }
        }
        /// <summary>
        /// The F variant maps to Mode.Standard, not to a member named after F. Every per-mode
        /// coefficient setter passes 0 as the middle argument.
        /// </summary>
        public double CalibrationCoefficientAModeF {
            get {
                return calibcoeffAModeF;
            }
            set {
                if (!demo) {
                    WriteCalibrationCoefficientA(value, 0, Mode.Standard);
                } else {
                    calibcoeffAModeF = value;
                }
            }
        }
        /// <summary>
        /// Same as the ModeF property, but it sends Mode.ModeA and caches into calibcoeffAModeA in
        /// demo mode.
        /// </summary>
        public double CalibrationCoefficientAModeA {
            get {
                return calibcoeffAModeA;
            }
            set {
                if (!demo) {
                    WriteCalibrationCoefficientA(value, 0, Mode.ModeA);
                } else {
                    calibcoeffAModeA = value;
                }
            }
        }
        public double CalibrationCoefficientAModeV {
            get {
                return calibcoeffAModeV;
            }
            set {
                if (!demo) {
                    WriteCalibrationCoefficientA(value, 0, Mode.ModeV);
                } else {
                    calibcoeffAModeV = value;
                }
            }
        }
        public double CalibrationCoefficientAModeE {
            get {
                return calibcoeffAModeE;
            }
            set {
                if (!demo) {
                    WriteCalibrationCoefficientA(value, 0, Mode.ModeE);
                } else {
                    calibcoeffAModeE = value;
                }
            }
        }
        /// <summary>
        /// This is the last of the five per-mode A setters. Each differs only in the Mode it passes
        /// and the field it uses in demo mode.
        /// </summary>
        public double CalibrationCoefficientAModeI {
            get {
                return calibcoeffAModeI;
            }
            set {
                if (!demo) {
                    WriteCalibrationCoefficientA(value, 0, Mode.ModeI);
                } else {
                    calibcoeffAModeI = value;
                }
            }
        }
        /// <summary>
        /// The B properties mirror the A set: the unsuffixed one calls the one-argument
        /// WriteCalibrationCoefficientB, and the suffixed ones add 0 and their Mode.
        /// </summary>
        public double CalibrationCoefficientB {
            get {
                return calibcoeffBMode;
            }
            set {
                if (!demo) {
                    WriteCalibrationCoefficientB(value);
                } else {
                    calibcoeffBMode = value;
                }
            }
        }
        /// <summary>
        /// ModeF again maps to Mode.Standard, just as it does for coefficient A.
        /// </summary>
        public double CalibrationCoefficientBModeF {
            get {
                return calibcoeffBModeF;
            }
            set {
                if (!demo) {
                    WriteCalibrationCoefficientB(value, 0, Mode.Standard);
                } else {
                    calibcoeffBModeF = value;
                }
            }
        }
        public double CalibrationCoefficientBModeA {
            get {
                return calibcoeffBModeA;
            }
            set {
                if (!demo) {
                    WriteCalibrationCoefficientB(value, 0, Mode.ModeA);
                } else {
                    calibcoeffBModeA = value;
                }
            }
        }
        public double CalibrationCoefficientBModeV {
            get {
                return calibcoeffBModeV;
            }
            set {
                if (!demo) {
                    WriteCalibrationCoefficientB(value, 0, Mode.ModeV);
                } else {
                    calibcoeffBModeV = value;
                }
            }
        }
        public double CalibrationCoefficientBModeE {
            get {
                return calibcoeffBModeE;
            }
            set {
                if (!demo) {
                    WriteCalibrationCoefficientB(value, 0, Mode.ModeE);
                } else {
                    calibcoeffBModeE = value;
                }
            }
        }
        public double CalibrationCoefficientBModeI {
            get {
                return calibcoeffBModeI;
            }
            set {
                if (!demo) {
                    WriteCalibrationCoefficientB(value, 0, Mode.ModeI);
                } else {
                    calibcoeffBModeI = value;
                }
            }
        }
        /// <summary>
        /// The C properties follow the same layout as A and B, using WriteCalibrationCoefficientC.
        /// </summary>
        public double CalibrationCoefficientC {
            get {
                return calibcoeffCMode;
            }
            set {
                if (!demo) {
                    WriteCalibrationCoefficientC(value);
                } else {
                    calibcoeffCMode = value;
                }
            }
        }
        public double CalibrationCoefficientCModeF {
            get {
                return calibcoeffCModeF;
            }
            set {
                if (!demo) {
                    WriteCalibrationCoefficientC(value, 0, Mode.Standard);
                } else {
                    calibcoeffCModeF = value;
                }
            }
        }
        public double CalibrationCoefficientCModeA {
            get {
                return calibcoeffCModeA;
            }
            set {
                if (!demo) {
                    WriteCalibrationCoefficientC(value, 0, Mode.ModeA);
                } else {
                    calibcoeffCModeA = value;
                }
            }
        }
        public double CalibrationCoefficientCModeV {
            get {
                return calibcoeffCModeV;
            }
            set {
                if (!demo) {
                    WriteCalibrationCoefficientC(value, 0, Mode.ModeV);
                } else {
                    calibcoeffCModeV = value;
                }
            }
        }
        public double CalibrationCoefficientCModeE {
            get {
                return calibcoeffCModeE;
            }
            set {
                if (!demo) {
                    WriteCalibrationCoefficientC(value, 0, Mode.ModeE);
                } else {
                    calibcoeffCModeE = value;
                }
            }
        }
        public double CalibrationCoefficientCModeI {
            get {
                return calibcoeffCModeI;
            }
            set {
                if (!demo) {
                    WriteCalibrationCoefficientC(value, 0, Mode.ModeI);
                } else {
                    calibcoeffCModeI = value;
                }
            }
        }
        /// <summary>
        /// Passed to WriteCalibrationSSD unchecked in live mode.
        /// </summary>
        public double CalibrationSSD {
            get {
                return calibssd;
            }
            set {
                if (!demo) {
                    WriteCalibrationSSD(value);
                } else {
                    calibssd = value;
                }
            }
        }
        /// <summary>
        /// Each Brix coefficient goes to its own Write method. There is no mode argument, because
        /// Brix has only one cached field per letter.
        /// </summary>
        public double BrixCoeffA {
            get {
                return brixcoeffA;
            }
            set {
                if (!demo) {
                    WriteBRIXCoefficientA(value);
                } else {
                    brixcoeffA = value;
                }
            }
        }
        public double BrixCoeffB {
            get {
                return brixcoeffB;
            }
            set {
                if (!demo) {
                    WriteBRIXCoefficientB(value);
                } else {
                    brixcoeffB = value;
                }
            }
        }
        public double BrixCoeffC {
            get {
                return brixcoeffC;
            }
            set {
                if (!demo) {
                    WriteBRIXCoefficientC(value);
                } else {
                    brixcoeffC = value;
                }
            }
        }
        public double BrixCoeffD {
            get {
                return brixcoeffD;
            }
            set {
                if (!demo) {
                    WriteBRIXCoefficientD(value);
                } else {
                    brixcoeffD = value;
                }
            }
        }
        /// <summary>
        /// Example: setting 3 with demo false fails the check value &lt; 3, so nothing is written
        /// and configoutputtype keeps its old value, with no exception. With demo true, 3 is stored
        /// as is.
        /// </summary>
        public int ConfigOutputType {
            get {
                return configoutputtype;
            }
            set {
                if (!demo) {
                    if (value >= 0 && value < 3) {
                        WriteConfigOutputType(value);
                    }
                } else {
                    configoutputtype = value;
                }
            }
        }
        /// <summary>
        /// Accepts 0 to 4 in live mode, the same range as UnscaledType.
        /// </summary>
        public int UnscaledType2 {
            get {
                return unscaledtype2;
            }
            set {
                if (!demo) {
                    if (value >= 0 && value < 5) {
                        WriteUnscaledType2(value);
                    }
                } else {
                    unscaledtype2 = value;
                }
            }
        }
        /// <summary>
        /// No range check in either branch: any int is sent in live mode or stored in demo mode.
        /// </summary>
        public int ConfigOrbArmType {
            get {
                return configorbarmtype;
            }
            set {
                if (!demo) {
                    WriteConfigOrbArmType(value);
                } else {
                    configorbarmtype = value;
                }
            }
        }
        /// <summary>
        /// Read-only: orbiterArmID is not assigned by any property here.
        /// </summary>
        public string OrbiterArmID {
            get {
                return orbiterArmID;
            }
        }
        /// <summary>
        /// Only 0 to 14 inclusive is passed on in live mode. Example: setting 5 while IsMultiMode
        /// is true and ConfigOutput1VariableMode is 2 calls WriteConfigOutputVariable(5, (Mode)2).
        /// If neither IsMultiMode nor IsModeRestricted holds, the one-argument overload is used.
        /// Setting 15 does nothing. The live branch does not update outputvariable itself.
        /// </summary>
        public int ConfigOutputVariable {
            get {
                return outputvariable;
            }
            set {
                if (!demo) {
                    if ((value >= 0) && (value <= 14)) {
                        if (IsMultiMode || IsModeRestricted) {
                            WriteConfigOutputVariable(value, (Mode)(ConfigOutput1VariableMode));
                        } else {
                            WriteConfigOutputVariable(value);
                        }
                    }
                } else {
                    outputvariable = value;
                }
            }
        }

        /// <summary>
        /// In multi-mode or mode-restricted sensors, a mode change re-sends the cached
        /// outputvariable with the new mode before caching that mode, so the sensor output changes
        /// at once. Otherwise only the cache changes, and the mode takes effect on the next
        /// ConfigOutputVariable write. The int is cast to Mode without a range check, and a C# enum
        /// cast accepts any int.
        /// </summary>
        public int ConfigOutput1VariableMode {
            get {
                return configOutput1VariableMode;
            }
            set {
                if (!demo) {
                    if (IsMultiMode || IsModeRestricted) {
                        WriteConfigOutputVariable(outputvariable, (Mode)(value));
                    }
                    configOutput1VariableMode = value;
                } else {
                    configOutput1VariableMode = value;
                }
            }
        }
        /// <summary>
        /// Same rules as ConfigOutputVariable, 0 to 14 inclusive. It reads the
        /// configOutput2VariableMode field directly, which holds the same value its property
        /// returns.
        /// </summary>
        public int ConfigOutput2Variable {
            get {
                return output2variable;
            }
            set {
                if (!demo) {
                    if ((value >= 0) && (value <= 14)) {
                        if (IsMultiMode || IsModeRestricted) {
                            WriteConfigOutput2Variable(value, (Mode)configOutput2VariableMode);
                        } else {
                            WriteConfigOutput2Variable(value);
                        }
                    }
                } else {
                    output2variable = value;
                }
            }
        }
        /// <summary>
        /// Re-sends the cached output2variable with the new mode when IsMultiMode or
        /// IsModeRestricted holds, then always caches the mode, in both branches.
        /// </summary>
        public int ConfigOutput2VariableMode {
            get {
                return configOutput2VariableMode;
            }
            set {
                if (!demo) {
                    if (IsMultiMode || IsModeRestricted) {
                        WriteConfigOutput2Variable(output2variable, (Mode)(value));
                    }
                    configOutput2VariableMode = value;
                } else {
                    configOutput2VariableMode = value;
                }
            }
        }
        /// <summary>
        /// The low and high moisture setters are independent. Neither compares its value with the
        /// other, so each one is sent as given.
        /// </summary>
        public double ConfigOutputLowMoisture {
            get {
                return outputlowmoisture;
            }
            set {
                if (!demo) {
                    WriteOutputLowMoisture(value);
                } else {
                    outputlowmoisture = value;
                }
            }
        }
        public double ConfigOutputHighMoisture {
            get {
                return outputhighmoisture;
            }
            set {
                if (!demo) {
                    WriteOutputHighMoisture(value);
                } else {
                    outputhighmoisture = value;
                }
            }
        }
        /// <summary>
        /// In live mode only 0 to 5 is passed on; for example, 6 is dropped without an error.
        /// </summary>
        public int ConfigInputUse {
            get {
                return inputuse;
            }
            set {
                if (!demo) {
                    if (value >= 0 && value < 6) {
                        WriteInputUse(value);
                    }
                } else {
                    inputuse = value;
                }
            }
        }
        /// <summary>
        /// In live mode only 0 to 9 is passed on, a wider range than ConfigInputUse.
        /// </summary>
        public int ConfigIO2Use {
            get {
                return io2use;
            }
            set {
                if (!demo) {
                    if (value >= 0 && value < 10) {
                        WriteIO2Use(value);
                    }
                } else {
                    io2use = value;
                }
            }
        }
        /// <summary>
        /// The test value &gt; 0.0 drops zero, negative values and NaN, because any comparison with
        /// NaN is false. In demo mode these values are stored anyway.
        /// </summary>
        public double FrequencyWaterCalibration {
            get {
                return frequencywatercal;
            }
            set {
                if (!demo) {
                    if (value > 0.0) {
                        WriteFrequencyWaterCalibration(value);
                    }
                } else {
                    frequencywatercal = value;
                }
            }
        }
        /// <summary>
        /// Same strict positive test as the water frequency calibration.
        /// </summary>
        public double FrequencyAirCalibration {
            get {
                return frequencyaircal;
            }
            set {
                if (!demo) {
                    if (value > 0.0) {
                        WriteFrequencyAirCalibration(value);
                    }
                } else {
                    frequencyaircal = value;
                }
            }
        }
        /// <summary>
        /// Amplitude calibrations use the same strict &gt; 0.0 test as the frequency ones.
        /// </summary>
        public double AmplitudeWaterCalibration {
            get {
                return amplitudewatercal;
            }
            set {
                if (!demo) {
                    if (value > 0.0) {
                        WriteAmplitudeWaterCalibration(value);
                    }
                } else {
                    amplitudewatercal = value;
                }
            }
        }
        public double AmplitudeAirCalibration {
            get {
                return amplitudeaircal;
            }
            set {
                if (!demo) {
                    if (value > 0.0) {
                        WriteAmplitudeAirCalibration(value);
                    }
                } else {
                    amplitudeaircal = value;
                }
            }
        }
        /// <summary>
        /// Temperature offsets have no range check. Negative values are passed through.
        /// </summary>
        public double ElectronicsTemperatureOffset {
            get {
                return electempoffset;
            }
            set {
                if (!demo) {
                    WriteElectronicsTemperatureOffset(value);
                } else {
                    electempoffset = value;
                }
            }
        }
        public double ResonatorTemperatureOffset {
            get {
                return restempoffset;
            }
            set {
                if (!demo) {
                    WriteResonatorTemperatureOffset(value);
                } else {
                    restempoffset = value;
                }
            }
        }
        public double MaterialTemperatureOffset {
            get {
                return materialtempoffset;
            }
            set {
                if (!demo) {
                    WriteMaterialTemperatureOffset(value);
                } else {
                    materialtempoffset = value;
                }
            }
        }
        /// <summary>
        /// The six temperature-compensation coefficients (frequency and amplitude, for electronics,
        /// resonator and material) each go to their own Write method unchecked.
        /// </summary>
        public double ElectronicsFrequencyCoefficient {
            get {
                return elecfreqcoeff;
            }
            set {
                if (!demo) {
                    WriteElectronicsFrequencyCoefficient(value);
                } else {
                    elecfreqcoeff = value;
                }
            }
        }
        public double ResonatorFrequencyCoefficient {
            get {
                return resfreqcoeff;
            }
            set {
                if (!demo) {
                    WriteResonatorFrequencyCoefficient(value);
                } else {
                    resfreqcoeff = value;
                }
            }
        }
        public double MaterialFrequencyCoefficient {
            get {
                return matfreqcoeff;
            }
            set {
                if (!demo) {
                    WriteMaterialFrequencyCoefficient(value);
                } else {
                    matfreqcoeff = value;
                }
            }
        }
        public double ElectronicsAmplitudeCoefficient {
            get {
                return elecampcoeff;
            }
            set {
                if (!demo) {
                    WriteElectronicsAmplitudeCoefficient(value);
                } else {
                    elecampcoeff = value;
                }
            }
        }
        public double ResonatorAmplitudeCoefficient {
            get {
                return resampcoeff;
            }
            set {
                if (!demo) {
                    WriteResonatorAmplitudeCoefficient(value);
                } else {
                    resampcoeff = value;
                }
            }
        }
        public double MaterialAmplitudeCoefficient {
            get {
                return matampcoeff;
            }
            set {
                if (!demo) {
                    WriteMaterialAmplitudeCoefficient(value);
                } else {
                    matampcoeff = value;
                }
            }
        }
        /// <summary>
        /// In live mode only 0 to 7 is accepted. Example: 8 fails value &lt; 8 and is dropped.
        /// </summary>
        public int AverageHoldDelay {
            get {
                return avholddelay;
            }
            set {
                if (!demo) {
                    if (value >= 0 && value < 8) {
                        WriteAverageHoldDelay(value);
                    }
                } else {
                    avholddelay = value;
                }
            }
        }
        /// <summary>
        /// Negative values are dropped in live mode. Zero and any positive value are sent.
        /// </summary>
        public int SmoothingTime {
            get {
                return smoothtime;
            }
            set {
                if (!demo) {
                    if (value >= 0) {
                        WriteSmoothTime(value);
                    }
                } else {
                    smoothtime = value;
                }
            }
        }
        /// <summary>
        /// Any string, including null, is handed to WriteMixerMask. There is no check here.
        /// </summary>
        public string MixerMask {
            get {
                return mixermask;
            }
            set {
                if (!demo) {
                    WriteMixerMask(value);
                } else {
                    mixermask = value;
                }
            }
        }
        /// <summary>
        /// The check uses &lt;=, so 50 is accepted and 51 is dropped.
        /// </summary>
        public int PositiveSlew {
            get {
                return slewpos;
            }
            set {
                if (!demo) {
                    if (value >= 0 && value <= 50) {
                        WritePositiveSlew(value);
                    }
                } else {
                    slewpos = value;
                }
            }
        }
        /// <summary>
        /// Same 0 to 50 inclusive range as PositiveSlew.
        /// </summary>
        public int NegativeSlew {
            get {
                return slewneg;
            }
            set {
                if (!demo) {
                    if (value >= 0 && value <= 50) {
                        WriteNegativeSlew(value);
                    }
                } else {
                    slewneg = value;
                }
            }
        }
        /// <summary>
        /// The autotrack time and deviation threshold are sent unchecked in live mode.
        /// </summary>
        public double AutotrackTime {
            get {
                return autotracktime;
            }
            set {
                if (!demo) {
                    WriteAutotrackTime(value);
                } else {
                    autotracktime = value;
                }
            }
        }
        public double AutotrackDeviationThreshold {
            get {
                return autotrackdeviationthreshold;
            }
            set {
                if (!demo) {
                    WriteAutotrackDeviationThreshold(value);
                } else {
                    autotrackdeviationthreshold = value;
                }
            }
        }
        /// <summary>
        /// Low and high include limits are set separately, and nothing here requires low to be at
        /// or below high.
        /// </summary>
        public double AverageIncludeLow {
            get {
                return averageincludelow;
            }
            set {
                if (!demo) {
                    WriteAverageIncludeLow(value);
                } else {
                    averageincludelow = value;
                }
            }
        }
        public double AverageIncludeHigh {
            get {
                return averageincludehigh;
            }
            set {
                if (!demo) {
                    WriteAverageIncludeHigh(value);
                } else {
                    averageincludehigh = value;
                }
            }
        }
        /// <summary>
        /// The unscaled include limits follow the same independent write pattern as the moisture
        /// include limits.
        /// </summary>
        public double UnscaledIncludeLow {
            get {
                return unscaledincludelow;
            }
            set {
                if (!demo) {
                    WriteUnscaledIncludeLow(value);
                } else {
                    unscaledincludelow = value;
                }
            }
        }
        public double UnscaledIncludeHigh {
            get {
                return unscaledincludehigh;
            }
            set {
                if (!demo) {
                    WriteUnscaledIncludeHigh(value);
                } else {
                    unscaledincludehigh = value;
                }
            }
        }
        /// <summary>
        /// No range check: any int is sent in live mode.
        /// </summary>
        public int ConfigAveragingMode {
            get {
                return configaveragingmode;
            }
            set {
                if (!demo) {
                    WriteConfigAveragingMode(value);
                } else {
                    configaveragingmode = value;
                }
            }
        }
        /// <summary>
        /// Accepts 0 to 4095, the 4096 values a 12-bit number can hold. Example: 4096 fails value
        /// &lt; 4096 and is dropped.
        /// </summary>
        public int DACVCO {
            set {
                if (!demo) {
                    if (value >= 0 && value < 4096) {
                        WriteDACVCO(value);
                    }
                } else {
                    dacvco = value;
                }
            }
        }
        public int DACAttenuator {
            set {
                if (!demo) {
                    if (value >= 0 && value < 4096) {
                        WriteDACAttenuator(value);
                    }
                } else {
                    dacattenuator = value;
                }
            }
        }
        /// <summary>
        /// Same 0 to 4095 limit as DACVCO, and also write-only.
        /// </summary>
        public int DACLoop1 {
            set {
                if (!demo) {
                    if (value >= 0 && value < 4096) {
                        WriteDACLoop1(value);
                    }
                } else {
                    dacloop1 = value;
                }
            }
        }
        /// <summary>
        /// The live branch calls WriteDACLoop2, while the demo branch stores into dacloop2.
        /// </summary>
        public int DACLoop2 {
            // Uses the same 0 to 4095 check as the other DAC setters.
            set {
                if (!demo) {
                    if (value >= 0 && value < 4096) {
                        WriteDACLoop2(value);
                    }
                } else {
                    dacloop2 = value;
                }
            }
        }
        /// <summary>
        /// Read-only, unlike DigitalIO2, which can also be set.
        /// </summary>
        public int DigitalInput {
            get {
                return digitalinput;
            }
        }
        /// <summary>
        /// Only 0 and 1 are sent in live mode. Example: 2 matches neither test and is dropped.
        /// </summary>
        public int DigitalIO2 {
            get {
                return digitalio2;
            }
            set {
                if (!demo) {
                    if (value == 0 || value == 1) {
                        WriteDigitalIO2(value);
                    }
                } else {
                    digitalio2 = value;
                }
            }
        }
        /// <summary>
        /// Read-only: id is never assigned by a property here.
        /// </summary>
        public string ID {
            get {
                return id;
            }
        }
        /// <summary>
        /// The name, including null, is passed to WriteSensorName unchecked.
        /// </summary>
        public string SensorName {
            get {
                return sensorname;
            }
            set {
                if (!demo) {
                    WriteSensorName(value);
                } else {
                    sensorname = value;
                }
            }
        }
        /// <summary>
        /// FlashWrites and CorruptCount are read-only counters.
        /// </summary>
        public int FlashWrites {
            get {
                return flashwrites;
            }
        }
        public int CorruptCount {
            get {
                return corruptcount;
            }
        }
        /// <summary>
        /// Accepts 0 to 4 in live mode. Example: 5 fails value &lt; 5 and is ignored.
        /// </summary>
        public int UnscaledType {
            get {
                return unscaledtype;
            }
            set {
                if (!demo) {
                    if (value >= 0 && value < 5) {
                        WriteUnscaledType(value);
                    }
                } else {
                    unscaledtype = value;
                }
            }
        }
        /// <summary>
        /// Also read by HasModbus, which needs it to contain HS0102.
        /// </summary>
        public string FirmwareVersion {
            get {
                return firmwareversion;
            }
        }
        public string FirmwareChecksum {
            get {
                return firmwarechecksum;
            }
        }
        /// <summary>
        /// All the moisture and unscaled readings from here on are getter-only views of the cached
        /// reading fields.
        /// </summary>
        public double RawMoisture {
            get {
                return rawmoisture;
            }
        }
        public double RawMoistureModeF {
            get {
                return rawmoisturemodef;
            }
        }
        public double RawMoistureModeA {
            get {
                return rawmoisturemodea;
            }
        }
        public double RawMoistureModeV {
            get {
                return rawmoisturemodev;
            }
        }
        public double RawMoistureModeE {
            get {
                return rawmoisturemodee;
            }
        }
        public double RawMoistureModeI {
            get {
                return rawmoisturemodei;
            }
        }
        public double FilteredMoisture {
            get {
                return filteredmoisture;
            }
        }
        public double FilteredMoistureModeF {
            get {
                return filteredmoisturemodef;
            }
        }
        public double FilteredMoistureModeA {
            get {
                return filteredmoisturemodea;
            }
        }
        public double FilteredMoistureModeV {
            get {
                return filteredmoisturemodev;
            }
        }
        public double FilteredMoistureModeE {
            get {
                return filteredmoisturemodee;
            }
        }
        public double FilteredMoistureModeI {
            get {
                return filteredmoisturemodei;
            }
        }
        public double AverageMoisture {
            get {
                return averagemoisture;
            }
        }
        public double AverageMoistureModeF {
            get {
                return averagemoisturemodef;
            }
        }
        public double AverageMoistureModeA {
            get {
                return averagemoisturemodea;
            }
        }
        public double AverageMoistureModeV {
            get {
                return averagemoisturemodev;
            }
        }
        public double AverageMoistureModeE {
            get {
                return averagemoisturemodee;
            }
        }
        public double AverageMoistureModeI {
            get {
                return averagemoisturemodei;
            }
        }
        public double RawUnscaled {
            get {
                return rawunscaled;
            }
        }
        public double RawUnscaledModeF {
            get {
                return rawunscaledmodef;
            }
        }
        public double RawUnscaledModeA {
            get {
                return rawunscaledmodea;
            }
        }
        public double RawUnscaledModeV {
            get {
                return rawunscaledmodev;
            }
        }
        public double RawUnscaledModeE {
            get {
                return rawunscaledmodee;
            }
        }
        public double RawUnscaledModeI {
            get {
                return rawunscaledmodei;
            }
        }
        /// <summary>
        /// RawUnscaled2 and FilteredUnscaled2 have no per-mode variants, unlike the other unscaled
        /// readings.
        /// </summary>
        public double RawUnscaled2 {
            get {
                return rawunscaled2;
            }
        }
        public double FilteredUnscaled {
            get {
                return filteredunscaled;
            }
        }
        public double FilteredUnscaledModeF {
            get {
                return filteredunscaledmodef;
            }
        }
        public double FilteredUnscaledModeA {
            get {
                return filteredunscaledmodea;
            }
        }
        public double FilteredUnscaledModeV {
            get {
                return filteredunscaledmodev;
            }
        }
        public double FilteredUnscaledModeE {
            get {
                return filteredunscaledmodee;
            }
        }
        public double FilteredUnscaledModeI {
            get {
                return filteredunscaledmodei;
            }
        }
        public double FilteredUnscaled2 {
            get {
                return filteredunscaled2;
            }
        }

        public double AverageUnscaled {
            get {
                return averageunscaled;
            }
        }
        public double AverageUnscaledModeF {
            get {
                return averageunscaledmodef;
            }
        }
        public double AverageUnscaledModeA {
            get {
                return averageunscaledmodea;
            }
        }
        public double AverageUnscaledModeV {
            get {
                return averageunscaledmodev;
            }
        }
        public double AverageUnscaledModeE {
            get {
                return averageunscaledmodee;
            }
        }
        public double AverageUnscaledModeI {
            get {
                return averageunscaledmodei;
            }
        }
        /// <summary>
        /// A read-only reading, separate from the Brix coefficients above.
        /// </summary>
        public double BRIX {
            get {
                return brix;
            }
        }
        public double Strain {
            get {
                return strain;
            }
        }
        /// <summary>
        /// The three temperature readings are read-only. The offsets above are set through their
        /// own properties.
        /// </summary>
        public double ElectronicsTemperature {
            get {
                return electemp;
            }
        }
        public double ResonatorTemperature {
            get {
                return restemp;
            }
        }
        public double MaterialTemperature {
            get {
                return mattemp;
            }
        }
        public double MinimumTemperature {
            get {
                return mintemp;
            }
        }
        public double MaximumTemperature {
            get {
                return maxtemp;
            }
        }
        public int AveragingStatus {
            get {
                return averagingstatus;
            }
        }
        public string SensorStatus {
            get {
                return sensorstatus;
            }
        }
        /// <summary>
        /// Write-only: there is no getter, and a live write goes to WriteRemoteLoop unchecked.
        /// </summary>
        public double RemoteLoop {
            set {
                if (!demo) {
                    WriteRemoteLoop(value);
                } else {
                    remoteloop = value;
                }
            }
        }
        public int AutoTrackStatus {
            get {
                return autotrackstatus;
            }
        }
        /// <summary>
        /// The autotrack value and deviation, for all modes, are read-only.
        /// </summary>
        public double AutotrackValue {
            get {
                return autotrackvalue;
            }
        }
        public double AutotrackValueModeF {
            get {
                return autotrackvaluemodef;
            }
        }
        public double AutotrackValueModeA {
            get {
                return autotrackvaluemodea;
            }
        }
        public double AutotrackValueModeV {
            get {
                return autotrackvaluemodev;
            }
        }
        public double AutotrackValueModeE {
            get {
                return autotrackvaluemodee;
            }
        }
        public double AutotrackValueModeI {
            get {
                return autotrackvaluemodei;
            }
        }
        public double AutotrackDeviation {
            get {
                return autotrackdeviation;
            }
        }
        public double AutotrackDeviationModeF {
            get {
                return autotrackdeviationmodef;
            }
        }
        public double AutotrackDeviationModeA {
            get {
                return autotrackdeviationmodea;
            }
        }
        public double AutotrackDeviationModeV {
            get {
                return autotrackdeviationmodev;
            }
        }
        public double AutotrackDeviationModeE {
            get {
                return autotrackdeviationmodee;
            }
        }
        public double AutotrackDeviationModeI {
            get {
                return autotrackdeviationmodei;
            }
        }
        public string LogData {
            get {
                return logdata;
            }
        }
        /// <summary>
        /// Accepts 0 to 5 in live mode. Values outside that range are dropped.
        /// </summary>
        public int DSPType {
            get {
                return dsptype;
            }
            set {
                if (!demo) {
                    if (value >= 0 && value < 6) {
                        WriteDSPType(value);
                    }
                } else {
                    dsptype = value;
                }
            }
        }
        /// <summary>
        /// This setter never calls a Write method, so in live mode the value stays only in this
        /// object.
        /// </summary>
        public int ConfigHydroLabMeasurementTime {
            get {
                return confighydrolabmeasurementtime;
            }
            set {
                confighydrolabmeasurementtime = value;
            }
        }
        /// <summary>
        /// The material temperature alarm limits are set independently, with no low-below-high
        /// check.
        /// </summary>
        public double ConfigMaterialTempLowAlarm {
            get {
                return configMaterialTempLowAlarm;
            }
            set {
                if (!demo) {
                    WriteConfigMaterialTempLowAlarm(value);
                } else {
                    configMaterialTempLowAlarm = value;
                }
            }
        }
        public double ConfigMaterialTempHighAlarm {
            get {
                return configMaterialTempHighAlarm;
            }
            set {
                if (!demo) {
                    WriteConfigMaterialTempHighAlarm(value);
                } else {
                    configMaterialTempHighAlarm = value;
                }
            }
        }
        public string ConfigCalibrationName {
            get {
                return configCalibrationName;
            }
            set {
                if (!demo) {
                    WriteConfigCalibrationName(value);
                } else {
                    configCalibrationName = value;
                }
            }
        }
        /// <summary>
        /// Takes a Guid, which is a value type, so null cannot be passed.
        /// </summary>
        public Guid CurrentCalibrationInUse {
            get {
                return currentCalibrationInUse;
            }
            set {
                if (!demo) {
                    WriteCurrentCalibrationInUse(value);
                } else {
                    currentCalibrationInUse = value;
                }
            }
        }
        /// <summary>
        /// Sends 0 as the first argument, then the type, with no range check.
        /// </summary>
        public int ConfigCalibrationType {
            get {
                return configCalibrationType;
            }
            set {
                if (!demo) {
                    WriteConfigCalibrationType(0, value);
                } else {
                    configCalibrationType = value;
                }
            }
        }
        /// <summary>
        /// Like ConfigCalibrationType, it passes 0 first and the value second.
        /// </summary>
        public int ConfigCalibrationRules {
            get {
                return configCalibrationRules;
            }
            set {
                if (!demo) {
                    WriteConfigCalibrationRules(0, value);
                } else {
                    configCalibrationRules = value;
                }
            }
        }
        public int ProductType {
            get {
                return producttype;
            }
        }
        public string AlarmMode {
            get {
                return alarmMode;
            }
            set {
                if (!demo) {
                    WriteAlarmMode(value);
                } else {
                    alarmMode = value;
                }
            }
        }
        /// <summary>
        /// The four secondary-protocol setters send their values without checking HasModbus or any
        /// range.
        /// </summary>
        public int ConfigSecondaryProtocol {
            get {
                return configSecondaryProtocol;
            }
            set {
                if (!demo) {
                    WriteConfigSecondaryProtocol(value);
                } else {
                    configSecondaryProtocol = value;
                }
            }
        }
        public int ConfigSecondaryProtocolBaudRate {
            get {
                return configSecondaryProtocolBaudRate;
            }
            set {
                if (!demo) {
                    WriteConfigSecondaryProtocolBaudRate(value);
                } else {
                    configSecondaryProtocolBaudRate = value;
                }
            }
        }
        public int ConfigSecondaryProtocolParity {
            get {
                return configSecondaryProtocolParity;
            }
            set {
                if (!demo) {
                    WriteConfigSecondaryProtocolParity(value);
                } else {
                    configSecondaryProtocolParity = value;
                }
            }
        }
        public int ConfigSecondaryProtocolAddress {
            get {
                return configSecondaryProtocolAddress;
            }
            set {
                if (!demo) {
                    WriteConfigSecondaryProtocolAddress(value);
                } else {
                    configSecondaryProtocolAddress = value;
                }
            }
        }
        public double FilterInclude {
            get {
                return filterInclude;
            }
            set {
                if (!demo) {
                    WriteFilterInclude(value);
                } else {
                    filterInclude = value;
                }
            }
        }
        public int FilterSeedPoint {
            get {
                return filterSeedPoint;
            }
            set {
                if (!demo) {
                    WriteFilterSeedPoint(value);
                } else {
                    filterSeedPoint = value;
                }
            }
        }
        public string ResonatorParameters {
            get {
                return resonatorparameters;
            }
        }
        public string ResonatorGraph {
            get {
                return resonatorgraph;
            }
        }
        /// <summary>
        /// Read-only here; its value decides IsModeRestricted.
        /// </summary>
        public SensorConfig CustomConfigs {
            get {
                return customconfigs;
            }
        }
        public int SensorAddress {
            get {
                return sensoraddress;
            }
        }
        public HydroLink Communications {
            get {
                return hydrolinkcomms;
            }
        }
        /// <summary>
        /// Set by ActionAverageON and ActionAverageOFF.
        /// </summary>
        public bool IsAveraging { get; set; }
        /// <summary>
        /// The values ReadSelectedLiveData reads.
        /// </summary>
        public System.Collections.Generic.List<LiveDataType> LiveDataRequired { get; set; }
        /// <summary>
        /// HS0102 firmware measures in the modes F, A, V, E and I.
        /// </summary>
        public bool IsMultiMode {
            // Worked out again on every read by calling IsHS0102; nothing is cached.
            get {
                return IsHS0102();
            }
        }
        /// <summary>
        /// Configurations that output in one fixed mode only.
        /// </summary>
        public bool IsModeRestricted {
            // True only for the three listed SensorConfig values, and recomputed from
            // customconfigs on every read. When it is true, the output-variable setters always
            // send a mode.
            get {
                return customconfigs == SensorConfig.HS0089Flow
                    || customconfigs == SensorConfig.HS0102HydrobusFlow8
                    || customconfigs == SensorConfig.HS0102WeighScale;
            }
        }
        /// <summary>
        /// Modbus (parameters 328 to 331) came with HS0102 v1.11.
        /// </summary>
        public bool HasModbus {
            // && short-circuits, so a null FirmwareVersion returns false before Contains is
            // called, which would otherwise throw. string.Contains compares ordinally, so case
            // matters: hs0102 does not match.
            get {
                return FirmwareVersion != null && FirmwareVersion.Contains("HS0102") && GetFirmwareVersionNumber() >= 1.11;
            }
        }
        public bool Has2AnalogueOutputs {
            // Passes through HasAnalogueOutput2 on each read.
            get {
                return HasAnalogueOutput2();
            }
        }
        /// <summary>
        /// A Brix-only sensor gives Brix rather than moisture by default.
        /// </summary>
        public bool IsBrixDefault {
            // Passes through IsBrixOnly on each read, so it is always recomputed.
            get {
                return IsBrixOnly();
            }
        }
    }
}
