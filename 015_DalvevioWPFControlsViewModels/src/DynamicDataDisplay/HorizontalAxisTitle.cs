using Microsoft.Research.DynamicDataDisplay;

namespace Dalvevio.WPF.Controls.ViewModels.DynamicDataDisplay
{
    /// <summary>
    /// A class to display a title in the horizontal title panel.
    /// </summary>
    public class HorizontalAxisTitle : Microsoft.Research.DynamicDataDisplay.HorizontalAxisTitle, IPlotterElement
    {
        /// <summary>
        /// Creates a new instance of <see cref="HorizontalAxisTitle"/>.
        /// </summary>
        public HorizontalAxisTitle() : base()
        {
        }
    }
}
