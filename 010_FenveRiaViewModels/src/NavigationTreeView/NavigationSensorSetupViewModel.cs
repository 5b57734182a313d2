using System.Reflection;
using System.Resources;
using FenveRia.ViewModels.DatabasePersistenceService;
using MVVMFramework;
using Dalvevio.WPF.Controls.Models;
using Infralution.Localization.Wpf;

namespace FenveRia.ViewModels.NavigationTreeView
{
    /// <summary>Represents the navigation representation of the SensorSetup items</summary>
    public class NavigationSensorSetupViewModel : NavigationMainTreeViewItem
    {
        private ResourceManager rm = new ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", Assembly.GetExecutingAssembly());
        
        /// <summary>
        /// Creats an instance of the NavigationSensorSetupViewModel class
        /// </summary>
        /// <param name="parent">Parent view model</param>
        /// <param name="databaseProxy">Database proxy to use for getting and saving records</param>
        /// <param name="isOffLineConnection">Check wether the database is online or offline</param>
        /// <param name="RequiredAccessLevel">Required access level to view the SensorsSetup page</param>
        /// <param name="viewModelToRequest">The view model that should be used for viewing this type (can be null)</param>
        public NavigationSensorSetupViewModel(NavigationTreeViewItem parent, DataPersistenceClient databaseProxy, bool isOffLineConnection, AccessLevel RequiredAccessLevel, WorkspaceViewModel viewModelToRequest = null)
            : base (parent, databaseProxy, isOffLineConnection, RequiredAccessLevel, viewModelToRequest)
        {
        }

        /// <summary>
        /// Updates the languages in the app
        /// </summary>
        public override void UpdateLanguages()
        {
            // Uses the current UI culture so the name follows a language switch at runtime.
            Name = rm.GetString("SensorSetupText", CultureManager.UICulture);
        }
        }
}
