using System.Windows;
using System.Windows.Controls;
using Microsoft.Research.DynamicDataDisplay;

namespace Dalvevio.WPF.Controls.ViewModels.DynamicDataDisplay
{
    /// <summary>
    /// A plotter element representing the graph title displayed above the plot 
    /// area.
    /// </summary>
    public class Header : ContentControl, IPlotterElement
    {
        private Plotter plotter;
        /// <summary>
        /// Creates a new instance of <see cref="Header"/>.
        /// </summary>
        public Header()
        {
            // XAML attributes are applied after the constructor runs, so they replace these
            // defaults.
            this.FontSize = 18;
            this.HorizontalAlignment = HorizontalAlignment.Center;
            this.Margin = new Thickness(0, 0, 0, 3);
        }

        /// <summary>
        /// Gets the <see cref="Plotter"/>.
        /// </summary>
        public Plotter Plotter
        {
            get { return plotter; }
        }

        /// <summary>
        /// Plotter calls this method when the plotter element is added to 
        /// its's children collection.
        /// </summary>
        public void OnPlotterAttached(Plotter plotter)
        {
            // Plotter stays null until attachment and again after detaching.
            this.plotter = plotter;
            plotter.HeaderPanel.Children.Add(this);
        }

        /// <summary>
        /// Plotter calls this method when the plotter element is removed from 
        /// its's children collection.
        /// </summary>
        public void OnPlotterDetaching(Plotter plotter)
        {
            // The argument is used for removal, so clearing the field first is safe.
            this.plotter = null;
            plotter.HeaderPanel.Children.Remove(this);
        }
    }
}
