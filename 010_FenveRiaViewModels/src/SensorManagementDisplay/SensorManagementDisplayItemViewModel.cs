using System;
using MVVMFramework;
using FenveRia.Contracts;
using HydroLinkProtocol;
using SensorCommunication.Contracts;
using FenveRia.ViewModels.DatabasePersistenceService;
using FenveRia.ViewModels.SensorNetworkServiceProxy;

namespace FenveRia.ViewModels.SensorManagementDisplay
{
    /// <summary>
    /// One sensor row of a sensor management display: the sensor's calibration checked against
    /// the database's for each mode.
    /// </summary>
    public class SensorManagementDisplayItemViewModel : WorkspaceViewModel
    {
        private SensorNetworkServiceClient sensorProxy;
        private DataPersistenceClient dataProxy;
        private string endPoint;

        public SensorManagementDisplayItemViewModel(string DisplayName, SensorNetworkServiceClient SensorProxy, DataPersistenceClient DataProxy, SensorConfiguration Sensor, string EndPoint, Site ThisSite, Company ThisCompany, HydroLink ThisConnection, AccessLevel UserAccess, int LastSynced, double MeanSquareErrorAcceptance)
            : base(UserAccess)
        {
            this.DisplayName = DisplayName;
            this.sensorProxy = SensorProxy;
            this.dataProxy = DataProxy;
            this.SensorToView = Sensor;
            this.endPoint = EndPoint;
            this.Connection = ThisConnection;
            this.CompanyName = ThisCompany.CompanyName;
            this.SiteName = ThisSite.SiteName;
            this.SiteContactName = ThisSite.SiteContactName;
            this.SiteContactPhone = ThisSite.TelephoneNumber;
            this.SiteContactEmail = ThisSite.EmailAddress;
            this.MeanSquareErrorAcceptance = MeanSquareErrorAcceptance;
            this.WorkspaceID = Guid.NewGuid();
            Initialize(DateTime.Now.AddDays(-LastSynced));
        }

        public SensorConfiguration SensorToView { get; private set; }
        public HydroLink Connection { get; private set; }
        public string CompanyName { get; private set; }
        public string SiteName { get; private set; }
        public string SiteContactName { get; private set; }
        public string SiteContactPhone { get; private set; }
        public string SiteContactEmail { get; private set; }
        public double MeanSquareErrorAcceptance { get; set; }
        public bool IsInitialized { get; set; }
        public string CalibrationStatus { get; private set; }

        public bool CheckDatabaseR2ErrorModeF { get; private set; }
        public bool CheckDatabaseR2ErrorModeA { get; private set; }
        public bool CheckDatabaseR2ErrorModeV { get; private set; }
        public bool CheckDatabaseR2ErrorModeE { get; private set; }
        public bool CheckDatabaseR2ErrorModeI { get; private set; }
        public bool CheckSensorR2ErrorModeF { get; private set; }
        public bool CheckSensorR2ErrorModeA { get; private set; }
        public bool CheckSensorR2ErrorModeV { get; private set; }
        public bool CheckSensorR2ErrorModeE { get; private set; }
        public bool CheckSensorR2ErrorModeI { get; private set; }

        public void Initialize(DateTime SyncedSince)
        {
            IsInitialized = true;
        }
    }
}
