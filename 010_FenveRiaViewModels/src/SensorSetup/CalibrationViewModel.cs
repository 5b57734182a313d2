using System;
using System.Collections.Generic;
using MVVMFramework;
using FenveRia.Contracts;
using SensorCommunication.Contracts;
using FenveRia.ViewModels.DatabasePersistenceService;
using FenveRia.ViewModels.SensorNetworkServiceProxy;

namespace FenveRia.ViewModels.SensorSetup
{
    /// <summary>
    /// The calibration tab of the sensor setup: the sensor's calibration table and its points.
    /// </summary>
    public class CalibrationViewModel : WorkspaceViewModel
    {
        private Guid siteID;
        private SensorConfiguration sensor;
        private DataPersistenceClient dataProxy;
        private SensorNetworkServiceClient sensorProxy;
        private bool isOnline;
        private bool isEditable;

        public CalibrationViewModel(Guid SiteID, SensorConfiguration Sensor, DataPersistenceClient DataProxy, SensorNetworkServiceClient SensorProxy, bool IsOnline, bool IsEditable, AccessLevel UserAccess)
            : base(UserAccess)
        {
            this.siteID = SiteID;
            this.sensor = Sensor;
            this.dataProxy = DataProxy;
            this.sensorProxy = SensorProxy;
            this.isOnline = IsOnline;
            this.isEditable = IsEditable;
        }

        public bool IsSelected { get; set; }

        public void Initialize()
        {
        }

        public void StartUpdate()
        {
        }

        public void StopUpdate()
        {
        }

        public void GetSensorCalibration(ref Calibration SensorCalibration, ref List<CalibrationPoint> CalibrationData)
        {
        }
    }
}
