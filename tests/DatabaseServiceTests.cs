/*
 * Runs the database service against a freshly deleted settings file and database, then calls it as
 * a WCF client. The fixture starts the service once for the whole class, and each test adds its
 * own companies, sites, sensors, calibrations and users through IDataPersistence and checks what
 * comes back. Because all tests share one database, most use their own company names and sensor
 * IDs. Together the tests cover first-start defaults and seed rows, unique names reported as
 * FaultException, column-limited sensor updates, numbered calibration tables, server settings with
 * the service account, schema upgrade after a column is dropped, and wiping and reseeding.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text.RegularExpressions;
using Dalvevio.DatabaseOperations_SqlCe4_0;
using FenveRia.Contracts;
using FenveRia.DAL;
using FenveRia.DatabaseService;
using FenveRia.Services;
using SensorCommunication.Contracts;
using Xunit;
using EndpointConnectionSettings = FenveRia.Contracts.EndpointConnectionSettings;

namespace FenveRia.Tests
{
    /// <summary>
    /// Starts the database service once on a fresh settings file and database, and calls it over
    /// its BasicHttp endpoint on the port the program fixes (8770).
    /// </summary>
    public class DatabaseServiceFixture : IDisposable
    {
        /// <summary>
        /// The port is the same as the default BasicHttpDatabaseServicePort that the first test
        /// expects.
        /// </summary>
        const string Url = "http://localhost:8770/FenveRia/Services";
        /// <summary>
        /// This field is public so that a test can call TestStart a second time over the same
        /// database.
        /// </summary>
        public readonly FenveRiaDatabaseService Service = new FenveRiaDatabaseService();
        public readonly IDataPersistence Client;

        public DatabaseServiceFixture()
        {
            // Deleting both files makes TestStart act as a first start, so it writes default
            // settings and creates and seeds the database. File.Delete does not throw when a file
            // is absent.
            File.Delete(Path.Combine(SettingsFiles.Folder, "FenveRiaDB.sdf"));
            File.Delete(Path.Combine(SettingsFiles.Folder, "DatabaseServiceSettings.xml"));
            Service.TestStart();
            // Built as a channel proxy; Dispose casts it to IClientChannel.
            Client = Programs.Client<IDataPersistence>(Url);
        }

        /// <summary>
        /// The proxy that the client program itself uses, 010's DataPersistenceClient.
        /// </summary>
        public static FenveRia.ViewModels.DatabasePersistenceService.DataPersistenceClient ProgramClient()
        {
            // Each call builds a new proxy with a default BasicHttpBinding to the same Url, and
            // the caller has to close it.
            return new FenveRia.ViewModels.DatabasePersistenceService.DataPersistenceClient(new BasicHttpBinding(), new EndpointAddress(Url));
        }

        public void Dispose()
        {
            ((IClientChannel)Client).Abort();
            Service.DataPersistenceHost.Close();
        }
    }

    /// <summary>
    /// xUnit builds one fixture for every test in this class and runs those tests one after
    /// another, so rows written by one test are still there for the next.
    /// </summary>
    public class DatabaseServiceTests : IClassFixture<DatabaseServiceFixture>
    {
        readonly DatabaseServiceFixture fixture;
        readonly IDataPersistence client;

        public DatabaseServiceTests(DatabaseServiceFixture fixture)
        {
            this.fixture = fixture;
            client = fixture.Client;
        }

        /// <summary>
        /// The company is stored first, because the site refers to it through CompanyID. Host and
        /// Port are left unset here; the service fills in their defaults.
        /// </summary>
        Site AddCompanyAndSite(string companyName, string siteName)
        {
            Company company = new Company { ID = Guid.NewGuid(), CompanyName = companyName };
            client.UpdateOrAddCompany(company);
            Site site = new Site { ID = Guid.NewGuid(), CompanyID = company.ID, SiteName = siteName };
            client.UpdateOrAddSite(site);
            return site;
        }

        [Fact]
        public void FirstStartWritesDefaultSettingsAndSeedsDatabase()
        {
            EndpointConnectionSettings settings = client.GetServerConfiguration();
            Assert.True(settings.BasicHttpConnectionEnabled);
            Assert.Equal(8770, settings.BasicHttpDatabaseServicePort);
            Assert.False(settings.WSHttpConnectionEnabled);
            Assert.Equal(8771, settings.WSHttpDatabaseServicePort);

            Site local = Assert.Single(client.GetSite("Local Machine", "Local Connections"));
            Assert.Equal("127.0.0.1", local.Host);
            SensorConfiguration demo = Assert.Single(client.GetSensors("Local Machine", "Local Connections"));
            Assert.Equal("DEMO", demo.ID);
            Assert.Equal(local.ID, client.GetSiteIDForSensor("DEMO"));
        }

        [Fact]
        public void CompaniesAreAddedFoundAndDeletedAndNamesStayUnique()
        {
            Company company = new Company { ID = Guid.NewGuid(), CompanyName = "Company Tests Ltd" };
            client.UpdateOrAddCompany(company);
            Assert.Equal(company.ID, Assert.Single(client.GetCompany("Company Tests Ltd")).ID);
            Assert.Equal("Company Tests Ltd", client.GetCompanyByID(company.ID).CompanyName);
            Assert.Contains(client.GetAllCompanies(), x => x.ID == company.ID);

            // A second company with the same name but a new ID is refused, and the error reaches
            // the client as a FaultException.
            Assert.Throws<FaultException>(() => client.UpdateOrAddCompany(new Company { ID = Guid.NewGuid(), CompanyName = "Company Tests Ltd" }));

            client.DeleteCompany(company.ID);
            Assert.Empty(client.GetCompany("Company Tests Ltd"));
        }

        [Fact]
        public void SitesAreFoundByCompanyAndAnUnknownCompanyHasNone()
        {
            Site site = AddCompanyAndSite("Site Tests Ltd", "North Quarry");
            // A second company with an identically named site makes GetSite filter by company as
            // well as by site name.
            AddCompanyAndSite("Other Site Tests Ltd", "North Quarry");

            // "North" finds "North Quarry", so part of the site name is enough for a match.
            Assert.Equal(site.ID, Assert.Single(client.GetSite("Site Tests Ltd", "North")).ID);
            Assert.Equal(site.ID, Assert.Single(client.GetCompanySites("Site Tests Ltd")).ID);
            Site stored = client.GetSiteByID(site.ID);
            Assert.Equal("127.0.0.1", stored.Host);
            // Port is held as a string, and 8733 is the default stored for a site added without
            // one.
            Assert.Equal("8733", stored.Port);

            // An unknown company gives empty lists rather than a fault.
            Assert.Empty(client.GetSite("No Such Company", "North Quarry"));
            Assert.Empty(client.GetSensors("No Such Company", "North Quarry"));
            Assert.Empty(client.GetCompanySites("No Such Company"));

            client.DeleteSite(site.ID);
            // A missing ID gives null, not a fault.
            Assert.Null(client.GetSiteByID(site.ID));
        }

        [Fact]
        public void PartialSensorUpdatesWriteOnlyTheirOwnColumns()
        {
            Site site = AddCompanyAndSite("Sensor Tests Ltd", "Mixer");
            SensorConfiguration sensor = new SensorConfiguration { ID = "SENS-1", SensorName = "Mixer 1" };
            client.UpdateOrAddSensorConfiguration(site.ID, sensor);

            // Several fields change at once, but each Update call below should store only its own
            // group of columns.
            sensor.ConfigOutputType = 2;
            sensor.SmoothingTime = 7;
            sensor.AverageHoldDelay = 5;
            sensor.FrequencyAirCalibration = 812.5;
            sensor.SensorName = "Mixer One";
            client.UpdateIO(sensor);
            SensorConfiguration stored = client.GetSensorConfig("SENS-1");
            Assert.Equal(2, stored.ConfigOutputType);
            // UpdateIO stored ConfigOutputType but left SmoothingTime at its stored value of 0.
            Assert.Equal(0, stored.SmoothingTime);

            client.UpdateSignalProcessing(sensor);
            client.UpdateAveragingAndAutoTrack(sensor);
            stored = client.GetSensorConfig("SENS-1");
            Assert.Equal(7, stored.SmoothingTime);
            Assert.Equal(5, stored.AverageHoldDelay);
            // FrequencyAirCalibration remains 0 because neither of the two calls above writes it.
            Assert.Equal(0, stored.FrequencyAirCalibration);

            client.UpdateSignalCalibration(sensor);
            client.UpdateOrAddSensorDetails(site.ID, sensor);
            stored = client.GetSensorConfig("SENS-1");
            Assert.Equal(812.5, stored.FrequencyAirCalibration);
            Assert.Equal("Mixer One", stored.SensorName);
            // UpdateOrAddSensorDetails updated the existing sensor rather than adding a second one
            // to the site.
            Assert.Single(client.GetSensors("Sensor Tests Ltd", "Mixer"));

            client.DeleteSensorConfiguration("SENS-1");
            Assert.Null(client.GetSensorConfig("SENS-1"));
        }

        [Fact]
        public void CalibrationsWithPointsAreFoundByTheirSensorInBothTables()
        {
            Site site = AddCompanyAndSite("Calibration Tests Ltd", "Plant");
            client.UpdateOrAddSensorConfiguration(site.ID, new SensorConfiguration { ID = "CAL-1" });
            // Calibrations point to the sensor's entity Guid, not to its string ID "CAL-1".
            Guid sensorIdentity = client.GetSensorEntityID("CAL-1");

            Calibration calibration = new Calibration { ID = Guid.NewGuid(), Name = "Sand", SensorIdentity = sensorIdentity };
            client.UpdateOrAddCalibration(calibration);
            // The CalibrationPoint constructor ties each point to its calibration's ID.
            client.UpdateOrAddCalibrationPoints(new List<CalibrationPoint> { new CalibrationPoint(calibration.ID) { Unscaled = 10, Moisture = 2 }, new CalibrationPoint(calibration.ID) { Unscaled = 40, Moisture = 8 } });
            Assert.Equal("Sand", Assert.Single(client.GetCalibrationsForSensor("CAL-1")).Name);
            // Sorting makes the check independent of the order in which the service returns
            // points.
            Assert.Equal(new[] { 10.0, 40.0 }, client.GetCalibrationPoints(calibration.ID).Select(x => x.Unscaled).OrderBy(x => x));

            // TableNumber 2 puts this calibration in the second sensor table, which is written
            // through the separate SensorCalibration methods.
            Calibration table2 = new Calibration { ID = Guid.NewGuid(), Name = "Gravel", SensorIdentity = sensorIdentity, TableNumber = 2 };
            client.UpdateOrAddSensorCalibration(table2);
            client.UpdateOrAddSensorCalibrationPoints(new List<CalibrationPoint> { new CalibrationPoint(table2.ID) { Unscaled = 20, Moisture = 4, TableNumber = 2 } });
            Assert.Equal("Gravel", Assert.Single(client.GetSensorCalibrationForSensor("CAL-1", 2)).Name);
            // An empty result for table 1 shows that the table number filters both calibrations
            // and points.
            Assert.Empty(client.GetSensorCalibrationForSensor("CAL-1", 1));
            Assert.Equal(20, Assert.Single(client.GetSensorCalibrationPoints(table2.ID, 2)).Unscaled);
            Assert.Empty(client.GetSensorCalibrationPoints(table2.ID, 1));
        }

        [Fact]
        public void UsersAreAddedFoundAndDeleted()
        {
            User user = new User { ID = Guid.NewGuid(), UserName = "operator", Password = "pw", AccessLevel = 2 };
            client.UpdateOrAddUser(user);
            Assert.Equal(2, Assert.Single(client.GetUserByUserName("operator")).AccessLevel);
            Assert.Contains(client.GetAllUsers(), x => x.ID == user.ID);
            // A duplicate user name under a new ID is refused with a FaultException.
            Assert.Throws<FaultException>(() => client.UpdateOrAddUser(new User { ID = Guid.NewGuid(), UserName = "operator" }));

            client.DeleteUser(user.ID);
            Assert.Empty(client.GetUserByUserName("operator"));
        }

        [Fact]
        public void ServerConfigurationRoundTripsAndStoresTheServiceAccount()
        {
            // SetServerConfiguration also opens the service manager's settings file.
            string managerSettings = Path.Combine(SettingsFiles.Folder, "ConfigurationServiceSettings.xml");
            // The manager settings file is created and later deleted only when it did not exist,
            // so an existing one is left as found.
            bool ownManagerSettings = !File.Exists(managerSettings);
            if (ownManagerSettings)
                File.WriteAllText(managerSettings, "<ConfigurationServiceSetup><Accounts><Username>dalvevio</Username></Accounts></ConfigurationServiceSetup>");
            string netshLog = Path.GetTempFileName();
            // The test expects a netsh call containing localport=8779 to be written to the file
            // named by NETSH_LOG. The variable is cleared in finally.
            Environment.SetEnvironmentVariable("NETSH_LOG", netshLog);
            try
            {
                EndpointConnectionSettings original = client.GetServerConfiguration();
                // Two separate fetches give two objects, so original keeps the old values for the
                // restore at the end.
                EndpointConnectionSettings settings = client.GetServerConfiguration();
                settings.WSHttpDatabaseServicePort = 8779;
                settings.DNSIdentity = "db.example";
                settings.UserName = "service";
                settings.Password = "s3cret";
                client.SetServerConfiguration(settings);

                EndpointConnectionSettings stored = client.GetServerConfiguration();
                Assert.Equal(8779, stored.WSHttpDatabaseServicePort);
                Assert.Equal("db.example", stored.DNSIdentity);
                Assert.Contains("localport=8779", File.ReadAllText(netshLog));
                // Validate accepting the new account and throwing FaultException on a wrong
                // password shows that SetServerConfiguration stored the credentials that
                // UserValidator checks.
                new UserValidator().Validate("service", "s3cret");
                Assert.Throws<FaultException>(() => new UserValidator().Validate("service", "wrong"));
                client.SetServerConfiguration(original);
            }
            finally
            {
                // Setting the variable to null removes it from the process environment.
                Environment.SetEnvironmentVariable("NETSH_LOG", null);
                if (ownManagerSettings)
                    File.Delete(managerSettings);
            }
        }

        [Fact]
        public void RestartOverAnExistingDatabaseAddsMissingColumnsAndKeepsRows()
        {
            Site site = AddCompanyAndSite("Upgrade Tests Ltd", "Old Site");
            DropSiteColumn("DNSIdentity");
            // The connection string comes from the EF context, so ColumnExists looks at the same
            // database file that the service uses.
            string connectionString = new FenveRiaDBEntities().Database.Connection.ConnectionString;
            Assert.False(SQLCETasks.ColumnExists("SiteEntities", "DNSIdentity", connectionString));

            // A second start over the existing file has to add the missing column and keep
            // existing rows.
            fixture.Service.TestStart();

            Assert.True(SQLCETasks.ColumnExists("SiteEntities", "DNSIdentity", connectionString));
            Assert.Equal("Old Site", client.GetSiteByID(site.ID).SiteName);
            // The seeded DEMO sensor is still single, so the restart did not seed it again.
            Assert.Single(client.GetSensors("Local Machine", "Local Connections"));
        }

        /// <summary>
        /// Rebuilds SiteEntities without one column, as a database of an older version has it.
        /// </summary>
        static void DropSiteColumn(string column)
        {
            // The .sdf file is opened directly with System.Data.SQLite.
            using (SQLiteConnection connection = new SQLiteConnection("Data Source=" + Path.Combine(SettingsFiles.Folder, "FenveRiaDB.sdf")))
            {
                connection.Open();
                SQLiteCommand command = connection.CreateCommand();
                command.CommandText = "SELECT sql FROM sqlite_master WHERE name = 'SiteEntities'";
                // The regex cuts the column's definition from the CREATE statement, running from
                // the comma before it up to the next comma. For example, ", [Host] TEXT,
                // [DNSIdentity] nvarchar(100), [Port] TEXT" loses ", [DNSIdentity] nvarchar(100)".
                string create = Regex.Replace((string)command.ExecuteScalar(), @",\s*\[" + column + @"\][^,]*", "");
                command.CommandText = "PRAGMA table_info(SiteEntities)";
                List<string> columns = new List<string>();
                using (SQLiteDataReader reader = command.ExecuteReader())
                    while (reader.Read()) if ((string)reader["name"] != column) columns.Add("[" + reader["name"] + "]");
                // Foreign keys are switched off so that the table swap does not trip references.
                // legacy_alter_table stops SQLite from rewriting other tables' foreign keys to
                // point at SiteEntitiesOld when the table is renamed.
                command.CommandText = "PRAGMA foreign_keys = OFF; PRAGMA legacy_alter_table = ON; ALTER TABLE SiteEntities RENAME TO SiteEntitiesOld; " + create +
                    "; INSERT INTO SiteEntities SELECT " + string.Join(",", columns) + " FROM SiteEntitiesOld; DROP TABLE SiteEntitiesOld;";
                command.ExecuteNonQuery();
            }
        }

        [Fact]
        public void SetupDatabaseFillsTestDataAndDeleteDatabaseEmptiesEveryTable()
        {
            Site site = AddCompanyAndSite("Wipe Tests Ltd", "Yard");
            client.UpdateOrAddSensorConfiguration(site.ID, new SensorConfiguration { ID = "WIPE-1" });
            Guid calibration = Guid.NewGuid();
            client.UpdateOrAddSensorCalibration(new Calibration { ID = calibration, SensorIdentity = client.GetSensorEntityID("WIPE-1"), TableNumber = 1 });
            client.UpdateOrAddSensorCalibrationPoints(new List<CalibrationPoint> { new CalibrationPoint(calibration) { TableNumber = 1 } });

            // DeleteDatabase empties companies, sensor calibrations and users, including the rows
            // added just above.
            client.DeleteDatabase();
            Assert.Empty(client.GetAllCompanies());
            Assert.Empty(client.GetAllSensorCalibrations());
            Assert.Empty(client.GetAllUsers());

            client.SetupDatabase();
            // SetupDatabase seeds four companies, compared here in sorted order.
            Assert.Equal(new[] { "BelnoVio", "Dalvevio", "Local Machine", "RenleTro" }, client.GetAllCompanies().Select(x => x.CompanyName).OrderBy(x => x));
            // The test data gives sensor "12345678" two calibrations and adds three users.
            Assert.Equal(2, client.GetCalibrationsForSensor("12345678").Count);
            Assert.Equal(3, client.GetAllUsers().Count);

            // Puts the demo sensor back, as a start would.
            client.CreateDatabase();
            // The DEMO sensor is back, so the tests that follow again find the seeded state.
            Assert.NotNull(client.GetSensorConfig("DEMO"));
        }
    }
}
