namespace Dalvevio.WPF.Controls.Models
{
    /// <summary>
    /// A range of one chart axis, from Start to End.
    /// </summary>
    public class DisplayRange
    {
        public DisplayRange(double start, double end)
        {
            Start = start;
            End = end;
        }

        public double Start { get; set; }
        public double End { get; set; }
    }
}
