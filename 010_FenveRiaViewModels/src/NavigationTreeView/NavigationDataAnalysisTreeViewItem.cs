/*
 * A data analysis branch that builds its children right away in the constructor. It always adds a
 * sensor configuration editor node and a filter analysis node, and adds a log analysis node only
 * for users above OperationUser. UpdateLanguages sets its label from the "DataAnalysisText"
 * resource.
 */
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
using FenveRia.ViewModels.DataAnalysis;
namespace FenveRia.ViewModels.NavigationTreeView
{
    public class NavigationDataAnalysisTreeViewItem : NavigationTreeViewItem
    {
        private readonly DatabasePersistenceService.DataPersistenceClient dataProxy;
        private ResourceManager rm = new ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", Assembly.GetExecutingAssembly());
        public NavigationDataAnalysisTreeViewItem(NavigationTreeViewItem parent, 
            DatabasePersistenceService.DataPersistenceClient databaseProxy,  
            AccessLevel RequiredAccessLevel,WorkspaceViewModel viewModelToRequest =null)
            : base(parent,false,false, RequiredAccessLevel, viewModelToRequest)
        {
              this.dataProxy = databaseProxy;
              // Children are built at construction, not when the node is expanded.
              this.LoadChildren();
        }
        public override void UpdateLanguages()
        {
            this.Name = rm.GetString("DataAnalysisText", CultureManager.UICulture);

        }
        public override void LoadChildren()
        {
            // Any exception while building children is swallowed, leaving whichever nodes were
            // added before the failure.
            try
            {
                this.Children.Clear();
                this.Children.Add(new NavigationSensorConfigEditorTreeViewItem(this, dataProxy, true, UserAccessLevel, null));
            this.Children.Add(new NavigationTerminationTreeViewItem(this,rm.GetString("FilterAnalysisText", CultureManager.UICulture),new OfflineFilterAnalysisViewModel(new Helpers.OpenFile()), true, UserAccessLevel));
            // Compares enum values, so OperationUser itself and any lower level get no log
            // analysis node.
            if (UserAccessLevel > AccessLevel.OperationUser)
            {
                this.Children.Add(new NavigationTerminationTreeViewItem(this, rm.GetString("LogAnalysisText", CultureManager.UICulture), new OfflineLogAnalysisViewModel(new Helpers.OpenFile()), true, UserAccessLevel));
            }
            }
            catch
            { }
        }
    }
}
