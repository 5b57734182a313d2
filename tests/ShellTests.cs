/*
 * Drives the client's shell and calibration editor against live services from the database fixture
 * and the sensor simulator. Mediator.Instance is a single shared instance, so a message sent here
 * reaches every colleague registered so far, including shells from other tests. The workspace test
 * sends ViewModelRequest and ViewModelRequestClose and reads both the shell's state and what a
 * Listener heard. The logon test stores a user through the fixture's client, then sends UserLogon.
 * The calibration test averages readings, adds two points on a known line and writes the result to
 * both the sensor and the database. It then reopens the result and checks the management display
 * row's status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Dalvevio.Cryptography;
using FenveRia.Contracts;
using FenveRia.ViewModels;
using FenveRia.ViewModels.DatabasePersistenceService;
using FenveRia.ViewModels.SensorManagementDisplay;
using FenveRia.ViewModels.SensorNetworkServiceProxy;
using FenveRia.ViewModels.SensorSetup;
using SensorCommunication.Contracts;
using MVVMFramework;
using Xunit;

namespace FenveRia.Tests
{
    /// <summary>
    /// The client's shell, MainWindowViewModel, against the database service: workspaces opened
    /// and closed through the mediator, and the user's logon; the calibration editor and the sensor
    /// management display's row against a simulated sensor.
    /// </summary>
    public class ShellTests : IClassFixture<DatabaseServiceFixture>
    {
        readonly DatabaseServiceFixture fixture;

        public ShellTests(DatabaseServiceFixture fixture)
        {
            this.fixture = fixture;
        }

        class Screen : WorkspaceViewModel
        {
            /// <summary>
            /// The smallest workspace possible: Operator access passed to the base, nothing else.
            /// </summary>
            public Screen() : base(AccessLevel.Operator) { }
        }

        /// <summary>Hears what the shell tells the other view models.</summary>
        class Listener
        {
            /// <summary>
            /// Messages are recorded in arrival order, so the test can compare the whole sequence.
            /// </summary>
            public readonly List<string> Heard = new List<string>();

            /// <summary>
            /// The attribute ties this method to the message name. A null workspace, meaning no
            /// active one, is recorded as "none".
            /// </summary>
            [MediatorMessageSink("ActiveWorkspaceChanged", ParameterType = typeof(WorkspaceViewModel))]
            public void ActiveWorkspaceChanged(WorkspaceViewModel workspace) { Heard.Add("active " + (workspace == null ? "none" : workspace.DisplayName)); }

            [MediatorMessageSink("ViewModelClosed", ParameterType = typeof(WorkspaceViewModel))]
            public void ViewModelClosed(WorkspaceViewModel workspace) { Heard.Add("closed " + workspace.DisplayName); }
        }

        [Fact]
        public void WorkspacesOpenComeForwardAndClose()
        {
            MainWindowViewModel shell = new MainWindowViewModel();
            Listener listener = new Listener();
            Mediator.Instance.Register(listener);
            Screen first = new Screen { DisplayName = "first" }, second = new Screen { DisplayName = "second" };

            Mediator.Instance.NotifyColleagues<WorkspaceViewModel>("ViewModelRequest", first);
            Mediator.Instance.NotifyColleagues<WorkspaceViewModel>("ViewModelRequest", second);
            // Requesting first again adds no duplicate; it only makes first active again.
            Mediator.Instance.NotifyColleagues<WorkspaceViewModel>("ViewModelRequest", first);
            Assert.Equal(new WorkspaceViewModel[] { first, second }, shell.Workspaces);
            Assert.Same(first, shell.ActiveWorkspace);

            Mediator.Instance.NotifyColleagues<WorkspaceViewModel>("ViewModelRequestClose", first);
            // Closing first a second time does nothing: the list is unchanged, and no second
            // "closed first" is heard.
            Mediator.Instance.NotifyColleagues<WorkspaceViewModel>("ViewModelRequestClose", first);
            Assert.Equal(new WorkspaceViewModel[] { second }, shell.Workspaces);
            Assert.Same(second, shell.ActiveWorkspace);
            // One entry per activation: first, second, first again, then second after first
            // closes, followed by the close itself.
            Assert.Equal(new[] { "active first", "active second", "active first", "active second", "closed first" }, listener.Heard);
            // This keeps shell from being eligible for collection before this point.
            GC.KeepAlive(shell);
        }

        [Fact]
        public void LogonGivesTheStoredLevelAndAWrongPasswordThePublicOne()
        {
            // The stored password is encrypted, while the logon below sends it in plain text.
            fixture.Client.UpdateOrAddUser(new User { ID = Guid.NewGuid(), UserName = "shell engineer", Password = "secret".ToSecureString().EncryptString(), AccessLevel = (int)AccessLevel.Engineer });
            MainWindowViewModel shell = new MainWindowViewModel();
            Screen screen = new Screen();
            // Opening the screen first lets the test check that the logon level reaches open
            // workspaces too.
            shell.ViewModelRequest(screen);

            Mediator.Instance.NotifyColleagues("UserLogon", new User { UserName = "shell engineer", Password = "secret" });
            Assert.Equal(AccessLevel.Engineer, shell.UserAccessLevel);
            Assert.Equal(AccessLevel.Engineer, screen.UserAccessLevel);

            // The password differs only in case, and the level drops to None in both the shell and
            // the screen.
            Mediator.Instance.NotifyColleagues("UserLogon", new User { UserName = "shell engineer", Password = "Secret" });
            Assert.Equal(AccessLevel.None, shell.UserAccessLevel);
            Assert.Equal(AccessLevel.None, screen.UserAccessLevel);
        }

        [Fact]
        public void CalibrationIsWrittenToTheSensorAndTheDatabaseAndTheManagementDisplayChecksIt()
        {
            DataPersistenceClient data = DatabaseServiceFixture.ProgramClient();
            Company company = data.GetAllCompanies().First(c => c.CompanyName == "Local Machine");
            Site site = data.GetCompanySites(company.CompanyName).First();
            SensorServiceTests.WithSensor((sensors, network, id) =>
            {
                // Port 8733 is the sensor service's BasicHTTP port, the default the dashboard test
                // reads.
                SensorNetworkServiceClient proxy = new SensorNetworkServiceClient(new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue }, new EndpointAddress("http://localhost:8733/SensorCommunication/Services/"));
                SensorConfiguration sensor = sensors.GetCalibrationCoefficients(id);
                data.UpdateOrAddSensorConfiguration(site.ID, sensor);

                CalibrationViewModel editor = new CalibrationViewModel(site.ID, sensor, data, proxy, true, true, AccessLevel.Engineer);
                editor.Initialize();
                editor.Points.Clear();
                editor.StartAveragingCommand.Execute(null);
                editor.StopAveraging();
                // A start followed at once by a stop must leave exactly one averaged point.
                double u = Assert.Single(editor.Points).ModeF;
                Assert.InRange(u, 30, 70);
                // moisture = 0.2·u + 1 in mode F through the averaged readings and two more, each mode 20 higher
                CalibrationPoint averaged = editor.Points[0];
                // With u = 50 the moisture values are 11, 15 and 19 at 50, 70 and 90. The line
                // through them has slope 0.2 and intercept 1, which Calculate must recover as B
                // and C.
                averaged.Moisture = 0.2 * u + 1;
                averaged.Person = "lab";
                foreach (double step in new[] { 20.0, 40 })
                    editor.Points.Add(new CalibrationPoint(editor.Calibration.ID) { ModeF = u + step, ModeA = averaged.ModeA + step, ModeV = averaged.ModeV + step, ModeE = averaged.ModeE + step, ModeI = averaged.ModeI + step, Moisture = 0.2 * (u + step) + 1, Include = true, Person = "lab" });
                editor.Calibration.Name = "Gravel";
                editor.Calculate();
                Assert.Equal(0.2, editor.Calibration.BCoeffModeF, 6);
                Assert.Equal(1, editor.Calibration.CCoeffModeF, 6);

                editor.WriteToSensor();
                // The value read back from the sensor is compared to four decimal places.
                Assert.Equal(0.2, sensors.GetCalibrationCoefficients(id).CalibrationCoefficientBModeF, 4);
                Assert.Equal("Gravel", sensors.GetCalibrationName(id));
                Assert.Equal(editor.Calibration.ID, sensors.GetCurrentCalibrationInUseID(id));
                editor.WriteToDatabase();

                // A fresh editor over the same site and sensor reads the saved calibration back
                // from the database.
                CalibrationViewModel reopened = new CalibrationViewModel(site.ID, sensor, data, proxy, true, true, AccessLevel.Engineer);
                reopened.Initialize();
                Assert.Equal("Gravel", reopened.Calibration.Name);
                Assert.Equal(0.2 * (u + 40) + 1, reopened.Points[2].Moisture, 2);
                reopened.LoadCalibration(Assert.Single(reopened.Calibrations));
                Assert.Equal(3, reopened.Points.Count);
                Assert.Equal(1, reopened.Calibration.CCoeffModeF, 6);

                // the management display's row: the calibration as stored passes, one changed in the sensor fails
                Func<SensorConfiguration, string> status = s => new SensorManagementDisplayItemViewModel("Overview", proxy, data, s, network, site, company, null, AccessLevel.Engineer, 30, 0.8).CalibrationStatus;
                Assert.Equal("Pass", status(sensor));
                SensorConfiguration changed = sensors.GetCalibrationCoefficients(id);
                changed.CalibrationCoefficientBModeF = 0.5;
                Assert.True(sensors.SetCalibrationCoefficients(changed, false));
                // The same stored configuration is passed in both times. Only the sensor's B
                // coefficient, now 0.5, differs from it.
                Assert.Equal("Fail", status(sensor));
            });
        }
    }
}
