/*
 * Describes one line series with numeric points, holding its point source and display settings in
 * auto-properties that raise no change notifications themselves.
 */
using System;
using System.Windows.Media;
using Microsoft.Research.DynamicDataDisplay.DataSources;

namespace Dalvevio.WPF.Controls.ViewModels.DynamicDataDisplay
{
    public class LineGraphViewModel : MVVMFramework.ViewModelBase
    {
        /// <summary>
        /// Points are TextPoint values with numeric X and Y.
        /// </summary>
        public ObservableDataSource<TextPoint> PointDataSource { get; set; }

        public string Name { get; set; }
        public Color Color { get; set; }
        public Guid EntityId { get; set; }
        public LineType LineType { get; set; }
        public int Thickness { get; set; }
        public MarkerType MarkerShape { get; set; }
        /// <summary>
        /// Holds a reference to another LineGraphViewModel; the link is only stored here, with no
        /// rule on what it points to.
        /// </summary>
        public LineGraphViewModel AssociatedLine { get; set; }
        public bool IsVisibleInLegend { get; set; }
    }
}
