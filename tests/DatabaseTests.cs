using System;
using System.Data.SQLite;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using Dalvevio.DatabaseOperations_SqlCe4_0;
using FenveRia.DAL;
using SensorClass;
using SensorCommunication.Contracts;
using SensorCommunication.DALayer;
using Xunit;

namespace FenveRia.Tests
{
    // Each test works on fresh database files in a DataDirectory of its own, as the connection
    // strings in App.config name them.
    public class DatabaseTests : IDisposable
    {
        readonly string dataDirectory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public DatabaseTests()
        {
            Directory.CreateDirectory(Path.Combine(dataDirectory, "Dalvevio", "FenveRia_NET"));
            AppDomain.CurrentDomain.SetData("DataDirectory", dataDirectory);
        }

        public void Dispose() => Directory.Delete(dataDirectory, true);

        static FenveRiaDBEntities NewDatabase()
        {
            FenveRiaDBEntities context = new FenveRiaDBEntities();
            Assert.True(context.Database.CreateIfNotExists());
            return context;
        }

        static Guid AddSite(FenveRiaDBEntities context)
        {
            CompanyEntities company = new CompanyEntities { ID = Guid.NewGuid(), CompanyName = "Dalvevio" };
            new CompanyRepository(context).Insert(company);
            SiteEntities site = new SiteEntities { ID = Guid.NewGuid(), CompanyID = company.ID, SiteName = "Local Connections", Host = "127.0.0.1" };
            new SiteRepository(context).Insert(site);
            context.SaveChanges();
            return site.ID;
        }

        [Fact]
        public void CreateIfNotExistsCreatesFileAndTables()
        {
            using (FenveRiaDBEntities context = new FenveRiaDBEntities())
            {
                Assert.True(context.Database.CreateIfNotExists());
                Assert.True(File.Exists(Path.Combine(dataDirectory, "Dalvevio", "FenveRia_NET", "FenveRiaDB.sdf")));
                Assert.False(context.Database.CreateIfNotExists());
                string connectionString = context.Database.Connection.ConnectionString;
                foreach (string table in new[] { "CompanyEntities", "SiteEntities", "SensorEntities", "CalibrationEntities", "CalibrationPointEntities", "SensorCalibrationEntities", "SensorCalibrationPointEntities", "UserEntities" })
                    Assert.True(SQLCETasks.ColumnExists(table, "ID", connectionString));
                Assert.True(SQLCETasks.ColumnExists("SensorEntities", "FilterSeedPoint", connectionString));
            }
        }

        [Fact]
        public void CompanyInsertRefusesDuplicateName()
        {
            using (FenveRiaDBEntities context = NewDatabase())
            {
                CompanyRepository companies = new CompanyRepository(context);
                companies.Insert(new CompanyEntities { ID = Guid.NewGuid(), CompanyName = "Dalvevio" });
                context.SaveChanges();

                Assert.Throws<ArgumentException>(() => companies.Insert(new CompanyEntities { ID = Guid.NewGuid(), CompanyName = "Dalvevio" }));
                Assert.Equal("Dalvevio", companies.GetAll().Single().CompanyName);
            }
        }

        [Fact]
        public void SiteFoundByNameAndCompany()
        {
            using (FenveRiaDBEntities context = NewDatabase())
            {
                AddSite(context);
                SiteRepository sites = new SiteRepository(context);

                Assert.Equal("127.0.0.1", sites.GetSite("Local Connections", "Dalvevio").Host);
                Assert.Null(sites.GetSite("Local Connections", "Other"));
                Assert.Equal("Local Connections", sites.SearchByCompanyName("Dalvevio").Single().SiteName);
                Assert.Null(sites.SearchByCompanyName("Other"));
            }
        }

        [Fact]
        public void SensorStoredFromConfigurationAndReadBack()
        {
            using (FenveRiaDBEntities context = NewDatabase())
            {
                Guid siteID = AddSite(context);
                SensorRepository sensors = new SensorRepository(context);
                SensorConfiguration configuration = new HM08();
                sensors.UpdateFromDataTransferObject(siteID, configuration.ID, configuration);
                context.SaveChanges();
                configuration.SensorName = "Bin 4";
                configuration.CustomConfigs = Sensor.SensorConfig.HS0102Multi;
                sensors.UpdateFromDataTransferObject(siteID, configuration.ID, configuration);
                context.SaveChanges();
            }
            using (FenveRiaDBEntities context = new FenveRiaDBEntities())
            {
                SensorConfiguration stored = new SensorRepository(context).GetDataTransferObject(x => x.SensorID == "DEMO");
                Assert.Equal("DEMO", stored.ID);
                Assert.Equal("Bin 4", stored.SensorName);
                Assert.Equal(Sensor.SensorConfig.HS0102Multi, stored.CustomConfigs);
                Assert.Equal(new HM08().SensorAddress, stored.SensorAddress);
            }
        }

        [Fact]
        public void CalibrationFoundThroughItsSensor()
        {
            using (FenveRiaDBEntities context = NewDatabase())
            {
                SensorRepository sensors = new SensorRepository(context);
                sensors.CreateFromDataTransferObject(AddSite(context), "DEMO", new HM08());
                context.SaveChanges();
                CalibrationRepository calibrations = new CalibrationRepository(context);
                calibrations.Insert(new CalibrationEntities { ID = Guid.NewGuid(), SensorIdentity = sensors.GetSensorEntityID("DEMO"), Name = "Sand" });
                context.SaveChanges();

                Assert.Equal("Sand", calibrations.SearchFor(x => x.SensorEntities.SensorID == "DEMO").Single().Name);
                Assert.Empty(calibrations.SearchFor(x => x.SensorEntities.SensorID == "OTHER"));
            }
        }

        [Fact]
        public void AddColumnMakesColumnExist()
        {
            string path = Path.Combine(dataDirectory, "Old.sdf");
            SQLiteConnection.CreateFile(path);
            string connectionString = SQLCETasks.CreateConnectionString(path, "");
            using (SqlCeConnection connection = new SqlCeConnection(connectionString))
            {
                connection.Open();
                new SqlCeCommand("CREATE TABLE [SiteEntities] ([ID] uniqueidentifier NOT NULL PRIMARY KEY)", connection).ExecuteNonQuery();
            }

            Assert.False(SQLCETasks.ColumnExists("SiteEntities", "DNSIdentity", connectionString));
            SQLCETasks.AddColumn("SiteEntities", "DNSIdentity", "DalvevioTest", 100, connectionString);
            Assert.True(SQLCETasks.ColumnExists("SiteEntities", "DNSIdentity", connectionString));
        }

        [Fact]
        public void LantronixDeviceRecordAddedReadListedDeleted()
        {
            using (RemoteNetworkEntities context = new RemoteNetworkEntities())
                Assert.True(context.Database.CreateIfNotExists());

            RemoteNetworkActions.AddLantronixDevice(new LantronixEthernetDevice { Address = "127.0.0.1", DHCP = false, Port = 10001, Gateway = "127.0.0.254" });
            Assert.Equal(new[] { "127.0.0.1" }, RemoteNetworkActions.GetAllRemoteNetworkAddresses());
            LantronixEthernetDevice device = RemoteNetworkActions.GetLantronixEthernetDevice("127.0.0.1");
            Assert.Equal(10001, device.Port);
            Assert.False(device.DHCP);
            Assert.Equal("127.0.0.254", device.Gateway);
            RemoteNetworkActions.DeleteLantronixDevice("127.0.0.1");
            Assert.Empty(RemoteNetworkActions.GetAllRemoteNetworkAddresses());
        }
    }
}
