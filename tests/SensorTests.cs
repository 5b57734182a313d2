/*
 * Tests the Sensor driver against a simulator process holding three sensors at addresses 1, 2 and
 * 5, reached over one shared HydroLink. xUnit builds one SensorSimulatorFixture for the whole
 * SensorTests class, so names, calibrations and addresses written by one test stay in the
 * simulator for the next. Most tests write through one Sensor object and read back through a new
 * one from sim.Sensor, which proves the value reached the simulator rather than a field of the
 * first object. Tests that move a sensor to another address move it back before they end.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using HydroLinkProtocol;
using SensorClass;
using SensorCommunication.Contracts;
using Xunit;

namespace FenveRia.Tests
{
    /// <summary>
    /// A multi-mode HS0102 HydroMix (address 1), a single-mode HS0089 HydroProbe SE (address 2)
    /// and an HS0089 HydroTrac (address 5).
    /// </summary>
    public class SensorSimulatorFixture : SimulatorFixture
    {
        /// <summary>
        /// Follows the base fixture's "ADDRESS,ID,NAME,FIRMWARE,PRODUCTTYPE" format and is passed
        /// with the base class's Sensor1 and Sensor5 constants.
        /// </summary>
        public const string Probe2 = "2,SIM00002,Probe 2,HS0089 v1.30,40";

        public readonly HydroLink Link;

        /// <summary>
        /// The base constructor runs first and reads the port from the simulator's first output
        /// line, so Address is known before the link is opened here.
        /// </summary>
        public SensorSimulatorFixture() : base(Sensor1, Probe2, Sensor5)
        {
            // Opened once and shared by every Sensor built through Sensor(); only Silent opens a
            // separate link.
            Link = OpenLink();
        }

        /// <summary>
        /// Builds a new Sensor on the shared link from the info the simulator gives for the address
        /// (1000 ms to answer). Because nothing is cached between calls, a fresh object only shows
        /// what the simulator holds.
        /// </summary>
        public Sensor Sensor(int Address, int Timeout = 3000)
        {
            return new Sensor(Link, Link.GetSensorInfo(Address, 1000).Value, Timeout);
        }
    }

    public class SensorTests : IClassFixture<SensorSimulatorFixture>
    {
        readonly SensorSimulatorFixture sim;

        public SensorTests(SensorSimulatorFixture Simulator)
        {
            sim = Simulator;
        }

        [Fact]
        public void IdentityIsReadAndTheNameWritten()
        {
            Sensor s = sim.Sensor(5);
            Assert.Equal("SIM00005", s.ReadSensorID());
            Assert.Equal("HS0089 v1.30", s.ReadSensorFirmwareVersion());
            Assert.Equal("Bin 5", s.ReadSensorName());
            // The expected configuration differs between sensor 5 and sensor 1 (HM08 below),
            // although both are built the same way.
            Assert.Equal(Sensor.SensorConfig.HT02, s.CustomConfigs);
            Assert.False(s.IsMultiMode || s.HasModbus);
            Assert.Equal(Sensor.HS_STATUS.HS_SUCCESS, s.WriteSensorName("Bin 5 west"));
            // The renamed sensor keeps "Bin 5 west" in the shared simulator after this test.
            Assert.Equal("Bin 5 west", sim.Sensor(5).ReadSensorName());

            Sensor multi = sim.Sensor(1);
            Assert.Equal("HS0102 v2.14", multi.ReadSensorFirmwareVersion());
            Assert.Equal(Sensor.SensorConfig.HM08, multi.CustomConfigs);
            Assert.True(multi.IsHS0102() && multi.IsMultiMode && multi.HasModbus);
        }

        [Fact]
        public void CalibrationIsKeptPerModeAndPerTable()
        {
            Sensor s = sim.Sensor(1);
            // Each write names its own mode and table: A in mode A table 0, B in mode V table 2,
            // and the SSD in table 3.
            Assert.Equal(Sensor.HS_STATUS.HS_SUCCESS, s.WriteCalibrationCoefficientA(1.5, 0, Sensor.Mode.ModeA));
            Assert.Equal(Sensor.HS_STATUS.HS_SUCCESS, s.WriteCalibrationCoefficientB(0.35, 2, Sensor.Mode.ModeV));
            Assert.Equal(Sensor.HS_STATUS.HS_SUCCESS, s.WriteCalibrationSSD(7.25, 3));

            Sensor r = sim.Sensor(1);
            Assert.Equal(1.5, r.ReadCalibrationCoefficientA(Sensor.Mode.ModeA, 0));
            Assert.Equal(1.5, r.CalibrationCoefficientAModeA);
            // Mode E table 0 was not written, so 0 here shows that A is stored per mode.
            Assert.Equal(0, r.ReadCalibrationCoefficientA(Sensor.Mode.ModeE, 0));
            Assert.Equal(0.35, r.ReadCalibrationCoefficientB(Sensor.Mode.ModeV, 2));
            // Mode V table 0 keeps the 0.2 that every mode's B starts with; only table 2 changed.
            Assert.Equal(0.2, r.ReadCalibrationCoefficientB(Sensor.Mode.ModeV, 0));
            // The table write of the SSD goes to parameter 4, not to coefficient A.
            Assert.Equal(7.25, r.ReadCalibrationSSD(3));
            Assert.Equal(0, r.ReadCalibrationCoefficientA());

            Assert.Equal(Sensor.HS_STATUS.HS_SUCCESS, s.WriteCalibrationRecord(1, 3, "10 11 12 13 14 5.5 60 1 dry sand"));
            Assert.Equal("10 11 12 13 14 5.5 60 1 dry sand", r.ReadCalibrationRecord(1, 3));
            // Record 4 was never written and reads back as eight zeros and "-".
            Assert.Equal("0 0 0 0 0 0 0 0 -", r.ReadCalibrationRecord(1, 4));
            // A record without fields is refused ("?"), which is a failure.
            Assert.Equal(Sensor.HS_STATUS.HS_FAIL, s.WriteCalibrationRecord(1, 5, ""));
        }

        [Fact]
        public void BulkReadsAreParsed()
        {
            Sensor s = sim.Sensor(1);
            MoistureData m = s.ReadAllMoistureData();
            // B = 0.2 in every mode and each mode's unscaled reading is 2 above the one before.
            Assert.Equal(0.4, m.RawMoistureModeE - m.RawMoistureModeV, 2);
            Assert.Equal(0.4, m.AverageMoistureModeI - m.AverageMoistureModeE, 2);
            Assert.Equal(21.5, m.MaterialTemperature);
            // The bulk read also fills the sensor's own per-mode properties.
            Assert.Equal(m.RawMoistureModeF, s.RawMoistureModeF);
            // A raw read in one mode keeps that mode's raw value, not its filtered one.
            Sensor single = sim.Sensor(1);
            Assert.Equal(single.ReadRawMoisture(Sensor.Mode.ModeA), single.RawMoistureModeA);
            // A fresh object that has only done a raw read still has 0 in the filtered property.
            Assert.Equal(0, single.FilteredMoistureModeA);
            // The sensor sends a decimal point, also where the culture writes a comma.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // de-DE writes a comma as its decimal separator. The culture is put back in finally so
            // that the rest of the tests on this thread parse numbers as before.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(21.5, s.ReadAllMoistureData().MaterialTemperature);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }

            // Mode names are the letters the sensor sends.
            Assert.Equal("F A V E I", string.Join(" ", new[] { Sensor.Mode.Standard, Sensor.Mode.ModeA, Sensor.Mode.ModeV, Sensor.Mode.ModeE, Sensor.Mode.ModeI }));
            // Output variable 3 goes with mode A; input use 2 and IO2 use 4 are read back below
            // through two other objects.
            s.WriteConfigOutputVariable(3, Sensor.Mode.ModeA);
            s.WriteInputUse(2);
            s.WriteIO2Use(4);
            Sensor r = sim.Sensor(1);
            r.ReadIOConfiguration();
            Assert.Equal(3, r.ConfigOutputVariable);
            Assert.Equal((int)Sensor.Mode.ModeA, r.ConfigOutput1VariableMode);
            // This test never writes the high-moisture setting, so 20 is the value sensor 1
            // already holds.
            Assert.Equal(20, r.ConfigOutputHighMoisture);

            // The interface bulk read puts its input and IO2 use tokens into those settings.
            Sensor b = sim.Sensor(1);
            b.ReadConfigInterfaceConfiguration();
            Assert.Equal(2, b.ConfigInputUse);
            Assert.Equal(4, b.ConfigIO2Use);
            // The interface read also fills DigitalInput, which is 0 on this simulator.
            Assert.Equal(0, b.DigitalInput);

            // Trend buffers are 16-bit samples in hundredths of the unscaled reading.
            List<double> trend = b.ReadSensorTrendByParameterNumber(80, Sensor.Mode.ModeA);
            // Parameter 80 in mode A gives 64 samples; after dividing each by 100, every one must
            // lie from 41 to 63.
            Assert.Equal(64, trend.Count);
            Assert.All(trend, x => Assert.InRange(x, 41, 63));
        }

        [Fact]
        public void PrivateMessagesAreAnswered()
        {
            Sensor s = sim.Sensor(2);
            // The min/max answer is also parsed into the two temperatures.
            s.PrivateReadMinMaxTemp();
            Assert.Equal(15.5, s.MinimumTemperature);
            Assert.Equal(35.5, s.MaximumTemperature);

            // The factory configuration comes back after a change.
            Assert.Equal(Sensor.HS_STATUS.HS_SUCCESS, s.PrivateStoreFactoryConfiguration("SIM00002"));
            s.WriteFrequencyAirCalibration(700);
            Assert.Equal(Sensor.HS_STATUS.HS_FAIL, s.PrivateRestoreFactoryConfiguration("SIM00005"));
            Assert.Equal(Sensor.HS_STATUS.HS_SUCCESS, s.PrivateRestoreFactoryConfiguration("SIM00002"));
            Assert.Equal(820, s.ReadFrequencyAirCalibration());

            // A new station address and name; the sensor then answers only there.
            Assert.Equal(Sensor.HS_STATUS.HS_SUCCESS, s.PrivateSetStation("SIM00002", 7, "Probe 7"));
            Assert.Equal(7, s.SensorAddress);
            Assert.Equal("Probe 7", sim.Link.GetSensorInfo(7, 1000).Value.Name);
            Assert.Equal(Sensor.HS_STATUS.HS_SUCCESS, s.PrivateSetStation("SIM00002", 2, "Probe 2"));
        }

        [Fact]
        public void ActionsCommitAndCalibrate()
        {
            Sensor multi = sim.Sensor(1);
            // Both handlers add to one list, so the expected order FAIL then SUCCESS shows that
            // the event is raised for the refused multi-mode calibration too.
            Assert.Equal(Sensor.HS_STATUS.HS_SUCCESS, multi.ActionCommitToFlash());
            var results = new List<Sensor.HS_STATUS>();
            multi.AirWaterCalWritten += (x, result) => results.Add(result);
            // A multi-mode sensor is not calibrated this way.
            Assert.Equal(Sensor.HS_STATUS.HS_FAIL, multi.ActionCalibrate());

            Sensor probe = sim.Sensor(2);
            probe.AirWaterCalWritten += (x, result) => results.Add(result);
            Assert.Equal(Sensor.HS_STATUS.HS_SUCCESS, probe.ActionCalibrate());
            // The probe reports "0" as its calibration status after a successful calibration.
            Assert.Equal("0", probe.ActionCalibrateStatus());
            Assert.Equal(new[] { Sensor.HS_STATUS.HS_FAIL, Sensor.HS_STATUS.HS_SUCCESS }, results.ToArray());
            // A finished calibration re-reads the air and water values.
            Assert.Equal(820, probe.FrequencyAirCalibration);
            Assert.Equal(3000, probe.AmplitudeWaterCalibration);
        }

        [Fact]
        public void DacLoopsAreWrittenToTheirOwnParameters()
        {
            Sensor s = sim.Sensor(5);
            // Setting these properties writes at once. The raw READs below, with transaction
            // number 0, then check that loop 1 went to parameter 40 and loop 2 to parameter 37.
            s.DACLoop1 = 100;
            s.DACLoop2 = 1000;
            string data;
            sim.Link.SendMessage(s.SensorAddress, 0, HydroLink.MessageType.READ, 40, out data, 1000);
            Assert.Equal("100", data);
            sim.Link.SendMessage(s.SensorAddress, 0, HydroLink.MessageType.READ, 37, out data, 1000);
            Assert.Equal("1000", data);
        }

        [Fact]
        public void QueuedReadCompletesThroughTheWorker()
        {
            // The value is written through one object and read through another, so 0.0125 can only
            // come from the sensor.
            sim.Sensor(2).WriteCalibrationCoefficientC(0.0125);
            Sensor s = sim.Sensor(2);
            var finished = new ManualResetEventSlim();
            Sensor.SensorUpdate update = new Sensor.SensorUpdate();
            s.ThisTaskFinished += (ref Sensor.SensorUpdate u) => { update = u; finished.Set(); };

            // With true the read is queued: it returns 0 at once, and the real value arrives later
            // through ThisTaskFinished on the worker. The event handler receives the update by
            // ref, and the wait allows 5 s.
            Assert.Equal(0, s.ReadCalibrationCoefficientC(true));
            Assert.True(finished.Wait(5000));
            Assert.Equal(Sensor.Parameter.CALIBCOEFFC, update.SendParameter);
            Assert.Equal(0.0125, (double)update.ReturnValue);
            Assert.Equal(0.0125, s.CalibrationCoefficientC);
        }

        [Fact]
        public void QueuedWritesKeepTheirOwnParameterAndTheAddressChangeIsSent()
        {
            Sensor s = sim.Sensor(2);
            // One signal per queued task; the three calls below are all queued.
            var finished = new CountdownEvent(3);
            s.ThisTaskFinished += (ref Sensor.SensorUpdate u) => finished.Signal();
            // Read synchronously beforehand, so the final comparison shows the queued writes did
            // not land on the output type.
            int outputType = s.ReadConfigOutputType();

            Assert.Equal(Sensor.HS_STATUS.HS_SUCCESS, s.WriteUnscaledType2(3, true));
            Assert.Equal(Sensor.HS_STATUS.HS_SUCCESS, s.WriteConfigOrbArmType(16, true));
            Assert.Equal(Sensor.HS_STATUS.HS_SUCCESS, s.ActionUpdateAddress(8, true));
            Assert.True(finished.Wait(5000));
            Assert.Equal(3, s.UnscaledType2);
            Assert.Equal(16, s.ConfigOrbArmType);
            Assert.Equal(outputType, s.ConfigOutputType);
            // The sensor answers on its new address, and so does the driver.
            Assert.Equal(8, s.SensorAddress);
            Assert.Equal("SIM00002", s.ReadSensorID());
            Assert.Equal(Sensor.HS_STATUS.HS_SUCCESS, s.ActionUpdateAddress(2));
        }

        [Fact]
        public void BackupAndRestorePutBackAChangedValue()
        {
            // A unique name in the temp folder keeps runs apart, and the file is deleted in
            // finally even when an assert fails.
            string file = Path.Combine(Path.GetTempPath(), "sensor-backup-" + Guid.NewGuid() + ".txt");
            try
            {
                Sensor s = sim.Sensor(2);
                s.WriteCalibrationCoefficientA(1.25);
                s.WriteOutputHighMoisture(18.5);
                s.WriteUnscaledType(2);
                s.WriteConfigOutputVariable(2);
                s.WriteConfigOutput2Variable(1);
                // The backup is written in en-GB format and is read back as UTF-16 text to find
                // its section heading.
                s.BackupSensor(new FileInfo(file), new CultureInfo("en-GB"), "test");
                Assert.Contains("Sensor Configuration", File.ReadAllLines(file, System.Text.Encoding.Unicode));

                s.WriteCalibrationCoefficientA(9);
                s.WriteOutputHighMoisture(30);
                s.WriteUnscaledType(0);
                // Output variable 11 is a Brix configuration, so a moisture backup restores onto a Brix sensor.
                s.WriteConfigOutputVariable(11);
                var progress = new List<int>();
                bool? complete = null;
                s.RestoreSensorProgress += p => progress.Add(p);
                s.RestoreSensorComplete += ok => complete = ok;
                // The complete and progress events have been raised by the time RestoreSensor
                // returns. Progress runs 0 to 90 in steps of 15, then 100.
                s.RestoreSensor(file);

                Assert.True(complete);
                Assert.Equal(new[] { 0, 15, 30, 45, 60, 75, 90, 100 }, progress);
                // A fresh object confirms that all four changed values went back to what the
                // backup held.
                Sensor r = sim.Sensor(2);
                Assert.Equal(1.25, r.ReadCalibrationCoefficientA());
                Assert.Equal(18.5, r.ReadOutputHighMoisture());
                Assert.Equal(2, r.ReadUnscaledType());
                Assert.Equal(2, r.ReadConfigOutputVariable());
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void FirmwareUpgradeSendsEveryPage()
        {
            string file = Path.Combine(Path.GetTempPath(), "sensor-firmware-" + Guid.NewGuid() + ".bin");
            try
            {
                // Header lines, "@", then one 65538-byte image: 512 pages of 128 bytes and two spare.
                using (FileStream f = File.Create(file))
                {
                    byte[] header = System.Text.Encoding.ASCII.GetBytes("HS0089 other image#2\r\nHS0102 test image#1\r\n@\r\n");
                    f.Write(header, 0, header.Length);
                    // The image bytes repeat the values 0 to 250, so no two neighbouring pages in
                    // the file hold the same bytes.
                    for (int i = 0; i < 65538; i++)
                        f.WriteByte((byte)(i % 251));
                }
                // The same file is sent once to sensor 1 and once to a sensor that never answers.
                foreach (bool answering in new[] { true, false })
                {
                    Sensor s = answering ? sim.Sensor(1) : Silent(300);
                    var progress = new List<int>();
                    bool? complete = null;
                    s.FirmwareUpdateProgress += p => progress.Add(p);
                    s.SensorUpgradeComplete += ok => complete = ok;
                    s.UpgradeSensorFirmware(file);
                    // For the silent sensor complete must be false, not null, so the completion
                    // event is raised on failure too. That sensor reports no progress, while the
                    // answering one reports once for each of the 512 pages.
                    Assert.Equal(answering, complete);
                    Assert.Equal(answering ? 512 : 0, progress.Count);
                    if (answering)
                        Assert.Equal(100, progress.Last());
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// A sensor at an address nobody answers, on a link of its own.
        /// </summary>
        Sensor Silent(int Timeout)
        {
            // Address 9 is not among the simulator's sensors, while the firmware and product type
            // match sensor 1. A link of its own keeps this sensor's timeouts off the shared link.
            HydroLink.SensorInfo info = new HydroLink.SensorInfo { Address = 9, SensorID = "GONE", Name = "Gone", FirmwareVersion = "HS0102 v2.14", ProductType = 64 };
            return new Sensor(sim.OpenLink(), info, Timeout);
        }

        [Fact]
        public void SensorThatDoesNotAnswerGivesCommsError()
        {
            Sensor s = Silent(200);
            // Without an answer, numeric reads return -99, string reads return "-99", and every
            // write, with or without a mode, returns HS_FAIL.
            Assert.Equal(-99, s.ReadCalibrationCoefficientA());
            Assert.Equal("-99", s.ReadSensorName());
            Assert.Equal(Sensor.HS_STATUS.HS_FAIL, s.WriteCalibrationCoefficientA(1));
            Assert.Equal(Sensor.HS_STATUS.HS_FAIL, s.WriteConfigOutputVariable(1));
            Assert.Equal(Sensor.HS_STATUS.HS_FAIL, s.WriteConfigOutputVariable(1, Sensor.Mode.ModeA));
            Assert.Equal(Sensor.HS_STATUS.HS_FAIL, s.WriteConfigOutput2Variable(1, Sensor.Mode.ModeA));
        }
    }
}
