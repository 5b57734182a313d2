/*
 * Plain containers for one sensor's offline trend: RawTrendItem is one sample with a log time and
 * five raw unscaled values, and OfflineTrend groups an ID, product type, samples and per-mode
 * information.
 */
using System.Collections.Generic;
using SensorClass;
using SensorCommunication.SensorLogging;

namespace FenveRia.ViewModels.DataAnalysis
{
    public class RawTrendItem
    {
        public double Logtime { get; set; }
        public double RawUnscaledModeF { get; set; }
        public double RawUnscaledModeA { get; set; }
        public double RawUnscaledModeV { get; set; }
        public double RawUnscaledModeE { get; set; }
        public double RawUnscaledModeI { get; set; }
    }

    public class OfflineTrend
    {
        public string SensorID { get; set; }
        public Sensor.Product ProductType { get; set; }
        public List<RawTrendItem> LogData { get; set; }
        public Dictionary<Sensor.Mode, ModeInformation> ModesLogged { get; set; }

        /// <summary>
        /// Starts with placeholder ID "FFFFFFFF", Unknown product and empty collections, so the
        /// lists are never null unless reassigned.
        /// </summary>
        public OfflineTrend()
        {
            SensorID = "FFFFFFFF";
            ProductType = Sensor.Product.Unknown;
            LogData = new List<RawTrendItem>();
            ModesLogged = new Dictionary<Sensor.Mode, ModeInformation>();
        }
    }
}
