namespace Dalvevio.WPF.Controls.ViewModels.DynamicDataDisplay
{
    /// <summary>
    /// The chart control the views place; the plotting is the library's.
    /// </summary>
    public class ChartPlotter : Microsoft.Research.DynamicDataDisplay.ChartPlotter
    {
    }
}
