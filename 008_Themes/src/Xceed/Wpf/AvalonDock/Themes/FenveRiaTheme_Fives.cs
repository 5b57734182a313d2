/*
 * Selects a second FenveRia resource dictionary through a relative pack URI.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;

namespace Xceed.Wpf.AvalonDock.Themes
{
    public class FenveRiaTheme_Fives : Theme
    {
        public override Uri GetResourceUri()
        {
            // Same assembly as FenveRiaTheme; only the XAML file name differs.
            return new Uri("/Xceed.Wpf.AvalonDock.Themes.FenveRia;component/Themes_Fives.xaml", UriKind.Relative);
        }
    }
}
