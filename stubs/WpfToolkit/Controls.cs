// Stand-in for the Xceed WPF Toolkit controls ColorPicker and DoubleUpDown (not served by any
// registry): only the members the client's XAML uses.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    /// <summary>A colour chooser; tells when the chosen colour changes.</summary>
    public class ColorPicker : Control
    {
        public event RoutedPropertyChangedEventHandler<Color> SelectedColorChanged;
    }

    /// <summary>A number box; Value is null while the box is empty.</summary>
    public class DoubleUpDown : Control
    {
        private double? value;

        public event RoutedPropertyChangedEventHandler<object> ValueChanged;

        public double? Value
        {
            get { return value; }
            set
            {
                double? old = this.value;
                this.value = value;
                if (old != value && ValueChanged != null)
                    ValueChanged(this, new RoutedPropertyChangedEventArgs<object>(old, value));
            }
        }
    }
}
