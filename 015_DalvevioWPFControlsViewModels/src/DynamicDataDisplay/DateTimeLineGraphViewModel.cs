/*
 * Describes one line series whose points carry dates: a point source plus display settings, all
 * kept as auto-properties that raise no change notifications themselves.
 */
using System;
using System.Windows.Media;
using Microsoft.Research.DynamicDataDisplay.DataSources;

namespace Dalvevio.WPF.Controls.ViewModels.DynamicDataDisplay
{
    public class DateTimeLineGraphViewModel : MVVMFramework.ViewModelBase
    {
        /// <summary>
        /// Points are DatePoint values, so X holds a DateTime rather than a number.
        /// </summary>
        public ObservableDataSource<DatePoint> PointDataSource { get; set; }

        public string Name { get; set; }
        public Color Color { get; set; }
        public Guid EntityId { get; set; }
        public LineType LineType { get; set; }
        public MarkerType MarkerShape { get; set; }
        public int Thickness { get; set; }
        public bool IsVisibleInLegend { get; set; }
    }
}
