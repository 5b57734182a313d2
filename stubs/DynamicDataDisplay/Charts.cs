// Stand-in for Microsoft.Research.DynamicDataDisplay (not served by any registry): the date-time
// axis, with only the members the client calls.
using System;
using System.Windows.Controls;

namespace Microsoft.Research.DynamicDataDisplay.Charts
{
    /// <summary>An axis of values of type T; ConvertToDouble maps a value to a data coordinate.</summary>
    public abstract class AxisBase<T> : ContentControl
    {
        public Func<T, double> ConvertToDouble { get; set; }
    }

    /// <summary>A horizontal axis of dates; one unit is 10^10 ticks.</summary>
    public class HorizontalDateTimeAxis : AxisBase<DateTime>
    {
        public HorizontalDateTimeAxis()
        {
            ConvertToDouble = dateTime => dateTime.Ticks / 10000000000.0;
        }
    }
}
