using System;
using System.ComponentModel;
using System.Linq;

namespace SensorClass
{
    public partial class Sensor
    {
        #region Structures and Delegates
        /// <summary>
        /// Passed by ref to TaskFinished, so a handler's changes to this struct are seen by the
        /// code that raised the callback. A by-value copy would drop them.
        /// </summary>
        public struct SensorUpdate
        {
            public HydroLinkProtocol.HydroLink.MessageType MessageTyperequired;
            public SensorClass.Sensor.Parameter SendParameter;
            /// <summary>
            /// This only hides the field from editor member lists. Being internal already keeps it
            /// out of reach of code outside this assembly.
            /// </summary>
            [EditorBrowsable(EditorBrowsableState.Never)] //To stop this being visible when used in VB from VB6
            internal int ParamNumber;
            /// <summary>
            /// Typed as Object because the value's type depends on SendParameter. Over COM interop
            /// it is marshalled as a VARIANT.
            /// </summary>
            public Object ReturnValue;
        }
        #endregion

        #region Delegates and Events
        /// <summary>
        /// Used to report that a queued task has finished.
        /// </summary>
        public delegate void TaskFinished(ref SensorUpdate SensorValueUpdated);

        /// <summary>
        /// Raised once when a restore ends, with the overall result.
        /// </summary>
        public delegate void RestoreSensorCompleteDelegate(bool Success);

        /// <summary>
        /// Reports restore progress as an integer while the restore runs.
        /// </summary>
        public delegate void RestoreSensorProgressDelegate(int Progress);

        /// <summary>
        /// Reports firmware upgrade progress as an integer during the upgrade.
        /// </summary>
        public delegate void SensorFirmwareUpdateDelegate(int Progress);

        public delegate void SensorUpgradeCompleteDelegate(bool Success);
        #endregion

        /// <summary>
        /// Defines the list of commands that are currently implemented.
        /// </summary>
        public enum Parameter
        {
            /// <summary>
            /// Every member has an explicit number, so the values are fixed. Add new commands with
            /// new numbers at the end. Never renumber existing ones, because integer values held by
            /// COM or VB callers would then name a different command.
            /// </summary>
            CALIBCOEFFA = 0,
            CALIBCOEFFB = 1,
            CALIBCOEFFC = 2,
            CALIBSSD = 3,
            BRIXCOEFFA = 4,
            BRIXCOEFFB = 5,
            BRIXCOEFFC = 6,
            BRIXCOEFFD = 7,
            CONFIGOUTPUTTYPE = 8,
            OUTPUTVARIABLE = 9,
            OUTPUT2VARIABLE = 10,
            OUTPUTLOWMOISTURE = 11,
            OUTPUTHIGHMOISTURE = 12,
            INPUTUSE = 13,
            IO2USE = 14,
            FREQUENCYWATERCAL = 15,
            FREQUENCYAIRCAL = 16,
            AMPLITUDEWATERCAL = 17,
            AMPLITUDEAIRCAL = 18,
            ELECTEMPOFFSET = 19,
            RESTEMPOFFSET = 20,
            MATERIALTEMPOFFSET = 21,
            ELECFREQCOEFF = 22,
            RESFREQCOEFF = 23,
            MATERIALFREQCOEFF = 24,
            ELECAMPCOEFF = 25,
            RESAMPCOEFF = 26,
            MATAMPCOEFF = 27,
            AVHOLDDELAY = 28,
            SMOOTHTIME = 29,
            MIXERMASK = 30,
            SLEWPOS = 31,
            SLEWNEG = 32,
            AUTOTRACKTIME = 33,
            AUTOTRACKDEVIATIONTHRESHOLD = 34,
            AVERAGEINCLUDELOW = 35,
            AVERAGEINCLUDEHIGH = 36,
            UNSCALEDINCLUDELOW = 37,
            UNSCALEDINCLUDEHIGH = 38,
            DACVCO = 39,
            DACLOOP1 = 40,
            DACLOOP2 = 41,
            DIGITALINPUT = 42,
            DIGITALIO2 = 43,
            ID = 44,
            FLASHWRITES = 45,
            SENSORNAME = 46,
            MINTEMP = 47,
            MAXTEMP = 48,
            DACATTENUATOR = 49,
            PLLPOWER = 50,
            CORRUPTCOUNT = 51,
            UNSCALEDTYPE = 52,
            RAWUNSCALED2 = 53,
            FILTEREDUNSCALED2 = 54,
            UNSCALEDTYPE2 = 55,
            FIRMWAREVERSION = 56,
            FIRMWARECHECKSUM = 57,
            RAWMOISTURE = 58,
            FILTEREDMOISTURE = 59,
            AVERAGEMOISTURE = 60,
            RAWUNSCALED = 61,
            FILTEREDUNSCALED = 62,
            AVERAGEUNSCALED = 63,
            BRIX = 64,
            STRAIN = 65,
            CONFIGORBARMTYPE = 66,
            ELECTEMP = 67,
            RESTEMP = 68,
            MATTEMP = 69,
            AVERAGINGSTATUS = 70,
            SENSORSTATUS = 71,
            REMOTELOOP = 72,
            AUTOTRACKVALUE = 73,
            AUTOTRACKDEVIATION = 74,
            LOGDATA = 75,
            DSPTYPE = 76,
            CONFIGHYDROLABMEASUREMENTTIME = 77,
            PRODUCTTYPE = 78,
            FASTTRENDRAWUNSCALED = 79,
            FASTTRENDRAWMOISTURE = 80,
            FASTTRENDSMOOTHUNSCALED = 81,
            FASTTRENDSMOOTHMOISTURE = 82,
            FASTTRENDAVERAGEUNSCALED = 83,
            FASTTRENDAVERAGEMOISTURE = 84,
            SLOWTRENDRAWUNSCALED = 85,
            SLOWTRENDRAWMOISTURE = 86,
            SLOWTRENDSMOOTHUNSCALED = 87,
            SLOWTRENDSMOOTHMOISTURE = 88,
            SLOWTRENDAVERAGEUNSCALED = 89,
            SLOWTRENDAVERAGEMOISTURE = 90,
            MIXERTRENDRAWMOISTURE = 91,
            FASTTRENDRAWUNSCALED2 = 92,
            FASTTRENDSMOOTHUNSCALED2 = 93,
            DATALOG = 94,
            DATALOGEXTENDED = 95,
            DATALOGDOUBLEEXTENDED = 96,
            DATALOGMULTIPLE = 97,
            DATALOGMULTIPLE2 = 98,
            CONFIGOUTPUTVARIABLE = 99,
            CONFIGOUTPUTVARIABLE2 = 100,
            COMMITTOFLASH = 101,
            AVERAGEON = 102,
            AVERAGEOFF = 103,
            CALIBRATESTATUS = 104,
            CALIBRATE = 105,
            CHANGEADDRESS = 106,
            LOOPBACK = 107,
            RESONATORGRAPH = 108,
            RESONATORPARAMETERS = 109,
            SIGNALPARAMETERS = 110,
            MINMAXTEMP = 111,
            HARDWARESTATUS = 112,
            BINARYPARAMETERS = 113,
            RESETMINMAXTEMP = 114,
            HARDWAREDIAGNOSTIC = 115,
            MAKEVIRGIN = 116,
            SETPRODUCTTYPE = 117,
            SETPASSWORDSTATUS = 118,
            SETPASSWORD = 119,
            UPDATEFLASH = 120,
            WRITEFLASH = 121,
            SETSTATION = 122,
        }

        /// <summary>
        /// This enum is not marked [Flags], so ToString on a value not listed here gives only the
        /// number.
        /// </summary>
        public enum Product {
            /// <summary>
            /// Zero is the default for an unset field of this type.
            /// </summary>
            Undefined = 0x0,
            Orbiter = 0x10,
            HydroTrac = 0x20,
            HydroProbeSE = 0x28,
            HydroMix = 0x40,
            /// <summary>
            /// Each variant is its family's base value plus a small offset. For example 0x44 = 0x40
            /// + 0x04, 0x48 = 0x40 + 0x08 and 0x4C = 0x40 + 0x0C, and the HydroProbe range repeats
            /// this with 0x104 and 0x108. Keep this spacing when adding variants.
            /// </summary>
            HydroMixATEX = 0x44,
            HydroMixXT = 0x48,
            HydroMixXTATEX = 0x4C,
            HydroLab = 0x80,
            HydroProbe = 0x100,
            HydroProbeATEX = 0x104,
            HydroProbeXT = 0x108,
            HiTempProbe = 0x201,
            HiTempMix = 0x202,
            eTraceMix = 0x400,
        }

        /// <summary>
        /// Numbered from zero with UNSPECIFIED last. An uninitialised SensorConfig is therefore
        /// HP02V1, not UNSPECIFIED, so set it explicitly when the hardware is unknown.
        /// </summary>
        public enum SensorConfig {
            HP02V1 = 0,
            HP02V2 = 1,
            HP03 = 2,
            HM05V1PRE15 = 3,
            HM05V1POST15 = 4,
            HM06 = 5,
            HM07 = 6,
            HT01 = 7,
            HT02 = 8,
            HPORBPRE214 = 9,
            HPORBPOST214 = 10,
            HPORB2 = 11,
            HL01 = 12,
            HL02 = 13,
            HP04 = 14,
            HM08 = 15,
            HMXT = 16,
            HPORB3 = 17,
            HPSE2 = 18,
            HPSE3 = 19,
            HT03 = 20,
            HPXT2 = 21,
            HIGHTEMPPROBE = 22,
            HIGHTEMPMIX = 23,
            HMHT_FS = 24,
            HMHT_EX = 25,
            HMHT_EX_FS = 26,
            HPXT_EX = 27,
            HMXT_EX = 28,
            HMXT_FS = 29,
            HMXT_EX_FS = 30,
            ETM01 = 31,
            CMP01 = 32,
            HPBX01 = 33,
            /// <summary>
            /// Keep this as the highest value; insert new configs before it only if callers never
            /// store these numbers.
            /// </summary>
            UNSPECIFIED = 34,
        }
    } //Sensor
}
