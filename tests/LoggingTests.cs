/*
 * Feeds SensorLogToTextFile, SensorTrendToText and SensorTrendToXml with hand-made entries, then
 * reads the files back. The raw text tests build two SensorLog objects logging raw unscaled mode
 * F, add time-stamped readings with AddRawTrendData, and call WriteLogEntries. They check the
 * header, gap filling, uneven lengths and late readings by splitting data rows on tabs. The trend
 * text and XML tests check header lines, encoding and element layout. Each test writes under its
 * own temporary folder, which Dispose deletes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using SensorCommunication.Contracts;
using SensorCommunication.SensorLogging;
using Xunit;

namespace FenveRia.Tests
{
    /// <summary>
    /// The three log writers of 004, fed with given entries, as the trending screen feeds them.
    /// </summary>
    public class LoggingTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own Guid-named
        /// folder.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "LoggingTests" + Guid.NewGuid().ToString("N"));

        static SensorConfiguration Sensor(string id, int address)
        {
            // ProductType 0x40 appears in the headers as 0x040 in the raw file and as 0x0040 in
            // the trend file; the tests pin both formats.
            return new SensorConfiguration { ID = id, SensorAddress = address, SensorName = "Bin " + address, FirmwareVersion = "HS0102 v2.14", ProductType = 0x40, SmoothingTime = 2, PositiveSlew = 1, NegativeSlew = 3, DSPType = 2 };
        }

        // Two sensors, each logging raw unscaled mode F.
        static List<SensorLog> TwoModeFLogs()
        {
            SensorLog first = new SensorLog(Sensor("SENS-A", 1), false);
            SensorLog second = new SensorLog(Sensor("SENS-B", 2), false);
            first.ParametersToLog.Add(CommonLiveParameterType.RawUnscaledModeF);
            second.ParametersToLog.Add(CommonLiveParameterType.RawUnscaledModeF);
            return new List<SensorLog> { first, second };
        }

        /// <summary>
        /// Returns the lines after the first column header line; header &gt; 0 also requires a
        /// preamble above it and fails when no header is found (-1). The result can hold blank
        /// lines, which callers filter out.
        /// </summary>
        static string[] DataLines(string file, Encoding encoding)
        {
            string[] lines = File.ReadAllLines(file, encoding);
            int header = Array.FindIndex(lines, l => l.StartsWith("Time\tTime(s)\t"));
            Assert.True(header > 0);
            return lines.Skip(header + 1).ToArray();
        }

        [Fact]
        public void RawTextLogWritesSensorBlocksAndFillsMissingReadings()
        {
            string file = Path.Combine(folder, "raw.txt");
            List<SensorLog> logs = TwoModeFLogs();
            SensorLog first = logs[0], second = logs[1];
            // The last argument shows up in the preamble as the title before "Log File".
            SensorLogToTextFile writer = new SensorLogToTextFile(file, logs, LogRate.Raw, "FenveRia: HS0099 v1");

            // Readings after the file was created: -99 stands for a missing reading.
            DateTime t = DateTime.Now.AddMilliseconds(10);
            // Trace: the row at t has -99 for the first sensor and is dropped; at t+1 it reads 100
            // and 6; at t+2 its -99 becomes 100 beside 7.
            first.AddRawTrendData(new Dictionary<DateTime, double> { { t, -99 }, { t.AddSeconds(1), 100 }, { t.AddSeconds(2), -99 } }, CommonLiveParameterType.RawUnscaledModeF);
            second.AddRawTrendData(new Dictionary<DateTime, double> { { t, 5 }, { t.AddSeconds(1), 6 }, { t.AddSeconds(2), 7 } }, CommonLiveParameterType.RawUnscaledModeF);
            // The pause puts the write after the first stamp t.
            Thread.Sleep(50);
            writer.WriteLogEntries(ref logs, new DateTimeMarker { YValue = 2.5, Text = "tip" });

            // The raw file is written as UTF-16 (Encoding.Unicode).
            string text = File.ReadAllText(file, Encoding.Unicode);
            Assert.StartsWith("#===", text);
            Assert.Contains("FenveRia: HS0099 v1 Log File", text);
            Assert.Contains("Product Type:\t0x040", text);
            // Each sensor takes Time, Time(s), its parameter columns and an empty separator cell;
            // the marker columns come last.
            Assert.Contains("Time\tTime(s)\tRaw Unscaled Mode F\t\tTime\tTime(s)\tRaw Unscaled Mode F\t\tMark Value\tMark\t", text);

            // The first row has no good value yet and is left out; later gaps take the last good value.
            string[] rows = DataLines(file, Encoding.Unicode);
            Assert.Equal(2, rows.Count(r => r.Length > 0));
            // Cells: 0 time, 1 seconds, 2 first value, 3 separator, 4 second sensor's time, 5 its
            // seconds, 6 its value; times use the sortable "s" format.
            string[] cells = rows[0].Split('\t');
            Assert.Equal(new[] { "100", "", t.AddSeconds(1).ToString("s") }, cells.Skip(2).Take(3));
            Assert.Equal("6", cells[6]);
            Assert.Equal(t.AddSeconds(2).ToString("s"), rows[1].Split('\t')[0]);
            // The marker value and text go on the last row written; cell 5 is taken from the row
            // itself because its value is not pinned.
            Assert.EndsWith("\t100\t\t" + t.AddSeconds(2).ToString("s") + "\t" + rows[1].Split('\t')[5] + "\t7\t\t2.5\ttip\t", rows[1]);
        }

        [Fact]
        public void RawTextLogKeepsTheRowsOfAShorterSensorAndReadingsNearTheNullValue()
        {
            string file = Path.Combine(folder, "uneven.txt");
            List<SensorLog> logs = TwoModeFLogs();
            SensorLog first = logs[0], second = logs[1];
            SensorLogToTextFile writer = new SensorLogToTextFile(file, logs, LogRate.Raw, "FenveRia: HS0099 v1");

            DateTime t = DateTime.Now.AddMilliseconds(10);
            first.AddRawTrendData(new Dictionary<DateTime, double> { { t, 1 } }, CommonLiveParameterType.RawUnscaledModeF);
            // -99.5 is not the -99 gap value, so it is written as it is.
            second.AddRawTrendData(new Dictionary<DateTime, double> { { t, -99.5 }, { t.AddSeconds(1), 6 } }, CommonLiveParameterType.RawUnscaledModeF);
            Thread.Sleep(50);
            writer.WriteLogEntries(ref logs);

            // -99.5 is a reading, and the shorter sensor's cells in the second row stay empty.
            string[] rows = DataLines(file, Encoding.Unicode).Where(r => r.Length > 0).ToArray();
            Assert.Equal(2, rows.Length);
            Assert.Equal("-99.5", rows[0].Split('\t')[6]);
            // The first sensor's time, seconds, value and separator are empty; the fifth cell is
            // the second sensor's time.
            Assert.Equal(new[] { "", "", "", "", t.AddSeconds(1).ToString("s") }, rows[1].Split('\t').Take(5));
        }

        [Fact]
        public void RawTextLogWritesReadingsThatArriveAfterAWriteStampedBeforeIt()
        {
            string file = Path.Combine(folder, "late.txt");
            List<SensorLog> logs = TwoModeFLogs();
            SensorLogToTextFile writer = new SensorLogToTextFile(file, logs, LogRate.Raw, "FenveRia: HS0099 v1");

            // Readings come in batches stamped when they were taken, a little before they arrive.
            DateTime t = DateTime.Now.AddMilliseconds(20);
            // The readings end up stamped before they are added, about 80 ms in the past.
            Thread.Sleep(100);
            foreach (SensorLog log in logs)
                log.AddRawTrendData(new Dictionary<DateTime, double> { { t, 1 } }, CommonLiveParameterType.RawUnscaledModeF);
            writer.WriteLogEntries(ref logs);
            foreach (SensorLog log in logs)
                log.AddRawTrendData(new Dictionary<DateTime, double> { { DateTime.Now.AddMilliseconds(-50), 2 } }, CommonLiveParameterType.RawUnscaledModeF);
            writer.WriteLogEntries(ref logs);

            string[] rows = DataLines(file, Encoding.Unicode).Where(r => r.Length > 0).ToArray();
            // One row per batch, reading 1 and then 2 in the first sensor's value cell.
            Assert.Equal(new[] { "1", "2" }, rows.Select(r => r.Split('\t')[2]));
        }

        [Fact]
        public void TrendTextLogHasTheFullHeaderAndOneRowPerWrite()
        {
            string file = Path.Combine(folder, "trend.txt");
            SensorConfiguration sensor = Sensor("SENS-A", 1);
            // Columns follow the names given for each sensor; ThirtyMinutes appears in the header
            // as "30 Minutes".
            SensorTrendToText writer = new SensorTrendToText(file, new Dictionary<SensorConfiguration, List<string>> { { sensor, new List<string> { "Moisture", "Temperature" } } }, LogRate.ThirtyMinutes, "FenveRia: HS0099 v1");

            writer.WriteLogEntries(new Dictionary<SensorConfiguration, List<double>> { { sensor, new List<double> { 12.5, 30 } } });
            writer.WriteLogEntries(new Dictionary<SensorConfiguration, List<double>> { { sensor, new List<double> { 13, 31 } } }, new DateTimeMarker { YValue = 1, Text = "tip" });

            // Unlike the raw file, the trend file is UTF-8 with a byte order mark.
            Assert.Equal(new byte[] { 0xEF, 0xBB, 0xBF }, File.ReadAllBytes(file).Take(3));
            string[] lines = File.ReadAllLines(file, Encoding.UTF8);
            Assert.Contains("Log Interval:\t30 Minutes", lines);
            Assert.Contains("Product Type:\t0x0040\t\t\t\t", lines);
            Assert.Contains("Time\tTime(s)\tMoisture\tTemperature\t\tMark Value\tMark\t", lines);
            string[] rows = DataLines(file, Encoding.UTF8);
            Assert.Equal(2, rows.Length);
            Assert.Equal(new[] { "12.5", "30", "" }, rows[0].Split('\t').Skip(2).Take(3));
            // Each WriteLogEntries call adds one row, and only the second call's row carries the
            // marker.
            Assert.EndsWith("\t13\t31\t\t1\ttip\t", rows[1]);
        }

        [Fact]
        public void XmlLogHoldsTheSensorSettingsAndOneItemPerEntry()
        {
            string file = Path.Combine(folder, "trend.xml");
            // This test creates the folder itself before constructing the XML writer.
            Directory.CreateDirectory(folder);
            SensorConfiguration sensor = Sensor("SENS-A", 1);
            // The rate is passed as an int; the file records 1000 for OneSecond.
            SensorTrendToXml writer = new SensorTrendToXml(file, new List<SensorConfiguration> { sensor }, (int)LogRate.OneSecond);

            // The time is written day first, and its 120 milliseconds appear as .12.
            DateTime time = new DateTime(2024, 3, 5, 14, 7, 9, 120);
            CommonLiveParameters values = new CommonLiveParameters { RawUnscaledModeF = 61.5, ElectronicsTemperature = 24 };
            writer.WriteLogEntries(sensor, new KeyValuePair<DateTime, CommonLiveParameters>(time, values), new List<string> { "RawUnscaledModeF", "ElectronicsTemperature" });
            // The single-name overload is used here for a sensor the writer was not given at
            // construction.
            writer.WriteLogEntries(Sensor("SENS-B", 2), new KeyValuePair<DateTime, CommonLiveParameters>(time, values), "RawUnscaledModeF");

            XmlDocument log = new XmlDocument();
            log.Load(file);
            Assert.Equal("1000", log.SelectSingleNode("/DalvevioSensorLog/LogRate").InnerText);
            XmlNode first = log.SelectSingleNode("/DalvevioSensorLog/Sensor_SENS-A");
            // The settings come in this order, with Data last.
            Assert.Equal(new[] { "Address", "SensorName", "Firmware", "FilteringTime", "DSPSetting", "PositiveSlewRate", "NegativeSlewRate", "UnscaledType", "Data" }, first.ChildNodes.Cast<XmlNode>().Select(n => n.Name));
            Assert.Equal("Bin 1", first["SensorName"].InnerText);
            XmlNode item = first.SelectSingleNode("Data/LogItem");
            Assert.Equal("05/03/2024 14:07:09.12", item["Time"].InnerText);
            Assert.Equal("61.5", item["RawUnscaledModeF"].InnerText);
            Assert.Equal("24", item["ElectronicsTemperature"].InnerText);
            // A sensor not given at the start gets its block when its first entry arrives.
            XmlNode second = log.SelectSingleNode("/DalvevioSensorLog/Sensor_SENS-B/Data/LogItem");
            // The later sensor's item holds only Time and the one parameter named.
            Assert.Equal(new[] { "Time", "RawUnscaledModeF" }, second.ChildNodes.Cast<XmlNode>().Select(n => n.Name));
        }

        public void Dispose()
        {
            // Deletes recursively; the check covers tests that never created the folder.
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }
    }
}
