/*
 * Batches a set of SensorTrends into the XML log. WriteToLogFile cuts from each trend the readings
 * after the previous write and hands them to XmlLogFile with the chosen LogVariables. It then
 * refreshes the trend and records the write time. In hold-only mode a trend is written only while
 * Held, after which it is marked HeldAndLogged.
 */
using System;
using System.Collections.ObjectModel;

namespace SensorCommunication.SensorLogging
{
    public class SensorTrendMarshal
    {
        #region Constructor

        public SensorTrendMarshal()
        {
            Trends = new ObservableCollection<SensorTrend>();
            LogVariables = new ObservableCollection<LogOptions>();
            XmlLogFile = null;
            TextLogFile = null;
            
        }

        /// <summary>
        /// Leaves XmlLogFile null, so writes are skipped until one is assigned.
        /// </summary>
        public SensorTrendMarshal(ObservableCollection<SensorTrend> trendsToMarshal, ObservableCollection<LogOptions> logVariables)
        {
            Trends = trendsToMarshal;
            LogVariables = logVariables;
        }

        #endregion

        #region Properties

        public ObservableCollection<SensorTrend> Trends { get; set; }
        public SensorTrendToXml XmlLogFile { get; set; }
        public SensorTrendToText TextLogFile { get; set; }
        public ObservableCollection<LogOptions> LogVariables { get; set; }
        public bool LogAverageHoldOnly { get; set; }
        public DateTime LastLogWrite { get; private set; }

        #endregion 

        #region Public Methods

        public void WriteToLogFile(TimeSpan logLength=new TimeSpan())
        {
            // Without an XML writer nothing is written and LastLogWrite does not advance.
            if (this.XmlLogFile == null)
            {
                return;
            }
            foreach (SensorTrend trend in this.Trends)
            {
                // LastLogWrite starts at DateTime.MinValue, so with a zero length the first call
                // slices everything from then up to now.
                SensorTrend subTrend = SensorTrend.CreateSubTrend(trend, LastLogWrite, logLength);

                if (!LogAverageHoldOnly)
                {
                    XmlLogFile.WriteLogEntries(subTrend, LogVariables);
                }
                else
                {
                    if (trend.HoldState == AverageHoldState.Held)
                    {
                        XmlLogFile.WriteLogEntries(subTrend, LogVariables);
                        trend.HoldState = AverageHoldState.HeldAndLogged;
                    }
                }
                // Runs for every trend, written or not; with a zero MaxTrendTime this also empties
                // trends that were not logged.
                trend.Refresh();
            }
            LastLogWrite = DateTime.Now;
        }

        public void ClearTrends()
        {
            foreach (SensorTrend trend in this.Trends)
            {
                trend.Data.Clear();
            }
        }

        #endregion
    }
}
