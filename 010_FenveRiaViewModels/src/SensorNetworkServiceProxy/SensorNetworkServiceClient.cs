/*
 * Typed WCF client for the sensor network service: each public method forwards its arguments
 * unchanged to the matching operation on base.Channel and returns that operation's result. The
 * operations cover HydroLink connections and baud rates, sensor discovery, flash memory,
 * configuration reads and writes, calibration actions, coefficients and points, diagnostics,
 * hardware I/O, trends, live values and averaging. The client keeps no state beyond what
 * ClientBase holds. As with any ClientBase, a channel that has faulted cannot be reused, so
 * callers need a new instance after a communication failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;

using SensorClass;
using HydroLinkProtocol;
using SensorCommunication.Contracts;

namespace FenveRia.ViewModels.SensorNetworkServiceProxy
{
    /// <summary>
    /// Client of the sensor communications service (SensorCommunication.Contracts.ISensorNetworkService),
    /// with the operations the client screens call.
    /// </summary>
    public class SensorNetworkServiceClient : ClientBase<ISensorNetworkService>
    {
        /// <summary>
        /// The binding and the endpoint address come from the caller and go straight to ClientBase,
        /// so they must match what the service exposes.
        /// </summary>
        public SensorNetworkServiceClient(Binding binding, EndpointAddress remoteAddress) :
                base(binding, remoteAddress)
        {
        }

        /// <summary>
        /// Connection management: a HydroLink is created from communication settings, looked up by
        /// address, and closed by connection name.
        /// </summary>
        public HydroLink CreateHydroLink(HydroLink.CommObject CommSettings)
        {
            return base.Channel.CreateHydroLink(CommSettings);
        }

        public HydroLink CheckHydroLink(string Address)
        {
            return base.Channel.CheckHydroLink(Address);
        }

        public void CloseHydroLink(string ConnectionName)
        {
            base.Channel.CloseHydroLink(ConnectionName);
        }

        /// <summary>
        /// Returns the network channel address that the service associates with a sensor ID.
        /// </summary>
        public string GetNetworkChannelAddressForSensor(string SensorID)
        {
            return base.Channel.GetNetworkChannelAddressForSensor(SensorID);
        }

        /// <summary>
        /// Baud rate is read and set per network name; SetBaudRate reports the service's outcome as
        /// a bool.
        /// </summary>
        public HydroLink.BaudRate GetBaudRate(string NetworkName)
        {
            return base.Channel.GetBaudRate(NetworkName);
        }

        public bool SetBaudRate(string NetworkName, HydroLink.BaudRate BaudRequired)
        {
            return base.Channel.SetBaudRate(NetworkName, BaudRequired);
        }

        /// <summary>
        /// The result is nullable, so callers must test HasValue before reading it; Timeout goes to
        /// the service as given.
        /// </summary>
        public HydroLink.SensorInfo? GetSensorInfo(string NetworkName, int SensorAddress, int Timeout)
        {
            return base.Channel.GetSensorInfo(NetworkName, SensorAddress, Timeout);
        }

        /// <summary>
        /// The contract's result is copied into an array with LINQ ToArray, so callers always get
        /// an array whatever collection type the contract returns.
        /// </summary>
        public HydroLink.SensorInfo[] FastSearch(string NetworkName, int Timeout)
        {
            return base.Channel.FastSearch(NetworkName, Timeout).ToArray();
        }

        /// <summary>
        /// Each flash operation below takes only the sensor ID and returns the service's success
        /// flag.
        /// </summary>
        public bool CommitToFlash(string SensorID)
        {
            return base.Channel.CommitToFlash(SensorID);
        }

        public bool WriteFlash(string SensorID, int PageNumber, string FlashData)
        {
            return base.Channel.WriteFlash(SensorID, PageNumber, FlashData);
        }

        public bool UpdateFlash(string SensorID)
        {
            return base.Channel.UpdateFlash(SensorID);
        }

        public bool BackupFlash(string SensorID)
        {
            return base.Channel.BackupFlash(SensorID);
        }

        public bool RestoreFlash(string SensorID)
        {
            return base.Channel.RestoreFlash(SensorID);
        }

        public bool RestoreFactory(string SensorID)
        {
            return base.Channel.RestoreFactory(SensorID);
        }

        /// <summary>
        /// Name and address are changed in one call, with one success flag for both.
        /// </summary>
        public bool SetSensorNameAndAddress(string SensorID, int NewAddress, string NewName)
        {
            return base.Channel.SetSensorNameAndAddress(SensorID, NewAddress, NewName);
        }

        /// <summary>
        /// The configuration is passed by ref, so the caller's variable receives the configuration
        /// the service sends back. The Get and Set pairs below follow this pattern for I/O, Modbus,
        /// filter, averaging and autotrack, and calibration settings.
        /// </summary>
        public void GetSensorIOConfiguration(ref SensorConfiguration ConfigurationToUpdate)
        {
            base.Channel.GetSensorIOConfiguration(ref ConfigurationToUpdate);
        }

        public void SetSensorIOConfiguration(SensorConfiguration SensorConfigurationToSet)
        {
            base.Channel.SetSensorIOConfiguration(SensorConfigurationToSet);
        }

        public void GetSensorModbusSettings(ref SensorConfiguration ConfigurationToUpdate)
        {
            base.Channel.GetSensorModbusSettings(ref ConfigurationToUpdate);
        }

        public void SetSensorModbusSettings(SensorConfiguration SensorConfigurationToSet)
        {
            base.Channel.SetSensorModbusSettings(SensorConfigurationToSet);
        }

        public void GetSensorFilterSettings(ref SensorConfiguration ConfigurationToUpdate)
        {
            base.Channel.GetSensorFilterSettings(ref ConfigurationToUpdate);
        }

        public void SetSensorFilterSettings(SensorConfiguration SensorConfigurationToSet)
        {
            base.Channel.SetSensorFilterSettings(SensorConfigurationToSet);
        }

        public void GetSensorAveragingAndAutotrackSettings(ref SensorConfiguration ConfigurationToUpdate)
        {
            base.Channel.GetSensorAveragingAndAutotrackSettings(ref ConfigurationToUpdate);
        }

        public void SetSensorAveragingAndAutotrackSettings(SensorConfiguration SensorConfigurationToSet)
        {
            base.Channel.SetSensorAveragingAndAutotrackSettings(SensorConfigurationToSet);
        }

        public void GetSensorSignalCalibrationSettings(ref SensorConfiguration ConfigurationToUpdate)
        {
            base.Channel.GetSensorSignalCalibrationSettings(ref ConfigurationToUpdate);
        }

        /// <summary>
        /// Sends the calibration settings held in the given configuration; unlike the getters,
        /// nothing comes back to the caller.
        /// </summary>
        public void SetSensorCalibrationSettings(SensorConfiguration SensorConfigurationToSet)
        {
            base.Channel.SetSensorCalibrationSettings(SensorConfigurationToSet);
        }

        /// <summary>
        /// Starts a calibration action on the sensor and returns the service's status value;
        /// ActionCalibrateStatus below returns a status string instead.
        /// </summary>
        public Sensor.HS_STATUS ActionCalibrate(string SensorID)
        {
            return base.Channel.ActionCalibrate(SensorID);
        }

        public string ActionCalibrateStatus(string SensorID)
        {
            return base.Channel.ActionCalibrateStatus(SensorID);
        }

        public DiagnosticsData GetSensorResonatorParameters(string SensorID)
        {
            return base.Channel.GetSensorResonatorParameters(SensorID);
        }

        /// <summary>
        /// GraphDefinition is an int chosen by the caller and passed through unchanged.
        /// </summary>
        public DiagnosticsData GetSensorDiagnostics(string SensorID, int GraphDefinition)
        {
            return base.Channel.GetSensorDiagnostics(SensorID, GraphDefinition);
        }

        public SensorStatus GetSensorStatus(string SensorID)
        {
            return base.Channel.GetSensorStatus(SensorID);
        }

        public void ActivateHardwareDiagnosticsMode(string SensorID)
        {
            base.Channel.ActivateHardwareDiagnosticsMode(SensorID);
        }

        public HardwareStatus GetHardwareStatus(string SensorID)
        {
            return base.Channel.GetHardwareStatus(SensorID);
        }

        /// <summary>
        /// One method per current loop; the mA value goes to the service unchanged.
        /// </summary>
        public void WriteDACLoop1mA(string SensorID, double mAValue)
        {
            base.Channel.WriteDACLoop1mA(SensorID, mAValue);
        }

        public void WriteDACLoop2mA(string SensorID, double mAValue)
        {
            base.Channel.WriteDACLoop2mA(SensorID, mAValue);
        }

        /// <summary>
        /// Digital input 1 can only be read here, while digital I/O 2 has both a read and a set.
        /// </summary>
        public int ReadDigitalInput1Status(string SensorID)
        {
            return base.Channel.ReadDigitalInput1Status(SensorID);
        }

        public int ReadDigitalIO2Status(string SensorID)
        {
            return base.Channel.ReadDigitalIO2Status(SensorID);
        }

        public void SetDigitalIO2Status(string SensorID, int ValueToWrite)
        {
            base.Channel.SetDigitalIO2Status(SensorID, ValueToWrite);
        }

        public void SetVCOControlValue(string SensorID, int ValueToWrite)
        {
            base.Channel.SetVCOControlValue(SensorID, ValueToWrite);
        }

        public void SetRFAttenuatorValue(string SensorID, int ValueToWrite)
        {
            base.Channel.SetRFAttenuatorValue(SensorID, ValueToWrite);
        }

        public int GetRunTimeInMinutes(string SensorID)
        {
            return base.Channel.GetRunTimeInMinutes(SensorID);
        }

        public string GetMinMaxTemp(string SensorID)
        {
            return base.Channel.GetMinMaxTemp(SensorID);
        }

        /// <summary>
        /// Position selects which event log entry is read, one entry per call.
        /// </summary>
        public EventLogEventEntry GetEventLogEvent(string SensorID, int Position)
        {
            return base.Channel.GetEventLogEvent(SensorID, Position);
        }

        /// <summary>
        /// Trend values come back keyed by timestamp, so each time appears at most once.
        /// </summary>
        public Dictionary<DateTime, double> GetTrendData(string SensorID, int Trend, Sensor.Mode ModeType)
        {
            return base.Channel.GetTrendData(SensorID, Trend, ModeType);
        }

        /// <summary>
        /// Returns a single timestamped set of live parameters; the two flags ask the service to
        /// include Brix and autotrack values. The calibration tab polls this once a second, passing
        /// false for both.
        /// </summary>
        public KeyValuePair<DateTime, CommonLiveParameters> GetCommonLiveParameters(string SensorID, bool GetBrix, bool GetAutoTrackValues)
        {
            return base.Channel.GetCommonLiveParameters(SensorID, GetBrix, GetAutoTrackValues);
        }

        public Dictionary<DateTime, ModeAnalysisParameters> GetModeAnalysisParameters(string SensorID, bool ReadTemperatures)
        {
            return base.Channel.GetModeAnalysisParameters(SensorID, ReadTemperatures);
        }

        /// <summary>
        /// Same shape as GetModeAnalysisParameters, but served by the service's filtered, unscaled
        /// operation.
        /// </summary>
        public Dictionary<DateTime, ModeAnalysisParameters> GetModeAnalysisParametersFilteredUnscaled(string SensorID, bool ReadTemperatures)
        {
            return base.Channel.GetModeAnalysisParametersFilteredUnscaled(SensorID, ReadTemperatures);
        }

        public string GetCalibrationName(string SensorID)
        {
            return base.Channel.GetCalibrationName(SensorID);
        }

        public bool SetCalibrationName(string SensorID, string CalibrationName)
        {
            return base.Channel.SetCalibrationName(SensorID, CalibrationName);
        }

        /// <summary>
        /// The calibration in use is identified by a Guid, and the calibration tab writes its own
        /// calibration's ID back through SetCurrentCalibrationInUseID.
        /// </summary>
        public Guid GetCurrentCalibrationInUseID(string SensorID)
        {
            return base.Channel.GetCurrentCalibrationInUseID(SensorID);
        }

        public bool SetCurrentCalibrationInUseID(string SensorID, Guid CalibrationID)
        {
            return base.Channel.SetCurrentCalibrationInUseID(SensorID, CalibrationID);
        }

        public SensorConfiguration GetCalibrationCoefficients(string SensorID)
        {
            return base.Channel.GetCalibrationCoefficients(SensorID);
        }

        /// <summary>
        /// FileRestore is forwarded as given; the calibration tab passes false.
        /// </summary>
        public bool SetCalibrationCoefficients(SensorConfiguration SensorConfigurationToSet, bool FileRestore)
        {
            return base.Channel.SetCalibrationCoefficients(SensorConfigurationToSet, FileRestore);
        }

        /// <summary>
        /// TableNumber defaults to 0 at the call site, so calls that omit it read table 0. The
        /// result is copied into an array.
        /// </summary>
        public CalibrationRecord[] GetAllCalibrationPoints(string SensorID, int TableNumber = 0)
        {
            return base.Channel.GetAllCalibrationPoints(SensorID, TableNumber).ToArray();
        }

        /// <summary>
        /// RecordNumber is the slot written; the calibration tab writes its points in list order,
        /// starting at 0.
        /// </summary>
        public bool SetCalibrationPoint(string SensorID, int RecordNumber, CalibrationRecord RecordToWrite, int TableNumber = 0)
        {
            return base.Channel.SetCalibrationPoint(SensorID, RecordNumber, RecordToWrite, TableNumber);
        }
    

        /// <summary>
        /// Averaging runs between StartAveraging and StopAveraging; the calibration tab stops it
        /// first and then reads GetAverageUnscaledValues.
        /// </summary>
        public void StartAveraging(string SensorID)
        {
            base.Channel.StartAveraging(SensorID);
        }

        public void StopAveraging(string SensorID)
        {
            base.Channel.StopAveraging(SensorID);
        }

        public FullMeasurement GetAverageUnscaledValues(string SensorID)
        {
            return base.Channel.GetAverageUnscaledValues(SensorID);
        }
    }
}
