using System;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;

namespace Xceed.Wpf.AvalonDock.Themes
{
    public class FenveRiaTheme : Theme
    {
        #region Base overrides

        public override Uri GetResourceUri()
        {
            // Relative pack URI; renaming the FenveRia assembly or moving Theme.xaml breaks theme
            // loading at runtime, not at compile time.
            return new Uri("/Xceed.Wpf.AvalonDock.Themes.FenveRia;component/Theme.xaml", UriKind.Relative);
        }

        #endregion
    }
}
