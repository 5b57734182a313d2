// Stand-in for Infralution.Localization.Wpf's CultureManager (not served by any registry):
// only the members the client calls.
using System;
using System.Globalization;
using System.Threading;

namespace Infralution.Localization.Wpf
{
    /// <summary>
    /// Holds the culture the user interface is shown in and tells when it changes.
    /// </summary>
    public static class CultureManager
    {
        private static CultureInfo uiCulture;

        /// <summary>Raised after UICulture changed.</summary>
        public static event EventHandler UICultureChanged;

        /// <summary>The culture of the user interface; setting it also sets the thread's UI culture.</summary>
        public static CultureInfo UICulture
        {
            get { return uiCulture ?? Thread.CurrentThread.CurrentUICulture; }
            set
            {
                uiCulture = value;
                Thread.CurrentThread.CurrentUICulture = value;
                EventHandler handler = UICultureChanged;
                if (handler != null)
                    handler(null, EventArgs.Empty);
            }
        }

        /// <summary>The culture the application's neutral resources are written in.</summary>
        public static CultureInfo BaseCulture
        {
            get { return CultureInfo.GetCultureInfo("en"); }
        }
    }
}
