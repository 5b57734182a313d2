/*
 * Tree node for user accounts that builds its fixed children as soon as it is constructed. The
 * children are a login entry, a logout entry and, for users above basic access, a setup entry. The
 * login and setup entries each carry the workspace view model they open, built around the shared
 * data proxy. All labels come from localized resources in the current UI culture.
 */
using FenveRia.ViewModels.DatabasePersistenceService;
using FenveRia.ViewModels.Users;
using Dalvevio.WPF.Controls.Models;
using MVVMFramework;
using System.Resources;
using System.Reflection;
using Infralution.Localization.Wpf;


namespace FenveRia.ViewModels.NavigationTreeView
{
    public class NavigationUserAccountsTreeViewItem : NavigationTreeViewItem
    {
        private readonly DataPersistenceClient dataProxy;
        ResourceManager rm = new ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", Assembly.GetExecutingAssembly());
        #region Constructor Methods
        /// <summary>
        /// Sets Dataproxy for connection to database , make sure children aren't expandable, and load children
        /// </summary>
        /// <param name="databaseProxy">Client for database connection</param>
        public NavigationUserAccountsTreeViewItem(NavigationTreeViewItem parent, DataPersistenceClient databaseProxy, AccessLevel RequiredAccessLevel, WorkspaceViewModel viewModelToRequest = null)
           :base(parent,false,false,RequiredAccessLevel, viewModelToRequest)
        {
            dataProxy = databaseProxy;
            // Children are built during construction, so the access check in LoadChildren uses
            // whatever UserAccessLevel holds at this moment.
            LoadChildren();
        }
        #endregion

        #region Method calls and events
        public override void UpdateLanguages()
        {
            Name = rm.GetString("UserAccountsText", CultureManager.UICulture);   
        }

        /// <summary>
        /// Adds the login and Admin section 'Backbones' to the tree
        /// </summary>
        public override void LoadChildren()
        {
            // Any exception while building entries is caught and ignored, leaving whichever
            // children were added before the failure.
            try
            {
                // Clearing first makes a repeated load replace the entries rather than duplicate
                // them.
                Children.Clear();

                Children.Add(new NavigationTerminationTreeViewItem(this, rm.GetString("LoginText", CultureManager.UICulture), new UserLoginViewModel(dataProxy) { DisplayName = rm.GetString("LoginText", CultureManager.UICulture) }, true, UserAccessLevel));
                Children.Add(new NavigationLogoutTreeViewItem(this,rm.GetString("LogoutText", CultureManager.UICulture),UserAccessLevel));
                // Only levels above Basic get the setup entry; its workspace is titled with the
                // user accounts text, while the tree label uses the setup text.
                if (UserAccessLevel > AccessLevel.Basic)
                    Children.Add(new NavigationTerminationTreeViewItem(this, rm.GetString("SetupText", CultureManager.UICulture), new UserManagementViewModel(dataProxy, UserAccessLevel) { DisplayName = rm.GetString("UserAccountsText", CultureManager.UICulture) }, true, UserAccessLevel));

            }
            catch
            {
            }
        }
        #endregion
    }
}
