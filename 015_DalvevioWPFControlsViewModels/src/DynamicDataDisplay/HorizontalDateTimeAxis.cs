using System.Windows;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.DataSources;

namespace Dalvevio.WPF.Controls.ViewModels.DynamicDataDisplay
{
    /// <summary>
    /// Horizontal axis with date and time marker displayed below the plotter.
    /// </summary>
    public class HorizontalDateTimeAxis : Microsoft.Research.DynamicDataDisplay.Charts.HorizontalDateTimeAxis
    {
        /// <summary>
        /// Creates a new instance of <see cref="HorizontalDateTimeAxis"/>.
        /// </summary>
        public HorizontalDateTimeAxis() : base()
        {
        }
    }
}
