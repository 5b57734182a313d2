/*
 * A tree node with no parent that carries only an access level. It passes the base item no view
 * model to request and false as the offline-connection flag.
 */
using System.Windows;
using Dalvevio.WPF.Controls.Models;
using MVVMFramework;
using FenveRia.ViewModels.XML;
using System.ServiceModel;
using System.Resources;
using Infralution.Localization.Wpf;
using FenveRia.ViewModels.DatabasePersistenceService;
using FenveRia.Contracts;
using FenveRia.ViewModels.SensorNetworkServiceProxy;
using FenveRia.ViewModels.Database;
using FenveRia.ViewModels.ConfigurationViewModels;
using FenveRia.ViewModels.SensorDisplay;
using FenveRia.ViewModels.TrendingAndLogging;
using FenveRia.ViewModels.Helpers;
using FenveRia.ViewModels.DataAnalysis;
namespace FenveRia.ViewModels.NavigationTreeView
{
    public class NavigationBaseNode : NavigationTreeViewItem
    {
        
        public NavigationBaseNode(AccessLevel RequiredAccessLevel)
            : base(null , true, false,RequiredAccessLevel, null)
        {
            // The label starts empty, so callers that need visible text must assign Name after
            // construction.
            this.Name = string.Empty;
        }
    }
}
