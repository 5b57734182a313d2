/*
 * Maps data transfer objects to Entity Framework entities and back, through repositories that are
 * all built over the one Context held by each instance. Most read methods build a repository,
 * query it and convert the matching entities into transfer objects. Most write methods convert or
 * copy values onto tracked entities and then call Context.SaveChanges, which saves everything
 * pending in that context, not only the current call's change. CreateDatabase is the startup path:
 * it creates and seeds a new database or adds missing columns to an existing one, then makes sure
 * a demo sensor is stored. The last group of methods works outside the database, on XML settings
 * files, firewall port exceptions and Windows service state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using FenveRia.Contracts;
using SensorCommunication.Contracts;
using EndpointConnectionSettings = FenveRia.Contracts.EndpointConnectionSettings;
using FenveRia.DAL;
using System.Data.Entity.Core.Metadata.Edm;
using IsolationLevel = System.Data.IsolationLevel;
using System.Xml;
using System.Diagnostics;
using System.Xml.Serialization;
using SensorCommunication;
using DatabaseOperationsLinq;
using Dalvevio.NetworkConfiguration;
using System.ServiceProcess;
using Dalvevio.Cryptography;

namespace FenveRia.Services
{
    /// <summary>
    /// Database state lives only in Context, so two instances of this class do not see each other's
    /// unsaved changes.
    /// </summary>
    public class DataPersistence : IDataPersistence
    {
        /// <summary>
        /// Created once per instance and reused by every repository the methods build, so entities
        /// loaded by one call stay tracked for the next. If SaveChanges fails, its pending changes
        /// remain in this context, and the next save by any method tries them again.
        /// </summary>
        public FenveRiaDBEntities Context = new FenveRiaDBEntities();
        ServiceController configurationService = new ServiceController("Dalvevio_FenveRia_ServiceConfiguration_Service");
        /// <summary>
        /// Source and log name used for every entry CreateDatabase writes. WriteEntry registers the
        /// source under this log when it is missing, and that step needs administrative rights.
        /// </summary>
        const string EVENT_LOG_SOURCE = "FenveRiaDatabaseEvents";
        const string EVENT_LOG_NAME = "FenveRiaDatabaseEventLog";
        const string SERVICE_NAME = "Dalvevio FenveRia Database Access";
        /// <summary>
        /// Despite the name, this is the wait limit for both StartService and StopService: 10000 ms
        /// gives each wait 10 seconds.
        /// </summary>
        const int SERVICE_START_TIMEOUT = 10000;

        #region Database Setup and Maintenance
        /// <summary>
        /// Creates the database when it is absent and seeds it, or upgrades an existing one column
        /// by column, and then adds the demo sensor if it is missing. Every exception from any of
        /// these steps is caught and written to the event log rather than rethrown, so the caller
        /// cannot tell from the call whether it succeeded.
        /// </summary>
        public void CreateDatabase()
        {
            try
            {
                // connect to the database. If it doesn't exist, create it
                string connectionString = Context.Database.Connection.ConnectionString;
                // The connection string is logged before anything touches the database, so the
                // entry exists even when the create or upgrade step then fails.
                EventLog eventLog = new EventLog { Source = DataPersistence.EVENT_LOG_SOURCE, Log = EVENT_LOG_NAME };
                eventLog.WriteEntry("connection string = " + connectionString, EventLogEntryType.Information);
                // CreateIfNotExists returns true only when it has just created the database, so
                // the default seed runs once and any existing database takes the upgrade branch
                // instead.
                if (Context.Database.CreateIfNotExists())
                {
                    // Inserts the base company and the Local Connections site, which the demo
                    // sensor step further down looks up by name.
                    SetupDefaultDatabase();
                }
                else
                {
                    //ADD COLUMNS AS NEEDED FOR DATABASE UPDATES..
                    //Check for new DNSIdentity column in SiteEntities Table if needed
                    if (!Dalvevio.DatabaseOperations_SqlCe4_0.SQLCETasks.ColumnExists("SiteEntities", "DNSIdentity", connectionString))
                    {
                        // Each column is added only after ColumnExists reports it missing. Running
                        // this on every start therefore leaves an upgraded database unchanged, and
                        // a database lacking several columns gains each absent one in turn. New
                        // columns follow the same check-then-add pattern; the string columns also
                        // pass a length of 100.
                        Dalvevio.DatabaseOperations_SqlCe4_0.SQLCETasks.AddColumn("SiteEntities", "DNSIdentity", "DalvevioTest", 100, connectionString);
                    }

                    // The two connection-enabled flags are passed the boolean true in a
                    // three-value call, unlike the string columns, which also pass a length.
                    if (!Dalvevio.DatabaseOperations_SqlCe4_0.SQLCETasks.ColumnExists("SiteEntities", "BasicHttpConnectionEnabled", connectionString))
                    {
                        Dalvevio.DatabaseOperations_SqlCe4_0.SQLCETasks.AddColumn("SiteEntities", "BasicHttpConnectionEnabled", true, connectionString);
                    }
                    if (!Dalvevio.DatabaseOperations_SqlCe4_0.SQLCETasks.ColumnExists("SiteEntities", "WSHttpConnectionEnabled", connectionString))
                    {
                        Dalvevio.DatabaseOperations_SqlCe4_0.SQLCETasks.AddColumn("SiteEntities", "WSHttpConnectionEnabled", true, connectionString);
                    }
                    if (!Dalvevio.DatabaseOperations_SqlCe4_0.SQLCETasks.ColumnExists("SiteEntities", "BasicHttpNetworkDiscoveryPort", connectionString))
                    {
                        Dalvevio.DatabaseOperations_SqlCe4_0.SQLCETasks.AddColumn("SiteEntities", "BasicHttpNetworkDiscoveryPort", 8732, connectionString);
                    }
                    if (!Dalvevio.DatabaseOperations_SqlCe4_0.SQLCETasks.ColumnExists("SiteEntities", "WSHttpNetworkDiscoveryPort", connectionString))
                    {
                        Dalvevio.DatabaseOperations_SqlCe4_0.SQLCETasks.AddColumn("SiteEntities", "WSHttpNetworkDiscoveryPort", 8734, connectionString);
                    }
                    // The four port columns are passed 8732 to 8735. The 8733 passed here is the
                    // same literal that UpdateOrAddSite and the seeding methods store in a site's
                    // Port.
                    if (!Dalvevio.DatabaseOperations_SqlCe4_0.SQLCETasks.ColumnExists("SiteEntities", "BasicHttpSensorCommunicationPort", connectionString))
                    {
                        Dalvevio.DatabaseOperations_SqlCe4_0.SQLCETasks.AddColumn("SiteEntities", "BasicHttpSensorCommunicationPort", 8733, connectionString);
                    }
                    if (!Dalvevio.DatabaseOperations_SqlCe4_0.SQLCETasks.ColumnExists("SiteEntities", "WSHttpSensorCommunicationPort", connectionString))
                    {
                        Dalvevio.DatabaseOperations_SqlCe4_0.SQLCETasks.AddColumn("SiteEntities", "WSHttpSensorCommunicationPort", 8735, connectionString);
                    }
                    // AlarmMode belongs to SensorEntities, not to the site table. It is passed "F"
                    // with length 100, and UpdateIO later copies it from the transfer object.
                    if (!Dalvevio.DatabaseOperations_SqlCe4_0.SQLCETasks.ColumnExists("SensorEntities", "AlarmMode", connectionString))
                    {
                        Dalvevio.DatabaseOperations_SqlCe4_0.SQLCETasks.AddColumn("SensorEntities", "AlarmMode", "F", 100, connectionString);
                    }
                    if (!Dalvevio.DatabaseOperations_SqlCe4_0.SQLCETasks.ColumnExists("SensorEntities", "ConfigSecondaryProtocol", connectionString))
                    {
                        // The four ConfigSecondaryProtocol columns are each passed 0. They are the
                        // same four fields that UpdateOrAddSensorDetails copies onto the sensor
                        // entity.
                        Dalvevio.DatabaseOperations_SqlCe4_0.SQLCETasks.AddColumn("SensorEntities", "ConfigSecondaryProtocol", 0, connectionString);
                    }
                    if (!Dalvevio.DatabaseOperations_SqlCe4_0.SQLCETasks.ColumnExists("SensorEntities", "ConfigSecondaryProtocolBaudRate", connectionString))
                    {
                        Dalvevio.DatabaseOperations_SqlCe4_0.SQLCETasks.AddColumn("SensorEntities", "ConfigSecondaryProtocolBaudRate", 0, connectionString);
                    }
                    if (!Dalvevio.DatabaseOperations_SqlCe4_0.SQLCETasks.ColumnExists("SensorEntities", "ConfigSecondaryProtocolParity", connectionString))
                    {
                        Dalvevio.DatabaseOperations_SqlCe4_0.SQLCETasks.AddColumn("SensorEntities", "ConfigSecondaryProtocolParity", 0, connectionString);
                    }
                    if (!Dalvevio.DatabaseOperations_SqlCe4_0.SQLCETasks.ColumnExists("SensorEntities", "ConfigSecondaryProtocolAddress", connectionString))
                    {
                        Dalvevio.DatabaseOperations_SqlCe4_0.SQLCETasks.AddColumn("SensorEntities", "ConfigSecondaryProtocolAddress", 0, connectionString);
                    }
                    //Add for HM10x moisture/DSP Filter Parameter Smoothing Algo.
                    if (!Dalvevio.DatabaseOperations_SqlCe4_0.SQLCETasks.ColumnExists("SensorEntities", "FilterSeedPoint", connectionString))
                    {
                        // UpdateSignalProcessing writes FilterSeedPoint, so this column belongs in
                        // the upgrade list alongside the others.
                        Dalvevio.DatabaseOperations_SqlCe4_0.SQLCETasks.AddColumn("SensorEntities", "FilterSeedPoint", 0, connectionString);
                    }
                }
                // Add sensor -  Demo sensor
                if (GetSensorConfig("DEMO") == null)
                {
                    // Runs only when no sensor with SensorID "DEMO" is stored. The demo sensor is
                    // attached to the site named Local Connections. If no such site exists,
                    // FirstOrDefault returns null, site.ID throws a NullReferenceException, and
                    // the outer catch logs it.
                    SiteEntities site = new SiteRepository(Context).SearchFor(x => x.SiteName == "Local Connections").FirstOrDefault();
                    SensorConfiguration sensor = new HM08();
                    
                    // UpdateOrAddSensorConfiguration saves immediately, so the demo sensor is in
                    // the database before CreateDatabase returns.
                    UpdateOrAddSensorConfiguration(site.ID, sensor);
                }
            } 
            catch (Exception e)
            {
                // Two error entries are written: the message plus stack trace, then ToString,
                // which also carries any inner exceptions such as the underlying provider error.
                EventLog eventLog = new EventLog { Source = DataPersistence.EVENT_LOG_SOURCE, Log = EVENT_LOG_NAME };
                eventLog.WriteEntry(e.Message + "\r" + e.StackTrace, EventLogEntryType.Error);
                eventLog.WriteEntry(e.ToString(), EventLogEntryType.Error);
            }
        }
        #endregion

        #region Companies and Sites 

        #region Companies
        public List<Company> GetCompany(string CompanyName)
        {
            CompanyRepository CompanyRep = new CompanyRepository(Context);
            // Returns every company whose name equals CompanyName exactly. The result is a list
            // because nothing here stops two companies from sharing a name.
            List<CompanyEntities> Entities = CompanyRep.SearchFor(x => x.CompanyName == CompanyName).ToList();
            // convert entities into Data Transfer Objects
            return CompanyRep.GetDataTransferObjectList<Company>(Entities);
        }

        /// <summary>
        /// Single lookup by primary key, converted to a transfer object in one repository call.
        /// </summary>
        public Company GetCompanyByID(Guid ID)
        {
            CompanyRepository CompanyRep = new CompanyRepository(Context);
            // get a company entity and convert into a data transfer object
            return CompanyRep.GetDataTransferObject<Company>(x => x.ID == ID);
        }

        /// <summary>
        /// Whether this inserts or updates is decided inside UpdateFromDataTransferObject. The save
        /// that follows also writes any other changes pending in Context.
        /// </summary>
        public void UpdateOrAddCompany(Company NewOrModifiedCompany)
        {
            CompanyRepository CompanyRep = new CompanyRepository(Context);
            CompanyRep.UpdateFromDataTransferObject(NewOrModifiedCompany);
            Context.SaveChanges();
        }

        /// <summary>
        /// Returns null, not an empty list, when any exception is thrown inside the try, because
        /// every catch block falls through to the final return. Callers must check for null, unlike
        /// with GetAllUsers, which returns an empty list on failure.
        /// </summary>
        public List<Company> GetAllCompanies()
        {
            try
            {
                CompanyRepository CompanyRep = new CompanyRepository(Context);
                // get all the Company DB entities and convert into a Data Transfer Objects
                List<CompanyEntities> Entities = CompanyRep.GetAll().ToList();
                // ToList runs the query before conversion, so connection and metadata errors
                // surface inside the try and reach the catch blocks below.
                return CompanyRep.GetDataTransferObjectList<Company>(Entities);
            }
            catch (System.IO.FileNotFoundException e)
            {
                string s = "File Not Found at: " + e.FileName;
            }
            catch (System.Data.Entity.Core.MetadataException e)
            {
                string s = "File Not Found at: " + e.Message;
                AppDomain currentDomain = AppDomain.CurrentDomain;
                Assembly[] assems = currentDomain.GetAssemblies();
            }
            catch (Exception)
            {
                string con = Context.Database.Connection.ConnectionString;
                string dir = Environment.CurrentDirectory;
            }

            // if we get here just return null
            return null;
        }
        #endregion

        #region Sites
        /// <summary>
        /// SearchByCompanyName is called twice, once as a null test and once for the data, so two
        /// searches reach the repository. A null result gives an empty list instead of an
        /// exception.
        /// </summary>
        public List<Site> GetCompanySites(string CompanyName)
        {
            SiteRepository SiteRep = new SiteRepository(Context);
            if (SiteRep.SearchByCompanyName(CompanyName) != null)
            {
                List<SiteEntities> Sites = SiteRep.SearchByCompanyName(CompanyName).ToList();
                return SiteRep.GetDataTransferObjectList<Site>(Sites);
            }
            else return new List<Site>();
        }

        /// <summary>
        /// Site names are matched with Contains, a substring test: SiteName "Office" matches both
        /// "Head Office" and "Office 2" under that company. The ?. operator turns a null from
        /// SearchByCompanyName into a null Sites, which becomes an empty list.
        /// </summary>
        public List<Site> GetSite(string CompanyName, string SiteName)
        {
            SiteRepository SiteRep = new SiteRepository(Context);
            List<SiteEntities> Sites = SiteRep.SearchByCompanyName(CompanyName)?.Where(x => x.SiteName.Contains(SiteName)).ToList();
            if (Sites != null)
            {
                return SiteRep.GetDataTransferObjectList<Site>(Sites);
            }
            else return new List<Site>();
        }

        public Site GetSiteByID(Guid ID)
        {
            SiteRepository SiteRep = new SiteRepository(Context);
            return SiteRep.GetDataTransferObject<Site>(x => x.ID == ID);
        }

        /// <summary>
        /// Unlike GetSite, this needs an exact site name and uses only the first match. Sensors of
        /// a second site with the same name under the same company are not returned.
        /// </summary>
        public List<SensorConfiguration> GetSensors(string CompanyName, string SiteName)
        {
            SiteRepository SiteRep = new SiteRepository(Context);
            var Result = SiteRep.SearchByCompanyName(CompanyName)?.Where(x => x.SiteName == SiteName).FirstOrDefault();
            SensorRepository SensorRep = new SensorRepository(Context);
            if (Result != null)
            {
                // Sensors are selected by their SiteID foreign key against the site's Guid, and
                // ToList runs that query before conversion.
                List<SensorEntities> Sensors = SensorRep.SearchFor(x => x.SiteID == Result.ID).ToList();
                return SensorRep.GetDataTransferObjectList(Sensors);
            }
            else return new List<SensorConfiguration>();
        }
        #endregion


        /// <summary>
        /// Compares a SensorConfiguration Object with the configuration stored in the database
        /// </summary>
        /// <param name="Sensor">Sensor Data Transfer Object to check</param>
        /// <returns>True or False boolean to indicate matching</returns>
        public bool MatchSensor(SensorConfiguration Sensor)
        {
            // The property list comes from the declared base type. Properties that exist only on a
            // derived sensor class are never compared.
            Type stype = typeof(SensorConfiguration);
            PropertyInfo[] Properties = stype.GetProperties();
            // The stored copy is looked up by Sensor.ID against the SensorID column. A sensor that
            // has not been saved returns false before any property is compared.
            SensorConfiguration DatabaseData = GetSensorConfig(Sensor.ID);
            if (DatabaseData == null)
            {
                return false;
            }
            foreach (PropertyInfo info in Properties)
            {
                try
                {
                    var _class = Sensor.GetType();
                    // Each property is read by name from the runtime types of both objects. A
                    // missing property, an ambiguous name or any getter exception lands in the
                    // catch and counts as a mismatch.
                    var _prop = _class.GetProperty(info.Name);
                    var Value = _prop.GetValue(Sensor, null);
                    var DatabaseValue = DatabaseData.GetType().GetProperty(info.Name).GetValue(DatabaseData, null);
                    // The static object.Equals treats two nulls as equal and otherwise calls the
                    // value's own Equals. Two boxed ints of 5 match, but reference-type properties
                    // without their own Equals match only when they are the same instance. The
                    // first difference ends the loop with false.
                    if (!Equals(Value, DatabaseValue)) return false;
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Port is overwritten with "8733" on every save, whatever the caller sent. A null or empty
        /// Host becomes 127.0.0.1. Both changes are made on the caller's object, so the caller sees
        /// them after the call.
        /// </summary>
        public void UpdateOrAddSite(Site NewOrModifiedSite)
        {
            NewOrModifiedSite.Port = "8733";
            if (NewOrModifiedSite.Host == null || NewOrModifiedSite.Host == "") NewOrModifiedSite.Host = "127.0.0.1";
            SiteRepository SiteRep = new SiteRepository(Context);
            SiteRep.UpdateFromDataTransferObject(NewOrModifiedSite);

            try
            {
                Context.SaveChanges();
            }
            catch (System.Data.Entity.Validation.DbEntityValidationException dbEx)
            {
                // Validation failures are flattened into one message: a header line per failed
                // entity, then a line per property, such as "- SiteName : " followed by that
                // property's error text.
                var sb = new StringBuilder();

                foreach (var failure in dbEx.EntityValidationErrors)
                {
                    sb.AppendFormat("{0} failed validation\n", failure.Entry.Entity.GetType());
                    foreach (var error in failure.ValidationErrors)
                    {
                        sb.AppendFormat("- {0} : {1}", error.PropertyName, error.ErrorMessage);
                        sb.AppendLine();
                    }
                }

                // Callers can still reach EntityValidationErrors through InnerException, while
                // Message carries the readable list built above.
                throw new System.Data.Entity.Validation.DbEntityValidationException(
                    "Entity Validation Failed - errors follow:\n" +
                    sb.ToString(), dbEx
                );  // Add the original exception as the innerException
            }

        }
        #endregion

        #region Sensors

        /// <summary>
        /// Matches on the SensorID column, the sensor's own identifier string, not the entity's
        /// Guid key. CreateDatabase and MatchSensor both treat a null result as no such sensor
        /// being stored.
        /// </summary>
        public SensorConfiguration GetSensorConfig(string SensorID)
        {
            SensorRepository SensorRep = new SensorRepository(Context);
            return SensorRep.GetDataTransferObject(x => x.SensorID == SensorID);
        }

        /// <summary>
        /// Resolves the SensorID string to the Guid of the owning site. GetSensorEntityID does the
        /// same for the sensor's own primary key.
        /// </summary>
        public Guid GetSiteIDForSensor(string SensorID)
        {
            SensorRepository SensorRep = new SensorRepository(Context);
            return SensorRep.GetSiteID(SensorID);
        }

        /// <summary>
        /// The transfer object's ID string is passed separately as the key, and SiteID ties the
        /// sensor to its site. The immediate save lets UpdateOrAddSensorDetails query the new row
        /// right after calling this.
        /// </summary>
        public void UpdateOrAddSensorConfiguration(Guid SiteID, SensorConfiguration NewOrModifiedSensorConfiguration)
        {
            SensorRepository SensorRep = new SensorRepository(Context);
            SensorRep.UpdateFromDataTransferObject(SiteID, NewOrModifiedSensorConfiguration.ID, NewOrModifiedSensorConfiguration);
            Context.SaveChanges();
        }

        /// <summary>
        /// Writes only site, address, name, firmware and secondary-protocol fields, leaving
        /// calibration and signal settings as stored. A sensor not found by SensorID is first
        /// created from the whole transfer object and saved.
        /// </summary>
        public void UpdateOrAddSensorDetails(Guid SiteID, SensorConfiguration SensorConfigurationToUpdate)
        {
            SensorRepository SensorRep = new SensorRepository(Context);

            SensorEntities SensorEntity = SensorRep.SearchFor(x => x.SensorID == SensorConfigurationToUpdate.ID).FirstOrDefault();
            if (SensorEntity == null) //Add New Sensor if not found
            {
                UpdateOrAddSensorConfiguration(SiteID, SensorConfigurationToUpdate);
                // The repeated search picks up the row just saved, so the field copies below apply
                // to that tracked entity.
                SensorEntity = SensorRep.SearchFor(x => x.SensorID == SensorConfigurationToUpdate.ID).FirstOrDefault(); ;
            }

            // Reassigning SiteID also moves an existing sensor to the given site.
            SensorEntity.SiteID = SiteID;
            SensorEntity.SensorAddress = SensorConfigurationToUpdate.SensorAddress;
            SensorEntity.SensorName = SensorConfigurationToUpdate.SensorName;
            SensorEntity.FirmwareVersion = SensorConfigurationToUpdate.FirmwareVersion;
            SensorEntity.ConfigSecondaryProtocol = SensorConfigurationToUpdate.ConfigSecondaryProtocol;
            SensorEntity.ConfigSecondaryProtocolAddress = SensorConfigurationToUpdate.ConfigSecondaryProtocolAddress;
            SensorEntity.ConfigSecondaryProtocolBaudRate = SensorConfigurationToUpdate.ConfigSecondaryProtocolBaudRate;
            SensorEntity.ConfigSecondaryProtocolParity = SensorConfigurationToUpdate.ConfigSecondaryProtocolParity;
            // Update is called on an entity that is already tracked. The single SaveChanges then
            // writes these values together with any other changes pending in Context.
            SensorRep.Update(SensorEntity);
            Context.SaveChanges();
        }

        /// <summary>
        /// This method, like each Update method below, expects the sensor to exist already. With no
        /// matching SensorID, SensorEntity is null and the first assignment throws a
        /// NullReferenceException before anything is saved. Only the averaging and autotrack fields
        /// are copied, so each settings group can be saved on its own.
        /// </summary>
        public void UpdateAveragingAndAutoTrack(SensorConfiguration SensorConfigurationToUpdate)
        {
            SensorRepository SensorRep = new SensorRepository(Context);
            SensorEntities SensorEntity = SensorRep.SearchFor(x => x.SensorID == SensorConfigurationToUpdate.ID).FirstOrDefault();
            SensorEntity.AverageHoldDelay = SensorConfigurationToUpdate.AverageHoldDelay;
            SensorEntity.ConfigAveragingMode = SensorConfigurationToUpdate.ConfigAveragingMode;
            SensorEntity.AverageIncludeLow = SensorConfigurationToUpdate.AverageIncludeLow;
            SensorEntity.AverageIncludeHigh = SensorConfigurationToUpdate.AverageIncludeHigh;
            SensorEntity.UnscaledIncludeLow = SensorConfigurationToUpdate.UnscaledIncludeLow;
            SensorEntity.UnscaledIncludeHigh = SensorConfigurationToUpdate.UnscaledIncludeHigh;
            SensorEntity.AutotrackTime = SensorConfigurationToUpdate.AutotrackTime;
            SensorEntity.AutotrackDeviationThreshold = SensorConfigurationToUpdate.AutotrackDeviationThreshold;
            SensorRep.Update(SensorEntity);
            Context.SaveChanges();
        }

        /// <summary>
        /// Copies only the output, input, material temperature alarm and AlarmMode settings, with
        /// the same lookup, copy, Update and save sequence as UpdateAveragingAndAutoTrack.
        /// </summary>
        public void UpdateIO(SensorConfiguration SensorConfigurationToUpdate)
        {
            SensorRepository SensorRep = new SensorRepository(Context);
            SensorEntities SensorEntity = SensorRep.SearchFor(x => x.SensorID == SensorConfigurationToUpdate.ID).FirstOrDefault();
            SensorEntity.ConfigOutputType = SensorConfigurationToUpdate.ConfigOutputType;
            SensorEntity.ConfigOutputVariable = SensorConfigurationToUpdate.ConfigOutputVariable;
            SensorEntity.ConfigOutput2Variable = SensorConfigurationToUpdate.ConfigOutput2Variable;
            SensorEntity.ConfigOutput1VariableMode = SensorConfigurationToUpdate.ConfigOutput1VariableMode;
            SensorEntity.ConfigOutput2VariableMode = SensorConfigurationToUpdate.ConfigOutput2VariableMode;
            SensorEntity.ConfigOutputHighMoisture = SensorConfigurationToUpdate.ConfigOutputHighMoisture;
            SensorEntity.ConfigOutputLowMoisture = SensorConfigurationToUpdate.ConfigOutputLowMoisture;
            SensorEntity.ConfigInputUse = SensorConfigurationToUpdate.ConfigInputUse;
            SensorEntity.ConfigIO2Use = SensorConfigurationToUpdate.ConfigIO2Use;
            SensorEntity.ConfigMaterialTempHighAlarm = SensorConfigurationToUpdate.ConfigMaterialTempHighAlarm;
            SensorEntity.ConfigMaterialTempLowAlarm = SensorConfigurationToUpdate.ConfigMaterialTempLowAlarm;
            SensorEntity.AlarmMode = SensorConfigurationToUpdate.AlarmMode;
            SensorRep.Update(SensorEntity);
            Context.SaveChanges();
        }

        //Signal Calibration - Coefficients..
        public void UpdateSignalCalibration(SensorConfiguration SensorConfigurationToUpdate)
        {
            // Copies the orbiter arm fields, the water and air frequency and amplitude calibration
            // values, and the temperature offset and frequency and amplitude coefficients for the
            // electronics, resonator and material.
            SensorRepository SensorRep = new SensorRepository(Context);
            SensorEntities SensorEntity = SensorRep.SearchFor(x => x.SensorID == SensorConfigurationToUpdate.ID).FirstOrDefault();
            SensorEntity.ConfigOrbArmType = SensorConfigurationToUpdate.ConfigOrbArmType;
            SensorEntity.OrbiterArmID = SensorConfigurationToUpdate.OrbiterArmID;
            SensorEntity.FrequencyWaterCalibration = SensorConfigurationToUpdate.FrequencyWaterCalibration;
            SensorEntity.FrequencyAirCalibration = SensorConfigurationToUpdate.FrequencyAirCalibration;
            SensorEntity.AmplitudeWaterCalibration = SensorConfigurationToUpdate.AmplitudeWaterCalibration;
            SensorEntity.AmplitudeAirCalibration = SensorConfigurationToUpdate.AmplitudeAirCalibration;
            SensorEntity.ElectronicsTemperatureOffset = SensorConfigurationToUpdate.ElectronicsTemperatureOffset;
            SensorEntity.ElectronicsFrequencyCoefficient = SensorConfigurationToUpdate.ElectronicsFrequencyCoefficient;
            SensorEntity.ElectronicsAmplitudeCoefficient = SensorConfigurationToUpdate.ElectronicsAmplitudeCoefficient;
            SensorEntity.ResonatorTemperatureOffset = SensorConfigurationToUpdate.ResonatorTemperatureOffset;
            SensorEntity.ResonatorFrequencyCoefficient = SensorConfigurationToUpdate.ResonatorFrequencyCoefficient;
            SensorEntity.ResonatorAmplitudeCoefficient = SensorConfigurationToUpdate.ResonatorAmplitudeCoefficient;
            SensorEntity.MaterialTemperatureOffset = SensorConfigurationToUpdate.MaterialTemperatureOffset;
            SensorEntity.MaterialFrequencyCoefficient = SensorConfigurationToUpdate.MaterialFrequencyCoefficient;
            SensorEntity.MaterialAmplitudeCoefficient = SensorConfigurationToUpdate.MaterialAmplitudeCoefficient;
            SensorRep.Update(SensorEntity);
            Context.SaveChanges();
        }

        /// <summary>
        /// FilterSeedPoint is among these fields, so on an existing database this save relies on
        /// CreateDatabase having added that column.
        /// </summary>
        public void UpdateSignalProcessing(SensorConfiguration SensorConfigurationToUpdate)
        {
            SensorRepository SensorRep = new SensorRepository(Context);
            SensorEntities SensorEntity = SensorRep.SearchFor(x => x.SensorID == SensorConfigurationToUpdate.ID).FirstOrDefault();
            SensorEntity.SmoothingTime = SensorConfigurationToUpdate.SmoothingTime;
            SensorEntity.PositiveSlew = SensorConfigurationToUpdate.PositiveSlew;
            SensorEntity.NegativeSlew = SensorConfigurationToUpdate.NegativeSlew;
            SensorEntity.DSPType = SensorConfigurationToUpdate.DSPType;
            SensorEntity.UnscaledType = SensorConfigurationToUpdate.UnscaledType;
            SensorEntity.UnscaledType2 = SensorConfigurationToUpdate.UnscaledType2;
            SensorEntity.FilterInclude = SensorConfigurationToUpdate.FilterInclude;
            SensorEntity.FilterSeedPoint = SensorConfigurationToUpdate.FilterSeedPoint;
            SensorRep.Update(SensorEntity);
            Context.SaveChanges();
        }

        /// <summary>
        /// Copies the calibration in use, its name, CalibrationSSD, and the A, B and C coefficients
        /// with each coefficient's five mode-suffixed variants. The suffix letters are used as they
        /// stand.
        /// </summary>
        public void UpdateCalibrationParameters(SensorConfiguration SensorConfigurationToUpdate)
        {
            SensorRepository SensorRep = new SensorRepository(Context);
            SensorEntities SensorEntity = SensorRep.SearchFor(x => x.SensorID == SensorConfigurationToUpdate.ID).FirstOrDefault();
            SensorEntity.CurrentCalibrationInUse = SensorConfigurationToUpdate.CurrentCalibrationInUse;
            SensorEntity.ConfigCalibrationName = SensorConfigurationToUpdate.ConfigCalibrationName;
            SensorEntity.CalibrationCoefficientA = SensorConfigurationToUpdate.CalibrationCoefficientA;
            SensorEntity.CalibrationCoefficientAModeF = SensorConfigurationToUpdate.CalibrationCoefficientAModeF;
            SensorEntity.CalibrationCoefficientAModeA = SensorConfigurationToUpdate.CalibrationCoefficientAModeA;
            SensorEntity.CalibrationCoefficientAModeV = SensorConfigurationToUpdate.CalibrationCoefficientAModeV;
            SensorEntity.CalibrationCoefficientAModeE = SensorConfigurationToUpdate.CalibrationCoefficientAModeE;
            SensorEntity.CalibrationCoefficientAModeI = SensorConfigurationToUpdate.CalibrationCoefficientAModeI;
            SensorEntity.CalibrationCoefficientB = SensorConfigurationToUpdate.CalibrationCoefficientB;
            SensorEntity.CalibrationCoefficientBModeF = SensorConfigurationToUpdate.CalibrationCoefficientBModeF;
            SensorEntity.CalibrationCoefficientBModeA = SensorConfigurationToUpdate.CalibrationCoefficientBModeA;
            SensorEntity.CalibrationCoefficientBModeV = SensorConfigurationToUpdate.CalibrationCoefficientBModeV;
            SensorEntity.CalibrationCoefficientBModeE = SensorConfigurationToUpdate.CalibrationCoefficientBModeE;
            SensorEntity.CalibrationCoefficientBModeI = SensorConfigurationToUpdate.CalibrationCoefficientBModeI;
            SensorEntity.CalibrationCoefficientC = SensorConfigurationToUpdate.CalibrationCoefficientC;
            SensorEntity.CalibrationCoefficientCModeF = SensorConfigurationToUpdate.CalibrationCoefficientCModeF;
            SensorEntity.CalibrationCoefficientCModeA = SensorConfigurationToUpdate.CalibrationCoefficientCModeA;
            SensorEntity.CalibrationCoefficientCModeV = SensorConfigurationToUpdate.CalibrationCoefficientCModeV;
            SensorEntity.CalibrationCoefficientCModeE = SensorConfigurationToUpdate.CalibrationCoefficientCModeE;
            SensorEntity.CalibrationCoefficientCModeI = SensorConfigurationToUpdate.CalibrationCoefficientCModeI;
            SensorEntity.CalibrationSSD = SensorConfigurationToUpdate.CalibrationSSD;
            SensorRep.Update(SensorEntity);
            Context.SaveChanges();
        }

        #endregion

        #region Calibration Data
        public Guid GetSensorEntityID(string SensorID)
        {
            SensorRepository SensorRep = new SensorRepository(Context);
            return SensorRep.GetSensorEntityID(SensorID);
        }
        /// <summary>
        /// Gets all the calibrations currently in the calibration table
        /// </summary>
        /// <returns>a list of data transfer objects</returns>
        public List<Calibration> GetAllCalibrations()
        {
            CalibrationRepository CalibrationRep = new CalibrationRepository(Context);
            // Returns every row of the calibration table, whatever sensor it belongs to.
            List<CalibrationEntities> Entities = CalibrationRep.GetAll().ToList();
            return CalibrationRep.GetDataTransferObjectList<Calibration>(Entities);
        }
        /// <summary>
        /// Get a calibration by the CalibrationID
        /// </summary>
        /// <param name="CalibrationID">The ID of the calibration</param>
        /// <returns>A data transfer object representing the calibration</returns>
        public Calibration GetCalibrationByID(Guid CalibrationID)
        {
            CalibrationRepository CalibrationRep = new CalibrationRepository(Context);
            return CalibrationRep.GetDataTransferObject<Calibration>(x => x.ID == CalibrationID);
        }
        /// <summary>
        /// Gets a list of calibrations for a sensor identified by its unique id
        /// </summary>
        /// <param name="SensorID"></param>
        /// <returns>The list of calibrations of the sensor</returns>
        public List<Calibration> GetCalibrationsForSensor(string SensorID)
        {
            CalibrationRepository CalibrationRep = new CalibrationRepository(Context);
            // Filters through the SensorEntities navigation property, so each calibration is
            // matched on its sensor's SensorID string rather than on a Guid key.
            List<CalibrationEntities> list = CalibrationRep.SearchFor(x => x.SensorEntities.SensorID == SensorID).ToList();
            return CalibrationRep.GetDataTransferObjectList<Calibration>(list);
        }
        /// <summary>
        /// Update or Add a new Calibration, if the ID of the provided object matches one in the DB it will be updated
        /// </summary>
        /// <param name="NewOrModifiedCalibration">The new or modified calibration object</param>
        public void UpdateOrAddCalibration(Calibration NewOrModifiedCalibration)
        {
            CalibrationRepository CalibrationRep = new CalibrationRepository(Context);
            CalibrationRep.UpdateFromDataTransferObject(NewOrModifiedCalibration);
            try
            {
                Context.SaveChanges();
            }
            catch (Exception e)
            {
                // A save failure is rethrown as a SystemException carrying only the message. The
                // original exception type, its inner exceptions and any validation details are not
                // attached.
                throw new SystemException(e.Message);
            }
        }
        #endregion

        #region Calibration Point Data
        /// <summary>
        /// Get a list of all the points in the along with a specific calibration run.
        /// </summary>
        /// <param name="CalibrationID">The ID of the calibration to retrieve points for</param>
        /// <returns>A list of CalibrationPoint DataTransferObjects matching each point in the database</returns>
        public List<CalibrationPoint> GetCalibrationPoints(Guid CalibrationID)
        {
            CalibrationPointRepository cpRep = new CalibrationPointRepository(Context);
            // Returns the points of one calibration, selected by their CalibrationID foreign key.
            List<CalibrationPointEntities> CalibrationPointEntities = cpRep.SearchFor(x => x.CalibrationID == CalibrationID).ToList();
            return cpRep.GetDataTransferObjectList<CalibrationPoint>(CalibrationPointEntities);
        }

        /// <summary>
        /// Add both new and modified previous calibration points
        /// </summary>
        /// <param name="NewOrModifiedCalibrationPoints">The list of new and modified calibration points</param>
        public void UpdateOrAddCalibrationPoints(List<CalibrationPoint> NewOrModifiedCalibrationPoints)
        {

            CalibrationPointRepository cpRep = new CalibrationPointRepository(Context);
            // insert new points and update modified points using the repository generic convertor from DTO to Entity
            foreach (CalibrationPoint cp in NewOrModifiedCalibrationPoints)
            {
                // All points are staged first and then written by one SaveChanges, so the batch is
                // saved together. A null list makes the foreach throw before anything is staged.
                // An empty list still saves whatever else is pending in Context.
                cpRep.UpdateFromDataTransferObject(cp);
            }
            try
            {
                Context.SaveChanges();
            }
            catch (Exception e)
            {
                // Same wrapping as UpdateOrAddCalibration: only the message of the save failure
                // reaches the caller.
                throw new SystemException(e.Message);
            }
        }
        #endregion

        #region Delete Database Functions
        public void DeleteCompany(Guid ID)
        {
            CompanyRepository CompanyRep = new CompanyRepository(Context);
            // Deletes by primary key and saves at once. Rows that refer to this company, such as
            // its sites, are not removed here; DeleteDatabase removes dependent tables first.
            CompanyEntities Entity = CompanyRep.SearchFor(x => x.ID == ID).FirstOrDefault();
            CompanyRep.Delete(Entity);
            Context.SaveChanges();
        }

        public void DeleteSite(Guid SiteID)
        {
            SiteRepository SiteRep = new SiteRepository(Context);
            // The site's sensors are not deleted by this method. DeleteDatabase deletes sensors
            // before sites.
            SiteRep.Delete(SiteRep.SearchFor(x => x.ID == SiteID).FirstOrDefault());
            Context.SaveChanges();
        }

        public void DeleteSensorConfiguration(string SensorID)
        {
            SensorRepository SensorRep = new SensorRepository(Context);
            // Keyed by the SensorID string, the same key GetSensorConfig uses.
            SensorRep.Delete(SensorRep.SearchFor(x => x.SensorID == SensorID).FirstOrDefault());
            Context.SaveChanges();
        }

        public void DeleteCalibration(Guid CalibrationID)
        {

            CalibrationRepository CalibrationRep = new CalibrationRepository(Context);
            CalibrationRep.Delete(CalibrationRep.SearchFor(x => x.ID == CalibrationID).FirstOrDefault());
            Context.SaveChanges();
        }

        public void DeleteCalibrationPoint(Guid CalibrationPointID)
        {
            CalibrationPointRepository CalibrationPointRep = new CalibrationPointRepository(Context);
            CalibrationPointRep.Delete(CalibrationPointRep.SearchFor(x => x.ID == CalibrationPointID).FirstOrDefault());
            Context.SaveChanges();
        }

        public void DeleteAllPointsForCalibration(Guid CalibrationID)
        {
            CalibrationPointRepository CalibrationPointRep = new CalibrationPointRepository(Context);
            // Every matching point is marked for deletion and all are saved by the single
            // SaveChanges. The calibration row itself stays; DeleteCalibration removes it.
            foreach (CalibrationPointEntities entity in CalibrationPointRep.SearchFor(x => x.CalibrationID == CalibrationID))
            {
                CalibrationPointRep.Delete(entity);
            }
            Context.SaveChanges();
        }
        #endregion

        #region Sensor Calibrations
        /// <summary>
        /// Gets all the calibrations currently in the database
        /// </summary>
        /// <returns>a list of data transfer objects</returns>
        public List<Calibration> GetAllSensorCalibrations()
        {
            SensorCalibrationRepository CalibrationRep = new SensorCalibrationRepository(Context);
            List<SensorCalibrationEntities> Entities = CalibrationRep.GetAll().ToList();
            // Same shape as GetAllCalibrations but over the sensor calibration table. It converts
            // into the same Calibration type, so the result type does not show which table a
            // calibration came from.
            return CalibrationRep.GetDataTransferObjectList<Calibration>(Entities);
        }
        /// <summary>
        /// Get a calibration by the CalibrationID
        /// </summary>
        /// <param name="CalibrationID">The ID of the calibration</param>
        /// <returns>A data transfer object representing the calibration</returns>
        public Calibration GetSensorCalibrationByID(Guid CalibrationID)
        {
            SensorCalibrationRepository CalibrationRep = new SensorCalibrationRepository(Context);
            return CalibrationRep.GetDataTransferObject<Calibration>(x => x.ID == CalibrationID);
        }

        /// <summary>
        /// Update or Add a new Calibration, if the ID of the provided object matches one in the DB it will be updated
        /// </summary>
        /// <param name="NewOrModifiedCalibration">The new or modified calibration object</param>
        public void UpdateOrAddSensorCalibration(Calibration NewOrModifiedCalibration)
        {
            SensorCalibrationRepository CalibrationRep = new SensorCalibrationRepository(Context);
            CalibrationRep.UpdateFromDataTransferObject(NewOrModifiedCalibration);
            // Unlike UpdateOrAddCalibration, a save failure here reaches the caller as the
            // original exception.
            Context.SaveChanges();
        }

        /// <summary>
        /// Deletes a calibration
        /// </summary>
        /// <param name="CalibrationID">The unique ID of the calibration</param>
        public void DeleteSensorCalibration(Guid CalibrationID)
        {
            // Every exception is swallowed, so the caller gets no signal. If SaveChanges is what
            // failed, the removal stays pending in Context and a later save by any method retries
            // it.
            try
            {
                SensorCalibrationRepository CalibrationRep = new SensorCalibrationRepository(Context);
                CalibrationRep.Delete(CalibrationRep.SearchFor(x => x.ID == CalibrationID).FirstOrDefault());
                Context.SaveChanges();
            }
            catch
            {
                //Do Nothing
            }
        }

        /// <summary>
        /// Gets a list of calibrations for a sensor and a specific calibration table identified by its unique id
        /// </summary>
        /// <param name="SensorID"></param>
        /// <returns>The list of calibrations of the sensor</returns>
        public List<Calibration> GetSensorCalibrationForSensor(string SensorID, int TableNumber)
        {
            SensorCalibrationRepository CalibrationRep = new SensorCalibrationRepository(Context);
            // Both conditions must hold, the sensor's SensorID string and TableNumber, so one
            // sensor can hold separate calibrations per table number.
            List<SensorCalibrationEntities> list = CalibrationRep.SearchFor(x => x.SensorEntities.SensorID == SensorID && x.TableNumber == TableNumber).ToList();
            return CalibrationRep.GetDataTransferObjectList<Calibration>(list);
        }
        #endregion

        #region Sensor Calibration Point Data
        /// <summary>
        /// Get a list of all the points in the along with a specific calibration run.
        /// </summary>
        /// <param name="CalibrationID">The ID of the calibration to retrieve points for</param>
        /// <returns>A list of CalibrationPoint DataTransferObjects matching each point in the database</returns>
        public List<CalibrationPoint> GetSensorCalibrationPoints(Guid CalibrationID, int TableNumber)
        {
            SensorCalibrationPointRepository cpRep = new SensorCalibrationPointRepository(Context);
            // Points carry their own TableNumber, so a point stored under another table is not
            // returned, even for the same CalibrationID.
            List<SensorCalibrationPointEntities> CalibrationPointEntities = cpRep.SearchFor(x => x.CalibrationID == CalibrationID && x.TableNumber == TableNumber).ToList();
            return cpRep.GetDataTransferObjectList<CalibrationPoint>(CalibrationPointEntities);
        }

        /// <summary>
        /// Add both new and modified previous calibration points
        /// </summary>
        /// <param name="NewOrModifiedCalibrationPoints">The list of new and modified calibration points</param>
        public void UpdateOrAddSensorCalibrationPoints(List<CalibrationPoint> NewOrModifiedCalibrationPoints)
        {

            SensorCalibrationPointRepository cpRep = new SensorCalibrationPointRepository(Context);
            // insert new points and update modified points using the repository generic convertor from DTO to Entity
            foreach (CalibrationPoint cp in NewOrModifiedCalibrationPoints)
            {
                // Saved by one SaveChanges like UpdateOrAddCalibrationPoints, but a failure
                // propagates as the original exception instead of a SystemException.
                cpRep.UpdateFromDataTransferObject(cp);
            }
            Context.SaveChanges();
        }
        #endregion

        /// <summary>
        /// Deletes a single CalibrationPoint
        /// </summary>
        /// <param name="CalibrationPointID">The ID of the CalibrationPoint</param>
        public void DeleteSensorCalibrationPoint(Guid CalibrationPointID)
        {
            SensorCalibrationPointRepository CalibrationPointRep = new SensorCalibrationPointRepository(Context);
            CalibrationPointRep.Delete(CalibrationPointRep.SearchFor(x => x.ID == CalibrationPointID).FirstOrDefault());
            Context.SaveChanges();
        }

        /// <summary>
        /// Deletes all the points for a given calibration
        /// </summary>
        /// <param name="CalibrationID">The ID of the calibration</param>
        public void DeleteAllPointsForSensorCalibration(Guid CalibrationID)
        {
            // Sensor calibration counterpart of DeleteAllPointsForCalibration. The sensor
            // calibration row itself remains.
            SensorCalibrationPointRepository CalibrationPointRep = new SensorCalibrationPointRepository(Context);
            foreach (SensorCalibrationPointEntities entity in CalibrationPointRep.SearchFor(x => x.CalibrationID == CalibrationID))
            {
                CalibrationPointRep.Delete(entity);
            }
            Context.SaveChanges();
        }

        public User GetUserByID(Guid UserID)
        {
            UserRepository UserRep = new UserRepository(Context);
            return UserRep.GetDataTransferObject<User>(x => x.ID == UserID);
        }

        public List<User> GetUserByUserName(string UserName)
        {
            UserRepository UserRep = new UserRepository(Context);
            // Exact user name match. A list is returned because nothing here prevents duplicate
            // names, so the caller decides what two matches mean.
            List<UserEntities> Entities = UserRep.SearchFor(x => x.UserName == UserName).ToList();
            return UserRep.GetDataTransferObjectList<User>(Entities);
        }

        public List<User> GetAllUsers()
        {
            // Any exception gives an empty list, unlike GetAllCompanies, which gives null.
            try
            {
                UserRepository UserRep = new UserRepository(Context);
                List<UserEntities> Entities = UserRep.GetAll().ToList();
                return UserRep.GetDataTransferObjectList<User>(Entities);
            }
            catch { }
            return new List<FenveRia.Contracts.User>();
        }

        public void UpdateOrAddUser(User NewOrModifiedUser)
        {
            UserRepository UserRep = new UserRepository(Context);
            UserRep.UpdateFromDataTransferObject(NewOrModifiedUser);
            Context.SaveChanges();
        }

        public void DeleteUser(Guid UserID)
        {
            UserRepository UserRep = new UserRepository(Context);
            UserRep.Delete(UserRep.SearchFor(x => x.ID == UserID).FirstOrDefault());
            Context.SaveChanges();
        }

        #region Database Setup And Deletion
        public void SetupDefaultDatabase()
        {
            CompanyRepository CompanyRep = new CompanyRepository(Context);
            CompanyEntities CompanyEntity = new CompanyEntities();

            CompanyEntity.CompanyName = "Local Machine";
            // The Guid key is assigned in code, so the entity has its key before the first save.
            CompanyEntity.ID = Guid.NewGuid();
            CompanyRep.Insert(CompanyEntity);
            Context.SaveChanges();

            CompanyEntity = new CompanyEntities();
            SiteRepository SiteRep = new SiteRepository(Context);
            SiteEntities SiteEntity = new SiteEntities();
            SiteEntity.ID = Guid.NewGuid();
            // The company ID is read back by name with SingleOrDefault. This throws if two
            // companies share the name, and yields Guid.Empty if none exists, which would leave
            // the site pointing at no company.
            SiteEntity.CompanyID = CompanyRep.SearchFor(x => x.CompanyName == "Local Machine").Select(x => x.ID).SingleOrDefault();
            SiteEntity.SiteName = "Local Connections";
            SiteEntity.Host = "127.0.0.1";
            SiteEntity.Port = "8733";
            SiteRep.Insert(SiteEntity);
            Context.SaveChanges();
        }

        /// <summary>
        /// Fuller sample seed: four companies, five sites, one sensor, two calibrations with two
        /// points on the first, and three users. Each step saves before a later step looks rows up
        /// by name or ID. Because the name lookups use SingleOrDefault, running this twice on one
        /// database makes them throw once the names are duplicated.
        /// </summary>
        public void SetupDatabase()
        {
            CompanyRepository CompanyRep = new CompanyRepository(Context);
            CompanyEntities CompanyEntity = new CompanyEntities();

            CompanyEntity.CompanyName = "Local Machine";
            CompanyEntity.ID = Guid.NewGuid();
            CompanyRep.Insert(CompanyEntity);
            Context.SaveChanges();

            CompanyEntity = new CompanyEntities();
            CompanyEntity.CompanyName = "Dalvevio";
            CompanyEntity.ID = Guid.NewGuid();
            CompanyRep.Insert(CompanyEntity);
            Context.SaveChanges();

            CompanyEntity = new CompanyEntities();
            CompanyEntity.CompanyName = "RenleTro";
            CompanyEntity.ID = Guid.NewGuid();
            CompanyRep.Insert(CompanyEntity);
            Context.SaveChanges();

            CompanyEntity = new CompanyEntities();
            CompanyEntity.CompanyName = "BelnoVio";
            CompanyEntity.ID = Guid.NewGuid();
            CompanyRep.Insert(CompanyEntity);
            Context.SaveChanges();

            CompanyEntity = new CompanyEntities();
            SiteRepository SiteRep = new SiteRepository(Context);
            SiteEntities SiteEntity = new SiteEntities();
            SiteEntity.ID = Guid.NewGuid();
            SiteEntity.CompanyID = CompanyRep.SearchFor(x => x.CompanyName == "Local Machine").Select(x => x.ID).SingleOrDefault();
            SiteEntity.SiteName = "Local Connections";
            SiteEntity.Host = "127.0.0.1";
            SiteEntity.Port = "8733";
            SiteRep.Insert(SiteEntity);
            Context.SaveChanges();

          
            SiteEntity = new SiteEntities();
            SiteEntity.ID = Guid.NewGuid();
            SiteEntity.CompanyID = CompanyRep.SearchFor(x => x.CompanyName == "Dalvevio").Select(x => x.ID).SingleOrDefault();
            SiteEntity.SiteName = "Head Office";
            SiteEntity.AddressLine1 = "1 Example Business Park";
            SiteEntity.AddressLine2 = "Sampleton";
            SiteEntity.County = "Exampleshire";
            SiteEntity.Country = "UK";
            SiteEntity.PostCode = "EX1 1AA";
            SiteEntity.SiteContactName = "Alex Sample";
            SiteEntity.TelephoneNumber = "01000 000000";
            SiteEntity.EmailAddress = "contact1@company-a.example";
            SiteEntity.Host = "127.0.0.1";
            SiteEntity.Port = "8733";
            SiteRep.Insert(SiteEntity);
            Context.SaveChanges();

            SiteEntity = new SiteEntities();
            SiteEntity.ID = Guid.NewGuid();
            SiteEntity.CompanyID = CompanyRep.SearchFor(x => x.CompanyName == "Dalvevio").Select(x => x.ID).SingleOrDefault();
            SiteEntity.SiteName = "Americas and Spain";
            SiteEntity.AddressLine1 = "100 Example Road Suite 1";
            SiteEntity.AddressLine2 = "Sample Springs";
            SiteEntity.County = "Example State";
            SiteEntity.Country = "USA";
            SiteEntity.PostCode = "EX00000";
            SiteEntity.SiteContactName = "Jordan Example";
            SiteEntity.TelephoneNumber = "+1000-000-0000";
            SiteEntity.EmailAddress = "contact2@company-a.example";
            SiteEntity.Host = "127.0.0.1";
            SiteEntity.Port = "8733";
            SiteRep.Insert(SiteEntity);
            Context.SaveChanges();

            SiteEntity = new SiteEntities();
            SiteEntity.ID = Guid.NewGuid();
            SiteEntity.CompanyID = CompanyRep.SearchFor(x => x.CompanyName == "Dalvevio").Select(x => x.ID).SingleOrDefault();
            SiteEntity.SiteName = "Central Europe And Southern Africa";
            SiteEntity.AddressLine1 = "Beispielweg 1";
            SiteEntity.County = "Musterstadt";
            SiteEntity.Country = "Germany";
            SiteEntity.PostCode = "D-00000";
            SiteEntity.SiteContactName = "Chris Muster";
            SiteEntity.TelephoneNumber = "+1000-000-0000";
            SiteEntity.EmailAddress = "contact3@company-a.example";
            SiteEntity.Host = "127.0.0.1";
            SiteEntity.Port = "8733";
            SiteRep.Insert(SiteEntity);
            Context.SaveChanges();

            SiteEntity = new SiteEntities();
            SiteEntity.ID = Guid.NewGuid();
            SiteEntity.CompanyID = CompanyRep.SearchFor(x => x.CompanyName == "RenleTro").Select(x => x.ID).SingleOrDefault();
            SiteEntity.SiteName = "Head Office";
            SiteEntity.AddressLine1 = "Unit 1 Example Park";
            SiteEntity.AddressLine2 = "Sample Lane";
            SiteEntity.AddressLine3 = "Sampleville";
            SiteEntity.County = "Exampleton";
            SiteEntity.Country = "UK";
            SiteEntity.PostCode = "EX2 2BB";
            SiteEntity.SiteContactName = "Some body";
            SiteEntity.TelephoneNumber = "01000 111111";
            SiteEntity.EmailAddress = "contact1@company-a.example";
            SiteEntity.Host = "127.0.0.1";
            SiteEntity.Port = "8733";
            SiteRep.Insert(SiteEntity);
            Context.SaveChanges();


            SensorEntities SensorEntity = new SensorEntities();
            SensorEntity.ID = Guid.NewGuid();
            // Two seeded sites share this site name, so GetSite is given the company name as well.
            // The chosen site's entity is then reloaded by ID to set the foreign key.
            Site site = SiteRep.GetSite("Head Office", "Dalvevio");
            SiteEntity = SiteRep.SearchFor(x => x.ID == site.ID).FirstOrDefault();
            SensorEntity.SiteID = SiteEntity.ID;
            SensorEntity.SensorID = "12345678";
            // ID is assigned a second time. This later Guid is the one inserted, and the one the
            // calibrations below refer to.
            SensorEntity.ID = Guid.NewGuid();
            SensorEntity.ProductType = 0;
            SensorRepository SensorRep = new SensorRepository(Context);
            SensorRep.Insert(SensorEntity);
            Context.SaveChanges();

            //Testing Calibration Database Stuff
            CalibrationRepository CalibrationRep = new CalibrationRepository(Context);
            CalibrationEntities CalibrationEntity = new CalibrationEntities();
            CalibrationEntity.ID = Guid.NewGuid();
            CalibrationEntity.LastModified = DateTime.Now;
            // Calibrations link to the sensor through SensorIdentity, the sensor's Guid primary
            // key, not its SensorID string.
            CalibrationEntity.SensorIdentity = SensorEntity.ID;
            CalibrationEntity.Name = "TestCal";
            CalibrationRep.Insert(CalibrationEntity);
            Context.SaveChanges();
            CalibrationEntities CalibrationEntity2 = new CalibrationEntities();
            CalibrationEntity2.ID = Guid.NewGuid();
            CalibrationEntity2.LastModified = DateTime.Now;
            CalibrationEntity2.SensorIdentity = SensorEntity.ID;
            CalibrationEntity2.Name = "TestCal2";
            CalibrationRep.Insert(CalibrationEntity2);
            Context.SaveChanges();

            CalibrationPointRepository CalibrationPointRep = new CalibrationPointRepository(Context);
            CalibrationPointEntities CalibrationPointEntity = new CalibrationPointEntities();
            CalibrationPointEntity.ID = Guid.NewGuid();
            // Both points belong to the first calibration; the second has none. They run from
            // Unscaled 1 with Moisture 1 to Unscaled 10 with Moisture 10.
            CalibrationPointEntity.CalibrationID = CalibrationEntity.ID;
            CalibrationPointEntity.Date = DateTime.Now;
            CalibrationPointEntity.Unscaled = 1;
            CalibrationPointEntity.Moisture = 1;
            CalibrationPointRep.Insert(CalibrationPointEntity);
            Context.SaveChanges();
            CalibrationPointEntity = new CalibrationPointEntities();
            CalibrationPointEntity.ID = Guid.NewGuid();
            CalibrationPointEntity.CalibrationID = CalibrationEntity.ID;
            CalibrationPointEntity.Date = DateTime.Now;
            CalibrationPointEntity.Unscaled = 10;
            CalibrationPointEntity.Moisture = 10;
            CalibrationPointRep.Insert(CalibrationPointEntity);
            Context.SaveChanges();

            UserRepository UserRep = new UserRepository(Context);
            UserEntities UserEntity = new UserEntities();
            // All three users, with access levels 1, 2 and 2, are staged and then saved by the
            // single SaveChanges at the end. The earlier rows are saved one by one.
            UserEntity = new UserEntities();
            UserEntity.ID = Guid.NewGuid();
            UserEntity.UserName = "TestUserA";
            UserEntity.Password = "<password-1>";
            UserEntity.AccessLevel = 1;
            UserRep.Insert(UserEntity);
            UserEntity = new UserEntities();
            UserEntity.ID = Guid.NewGuid();
            UserEntity.UserName = "TestUserB";
            UserEntity.Password = "<password-1>";
            UserEntity.AccessLevel = 2;
            UserRep.Insert(UserEntity);
            UserEntity = new UserEntities();
            UserEntity.ID = Guid.NewGuid();
            UserEntity.UserName = "TestUserC";
            UserEntity.Password = "<password-2>";
            UserEntity.AccessLevel = 2;
            UserRep.Insert(UserEntity);
            Context.SaveChanges();
        }

        /// <summary>
        /// Empties every table this class manages, children before parents: calibration points,
        /// calibrations, sensor calibration points, sensor calibrations, sensors, sites, companies,
        /// then users. Each table is saved before the next is deleted, so no parent row is removed
        /// while a row pointing to it is still stored.
        /// </summary>
        public void DeleteDatabase()
        {
            CalibrationPointRepository CalibrationPointRep = new CalibrationPointRepository(Context);
            // Each table is copied to a list with ToList before its rows are deleted, so no loop
            // enumerates a query while the set is being changed.
            List<CalibrationPointEntities> CalibrationPointList = CalibrationPointRep.GetAll().ToList();
            foreach (CalibrationPointEntities cpl in CalibrationPointList)
            {
                CalibrationPointRep.Delete(cpl);
            }
            Context.SaveChanges();
            CalibrationRepository CalibrationRep = new CalibrationRepository(Context);
            List<CalibrationEntities> CalibrationList = CalibrationRep.GetAll().ToList();
            foreach (CalibrationEntities cl in CalibrationList)
            {
                CalibrationRep.Delete(cl);
            }
            Context.SaveChanges();
            SensorCalibrationPointRepository SensorCalibrationPointRep = new SensorCalibrationPointRepository(Context);
            List<SensorCalibrationPointEntities> SensorCalibrationPointList = SensorCalibrationPointRep.GetAll().ToList();
            foreach (SensorCalibrationPointEntities scpl in SensorCalibrationPointList)
            {
                SensorCalibrationPointRep.Delete(scpl);
            }
            Context.SaveChanges();
            SensorCalibrationRepository SensorCalibrationRep = new SensorCalibrationRepository(Context);
            List<SensorCalibrationEntities> SensorCalibrationList = SensorCalibrationRep.GetAll().ToList();
            foreach (SensorCalibrationEntities scl in SensorCalibrationList)
            {
                SensorCalibrationRep.Delete(scl);
            }
            Context.SaveChanges();
            SensorRepository SensorRep = new SensorRepository(Context);
            List<SensorEntities> SensorList = SensorRep.GetAll().ToList();
            foreach (SensorEntities sl in SensorList)
            {
                SensorRep.Delete(sl);
            }
            Context.SaveChanges();
            SiteRepository SiteRep = new SiteRepository(Context);
            List<SiteEntities> SiteList = SiteRep.GetAll().ToList();
            foreach (SiteEntities si in SiteList)
            {
                SiteRep.Delete(si);
            }
            Context.SaveChanges();
            CompanyRepository CompanyRep = new CompanyRepository(Context);
            List<CompanyEntities> CompanyList = CompanyRep.GetAll().ToList();
            foreach (CompanyEntities co in CompanyList)
            {
                CompanyRep.Delete(co);
            }
            Context.SaveChanges();
            UserRepository UserRep = new UserRepository(Context);
            List<UserEntities> UserList = UserRep.GetAll().ToList();
            foreach (UserEntities user in UserList)
            {
                UserRep.Delete(user);
            }
            Context.SaveChanges(); 
        }
        #endregion

       
        /// <summary>
        /// Reads the database service endpoint settings from DatabaseServiceSettings.xml under the
        /// machine-wide common application data folder. A missing file makes Load throw. A missing
        /// node makes SelectSingleNode return null and InnerText throw a NullReferenceException.
        /// Convert.ToBoolean accepts "True" or "false" in any case, which matches what
        /// SetServerConfiguration writes. Convert.ToInt32 throws FormatException for non-numeric
        /// port text. Credentials are not read back.
        /// </summary>
        public EndpointConnectionSettings GetServerConfiguration()
        {
            EndpointConnectionSettings returnSettings = new EndpointConnectionSettings();

            //Read Server Settings
            string EndpointSettingsPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Dalvevio\\FenveRia_NET" + "\\DatabaseServiceSettings.xml";
            XmlDocument ServerXML = new XmlDocument();
            ServerXML.Load(EndpointSettingsPath);
            returnSettings.BasicHttpConnectionEnabled = Convert.ToBoolean(ServerXML.DocumentElement.SelectSingleNode("/DatabaseServiceSetup/EndpointConfiguration/BasicHttpConnectionEnabled").InnerText);
            returnSettings.BasicHttpDatabaseServicePort = Convert.ToInt32(ServerXML.DocumentElement.SelectSingleNode("/DatabaseServiceSetup/EndpointConfiguration/BasicHttpDatabaseServicePort").InnerText);
            returnSettings.WSHttpConnectionEnabled = Convert.ToBoolean(ServerXML.DocumentElement.SelectSingleNode("/DatabaseServiceSetup/EndpointConfiguration/WSHttpConnectionEnabled").InnerText);
            returnSettings.WSHttpDatabaseServicePort = Convert.ToInt32(ServerXML.DocumentElement.SelectSingleNode("/DatabaseServiceSetup/EndpointConfiguration/WSHttpDatabaseServicePort").InnerText);
            // DNSIdentity is taken as raw text, with no conversion.
            returnSettings.DNSIdentity = ServerXML.DocumentElement.SelectSingleNode("/DatabaseServiceSetup/EndpointConfiguration/DNSIdentity").InnerText;
            
            return returnSettings;
        }

        public void SetServerConfiguration(EndpointConnectionSettings updatedSettings)
        {

            string DatabaseServiceSettingPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Dalvevio\\FenveRia_NET" + "\\DatabaseServiceSettings.xml";
            XmlDocument DatabaseServerXML = new XmlDocument();
            DatabaseServerXML.Load(DatabaseServiceSettingPath);
            // The current ports are read before any node is overwritten, because the firewall
            // exceptions to remove are the ones for the previous ports.
            int oldPort = Convert.ToInt32(DatabaseServerXML.SelectSingleNode("/DatabaseServiceSetup/EndpointConfiguration/BasicHttpDatabaseServicePort").InnerText);
            int oldPortWS = Convert.ToInt32(DatabaseServerXML.SelectSingleNode("/DatabaseServiceSetup/EndpointConfiguration/WSHttpDatabaseServicePort").InnerText);
            //Remove Old Firewall Settings for the Database Service
            FirewallConfigurationNetsh.RemovePortExceptionFromFirewall(oldPort, "Dalvevio FenveRia Database Service");
            FirewallConfigurationNetsh.RemovePortExceptionFromFirewall(oldPortWS, "Dalvevio FenveRia Database Service (WS Http)");

            //Add New Firewall Settings
            FirewallConfigurationNetsh.AddFirewallExceptionForPort(updatedSettings.BasicHttpDatabaseServicePort, "Dalvevio FenveRia Database Service");
            // Removal runs before adding. When a port is unchanged, say both old and new BasicHttp
            // ports are 8000, the rule is removed and then added back rather than left missing.
            FirewallConfigurationNetsh.AddFirewallExceptionForPort(updatedSettings.WSHttpDatabaseServicePort, "Dalvevio FenveRia Database Service (WS Http)");

            // bool.ToString writes "True" or "False", which GetServerConfiguration reads back with
            // Convert.ToBoolean.
            DatabaseServerXML.SelectSingleNode("/DatabaseServiceSetup/EndpointConfiguration/BasicHttpConnectionEnabled").InnerText = updatedSettings.BasicHttpConnectionEnabled.ToString();
            DatabaseServerXML.SelectSingleNode("/DatabaseServiceSetup/EndpointConfiguration/BasicHttpDatabaseServicePort").InnerText = updatedSettings.BasicHttpDatabaseServicePort.ToString();
            DatabaseServerXML.SelectSingleNode("/DatabaseServiceSetup/EndpointConfiguration/WSHttpConnectionEnabled").InnerText = updatedSettings.WSHttpConnectionEnabled.ToString();
            DatabaseServerXML.SelectSingleNode("/DatabaseServiceSetup/EndpointConfiguration/WSHttpDatabaseServicePort").InnerText = updatedSettings.WSHttpDatabaseServicePort.ToString();
            // Requires a non-null DNSIdentity; a null one throws here, before either file is
            // saved.
            DatabaseServerXML.SelectSingleNode("/DatabaseServiceSetup/EndpointConfiguration/DNSIdentity").InnerText = updatedSettings.DNSIdentity.ToString();
       
            // Credentials are replaced only when a user name is given and Password is not null.
            // Otherwise the stored Username and Password nodes keep their values.
            if (!String.IsNullOrEmpty(updatedSettings.UserName) && updatedSettings.Password != null)
            {
                DatabaseServerXML.SelectSingleNode("/DatabaseServiceSetup/Accounts/Username").InnerText = updatedSettings.UserName;
                //Encrypt And Save Details
                byte[] salt = System.Text.Encoding.UTF8.GetBytes(DatabaseServerXML.DocumentElement.SelectSingleNode("/DatabaseServiceSetup/Accounts/Salt").InnerText);
                // The salt is the UTF-8 bytes of this file's own Salt node, and the encrypted
                // result replaces the Password node's text in the same file.
                string encryptedText = StringCryptography.EncryptStringWithSalt(StringCryptography.ToSecureString(updatedSettings.Password), salt);
                DatabaseServerXML.DocumentElement.SelectSingleNode("/DatabaseServiceSetup/Accounts/Password").InnerText = encryptedText;
            }
         
            // The database service file is saved before the second file is opened, so a failure
            // below leaves the first file already updated.
            DatabaseServerXML.Save(DatabaseServiceSettingPath);

            //Change Accounts of the Environment If they are Empty
            string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Dalvevio\\FenveRia_NET" + "\\ConfigurationServiceSettings.xml";
            XmlDocument xml = new XmlDocument();
            xml.Load(path);
            // The configuration service file is changed only while its Username is empty. It then
            // gets WS HTTP enabled and the same user name, with the password encrypted under that
            // file's own Salt. Once a username is stored there, later calls leave that account
            // untouched.
            if (String.IsNullOrEmpty(xml.SelectSingleNode("/ConfigurationServiceSetup/Accounts/Username").InnerText))
            {
                //Change Config Service End Point to WsHttpBinding
                xml.SelectSingleNode("/ConfigurationServiceSetup/EndpointConfiguration/WSHttpConnectionEnabled").InnerText = "True";
                xml.SelectSingleNode("/ConfigurationServiceSetup/Accounts/Username").InnerText = updatedSettings.UserName;
                //Encrypt And Save Details
                byte[] salt = System.Text.Encoding.UTF8.GetBytes(xml.DocumentElement.SelectSingleNode("/ConfigurationServiceSetup/Accounts/Salt").InnerText);
                string encryptedText = StringCryptography.EncryptStringWithSalt(StringCryptography.ToSecureString(updatedSettings.Password), salt);
                xml.DocumentElement.SelectSingleNode("/ConfigurationServiceSetup/Accounts/Password").InnerText = encryptedText;
            }
            // Saved even when nothing changed, which rewrites the file with its loaded content.
            xml.Save(path);

            
        }

        /// <summary>
        /// Stops the sensor communications service and then the configuration service, then starts
        /// both again in the same order. Each step waits up to 10 seconds, so a full restart can
        /// wait about 40 seconds. Failures are ignored step by step, so a service that will not
        /// stop does not prevent the other calls.
        /// </summary>
        public void RestartServiceConfigurationService()
        {
            ServiceController Sensorservice = new ServiceController("Dalvevio_Sensor_Communications_Service", Environment.MachineName);
            // This local variable hides the field of the same name and is bound explicitly to the
            // local machine through Environment.MachineName.
            ServiceController configurationService = new ServiceController("Dalvevio_FenveRia_ServiceConfiguration_Service", Environment.MachineName);
            this.StopService(Sensorservice);
            this.StopService(configurationService);
            this.StartService(Sensorservice);
            this.StartService(configurationService);

        }

        /// <summary>
        /// Start throws InvalidOperationException when the service is already running or cannot
        /// start. WaitForStatus throws System.ServiceProcess.TimeoutException once the timeout
        /// passes. Both are swallowed, so the caller cannot tell whether the service reached
        /// Running.
        /// </summary>
        private void StartService(ServiceController service)
        {
            try
            {
                TimeSpan timeout = TimeSpan.FromMilliseconds(SERVICE_START_TIMEOUT);
                service.Start();
                // The wait begins only after Start returns; if Start throws, the wait is skipped
                // as well.
                service.WaitForStatus(ServiceControllerStatus.Running, timeout);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Same pattern for stopping: a service that is already stopped makes Stop throw, which is
        /// ignored along with the wait.
        /// </summary>
        private void StopService(ServiceController service)
        {
            try
            {
                TimeSpan timeout = TimeSpan.FromMilliseconds(SERVICE_START_TIMEOUT);
                service.Stop();
                service.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
            }
            catch
            {

            }
        }
    }
}
