// Stand-in for Microsoft.Research.DynamicDataDisplay (not served by any registry): the viewport
// and its restrictions, with only the members the client calls.
using System.Collections.ObjectModel;
using System.Windows;

namespace Microsoft.Research.DynamicDataDisplay
{
    /// <summary>Changes the rectangle a viewport is about to show.</summary>
    public abstract class ViewportRestriction
    {
        public abstract Rect Apply(Rect oldVisible, Rect newVisible, Viewport2D viewport);
    }

    /// <summary>The visible rectangle of a chart, in data coordinates.</summary>
    public class Viewport2D
    {
        private readonly Collection<ViewportRestriction> restrictions = new Collection<ViewportRestriction>();

        public Viewport2D()
        {
            Visible = new Rect(0, 0, 1, 1);
        }

        public Rect Visible { get; private set; }

        public Collection<ViewportRestriction> Restrictions
        {
            get { return restrictions; }
        }

        /// <summary>Shows the rectangle that the restrictions, applied in order, allow.</summary>
        public void FitToView()
        {
            Rect visible = Visible;
            foreach (ViewportRestriction restriction in restrictions)
                visible = restriction.Apply(Visible, visible, this);
            Visible = visible;
        }
    }
}
