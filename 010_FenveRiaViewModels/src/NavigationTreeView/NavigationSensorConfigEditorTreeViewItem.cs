using System.Text;
using MVVMFramework;
using FenveRia.ViewModels.Database;
using FenveRia.ViewModels.DatabasePersistenceService;
using Infralution.Localization.Wpf;

using FenveRia.ViewModels.Helpers;


namespace FenveRia.ViewModels.NavigationTreeView
{
    /// <summary>
    ///  Represents a view model for the navigation tree item used to open the sensor configuration editor
    /// </summary>
    public class NavigationSensorConfigEditorTreeViewItem : NavigationTreeViewItem
    {

        #region Fields

        private readonly DataPersistenceClient dataProxy;



        #endregion
        #region Properties
        private System.Resources.ResourceManager rm = new System.Resources.ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", System.Reflection.Assembly.GetExecutingAssembly());

        #endregion
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the NavigationSensorConfigEditorTreeViewItem class.
        /// </summary>
        /// <param name="parent">The parent tree node for this new item.</param>
        /// <param name="databaseProxy">The proxy to the database web service.</param>
        /// <param name="RequiredAccessLevel">The access level required to use this item.</param>
        public NavigationSensorConfigEditorTreeViewItem(NavigationTreeViewItem parent, DataPersistenceClient databaseProxy, bool isOffLineConnection, AccessLevel RequiredAccessLevel, WorkspaceViewModel viewModelToRequest = null)
            : base(parent, false, true, RequiredAccessLevel)
        {
            // The name is set before the proxy is stored, since UpdateLanguages needs only the
            // resource manager.
            this.UpdateLanguages();
            this.dataProxy = databaseProxy;

        }
        #endregion

        #region Overidden Methods



        /// <summary>
        /// Updates the language strings to represent the current user's selected language.
        /// </summary>
        public override void UpdateLanguages()
        {
            this.Name = rm.GetString("SensorConfigurationEditorText", CultureManager.UICulture);
        }


        #endregion

       
    }
}
