/*
 * Declares the value types, callback signatures and enumerations nested in the partial Sensor
 * class, so other code refers to them as Sensor.Parameter, Sensor.SensorUpdate and so on.
 * SensorUpdate bundles a message type, a parameter and an untyped result. The TaskFinished
 * delegate hands a SensorUpdate over by reference, so a handler works on the caller's own copy.
 * The other four delegates report either an int progress value or a bool outcome. Every
 * enumeration member has an explicit value or aliases another name, so moving or inserting members
 * never renumbers the rest.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace SensorClass
{
    public partial class Sensor
    {
        #region Structures and Delegates
        /// <summary>
        /// A mutable struct, so assignment and by-value passing make independent copies. A change
        /// made to a copy never reaches the original unless the struct travels by ref, as it does
        /// in TaskFinished.
        /// </summary>
        public struct SensorUpdate
        {
            /// <summary>
            /// Its type comes from HydroLinkProtocol.HydroLink, so the assembly holding that type
            /// must be referenced for this struct to compile.
            /// </summary>
            public HydroLinkProtocol.HydroLink.MessageType MessageTyperequired;
            /// <summary>
            /// Written with its full name, although inside Sensor the short name Parameter resolves
            /// to the same enum declared below.
            /// </summary>
            public SensorClass.Sensor.Parameter SendParameter;
            [EditorBrowsable(EditorBrowsableState.Never)] //To stop this being visible when used in VB from VB6
            internal int ParamNumber;
            /// <summary>
            /// Declared as Object, so a numeric result is boxed when stored. A reader must cast it
            /// back to the exact boxed type: unboxing a stored int as a double, for example, throws
            /// InvalidCastException. In a fresh default struct it is null.
            /// </summary>
            public Object ReturnValue;
        }
        #endregion

        #region Delegates and Events
        /// <summary>
        /// The parameter is ref, so a handler receives the caller's SensorUpdate itself rather than
        /// a copy. Any field the handler sets, such as ReturnValue, is visible to the caller once
        /// the call returns. Because it is ref, the argument must be an assignable variable such as
        /// a local, field or array element, never a property or a new expression.
        /// </summary>
        public delegate void TaskFinished(ref SensorUpdate SensorValueUpdated);

        /// <summary>
        /// Carries only a success flag; no error detail travels with it.
        /// </summary>
        public delegate void RestoreSensorCompleteDelegate(bool Success);

        /// <summary>
        /// Progress is a bare int, and nothing in this file fixes its range or unit.
        /// </summary>
        public delegate void RestoreSensorProgressDelegate(int Progress);

        /// <summary>
        /// Has the same signature as RestoreSensorProgressDelegate, yet the two are distinct
        /// delegate types. An instance of one cannot be assigned to a variable of the other; the
        /// target method has to be bound again.
        /// </summary>
        public delegate void SensorFirmwareUpdateDelegate(int Progress);

        /// <summary>
        /// Matches RestoreSensorCompleteDelegate in signature but, like the progress pair, is not
        /// convertible to it. One method can still be bound to both types.
        /// </summary>
        public delegate void SensorUpgradeCompleteDelegate(bool Success);
        #endregion

        /// <summary>
        /// Defines the list of commands that are currently implemented.
        /// </summary>
        public enum Parameter
        {
            /// <summary>
            /// Values run from 0 to 123 in steps of one with no gaps or repeats, so each int in
            /// that range maps back to exactly one name. CALIBCOEFFA, being 0, is what an
            /// unassigned Parameter field holds. An int outside 0 to 123 still casts to Parameter
            /// without error, but Enum.IsDefined returns false for it and ToString gives the
            /// digits.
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
            /// <summary>
            /// The last member. A member appended without a value gets 124 from the compiler, one
            /// more than this.
            /// </summary>
            CONFIGAVERAGINGMODE = 123,
        }

        /// <summary>
        /// Product type codes as the sensor reports them (parameter 78).
        /// </summary>
        public enum ProductTypes
        {
            /// <summary>
            /// The only member. Any other code cast to ProductTypes is legal C#, but it has no
            /// name, so ToString returns the number.
            /// </summary>
            HS0103 = 0x40,
        }

        /// <summary>
        /// Calibration table to query.
        /// </summary>
        public enum CalibrationQueryRange
        {
            /// <summary>
            /// The only member, and also the enum's zero, so default(CalibrationQueryRange) and any
            /// unassigned field read as WATER.
            /// </summary>
            WATER = 0,
        }

        /// <summary>
        /// Not marked [Flags], so ToString on a value built by combining members with | prints a
        /// plain number unless the result equals a named member. For example, 0x40 | 0x04 is 0x44
        /// and prints as HydroMixATEX.
        /// </summary>
        public enum Product {
            /// <summary>
            /// Zero, so default(Product) reads as Undefined.
            /// </summary>
            Undefined = 0x0,
            Orbiter = 0x10,
            HydroTrac = 0x20,
            HydroProbeSE = 0x28,
            /// <summary>
            /// The ATEX and XT entries sit 0x4 and 0x8 above their base entry. HydroMix is 0x40,
            /// HydroMixATEX 0x44, HydroMixXT 0x48, and HydroMixXTATEX 0x4C, which is 0x40 + 0x4 +
            /// 0x8. HydroProbe at 0x100 uses the same offsets with 0x104 and 0x108.
            /// </summary>
            HydroMix = 0x40,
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
            /// <summary>
            /// eTrace and Unknown below are aliases, not new values: eTrace equals eTraceMix
            /// (0x400) and Unknown equals Undefined (0). When two names share a value,
            /// Enum.ToString returns one of them without a documented choice. Compare Product
            /// values, not their name strings.
            /// </summary>
            eTrace = eTraceMix,
            Unknown = Undefined,
            /// <summary>
            /// Declared after the aliases, yet 0x50 and 0x54 fall numerically between
            /// HydroMixXTATEX and HydroLab. With explicit values, declaration order has no effect
            /// on numbering.
            /// </summary>
            HydroMix2 = 0x50,
            HydroMix2Wire = 0x54,
            HyProMix = 0x800,
            Hy4000 = 0x1000,
        }

        /// <summary>
        /// Zero here is HP02V1, not UNSPECIFIED, so an uninitialised SensorConfig reads as HP02V1.
        /// Code that needs a no-configuration state must assign UNSPECIFIED (34) itself.
        /// </summary>
        public enum SensorConfig {
            /// <summary>
            /// Values 0 to 34 run in steps of one up to UNSPECIFIED, with no gaps or repeats.
            /// </summary>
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
            UNSPECIFIED = 34,
            // Names used by the other parts. NONE and None are UNSPECIFIED, HP01 is HPBX01; every
            // other name is a configuration of its own.
            NONE = UNSPECIFIED,
            /// <summary>
            /// NONE and None differ only in case. C# treats them as separate names, but both hold
            /// 34, so a case-insensitive Enum.Parse of "none" yields the same value whichever name
            /// it matches.
            /// </summary>
            None = UNSPECIFIED,
            HP01 = HPBX01,
            /// <summary>
            /// From here the explicit values continue without gaps or repeats, 35 through 192, so
            /// AdvancedBrixOnly is 35 and HT15V3POST214 ends the run at 192. A member appended
            /// without a value would get 193.
            /// </summary>
            AdvancedBrixOnly = 35,
            BP01 = 36,
            BRIXVALUES10BIT = 37,
            BasicInorganicsMicrowaveFeedDownwardLooking = 38,
            BasicInorganicsMicrowaveFeedDownwardLookingNoDensity = 39,
            BasicInorganicsMicrowaveFeedForwardLooking = 40,
            BasicInorganicsMicrowaveFeedForwardLookingFourModes = 41,
            BasicInorganicsMicrowaveFeedForwardLookingNoDensity = 42,
            BasicInorganicsVPortDownwardLooking = 43,
            BasicInorganicsVPortDownwardLookingFourModes = 44,
            BasicInorganicsVPortDownwardLookingNoDensity = 45,
            BasicInorganicsVPortForwardLooking = 46,
            BasicInorganicsVPortForwardLookingFourModes = 47,
            BasicInorganicsVPortForwardLookingNoDensity = 48,
            BasicOrganicsIndicatorMicrowaveFeedDownwardLooking = 49,
            BasicOrganicsIndicatorMicrowaveFeedDownwardLookingFourModes = 50,
            BasicOrganicsIndicatorMicrowaveFeedDownwardLookingNoDensity = 51,
            BasicOrganicsIndicatorMicrowaveFeedForwardLooking = 52,
            BasicOrganicsIndicatorMicrowaveFeedForwardLookingFourModes = 53,
            BasicOrganicsIndicatorMicrowaveFeedForwardLookingNoDensity = 54,
            BasicOrganicsIndicatorVPortDownwardLooking = 55,
            BasicOrganicsIndicatorVPortDownwardLookingFourModes = 56,
            BasicOrganicsIndicatorVPortDownwardLookingNoDensity = 57,
            BasicOrganicsIndicatorVPortForwardLooking = 58,
            BasicOrganicsIndicatorVPortForwardLookingFourModes = 59,
            BasicOrganicsIndicatorVPortForwardLookingNoDensity = 60,
            BasicOrganicsMicrowaveFeedDownwardLooking = 61,
            BasicOrganicsMicrowaveFeedDownwardLookingFourModes = 62,
            BasicOrganicsMicrowaveFeedDownwardLookingNoDensity = 63,
            BasicOrganicsMicrowaveFeedForwardLooking = 64,
            BasicOrganicsMicrowaveFeedForwardLookingFourModes = 65,
            BasicOrganicsMicrowaveFeedForwardLookingNoDensity = 66,
            BasicOrganicsVPortDownwardLooking = 67,
            BasicOrganicsVPortDownwardLookingFourModes = 68,
            BasicOrganicsVPortDownwardLookingNoDensity = 69,
            BasicOrganicsVPortForwardLooking = 70,
            BasicOrganicsVPortForwardLookingFourModes = 71,
            BasicOrganicsVPortForwardLookingNoDensity = 72,
            BrileviaMa100 = 73,
            BrileviaMa101 = 74,
            Brix = 75,
            Brix1 = 76,
            Brix2 = 77,
            Brix3 = 78,
            BrixAutoTrack = 79,
            C9 = 80,
            CombinedBinFipTrend = 81,
            CompactType3INOX = 82,
            DROPVALUES10BIT = 83,
            ExtendedBrixConfig = 84,
            ExtendedBrixConfig2 = 85,
            FilterOf10 = 86,
            Forrced0x28 = 87,
            GroundwaterConfig = 88,
            HI0063 = 89,
            HI0065 = 90,
            HI0067 = 91,
            HI0091 = 92,
            HS0061 = 93,
            HS0089AO = 94,
            HS0089Flow = 95,
            HS0089FlowCharterComms = 96,
            HS0089Mineral = 97,
            HS0089ModeSelect = 98,
            HS0089ModeSelectRaw = 99,
            HS0089Strains = 100,
            HS0102AO = 101,
            HS0102AnalogueOutputRawMoistureV3_0AllParamsSimple = 102,
            HS0102AnalogueOutputRawMoistureV3_0SimpleLC = 103,
            HS0102AnalogueOutputRawMoistureV3_0SimpleRL = 104,
            HS0102BrixOnly = 105,
            HS0102CVHA1000 = 106,
            HS0102CVHA1000_HS0105 = 107,
            HS0102CVHA2000 = 108,
            HS0102CVHA600 = 109,
            HS0102CVHADTS = 110,
            HS0102CVHARAP1000 = 111,
            HS0102CVHARAP600 = 112,
            HS0102HydrobusFlow8 = 113,
            HS0102InlineMulti = 114,
            HS0102Mineral = 115,
            HS0102Multi = 116,
            HS0102MultiMaster = 117,
            HS0102MultiRaw = 118,
            HS0102MultiRawMaster = 119,
            HS0102MultiRawSlave = 120,
            HS0102MultiSlave = 121,
            HS0102RawMoisture = 122,
            HS0102Unscaled = 123,
            HS0102WeighScale = 124,
            HSH_Resonator = 125,
            HSR_Resonator = 126,
            HS_RT_CSTM_CFG_CB30 = 127,
            HS_RT_CSTM_CFG_CB30i = 128,
            HS_RT_CSTM_CFG_CBM10 = 129,
            HS_RT_CSTM_CFG_CIC = 130,
            HS_RT_CSTM_CFG_HS_LEVEL = 131,
            HS_RT_CSTM_CFG_HS_LEVEL_HT = 132,
            HydroReturnConfig = 133,
            HydrolateConfig = 134,
            K9 = 135,
            Length2_Analogue1 = 136,
            Length2_Analogue2_Digital1Warning = 137,
            Length2_Digital1Warning = 138,
            Length3_Analogue1 = 139,
            Length3_Digital1Warning = 140,
            Luyten = 141,
            M2 = 142,
            M6 = 143,
            M7 = 144,
            M9 = 145,
            MeasureModeAutomatic = 146,
            Moisture = 147,
            NEW_SOFBIXVALUES8BIT = 148,
            OGP = 149,
            SEN_CF_HTW_MODE = 150,
            SEN_CF_MODEL_6 = 151,
            SEN_CF_MODE_MLF = 152,
            SEN_CF_MODE_RSTRCT = 153,
            SEN_IHUB_MODEL = 154,
            SEN_MODEL_54 = 155,
            SINGLEMAT = 156,
            SOFBIXVALUES8TO24BIT = 157,
            SOFBIXVALUESOUTPUT0TO10V = 158,
            SOFBIXVALUESOUTPUT4TO20ma = 159,
            STANDARD10BIT = 160,
            ScratchBoardConfig = 161,
            SixInch = 162,
            StandardBrixOnlyConfig = 163,
            T6 = 164,
            T7 = 165,
            T9 = 166,
            TEMPCNFG2 = 167,
            TalnorioMa101 = 168,
            VR25NDRGBD = 169,
            VR25NDRGBDBS = 170,
            VR25NDRGBDPLUS = 171,
            VR25NDRGBDPLUSBS = 172,
            VR25RFA = 173,
            VR9025BRIX = 174,
            VR9025BRIXRB = 175,
            VS25ADBRIX = 176,
            VS25ADBRIXRB = 177,
            VS30RF_BRIX = 178,
            VS30RF_BRIX_RB = 179,
            ZalrinorAutomatic = 180,
            /// <summary>
            /// These entries follow ZalrinorAutomatic and take the next numbers, 181 upward,
            /// continuing the same sequence.
            /// </summary>
            HM05V2PRE214 = 181,
            HM05V2POST214 = 182,
            HM14 = 183,
            HM54V1POST214 = 184,
            HP05 = 185,
            HP05V1POST214 = 186,
            HT15V1PRE214 = 187,
            HT15V1POST214 = 188,
            HT15V2PRE214 = 189,
            HT15V2POST214 = 190,
            HT15V3PRE214 = 191,
            HT15V3POST214 = 192,
        }
    } //Sensor
}
