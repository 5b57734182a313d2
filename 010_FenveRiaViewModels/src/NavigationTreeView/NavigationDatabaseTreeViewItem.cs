/*
 * A database node that reuses NavigationMainTreeViewItem with the data persistence client and
 * overrides only its label, which comes from the "DatabaseText" resource in the current UI
 * culture.
 */
using System;
using System.Windows;
using Dalvevio.WPF.Controls.Models;
using MVVMFramework;
using FenveRia.ViewModels.XML;
using System.ServiceModel;
using System.Resources;
using Infralution.Localization.Wpf;
using System.Reflection;
using FenveRia.Contracts;
using FenveRia.ViewModels;
namespace FenveRia.ViewModels.NavigationTreeView
{
    public class NavigationDatabaseTreeViewItem : NavigationMainTreeViewItem
    {
        /// <summary>
        /// A private copy of the same client that is also handed to the base constructor.
        /// </summary>
        private readonly DatabasePersistenceService.DataPersistenceClient dataProxy;
        ResourceManager rm = new ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", Assembly.GetExecutingAssembly());
        public NavigationDatabaseTreeViewItem(NavigationTreeViewItem parent, DatabasePersistenceService.DataPersistenceClient databaseProxy, Boolean isOffLineConnection, AccessLevel RequiredAccessLevel, MVVMFramework.WorkspaceViewModel viewModelToRequest=null)
            : base(parent,databaseProxy, isOffLineConnection, RequiredAccessLevel, viewModelToRequest)
        {
            this.dataProxy = databaseProxy;
        }
        
        public override void UpdateLanguages()
        {
            // The name is replaced each time regardless of its current value, so it follows every
            // UI culture change.
            this.Name = rm.GetString("DatabaseText", CultureManager.UICulture);
        }
    }
}
