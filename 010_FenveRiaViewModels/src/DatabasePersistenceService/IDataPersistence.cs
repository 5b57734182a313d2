namespace FenveRia.ViewModels.DatabasePersistenceService {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://schemas.dalvevio.com/FenveRiaServices", ConfigurationName="DatabasePersistenceService.IDataPersistence")]
    public interface IDataPersistence {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/CreateDatabase", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/CreateDatabaseRe" +
            "sponse")]
        void CreateDatabase();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/GetAllCompanies", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/GetAllCompaniesRespo" +
            "nse")]
        FenveRia.Contracts.Company[] GetAllCompanies();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/GetCompany", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/GetCompanyResponse" +
            "")]
        FenveRia.Contracts.Company[] GetCompany(string CompanyName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/GetCompanyByID", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/GetCompanyByIDRespon" +
            "se")]
        FenveRia.Contracts.Company GetCompanyByID(System.Guid ID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/UpdateOrAddCompany", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/UpdateOrAddCompanyRes" +
            "ponse")]
        void UpdateOrAddCompany(FenveRia.Contracts.Company CompanyToAdd);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/DeleteCompany", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/DeleteCompanyRespons" +
            "e")]
        void DeleteCompany(System.Guid ID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/GetCompanySites", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/GetCompanySitesRespo" +
            "nse")]
        FenveRia.Contracts.Site[] GetCompanySites(string CompanyName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/GetSite", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/GetSiteResponse" +
            "")]
        FenveRia.Contracts.Site[] GetSite(string CompanyName, string SiteName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/GetSiteByID", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/GetSiteByIDRespon" +
            "se")]
        FenveRia.Contracts.Site GetSiteByID(System.Guid ID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/GetSensors", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/GetSensorsRespon" +
            "se")]
        SensorCommunication.Contracts.SensorConfiguration[] GetSensors(string CompanyName, string SiteName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/MatchSensor", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/MatchSensorRespons" +
            "e")]
        bool MatchSensor(SensorCommunication.Contracts.SensorConfiguration Sensor);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/UpdateOrAddSite", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/UpdateOrAddSiteResp" +
            "onse")]
        void UpdateOrAddSite(FenveRia.Contracts.Site NewOrModifiedSite);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/DeleteSite", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/DeleteSiteResponse" +
            "")]
        void DeleteSite(System.Guid SiteID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/GetSensorConfig", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/GetSensorConfigResp" +
            "onse")]
        SensorCommunication.Contracts.SensorConfiguration GetSensorConfig(string SensorID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/UpdateOrAddSensorConfigura" +
            "tion", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/UpdateOrAddSensorConfigura" +
            "tionResponse")]
        void UpdateOrAddSensorConfiguration(System.Guid SiteID, SensorCommunication.Contracts.SensorConfiguration SensorConfigurationToAdd);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/UpdateOrAddSensorDetail" +
            "s", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/UpdateOrAddSensorDetail" +
            "sResponse")]
        void UpdateOrAddSensorDetails(System.Guid SiteID, SensorCommunication.Contracts.SensorConfiguration SensorConfigurationToUpdate);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/UpdateAveragingAndAutoTr" +
            "ack", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/UpdateAveragingAndAutoTr" +
            "ackResponse")]
        void UpdateAveragingAndAutoTrack(SensorCommunication.Contracts.SensorConfiguration SensorConfigurationToUpdate);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/UpdateIO", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/UpdateIOResponse" +
            "")]
        void UpdateIO(SensorCommunication.Contracts.SensorConfiguration SensorConfigurationToUpdate);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/UpdateSignalCalibration" +
            "", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/UpdateSignalCalibration" +
            "Response")]
        void UpdateSignalCalibration(SensorCommunication.Contracts.SensorConfiguration SensorConfigurationToUpdate);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/UpdateSignalProcessing" +
            "", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/UpdateSignalProcessing" +
            "Response")]
        void UpdateSignalProcessing(SensorCommunication.Contracts.SensorConfiguration SensorConfigurationToUpdate);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/UpdateCalibrationParamet" +
            "ers", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/UpdateCalibrationParamet" +
            "ersResponse")]
        void UpdateCalibrationParameters(SensorCommunication.Contracts.SensorConfiguration SensorConfigurationToUpdate);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/DeleteSensorConfigurati" +
            "on", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/DeleteSensorConfigurati" +
            "onResponse")]
        void DeleteSensorConfiguration(string SensorID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/GetSensorEntityID", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/GetSensorEntityIDRe" +
            "sponse")]
        System.Guid GetSensorEntityID(string SensorID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/GetSiteIDForSensor", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/GetSiteIDForSensorR" +
            "esponse")]
        System.Guid GetSiteIDForSensor(string SensorID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/GetAllCalibrations", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/GetAllCalibrationsR" +
            "esponse")]
        FenveRia.Contracts.Calibration[] GetAllCalibrations();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/GetCalibrationByID", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/GetCalibrationByIDR" +
            "esponse")]
        FenveRia.Contracts.Calibration GetCalibrationByID(System.Guid CalibrationID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/UpdateOrAddCalibration", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/UpdateOrAddCalibratio" +
            "nResponse")]
        void UpdateOrAddCalibration(FenveRia.Contracts.Calibration NewOrModifiedCalibration);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/DeleteCalibration", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/DeleteCalibrationRe" +
            "sponse")]
        void DeleteCalibration(System.Guid CalibrationID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/GetCalibrationsForSens" +
            "or", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/GetCalibrationsForSens" +
            "orResponse")]
        FenveRia.Contracts.Calibration[] GetCalibrationsForSensor(string SensorID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/GetCalibrationPoints", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/GetCalibrationPointsRe" +
            "sponse")]
        FenveRia.Contracts.CalibrationPoint[] GetCalibrationPoints(System.Guid CalibrationID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/UpdateOrAddCalibratio" +
            "nPoints", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/UpdateOrAddCalibratio" +
            "nPointsResponse")]
        void UpdateOrAddCalibrationPoints(FenveRia.Contracts.CalibrationPoint[] NewOrModifiedCalibrationPoints);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/DeleteCalibrationPoint", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/DeleteCalibrationPoin" +
            "tResponse")]
        void DeleteCalibrationPoint(System.Guid CalibrationPointID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/DeleteAllPointsForCalibr" +
            "ation", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/DeleteAllPointsForCalibr" +
            "ationResponse")]
        void DeleteAllPointsForCalibration(System.Guid CalibrationID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/GetAllSensorCalibrations" +
            "", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/GetAllSensorCalibrations" +
            "Response")]
        FenveRia.Contracts.Calibration[] GetAllSensorCalibrations();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/GetSensorCalibrationByID" +
            "", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/GetSensorCalibrationByID" +
            "Response")]
        FenveRia.Contracts.Calibration GetSensorCalibrationByID(System.Guid CalibrationID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/UpdateOrAddSensorCalib" +
            "ration", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/UpdateOrAddSensorCalib" +
            "rationResponse")]
        void UpdateOrAddSensorCalibration(FenveRia.Contracts.Calibration NewOrModifiedCalibration);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/DeleteSensorCalibratio" +
            "n", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/DeleteSensorCalibratio" +
            "nResponse")]
        void DeleteSensorCalibration(System.Guid CalibrationID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/GetSensorCalibrationFo" +
            "rSensor", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/GetSensorCalibrationFo" +
            "rSensorResponse")]
        FenveRia.Contracts.Calibration[] GetSensorCalibrationForSensor(string SensorID, int TableNumber);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/GetSensorCalibrationPo" +
            "ints", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/GetSensorCalibrationPo" +
            "intsResponse")]
        FenveRia.Contracts.CalibrationPoint[] GetSensorCalibrationPoints(System.Guid CalibrationID, int TableNumber);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/UpdateOrAddSensorCalib" +
            "rationPoints", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/UpdateOrAddSensorCalib" +
            "rationPointsResponse")]
        void UpdateOrAddSensorCalibrationPoints(FenveRia.Contracts.CalibrationPoint[] NewOrModifiedCalibrationPoints);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/DeleteSensorCalibratio" +
            "nPoint", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/DeleteSensorCalibratio" +
            "nPointResponse")]
        void DeleteSensorCalibrationPoint(System.Guid CalibrationPointID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/DeleteAllPointsForSenso" +
            "rCalibration", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/DeleteAllPointsForSenso" +
            "rCalibrationResponse")]
        void DeleteAllPointsForSensorCalibration(System.Guid CalibrationID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/GetUserByID", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/GetUserByIDRespon" +
            "se")]
        FenveRia.Contracts.User GetUserByID(System.Guid UserID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/GetUserByUserName", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/GetUserByUserNameRes" +
            "ponse")]
        FenveRia.Contracts.User[] GetUserByUserName(string UserName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/GetAllUsers", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/GetAllUsersResponse" +
            "")]
        FenveRia.Contracts.User[] GetAllUsers();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/UpdateOrAddUser", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/UpdateOrAddUserRespo" +
            "nse")]
        void UpdateOrAddUser(FenveRia.Contracts.User NewOrModifiedUser);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/DeleteUser", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/DeleteUserResponse" +
            "")]
        void DeleteUser(System.Guid UserID);

        [System.ServiceModel.OperationContractAttribute(Action = "http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/SetupDatabase", ReplyAction = "http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/SetupDatabaseRespo" +
            "nse")]
        void SetupDatabase();


        [System.ServiceModel.OperationContractAttribute(Action = "http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/SetupDefaultDatabase", ReplyAction = "http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/SetupDefaultDataba" +
            "seResponse")]
        void SetupDefaultDatabase();

        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/DeleteDatabase", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/DeleteDatabaseRe" +
            "sponse")]
        void DeleteDatabase();

        [System.ServiceModel.OperationContractAttribute(Action = "http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/GetServerConfiguration", ReplyAction = "http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/GetServerConfiguration" +
            "Response")]
        FenveRia.Contracts.EndpointConnectionSettings GetServerConfiguration();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/SetServerConfiguration", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/SetServerConfiguration" +
            "Response")]
        void SetServerConfiguration(FenveRia.Contracts.EndpointConnectionSettings updatedSettings);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/RestartServiceConfigura" +
            "tionService", ReplyAction="http://schemas.dalvevio.com/FenveRiaServices/IDataPersistence/RestartServiceConfigura" +
            "tionServiceResponse")]
        void RestartServiceConfigurationService();
    }
}
