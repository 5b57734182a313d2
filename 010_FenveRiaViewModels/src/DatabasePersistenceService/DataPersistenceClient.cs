namespace FenveRia.ViewModels.DatabasePersistenceService {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class DataPersistenceClient : System.ServiceModel.ClientBase<FenveRia.ViewModels.DatabasePersistenceService.IDataPersistence>, FenveRia.ViewModels.DatabasePersistenceService.IDataPersistence {

        public DataPersistenceClient() {
        }

        public DataPersistenceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }

        public DataPersistenceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }

        public DataPersistenceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }

        public DataPersistenceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public void CreateDatabase() {
            base.Channel.CreateDatabase();
        }

        public FenveRia.Contracts.Company[] GetAllCompanies() {
            return base.Channel.GetAllCompanies();
        }

        public FenveRia.Contracts.Company[] GetCompany(string CompanyName) {
            return base.Channel.GetCompany(CompanyName);
        }

        public FenveRia.Contracts.Company GetCompanyByID(System.Guid ID) {
            return base.Channel.GetCompanyByID(ID);
        }

        public void UpdateOrAddCompany(FenveRia.Contracts.Company CompanyToAdd) {
            base.Channel.UpdateOrAddCompany(CompanyToAdd);
        }

        public void DeleteCompany(System.Guid ID) {
            base.Channel.DeleteCompany(ID);
        }

        public FenveRia.Contracts.Site[] GetCompanySites(string CompanyName) {
            return base.Channel.GetCompanySites(CompanyName);
        }

        public FenveRia.Contracts.Site[] GetSite(string CompanyName, string SiteName) {
            return base.Channel.GetSite(CompanyName, SiteName);
        }

        public FenveRia.Contracts.Site GetSiteByID(System.Guid ID) {
            return base.Channel.GetSiteByID(ID);
        }

        public SensorCommunication.Contracts.SensorConfiguration[] GetSensors(string CompanyName, string SiteName) {
            return base.Channel.GetSensors(CompanyName, SiteName);
        }

        public bool MatchSensor(SensorCommunication.Contracts.SensorConfiguration Sensor) {
            return base.Channel.MatchSensor(Sensor);
        }

        public void UpdateOrAddSite(FenveRia.Contracts.Site NewOrModifiedSite) {
            base.Channel.UpdateOrAddSite(NewOrModifiedSite);
        }

        public void DeleteSite(System.Guid SiteID) {
            base.Channel.DeleteSite(SiteID);
        }

        public SensorCommunication.Contracts.SensorConfiguration GetSensorConfig(string SensorID) {
            return base.Channel.GetSensorConfig(SensorID);
        }

        public void UpdateOrAddSensorConfiguration(System.Guid SiteID, SensorCommunication.Contracts.SensorConfiguration SensorConfigurationToAdd) {
            base.Channel.UpdateOrAddSensorConfiguration(SiteID, SensorConfigurationToAdd);
        }

        public void UpdateOrAddSensorDetails(System.Guid SiteID, SensorCommunication.Contracts.SensorConfiguration SensorConfigurationToUpdate) {
            base.Channel.UpdateOrAddSensorDetails(SiteID, SensorConfigurationToUpdate);
        }

        public void UpdateAveragingAndAutoTrack(SensorCommunication.Contracts.SensorConfiguration SensorConfigurationToUpdate) {
            base.Channel.UpdateAveragingAndAutoTrack(SensorConfigurationToUpdate);
        }

        public void UpdateIO(SensorCommunication.Contracts.SensorConfiguration SensorConfigurationToUpdate) {
            base.Channel.UpdateIO(SensorConfigurationToUpdate);
        }

        public void UpdateSignalCalibration(SensorCommunication.Contracts.SensorConfiguration SensorConfigurationToUpdate) {
            base.Channel.UpdateSignalCalibration(SensorConfigurationToUpdate);
        }

        public void UpdateSignalProcessing(SensorCommunication.Contracts.SensorConfiguration SensorConfigurationToUpdate) {
            base.Channel.UpdateSignalProcessing(SensorConfigurationToUpdate);
        }

        public void UpdateCalibrationParameters(SensorCommunication.Contracts.SensorConfiguration SensorConfigurationToUpdate) {
            base.Channel.UpdateCalibrationParameters(SensorConfigurationToUpdate);
        }

        public void DeleteSensorConfiguration(string SensorID) {
            base.Channel.DeleteSensorConfiguration(SensorID);
        }

        public System.Guid GetSensorEntityID(string SensorID) {
            return base.Channel.GetSensorEntityID(SensorID);
        }

        public System.Guid GetSiteIDForSensor(string SensorID) {
            return base.Channel.GetSiteIDForSensor(SensorID);
        }

        public FenveRia.Contracts.Calibration[] GetAllCalibrations() {
            return base.Channel.GetAllCalibrations();
        }

        public FenveRia.Contracts.Calibration GetCalibrationByID(System.Guid CalibrationID) {
            return base.Channel.GetCalibrationByID(CalibrationID);
        }

        public void UpdateOrAddCalibration(FenveRia.Contracts.Calibration NewOrModifiedCalibration) {
            base.Channel.UpdateOrAddCalibration(NewOrModifiedCalibration);
        }

        public void DeleteCalibration(System.Guid CalibrationID) {
            base.Channel.DeleteCalibration(CalibrationID);
        }

        public FenveRia.Contracts.Calibration[] GetCalibrationsForSensor(string SensorID) {
            return base.Channel.GetCalibrationsForSensor(SensorID);
        }

        public FenveRia.Contracts.CalibrationPoint[] GetCalibrationPoints(System.Guid CalibrationID) {
            return base.Channel.GetCalibrationPoints(CalibrationID);
        }

        public void UpdateOrAddCalibrationPoints(FenveRia.Contracts.CalibrationPoint[] NewOrModifiedCalibrationPoints) {
            base.Channel.UpdateOrAddCalibrationPoints(NewOrModifiedCalibrationPoints);
        }

        public void DeleteCalibrationPoint(System.Guid CalibrationPointID) {
            base.Channel.DeleteCalibrationPoint(CalibrationPointID);
        }

        public void DeleteAllPointsForCalibration(System.Guid CalibrationID) {
            base.Channel.DeleteAllPointsForCalibration(CalibrationID);
        }

        public FenveRia.Contracts.Calibration[] GetAllSensorCalibrations() {
            return base.Channel.GetAllSensorCalibrations();
        }

        public FenveRia.Contracts.Calibration GetSensorCalibrationByID(System.Guid CalibrationID) {
            return base.Channel.GetSensorCalibrationByID(CalibrationID);
        }

        public void UpdateOrAddSensorCalibration(FenveRia.Contracts.Calibration NewOrModifiedCalibration) {
            base.Channel.UpdateOrAddSensorCalibration(NewOrModifiedCalibration);
        }

        public void DeleteSensorCalibration(System.Guid CalibrationID) {
            base.Channel.DeleteSensorCalibration(CalibrationID);
        }

        public FenveRia.Contracts.Calibration[] GetSensorCalibrationForSensor(string SensorID, int TableNumber) {
            return base.Channel.GetSensorCalibrationForSensor(SensorID, TableNumber);
        }

        public FenveRia.Contracts.CalibrationPoint[] GetSensorCalibrationPoints(System.Guid CalibrationID, int TableNumber) {
            return base.Channel.GetSensorCalibrationPoints(CalibrationID, TableNumber);
        }

        public void UpdateOrAddSensorCalibrationPoints(FenveRia.Contracts.CalibrationPoint[] NewOrModifiedCalibrationPoints) {
            base.Channel.UpdateOrAddSensorCalibrationPoints(NewOrModifiedCalibrationPoints);
        }

        public void DeleteSensorCalibrationPoint(System.Guid CalibrationPointID) {
            base.Channel.DeleteSensorCalibrationPoint(CalibrationPointID);
        }

        public void DeleteAllPointsForSensorCalibration(System.Guid CalibrationID) {
            base.Channel.DeleteAllPointsForSensorCalibration(CalibrationID);
        }

        public FenveRia.Contracts.User GetUserByID(System.Guid UserID) {
            return base.Channel.GetUserByID(UserID);
        }

        public FenveRia.Contracts.User[] GetUserByUserName(string UserName) {
            return base.Channel.GetUserByUserName(UserName);
        }

        public FenveRia.Contracts.User[] GetAllUsers() {
            return base.Channel.GetAllUsers();
        }

        public void UpdateOrAddUser(FenveRia.Contracts.User NewOrModifiedUser) {
            base.Channel.UpdateOrAddUser(NewOrModifiedUser);
        }

        public void DeleteUser(System.Guid UserID) {
            base.Channel.DeleteUser(UserID);
        }

        public void SetupDatabase() {
            base.Channel.SetupDatabase();
        }

        public void SetupDefaultDatabase() {
            base.Channel.SetupDefaultDatabase();
        }

        public void DeleteDatabase() {
            base.Channel.DeleteDatabase();
        }

        public FenveRia.Contracts.EndpointConnectionSettings GetServerConfiguration() {
            return base.Channel.GetServerConfiguration();
        }

        public void SetServerConfiguration(FenveRia.Contracts.EndpointConnectionSettings updatedSettings) {
            base.Channel.SetServerConfiguration(updatedSettings);
        }

        public void RestartServiceConfigurationService() {
            base.Channel.RestartServiceConfigurationService();
        }
    }
}
