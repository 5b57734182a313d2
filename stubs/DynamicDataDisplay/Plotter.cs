// Stand-in for Microsoft.Research.DynamicDataDisplay (not served by any registry): the plotter,
// its elements and the axis titles, with only the members the client calls.
using System.Windows.Controls;

namespace Microsoft.Research.DynamicDataDisplay
{
    /// <summary>Something shown on a plotter; told when it is added and removed.</summary>
    public interface IPlotterElement
    {
        void OnPlotterAttached(Plotter plotter);
        void OnPlotterDetaching(Plotter plotter);
        Plotter Plotter { get; }
    }

    /// <summary>A chart area; the header panel above it holds titles.</summary>
    public abstract class Plotter : ContentControl
    {
        private readonly StackPanel headerPanel = new StackPanel();

        public Panel HeaderPanel
        {
            get { return headerPanel; }
        }
    }

    /// <summary>A plotter with a viewport of data coordinates.</summary>
    public class ChartPlotter : Plotter
    {
        private readonly Viewport2D viewport = new Viewport2D();

        public Viewport2D Viewport
        {
            get { return viewport; }
        }
    }

    /// <summary>A title element; it keeps the plotter it sits on.</summary>
    public abstract class AxisTitle : ContentControl, IPlotterElement
    {
        private Plotter plotter;

        public Plotter Plotter
        {
            get { return plotter; }
        }

        public void OnPlotterAttached(Plotter plotter)
        {
            this.plotter = plotter;
        }

        public void OnPlotterDetaching(Plotter plotter)
        {
            this.plotter = null;
        }
    }

    public class HorizontalAxisTitle : AxisTitle
    {
    }

    public class VerticalAxisTitle : AxisTitle
    {
    }
}
