/*
 * Tests the client's local resource store and its service proxies against the running services.
 * The first test drives FenveRiaResourcesXML through adapters, live displays and bookmarks on a
 * freshly created file. The others open a DataPersistenceClient via
 * DatabaseServiceFixture.ProgramClient, or a SensorNetworkServiceClient on a fixed local endpoint,
 * and check what comes back. The calibration test fits a known quadratic through
 * CalibrationViewModel, stores it, and reads it back through a second view model. Records these
 * tests add are not removed afterwards, so each test uses new Guids or its own sensor IDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Xml;
using FenveRia.Contracts;
using FenveRia.ViewModels.DatabasePersistenceService;
using FenveRia.ViewModels.Helpers;
using FenveRia.ViewModels.SensorNetworkServiceProxy;
using FenveRia.ViewModels.SensorSetup;
using FenveRia.ViewModels.XML;
using HydroLinkProtocol;
using MVVMFramework;
using SensorCommunication.Contracts;
using Xunit;

namespace FenveRia.Tests
{
    /// <summary>
    /// The client's local store (FenveRiaResources.xml in the shared settings folder) and its
    /// proxies against the running services.
    /// </summary>
    public class ClientTests : IClassFixture<DatabaseServiceFixture>
    {
        /// <summary>
        /// A minimal workspace whose DisplayName is what AddBookmark stores; the test reads it back
        /// as the bookmark's Name.
        /// </summary>
        class BookmarkedScreen : WorkspaceViewModel
        {
            public BookmarkedScreen(string name) : base(AccessLevel.Operator) { DisplayName = name; }
        }

        [Fact]
        public void ResourcesFileHoldsAdaptersLiveDisplaysAndBookmarks()
        {
            // The later checks that no live displays or bookmarks exist rely on the created file
            // starting without them.
            FenveRiaResourcesXML.CreateResourcesFile();
            Assert.True(FenveRiaResourcesXML.ResourceFileExists());
            Guid site = Guid.NewGuid();

            // The address carries the port after the colon. GetAdapter later returns 10001 as
            // Port, along with the baud rate, DHCP, external and gateway values passed here in
            // this order.
            Assert.True(FenveRiaResourcesXML.AddAdapter(site, "10.0.0.7:10001", HydroLink.IfaceType.Ethernet, true, BaudRate.Baud19200, true, "10.0.0.1"));
            Assert.True(FenveRiaResourcesXML.AddAdapter(site, "COM3", HydroLink.IfaceType.Serial, false));
            // GetAdapter fills this with the interface type it finds; starting at Unknown lets the
            // assert show that it was set.
            HydroLink.IfaceType type = HydroLink.IfaceType.Unknown;
            Adapter ethernet = FenveRiaResourcesXML.GetAdapter("10.0.0.7:10001", site, ref type);
            Assert.Equal(HydroLink.IfaceType.Ethernet, type);
            Assert.Equal(10001, ethernet.Port);
            Assert.Equal((int)BaudRate.Baud19200, ethernet.BaudRate);
            Assert.True(ethernet.DHCP && ethernet.ExternalAdapter);
            Assert.Equal("10.0.0.1", ethernet.Gateway);
            // GetAdapters returns raw XML nodes, each with an Address child; only COM3 was added
            // as serial.
            Assert.Equal(new[] { "COM3" }, FenveRiaResourcesXML.GetAdapters(HydroLink.IfaceType.Serial).Cast<XmlNode>().Select(n => n["Address"].InnerText));
            Assert.True(FenveRiaResourcesXML.RemoveAdapter(HydroLink.IfaceType.Serial, "COM3"));
            // After removal, the lookup by type, address and site gives null rather than throwing.
            Assert.Null(FenveRiaResourcesXML.GetAdapter(HydroLink.IfaceType.Serial, "COM3", site));

            // With no displays, GetLiveDisplays gives null, while GetAllBookmarks below gives an
            // empty collection.
            Assert.Null(FenveRiaResourcesXML.GetLiveDisplays());
            Assert.True(FenveRiaResourcesXML.AddLiveDisplay("Mixer"));
            // A second display with the same name is refused with false and not added.
            Assert.False(FenveRiaResourcesXML.AddLiveDisplay("Mixer"));
            // Renaming changes the DisplayName attribute of the one existing node; it does not add
            // a node.
            Assert.True(FenveRiaResourcesXML.RenameLiveDisplay("Mixer", "Mixer 2"));
            Assert.Equal("Mixer 2", FenveRiaResourcesXML.GetLiveDisplays().Cast<XmlNode>().Single().Attributes["DisplayName"].Value);
            Assert.Empty(FenveRiaResourcesXML.GetLiveSensorDisplay("Mixer 2"));

            Assert.Empty(FenveRiaResourcesXML.GetAllBookmarks());
            Assert.True(FenveRiaResourcesXML.AddBookmark(new BookmarkedScreen("Morning check")));
            // Bookmarks are refused by repeated display name, even for a different screen object.
            Assert.False(FenveRiaResourcesXML.AddBookmark(new BookmarkedScreen("Morning check")));
            BookmarkXML bookmark = Assert.Single(FenveRiaResourcesXML.GetAllBookmarks());
            Assert.Equal("Morning check", bookmark.Name);
            Assert.Empty(bookmark.SensorParameters);
        }

        [Fact]
        public void DataPersistenceClientListsTheCompaniesOfTheDatabaseService()
        {
            // Each test takes its own client and closes it at the end.
            DataPersistenceClient client = DatabaseServiceFixture.ProgramClient();
            Assert.Contains(client.GetAllCompanies(), c => c.CompanyName == "Local Machine");
            client.Close();
        }

        [Fact]
        public void SensorNetworkServiceClientFindsTheSimulatorsSensorsThroughTheService()
        {
            SensorServiceTests.WithSensor((sensors, network, id) =>
            {
                // The endpoint as the client's network tree builds it (SetupSensorProxy also shows WPF dialogs).
                SensorNetworkServiceClient client = new SensorNetworkServiceClient(BindingHelper.CreateBasicBinding(), new EndpointAddress("http://127.0.0.1:8733/SensorCommunication/Services/"));
                // The HydroLink to the simulator's network must be created before FastSearch can
                // search that network.
                client.CreateHydroLink(SimulatorFixture.Ethernet(network));
                HydroLink.SensorInfo[] found = client.FastSearch(network, 300);
                // Only IDs beginning with SIM are compared, and they are sorted, so other sensors
                // on the network and the order of discovery do not matter.
                Assert.Equal(new[] { "SIM00001", "SIM00005" }, found.Select(x => x.SensorID).Where(x => x.StartsWith("SIM")).OrderBy(x => x));
                Assert.Equal("Bin 5", client.GetSensorInfo(network, 5, 1000).Value.Name);
            });
        }

        [Fact]
        public void OfflineCalibrationIsFittedStoredAndReadBack()
        {
            // A company, a site and a sensor configuration are stored first so the view model has
            // a sensor to calibrate.
            DataPersistenceClient client = DatabaseServiceFixture.ProgramClient();
            Company company = new Company { ID = Guid.NewGuid(), CompanyName = "Calibration Client Ltd" };
            client.UpdateOrAddCompany(company);
            Site site = new Site { ID = Guid.NewGuid(), CompanyID = company.ID, SiteName = "Plant" };
            client.UpdateOrAddSite(site);
            SensorConfiguration sensor = new SensorConfiguration { ID = "CALVM-1", UnscaledType = 1 };
            client.UpdateOrAddSensorConfiguration(site.ID, sensor);

            CalibrationViewModel editor = new CalibrationViewModel(site.ID, sensor, client, null, false, true, AccessLevel.Engineer);
            editor.Initialize();
            Assert.Empty(editor.Points);
            // moisture = 0.01·u² + 0.5·u + 2 in mode A; the excluded point and mode F (no readings) are left out.
            foreach (double u in new[] { 10.0, 20, 40, 80 })
                editor.Points.Add(new CalibrationPoint(editor.Calibration.ID) { ModeA = u, Moisture = 0.01 * u * u + 0.5 * u + 2, Include = true });
            // Moisture 99 would pull the fit away from the curve; the exact coefficients below
            // show that Include = false points are skipped.
            editor.Points.Add(new CalibrationPoint(editor.Calibration.ID) { ModeA = 50, Moisture = 99, Include = false });
            editor.Calibration.Name = "Sand";
            // Four exact points on 0.01·u² + 0.5·u + 2 give a = 0.01, b = 0.5, c = 2 and an R² of
            // 1.
            editor.Calculate();
            Assert.Equal(0.01, editor.Calibration.ACoeffModeA, 6);
            Assert.Equal(0.5, editor.Calibration.BCoeffModeA, 6);
            Assert.Equal(2, editor.Calibration.CCoeff, 6);
            Assert.Equal(1, editor.Calibration.R2ErrorModeA, 6);
            Assert.Equal(0, editor.Calibration.ACoeffModeF);
            // Stores the calibration and its points through the client; the second view model
            // reads them back.
            editor.WriteToDatabase();

            CalibrationViewModel reopened = new CalibrationViewModel(site.ID, sensor, client, null, false, true, AccessLevel.Engineer);
            reopened.Initialize();
            Calibration calibration = null;
            List<CalibrationPoint> points = null;
            // Both ref arguments are filled from the stored data.
            reopened.GetSensorCalibration(ref calibration, ref points);
            Assert.Equal("Sand", calibration.Name);
            Assert.Equal(0.5, calibration.BCoeffModeA, 6);
            // Five points means the excluded point is stored too, with its Include flag, not
            // dropped.
            Assert.Equal(5, points.Count);
            client.Close();
        }

        [Fact]
        public void OfflineBackupIsWrittenFromTheDatabaseAlone()
        {
            DataPersistenceClient client = DatabaseServiceFixture.ProgramClient();
            // Relies on at least one site existing under that company.
            Site site = client.GetCompanySites("Local Machine").First();
            client.UpdateOrAddSensorConfiguration(site.ID, new SensorConfiguration { ID = "BACKUP-1", SensorName = "Mixer 3", MinimumTemperature = 4.5, MaximumTemperature = 31 });
            string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "offline-backup-" + Guid.NewGuid() + ".xml");
            try
            {
                // Only the ID is passed, so the name and maximum temperature found in the file
                // must come from the stored configuration.
                new SensorConfigurationBackup(null, client).WriteBackupToFile(file, new SensorConfiguration { ID = "BACKUP-1" });
                XmlDocument backup = new XmlDocument();
                backup.Load(file);
                // The backup's root is DalvevioSensorBackup, with settings under ConfigurationData
                // and temperatures under DiagnosticsData.
                Assert.Equal("Mixer 3", backup.SelectSingleNode("/DalvevioSensorBackup/ConfigurationData/SensorName").InnerText);
                Assert.Equal("31", backup.SelectSingleNode("/DalvevioSensorBackup/DiagnosticsData/MaximumTemperature").InnerText);
            }
            finally
            {
                // Runs even when an assertion fails, so the temporary file and the client
                // connection are not left behind.
                System.IO.File.Delete(file);
                client.Close();
            }
        }
    }
}
