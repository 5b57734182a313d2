/*
 * A WCF service contract for all client work with sensors on a HydroLink network: opening and
 * closing links, searching for sensors, reading and writing configuration, calibrating, backing up
 * and restoring flash, and reading live, diagnostic, trend and log data. Apart from the link and
 * search calls, each operation addresses one sensor by a SensorID string. Configuration travels as
 * a SensorConfiguration. The partial Get methods take it by ref, so a caller can pass one object
 * through several of them to fill it section by section.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.IO;

using SensorClass;
using HydroLinkProtocol;

namespace SensorCommunication.Contracts
{
    [System.ServiceModel.ServiceContract(Namespace = "http://schemas.dalvevio.com/sensorcommunicationservicelibrary")]
    public interface ISensorNetworkService
    {
        #region Sensor address scheme Sensor.HydoLink format (channel name : sensor address)  ExampleComName:5

        [OperationContract]
        HydroLink CreateHydroLink(HydroLink.CommObject CommSettings);

        [OperationContract]
        HydroLink CheckHydroLink(string Address);

        [OperationContract]
        void CloseHydroLink(string ConnectionName);

        [OperationContract]
        string GetNetworkChannelAddressForSensor(string SensorID);

        [OperationContract]
        HydroLink.BaudRate GetBaudRate(string NetworkName);

        [OperationContract]
        bool SetBaudRate(string NetworkName, HydroLink.BaudRate BaudRequired);

        [OperationContract]
        bool TestLink();

        [OperationContract]
        List<HydroLink.SensorInfo> SearchNetwork(string NetworkName, int TimeOut, bool StopAtFirst);

        /// <summary>
        /// The result may be null when no sensor information is returned, so check it before
        /// reading any fields.
        /// </summary>
        [OperationContract]
        HydroLink.SensorInfo? GetSensorInfo(string NetworkName, int SensorAddress, int Timeout);

        [OperationContract]
        List<HydroLink.SensorInfo> FastSearch(string NetworkName, int Timeout);
        #endregion

        [OperationContract]
        bool CommitToFlash(string SensorID);

        #region Configuration services

        [OperationContract]
        bool WriteFlash(string SensorID, int PageNumber, string FlashData);

        [OperationContract]
        bool UpdateFlash(string SensorID);

        [OperationContract]
        bool BackupSensor(string SensorID, System.IO.FileInfo BackupFile, System.Globalization.CultureInfo RequiredCulture, string SoftwareVersionInfo);

        [OperationContract]
        bool RestoreSensor(string SensorID, string FileName);

        [OperationContract]
        bool BackupFlash(string SensorID);

        [OperationContract]
        bool RestoreFlash(string SensorID);

        [OperationContract]
        bool BackupFactory(string SensorID);

        [OperationContract]
        bool RestoreFactory(string SensorID);

        [OperationContract]
        bool UpgradeSensor(string SensorID, string UpgradeFileName);

        [OperationContract]
        SensorConfiguration GetSensorConfiguration(string SensorID);

        [OperationContract]
        SensorConfiguration SetSensorConfiguration(SensorConfiguration SensorConfigurationToSet);

        [OperationContract]
        bool SetSensorNameAndAddress(string SensorID, int NewAddress, string NewName);

        /// <summary>
        /// Across the service boundary, a ref argument is serialized to the service and the reply
        /// is deserialized into a new object that replaces the caller's variable. Other references
        /// to the old object therefore see none of the updates.
        /// </summary>
        [OperationContract]
        void GetSensorIOConfiguration(ref SensorConfiguration ConfigurationToUpdate);

        [OperationContract]
        void SetSensorIOConfiguration(SensorConfiguration SensorConfigurationToSet);

        [OperationContract]
        void GetSensorModbusSettings(ref SensorConfiguration ConfigurationToUpdate);

        [OperationContract]
        void SetSensorModbusSettings(SensorConfiguration SensorConfigurationToSet);

        [OperationContract]
        void GetSensorFilterSettings(ref SensorConfiguration ConfigurationToUpdate);

        [OperationContract]
        void SetSensorFilterSettings(SensorConfiguration SensorConfigurationToSet);

        [OperationContract]
        void GetSensorAveragingAndAutotrackSettings(ref SensorConfiguration ConfigurationToUpdate);

        [OperationContract]
        void SetSensorAveragingAndAutotrackSettings(SensorConfiguration SensorConfigurationToSet);

        [OperationContract]
        void GetSensorSignalCalibrationSettings(ref SensorConfiguration ConfigurationToUpdate);

        [OperationContract]
        void SetSensorCalibrationSettings(SensorConfiguration SensorConfigurationToSet);
        #endregion

        #region Calibration services

        [OperationContract]
        Sensor.HS_STATUS ActionCalibrate(string SensorID);

        [OperationContract]
        string ActionCalibrateStatus(string SensorID);

        [OperationContract]
        SensorConfiguration ReadSensorAirReadings(string SensorID);

        [OperationContract]
        SensorConfiguration ReadSensorWaterReadings(string SensorID);


        #endregion

        #region write live data commands

        [OperationContract]
        DiagnosticsData GetSensorResonatorParameters(string SensorID);

        [OperationContract]
        DiagnosticsData GetSensorDiagnostics(string SensorID, int GraphDefinition);

        [OperationContract]
        SensorLiveData GetSensorLiveData(string SensorID, List<Sensor.LiveDataType> LiveDataRequired);

        [OperationContract]
        SensorStatus GetSensorStatus(string SensorID);
        #endregion

        #region Hardware Diagnostics services

        [OperationContract]
        void ActivateHardwareDiagnosticsMode(string SensorID);

        [OperationContract]
        HardwareStatus GetHardwareStatus(string SensorID);

        [OperationContract]
        void WriteDACLoop1mA(string SensorID, double mAValue);

        [OperationContract]
        void WriteDACLoop2mA(string SensorID, double mAValue);

        [OperationContract]
        int ReadDigitalInput1Status(string SensorID);

        [OperationContract]
        int ReadDigitalIO2Status(string SensorID);

        [OperationContract]
        void SetDigitalIO2Status(string SensorID, int ValueToWrite);

        [OperationContract]
        void SetVCOControlValue(string SensorID, int ValueToWrite);

        [OperationContract]
        void SetRFAttenuatorValue(string SensorID, int ValueToWrite);

        [OperationContract]
        Boolean GetAveragingStatus(string SensorID);

        [OperationContract]
        int GetRunTimeInMinutes(string SensorID);

        [OperationContract]
        string GetMinMaxTemp(string SensorID);


        #endregion

        #region Trend Services

        [OperationContract]
        EventLogEventEntry GetEventLogEvent(string SensorID, int Position);

        /// <summary>
        /// Because the keys are DateTime values, the dictionary holds at most one value per
        /// timestamp. Dictionary also promises no order, so sort by key when time order matters.
        /// </summary>
        [OperationContract]
        Dictionary<DateTime, double> GetTrendData(string SensorID, int Trend, Sensor.Mode ModeType);

        [OperationContract]
        KeyValuePair<DateTime, CommonLiveParameters> GetCommonLiveParameters(string SensorID, bool GetBrix, bool GetAutoTrackValues);

        /// <summary>
        /// Keyed by DateTime like the trend data, so two sets of parameters with equal timestamps
        /// cannot both be returned.
        /// </summary>
        [OperationContract]
        Dictionary<DateTime, ModeAnalysisParameters> GetModeAnalysisParameters(string SensorID, bool ReadTemperatures);

        [OperationContract]
        Dictionary<DateTime, ModeAnalysisParameters> GetModeAnalysisParametersFilteredUnscaled(string SensorID, bool ReadTemperatures);


        /// <summary>
        /// Each of these calls pairs a whole list with a single DateTime, so the key gives one time
        /// for the batch, not one per entry.
        /// </summary>
        [OperationContract]
        KeyValuePair<DateTime, List<ShortMeasurement> > GetShortMeasurements(string SensorID);

        /// <summary>
        /// FullMeasurement is also returned singly by GetAverageUnscaledValues and
        /// GetFilteredUnscaledValues, so code that reads one of these results can read the others.
        /// </summary>
        [OperationContract]
        KeyValuePair<DateTime, List< FullMeasurement >> GetFullMeasurements(string SensorID);

        [OperationContract]
        KeyValuePair<DateTime, List<DataLog>> GetDataLog(string SensorID);

        [OperationContract]
        KeyValuePair<DateTime, List<DataLogExtended>> GetDataLogExtended(string SensorID);

        [OperationContract]
        KeyValuePair<DateTime, List<DataLogDoubleExtended>> GetDataLogDoubleExtended(string SensorID);



        #endregion

        #region Calibration services

        [OperationContract]
        string GetCalibrationName(string SensorID);

        [OperationContract]
        bool SetCalibrationName(string SensorID, string CalibrationName);

        [OperationContract]
        Guid GetCurrentCalibrationInUseID(string SensorID);

        [OperationContract]
        bool SetCurrentCalibrationInUseID(string SensorID, Guid CalibrationID);


        [OperationContract]
        SensorConfiguration GetCalibrationCoefficients(string SensorID);

        [OperationContract]
        SensorConfiguration GetCalibrationCoefficientsBrix(string SensorID);

        [OperationContract]
        bool SetCalibrationCoefficients(SensorConfiguration SensorConfigurationToSet, bool FileRestore);

        /// <summary>
        /// The default TableNumber of 0 is compiled into callers that use this interface directly.
        /// A proxy generated from the service metadata does not carry C# defaults, so its callers
        /// pass the table explicitly.
        /// </summary>
        [OperationContract]
        CalibrationRecord GetCalibrationPoint(string SensorID, int CalibrationPointNumber, int TableNumber = 0);

        [OperationContract]
        List<CalibrationRecord> GetAllCalibrationPoints(string SensorID, int TableNumber = 0);

        [OperationContract]
        bool SetCalibrationPoint(string SensorID, int RecordNumber, CalibrationRecord RecordToWrite, int TableNumber = 0);


        #endregion

        #region P17/P18 out of sequence values

        [OperationContract]
        int GetDigitalInputConfiguration(string SensorID);

        [OperationContract]
        void StartAveraging(string SensorID);

        [OperationContract]
        void StopAveraging(string SensorID);

        [OperationContract]
        FullMeasurement GetAverageUnscaledValues(string SensorID);

        [OperationContract]
        FullMeasurement GetFilteredUnscaledValues(string SensorID);

        [OperationContract]
        AllUnscaledData GetAllUnscaledData(string SensorID);

        [OperationContract]
        AllMoistureData GetAllMoistureData(string SensorID);

        [OperationContract]
        AllAutoTrackData GetAllAutoTrackData(string SensorID);

        /// <summary>
        /// It takes a network name rather than a SensorID, so this call is tied to a link, not to
        /// one sensor, and it carries its own timeout.
        /// </summary>
        [OperationContract]
        byte[] SendRawMessage(string networkName, byte[] message, int timeout);

        #endregion
    }
}
