using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using FenveRia.Contracts;
using SensorCommunication.Contracts;
using EndpointConnectionSettings = FenveRia.Contracts.EndpointConnectionSettings;

namespace FenveRia.Services
{
    /// <summary>
    /// The namespace and operation names form the wire contract that clients bind to. Renaming
    /// either breaks existing clients. IFenveRiaServiceManager uses the same namespace. No
    /// operation is one-way, so void methods still block until the server finishes and return any
    /// failure as a fault. The using alias above pins EndpointConnectionSettings to the
    /// FenveRia.Contracts type for GetServerConfiguration and SetServerConfiguration. Calibration,
    /// CalibrationPoint and User are written fully qualified for the same reason. Both the
    /// Calibration and Sensor Calibration groups use the same Calibration and CalibrationPoint
    /// types. The sensor-calibration reads take an extra TableNumber to select which table is
    /// queried.
    /// </summary>
    [ServiceContract(Namespace = "http://schemas.dalvevio.com/FenveRiaServices")]
    public interface IDataPersistence
    {
        #region Database Database specific Methods
        /// <summary>
        /// Takes no arguments and returns nothing. Success is signalled only by the absence of a
        /// fault.
        /// </summary>
        [OperationContract]
        void CreateDatabase();

        #endregion

        #region Company Database specific Methods
        /// <summary>
        /// Get the entire list of companies from the database
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        List<Company> GetAllCompanies();

        /// <summary>
        /// Get a single company from the database using the name
        /// </summary>
        /// <param name="CompanyName">The name of the company</param>
        /// <returns>a LIst because a company name can contain more</returns>
        [OperationContract]
        List<Company> GetCompany(string CompanyName);

        /// <summary>
        /// Gets a company based on its unique ID
        /// </summary>
        /// <param name="ID">The unique ID of the company</param>
        /// <returns>The company for that ID or an empty Company if it doesnt exist</returns>
        [OperationContract]
        Company GetCompanyByID(Guid ID);

        /// <summary>
        /// Updates or adds a new company based on whether it exists already or not
        /// </summary>
        /// <param name="CompanyToAdd">The new or updated Company</param>
        [OperationContract]
        void UpdateOrAddCompany(Company CompanyToAdd);

        /// <summary>
        /// Deletes a company based on its unique ID
        /// </summary>
        /// <param name="ID">The Unique ID</param>
        [OperationContract]
        void DeleteCompany(Guid ID);
        #endregion

        #region Site Database specific methods

        /// <summary>
        /// Gets all the sites for a specific company
        /// </summary>
        /// <param name="CompanyName"></param>
        /// <returns>The sites</returns>
        [OperationContract]
        List<Site> GetCompanySites(string CompanyName);

        /// <summary>
        /// Gets a specific site based on the company and the site name
        /// </summary>
        /// <param name="CompanyName"></param>
        /// <param name="SiteName"></param>\
        /// <returns></returns>
        [OperationContract]
        List<Site> GetSite(string CompanyName, string SiteName);

        /// <summary>
        /// Gets a specific Site by its unique ID
        /// </summary>
        /// <param name="ID">The unique ID of the site</param>
        /// <returns>The site for that ID or empty if that site does ntot exist</returns>
        [OperationContract]
        Site GetSiteByID(Guid ID);

        /// <summary>
        /// Gets all the sensor configurations for a specific site
        /// </summary>
        /// <param name="CompanyName">The Company of the site</param>
        /// <param name="SiteName">The name of the Site</param>
        /// <returns>The sensors</returns>
        [OperationContract]
        List<SensorConfiguration> GetSensors(string CompanyName, string SiteName);

        /// <summary>
        /// Checks if the sensor exists
        /// </summary>
        /// <param name="Sensor"></param>
        /// <returns> true if it exists</returns>
        [OperationContract]
        bool MatchSensor(SensorConfiguration Sensor);

        /// <summary>
        /// Updates or adds a site
        /// </summary>
        /// <param name="NewOrModifiedSite">The new or updated site to add</param>
        [OperationContract]
        void UpdateOrAddSite(Site NewOrModifiedSite);

        /// <summary>
        /// Delete a site and all its sensors and calibrations
        /// </summary>
        /// <param name="SiteID">The unique ID of the site</param>
        [OperationContract]
        void DeleteSite(Guid SiteID);
        #endregion

        #region Sensor Database Specific Methods

        /// <summary>
        /// Gets a sensor configuration based on a sensors unique ID
        /// </summary>
        /// <param name="SensorID">e.g. E20198</param>
        /// <returns>the sensor configuration if found</returns>
        [OperationContract]
        SensorConfiguration GetSensorConfig(string SensorID);

        /// <summary>
        /// Updates or adds a sensor configuration for a specific site
        /// </summary>
        /// <param name="SiteID">The site to add the sensor to</param>
        /// <param name="SensorConfigurationToAdd">The new or updated sensor configuration</param>
        [OperationContract]
        void UpdateOrAddSensorConfiguration(Guid SiteID, SensorConfiguration SensorConfigurationToAdd);

        /// <summary>
        /// updates or adds the sensors details
        /// </summary>
        /// <param name="SiteID">The site of the sensor</param>
        /// <param name="SensorConfigurationToAdd">The sensor configuration</param>
        [OperationContract]
        void UpdateOrAddSensorDetails(Guid SiteID, SensorConfiguration SensorConfigurationToUpdate);

        /// <summary>
        /// Updates the averaging and auto track in the configuration for a sensor
        /// </summary>
        /// <param name="sensorConfigurationToUpdate">The sensor configuration to update</param>
        [OperationContract]
        void UpdateAveragingAndAutoTrack(SensorConfiguration SensorConfigurationToUpdate);

        /// <summary>
        /// Updates the Input and Output in the configuration for sensor
        /// </summary>
        /// <param name="SensorConfigurationToUpdate">The Configuration to update the IO for</param>
        [OperationContract]
        void UpdateIO(SensorConfiguration SensorConfigurationToUpdate);

        /// <summary>
        /// Updates the Signal Callibration in the configuration for a sensor
        /// </summary>
        /// <param name="SensorConfigurationToUpdate">the configuration to update the callibratiom for</param>
        [OperationContract]
        void UpdateSignalCalibration(SensorConfiguration SensorConfigurationToUpdate);

        /// <summary>
        /// Updates the signal processing in the configuration for a sensor
        /// </summary>
        /// <param name="sensorConfigurationToUpdate">The configuration for the sensor to update</param>
        [OperationContract]
        void UpdateSignalProcessing(SensorConfiguration SensorConfigurationToUpdate);

        /// <summary>
        /// Updates the distance calibration in the configuration for a sensor
        /// </summary>
        /// <param name="sensorConfigurationToUpdate">The sensor configuration to update</param>
        [OperationContract]
        void UpdateCalibrationParameters(SensorConfiguration SensorConfigurationToUpdate);

        /// <summary>
        /// Deletes a sensor configuration using the sensor ID
        /// </summary>
        /// <param name="SensorID">The sensor to delete</param>
        [OperationContract]
        void DeleteSensorConfiguration(string SensorID);

        /// <summary>
        /// Gets a sensor ID based on its name
        /// </summary>
        /// <param name="SensorID">The sensor ID</param>
        [OperationContract]
        Guid GetSensorEntityID(string SensorID);

        /// <summary>
        /// Gets the Site ID for a specific sensor
        /// </summary>
        /// <param name="SensorID"></param>
        [OperationContract]
        Guid GetSiteIDForSensor(string SensorID);

        #endregion

        #region Calibration Database Specific Methods

        /// <summary>
        /// Gets all of the sensor callibrations
        /// </summary>
        /// <returns>and calibrations found</returns>
        [OperationContract]
        List<FenveRia.Contracts.Calibration> GetAllCalibrations();

        /// <summary>
        /// Gets a single callibration with its unique calibration ID
        /// </summary>
        /// <param name="CalibrationID">the unique ID</param>
        /// <returns>The Cakibrayion or empty if one does ntot exist with that calibration ID</returns>
        [OperationContract]
        FenveRia.Contracts.Calibration GetCalibrationByID(Guid CalibrationID);

        /// <summary>
        /// Updates or adds a calibraiton
        /// </summary>
        /// <param name="NewOrModifiedCalibration">The calibration to update or add</param>
        [OperationContract]
        void UpdateOrAddCalibration(FenveRia.Contracts.Calibration NewOrModifiedCalibration);

        /// <summary>
        /// Deletes a calibration based on the ID
        /// </summary>
        /// <param name="CalibrationID">The unqiue ID</param>
        [OperationContract]
        void DeleteCalibration(Guid CalibrationID);

        /// <summary>
        /// Gets all calibrations for a specific sensor
        /// </summary>
        /// <param name="SensorID">The unique sensor ID</param>
        /// <returns>All calibrations that share that same sensor id</returns>
        [OperationContract]
        List<FenveRia.Contracts.Calibration> GetCalibrationsForSensor(string SensorID);

        /// <summary>
        /// Gets all the calibration points for a specific calibration ID
        /// </summary>
        /// <param name="CalibrationID">The unqiue calibration ID</param>
        /// <returns>all calibraiton points used by the calibration</returns>
        [OperationContract]
        List<FenveRia.Contracts.CalibrationPoint> GetCalibrationPoints(Guid CalibrationID);

        /// <summary>
        /// Updates or adds a set of calibration points
        /// </summary>
        /// <param name="NewOrModifiedCalibrationPoints">The set of calibration points to update or add</param>
        [OperationContract]
        void UpdateOrAddCalibrationPoints(List<FenveRia.Contracts.CalibrationPoint> NewOrModifiedCalibrationPoints);

        /// <summary>
        /// Deletes a calibration point based on a unique ID
        /// </summary>
        /// <param name="CalibrationPointID"></param>
        [OperationContract]
        void DeleteCalibrationPoint(Guid CalibrationPointID);

        /// <summary>
        /// Deletes all the calibration points for a specific calibration ID
        /// </summary>
        /// <param name="CalibrationID">The unique calibration ID</param>
        [OperationContract]
        void DeleteAllPointsForCalibration(Guid CalibrationID);
        #endregion

        #region Sensor Calibration Database Specific Methods

        /// <summary>
        /// Gets all of the sensor callibrations for all sensors
        /// </summary>
        /// <returns>and calibrations found</returns>
        [OperationContract]
        List<FenveRia.Contracts.Calibration> GetAllSensorCalibrations();

        /// <summary>
        /// Gets a single callibration with its unique calibration ID
        /// </summary>
        /// <param name="CalibrationID">the unique ID</param>
        /// <returns>The Cakibrayion or empty if one does ntot exist with that calibration ID</returns>
        [OperationContract]
        FenveRia.Contracts.Calibration GetSensorCalibrationByID(Guid CalibrationID);

        /// <summary>
        /// Updates or adds a calibraiton
        /// </summary>
        /// <param name="NewOrModifiedCalibration">The calibration to update or add</param>
        [OperationContract]
        void UpdateOrAddSensorCalibration(FenveRia.Contracts.Calibration NewOrModifiedCalibration);

        /// <summary>
        /// Deletes a calibration based on the ID
        /// </summary>
        /// <param name="CalibrationID">The unqiue ID</param>
        [OperationContract]
        void DeleteSensorCalibration(Guid CalibrationID);

        /// <summary>
        /// Gets all calibrations for a specific sensor
        /// </summary>
        /// <param name="SensorID">The unique sensor ID</param>
        /// <returns>All calibrations that share that same sensor ID</returns>
        [OperationContract]
        List<FenveRia.Contracts.Calibration> GetSensorCalibrationForSensor(string SensorID, int TableNumber);

        /// <summary>
        /// Gets all the calibration points for a specific calibration ID
        /// </summary>
        /// <param name="CalibrationID">The unqiue calibration ID</param>
        /// <returns>all calibraiton points used by the calibration</returns>
        [OperationContract]
        List<FenveRia.Contracts.CalibrationPoint> GetSensorCalibrationPoints(Guid CalibrationID, int TableNumber);

        /// <summary>
        /// Updates or adds a set of calibration points
        /// </summary>
        /// <param name="NewOrModifiedCalibrationPoints">The set of calibration points to update or add</param>
        [OperationContract]
        void UpdateOrAddSensorCalibrationPoints(List<FenveRia.Contracts.CalibrationPoint> NewOrModifiedCalibrationPoints);

        /// <summary>
        /// Deletes a calibration point based on a unique ID
        /// </summary>
        /// <param name="CalibrationPointID"></param>
        [OperationContract]
        void DeleteSensorCalibrationPoint(Guid CalibrationPointID);

        /// <summary>
        /// Deletes all the calibration points for a specific calibration ID
        /// </summary>
        /// <param name="CalibrationID">The unique calibration ID</param>
        [OperationContract]
        void DeleteAllPointsForSensorCalibration(Guid CalibrationID);
        #endregion

        #region User Database Specific Methods

        /// <summary>
        /// Gets a user from the data base based on its unqiue ID
        /// </summary>
        /// <param name="UserID">The unique ID of the user</param>
        /// <returns>The User or an empty user if the user does not exist</returns>
        [OperationContract]
        FenveRia.Contracts.User GetUserByID(Guid UserID);

        /// <summary>
        /// Gets a list of users with the same username. Same user name is allowed as long as the
        /// third part of the authuser object is different but is best if users have unique usernames
        /// </summary>
        /// <param name="UserName"></param>
        /// <returns>List of users that match the userName</returns>
        [OperationContract]
        List<FenveRia.Contracts.User> GetUserByUserName(string UserName);

        /// <summary>
        /// Gets all the users in the user table
        /// </summary>
        /// <returns>All the users</returns>
        [OperationContract]
        List<FenveRia.Contracts.User> GetAllUsers();

        /// <summary>
        /// Updates or adds a user
        /// </summary>
        /// <param name="NewOrModifiedUser">The user to update or add</param>
        [OperationContract]
        void UpdateOrAddUser(FenveRia.Contracts.User NewOrModifiedUser);

        /// <summary>
        /// Deletes a user based on a unqiue user ID
        /// </summary>
        /// <param name="UserID"></param>
        [OperationContract]
        void DeleteUser(Guid UserID);

        #endregion

        #region Editor Configuration Methods
        /// <summary>
        /// Function to run the setup of the databases tables and foreign and primary keys
        /// </summary>
        /// <returns>Void</returns>
        [OperationContract]
        void SetupDatabase();

        /// <summary>
        /// Function to run the setup of the databases tables and foreign and primary keys
        /// </summary>
        /// <returns>Void</returns>
        [OperationContract]
        void SetupDefaultDatabase();

        /// <summary>
        /// Function to run the teardown of the all tables in a database
        /// </summary>
        /// <returns>Void</returns>
        [OperationContract]
        void DeleteDatabase();

        /// <summary>
        /// Method to get the current service configuration which has been stored in the
        /// ConfigurationServiceSettings.xml file. This one function has one configuration settings class in order to only make
        /// one call across the WCF API.
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        EndpointConnectionSettings GetServerConfiguration();

        /// <summary>
        /// Method to set the current service configuration in the ConfigurationServiceServices.editor.exe.config file
        /// from the API that is passed in.
        /// </summary>
        /// <param name="updatedSettings"></param>
        [OperationContract]
        void SetServerConfiguration(EndpointConnectionSettings updatedSettings);

        /// <summary>
        /// Method to manaully restart the WSHttpService Configuration Service
        /// This method is needed in the event that the service bus is using the WSHttp
        /// and the firewall has been changed so that the Client can not connect to the service
        /// </summary>
        [OperationContract]        
        void RestartServiceConfigurationService();

        #endregion
    }
}
