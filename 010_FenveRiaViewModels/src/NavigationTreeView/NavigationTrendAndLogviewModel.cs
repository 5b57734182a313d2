/*
 * Tree node for the trending and logging section. It reuses the main node's company-loading
 * behaviour and overrides only its display name, which it reads from localized resources.
 */
using System.ServiceModel;
using System.Windows;
using FenveRia.Contracts;
using FenveRia.ViewModels.DatabasePersistenceService;
using Dalvevio.WPF.Controls.Models;
using System.Resources;
using System.Reflection;
using Infralution.Localization.Wpf;
using MVVMFramework;

namespace FenveRia.ViewModels.NavigationTreeView
{
    public class NavigationTrendAndLogviewModel : NavigationMainTreeViewItem
    {
        ResourceManager rm = new ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", Assembly.GetExecutingAssembly());
        public NavigationTrendAndLogviewModel(NavigationTreeViewItem parent, DataPersistenceClient databaseProxy,bool isOffLineConnection,AccessLevel RequiredAccessLevel,MVVMFramework.WorkspaceViewModel viewModelToRequest = null)
            : base(parent,databaseProxy,isOffLineConnection,RequiredAccessLevel,viewModelToRequest)
        {

        }

        public override void UpdateLanguages()
        {
            // Looks the name up with CultureManager.UICulture so it follows the application's
            // chosen UI culture rather than the thread's default culture.
            Name = rm.GetString("TrendingAndLoggingText", CultureManager.UICulture);
        }
    }
}
