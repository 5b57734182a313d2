/*
 * Runs the Entity Framework data layer against real database files. Each test instance makes a
 * unique temporary folder, points the AppDomain's DataDirectory at it, and deletes the folder
 * again in Dispose. NewDatabase creates the schema and AddSite inserts the company and site the
 * sensor is stored under. The test stores a sensor configuration twice through one context, then
 * reads it back through a second context, so the asserted values come from the database and not
 * from tracked objects.
 */
using System;
using System.IO;
using FenveRia.DAL;
using SensorClass;
using SensorCommunication.Contracts;
using Xunit;

namespace FenveRia.Tests
{
    // Each test works on fresh database files in a DataDirectory of its own, as the connection
    // strings in App.config name them.
    public class DatabaseTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own GUID folder and no
        /// database files are shared.
        /// </summary>
        readonly string dataDirectory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public DatabaseTests()
        {
            // Creating the nested subfolder also creates dataDirectory itself, which Dispose later
            // deletes recursively.
            Directory.CreateDirectory(Path.Combine(dataDirectory, "Dalvevio", "FenveRia_NET"));
            // This has to be set before the first context is built so that |DataDirectory| in the
            // connection string resolves to this folder.
            AppDomain.CurrentDomain.SetData("DataDirectory", dataDirectory);
        }

        public void Dispose() => Directory.Delete(dataDirectory, true);

        static FenveRiaDBEntities NewDatabase()
        {
            FenveRiaDBEntities context = new FenveRiaDBEntities();
            // CreateIfNotExists returns true only when it created the database, so the assert also
            // proves the folder started empty.
            Assert.True(context.Database.CreateIfNotExists());
            return context;
        }

        static Guid AddSite(FenveRiaDBEntities context)
        {
            CompanyEntities company = new CompanyEntities { ID = Guid.NewGuid(), CompanyName = "Dalvevio" };
            new CompanyRepository(context).Insert(company);
            SiteEntities site = new SiteEntities { ID = Guid.NewGuid(), CompanyID = company.ID, SiteName = "Local Connections", Host = "127.0.0.1" };
            new SiteRepository(context).Insert(site);
            // One SaveChanges commits the company and the site together, and the site's ID is then
            // used for the sensor.
            context.SaveChanges();
            return site.ID;
        }

        // The second store overwrites an existing sensor: the update branch of
        // SensorRepository.UpdateFromDataTransferObject, which no service test reaches.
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
            // A fresh context has nothing tracked, so GetDataTransferObject has to read the stored
            // row.
            using (FenveRiaDBEntities context = new FenveRiaDBEntities())
            {
                SensorConfiguration stored = new SensorRepository(context).GetDataTransferObject(x => x.SensorID == "DEMO");
                Assert.Equal("DEMO", stored.ID);
                Assert.Equal("Bin 4", stored.SensorName);
                Assert.Equal(Sensor.SensorConfig.HS0102Multi, stored.CustomConfigs);
                // SensorAddress was never changed, so after the overwrite it must still equal a
                // new HM08's default.
                Assert.Equal(new HM08().SensorAddress, stored.SensorAddress);
            }
        }
    }
}
