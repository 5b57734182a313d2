/*
 * Leaf node for logging out that hands its base a null view model and then clears
 * ViewModelToRequest again, so it carries no workspace view model.
 */
using MVVMFramework;
using FenveRia.ViewModels.DatabasePersistenceService;

namespace FenveRia.ViewModels.NavigationTreeView
{
    public class NavigationLogoutTreeViewItem : NavigationTerminationTreeViewItem
    {
        public NavigationLogoutTreeViewItem(NavigationTreeViewItem parent, string itemName, AccessLevel RequiredAccessLevel)
            : base(parent, itemName, null, false, RequiredAccessLevel)
        {
            this.ViewModelToRequest = null;
        }
    }
}
