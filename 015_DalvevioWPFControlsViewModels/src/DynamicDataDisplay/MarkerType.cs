namespace Dalvevio.WPF.Controls.ViewModels.DynamicDataDisplay
{
    /// <summary>
    /// The marker drawn at each point of a line graph.
    /// </summary>
    public enum MarkerType
    {
        None,
        Ellipse,
        Diamond
    }
}
