using System.Windows;
using Microsoft.Research.DynamicDataDisplay;

namespace Dalvevio.WPF.Controls.Models
{
    /// <summary>
    /// Holds a chart viewport to fixed axis ranges. An axis without a range keeps what the
    /// viewport asked for.
    /// </summary>
    public class ViewportAxesRangeRestriction : ViewportRestriction
    {
        public DisplayRange XRange { get; set; }
        public DisplayRange YRange { get; set; }

        public override Rect Apply(Rect oldVisible, Rect newVisible, Viewport2D viewport)
        {
            if (XRange != null)
            {
                newVisible.X = XRange.Start;
                newVisible.Width = XRange.End - XRange.Start;
            }
            if (YRange != null)
            {
                newVisible.Y = YRange.Start;
                newVisible.Height = YRange.End - YRange.Start;
            }
            return newVisible;
        }
    }
}
