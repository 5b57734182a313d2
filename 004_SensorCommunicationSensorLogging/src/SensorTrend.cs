/*
 * Keeps one probe's readings as a time-keyed dictionary of SensorTrendItem copies, optionally
 * trimmed to a rolling window of MaxTrendTime before now. AddTrendData inserts single readings or
 * bursts, Refresh trims or empties the store between log writes, and CreateSubTrend cuts out a
 * time slice for the XML writer. A zero MaxTrendTime means unlimited while adding, but it empties
 * everything on Refresh.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using SensorCommunication.Contracts;

namespace SensorCommunication.SensorLogging
{
    public class SensorTrend
    {
        #region Constructor

        public SensorTrend(SensorConfiguration probe, TimeSpan maxTrendTime = new TimeSpan())
        {
            Probe = probe;
            MaxTrendTime = maxTrendTime;
            Data = new Dictionary<DateTime, SensorTrendItem>();
        }

	#endregion

        #region Properties

        public SensorConfiguration Probe { get; private set; }
        public TimeSpan MaxTrendTime { get; set; }
        public AverageHoldState HoldState { get; set; }
        public Dictionary<DateTime, SensorTrendItem> Data { get; private set; }

        #endregion

        #region Public Methods

        public void AddTrendData<T>(KeyValuePair<DateTime, T> data)
        {
            SensorTrendItem item = new SensorTrendItem();
            if (data.Value is IList)
            {
                // Burst elements are spaced 40 ms apart starting at the key, so element i lands at
                // key + i×40 ms: three elements keyed 12:00:00.000 fill .000, .040 and .080. A
                // clash with an existing key makes Dictionary.Add throw.
                TimeSpan interval = new TimeSpan(0, 0, 0, 0, 40);
                DateTime time = data.Key - interval;
                foreach (object element in (IList)(data.Value))
                {
                    item.CopySensorData(element);
                    Data.Add((time += interval), item.CopySensorData(element));
                }
            }
            else
            {
                // A missing key yields a default pair whose Value is null, so a single reading is
                // added only when its timestamp is new, and repeats are dropped.
                if (Data.Where(x => x.Key == data.Key).FirstOrDefault().Value == null)
                {
                    Data.Add(data.Key, item.CopySensorData(data.Value));
                }
            }
            if (this.MaxTrendTime != TimeSpan.Zero)
            {
                this.Data = this.Data.Where(x => x.Key > DateTime.Now - this.MaxTrendTime).ToDictionary(x => x.Key, x => x.Value);
            }
        }


        public void Refresh()
        {
            if (this.MaxTrendTime == TimeSpan.Zero)
            {
                Data.Clear();
                return;
            }
            this.Data = this.Data.Where(x => x.Key >DateTime.Now - this.MaxTrendTime).ToDictionary(x => x.Key, x => x.Value);
        }

        public static SensorTrend CreateSubTrend(SensorTrend trend, DateTime fromTime, TimeSpan trendLength = new TimeSpan())
        {
            SensorTrend returnValue = new SensorTrend(trend.Probe, trend.MaxTrendTime);
            
            // Both bounds are exclusive, and a zero length stretches the slice up to now.
            if (trendLength == TimeSpan.Zero)
            {
                trendLength = DateTime.Now - fromTime;
            }
            returnValue.Data = trend.Data.Where(x => x.Key > fromTime && x.Key < fromTime + trendLength).ToDictionary(x => x.Key, x => x.Value);

            return returnValue;
        }
        #endregion


    }
}
