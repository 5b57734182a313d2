// Stand-in for AvalonDock's Xceed.Wpf.AvalonDock.Themes.Theme (not served by any registry): only
// the member the themes override.
using System;
using System.Windows;

namespace Xceed.Wpf.AvalonDock.Themes
{
    /// <summary>
    /// A docking theme: names the resource dictionary that styles the docking manager.
    /// </summary>
    public abstract class Theme : DependencyObject
    {
        public abstract Uri GetResourceUri();
    }
}
