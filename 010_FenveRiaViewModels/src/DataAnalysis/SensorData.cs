/*
 * Plain data holders for parsed log data. A LogSensor covers a start and end column and owns
 * LogItems, and each LogItem holds a column number, a line name and TextPoint values.
 */
using System.Collections.Generic;
using Dalvevio.WPF.Controls.ViewModels.DynamicDataDisplay;
using FenveRia.Contracts;
using MVVMFramework;

namespace FenveRia.ViewModels.DataAnalysis
{
  public class LogItem
  {
		public int ColumnNumber { get; set; }
    public string LineName { get; set; }
    public List<TextPoint> LogData { get; set; }

    public LogItem()
    {
      // The list starts empty rather than null, so callers can add points straight away.
      this.LogData = new List<TextPoint>();
    }
	}

  public class LogSensor
  {
    public string SensorID { get; set; }
    public int StartColumn { get; set; }
    public int EndColumn { get; set; }
		public List<LogItem> LogItems { get; set; }

    public LogSensor()
    {
      // The list starts empty, so a sensor with no items has an empty list, not null.
      LogItems = new List<LogItem>();
    }
  }
}
