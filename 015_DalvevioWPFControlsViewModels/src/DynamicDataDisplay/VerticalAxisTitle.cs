using Microsoft.Research.DynamicDataDisplay;

namespace Dalvevio.WPF.Controls.ViewModels.DynamicDataDisplay
{
    /// <summary>
    /// A class to display a title in the vertical title panel.
    /// </summary>
    public class VerticalAxisTitle : Microsoft.Research.DynamicDataDisplay.VerticalAxisTitle, IPlotterElement
    {
        /// <summary>
        /// Creates a new instance of <see cref="VerticalAxisTitle"/>.
        /// </summary>
        public VerticalAxisTitle() : base()
        {
        }
    }
}
