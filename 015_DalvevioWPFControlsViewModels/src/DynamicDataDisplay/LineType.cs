namespace Dalvevio.WPF.Controls.ViewModels.DynamicDataDisplay
{
    /// <summary>
    /// How the points of a line graph are joined. The names that mean the same share a value.
    /// </summary>
    public enum LineType
    {
        None = 0,
        NoLine = None,
        Line = 1,
        Solid = Line,
        SolidLine = Line
    }
}
