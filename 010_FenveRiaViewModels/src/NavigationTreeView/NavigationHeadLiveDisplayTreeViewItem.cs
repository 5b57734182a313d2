/*
 * Keeps the live display branch of the navigation tree in step with the live display list stored
 * through FenveRiaResourcesXML. The constructor loads the children at once. LoadChildren rebuilds
 * them from the stored XML nodes, or stores and shows a default LiveDisplay0 when none exist.
 * AddDisplay appends a child under the first free LiveDisplayN name and records that name. Every
 * child shares this node's data proxy, offline flag, access level and remote-site setting.
 */
using System.Linq;
using System.Text;
using System.Windows.Input;
using MVVMFramework;
using FenveRia.ViewModels.DatabasePersistenceService;
using System.Xml;
using Infralution.Localization.Wpf;
using System.Resources;
using System.Reflection;
using Dalvevio.WPF.Controls.Models;
using FenveRia.ViewModels.XML;
using FenveRia.ViewModels.SensorDisplay;

namespace FenveRia.ViewModels.NavigationTreeView
{
    /// <summary>
    /// Head node for the live displays; its children mirror the live display entries kept by
    /// FenveRiaResourcesXML.
    /// </summary>
    public class NavigationHeadLiveDisplayTreeViewItem : NavigationMainTreeViewItem
    {
        private readonly DataPersistenceClient dataProxy;
        ResourceManager rm = new ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", Assembly.GetExecutingAssembly());

        public NavigationHeadLiveDisplayTreeViewItem(NavigationTreeViewItem parent, DataPersistenceClient databaseProxy, bool isOffLineConnection, AccessLevel RequiredAccessLevel, WorkspaceViewModel viewModelToRequest = null)
            : base(parent, databaseProxy, isOffLineConnection, RequiredAccessLevel, viewModelToRequest)
        {
            dataProxy = databaseProxy;

            // Loading here means a default display is stored and at least one child exists as soon
            // as the node is built.
            LoadChildren();
        }

        public ICommand AddLiveDisplayCommand
        {
            get
            {
                return new RelayCommand(param => AddDisplay());
            }
        }
        public override void UpdateLanguages()
        {
            Name = rm.GetString("LiveDisplayText", CultureManager.UICulture);
        }

        public void AddDisplay()
        {
            // A collapsed node is rebuilt from the store first, so the name search runs against
            // the stored list.
            if (!this.IsExpanded)
                LoadChildren();

            TreeViewItemViewModel child = this.Children.Where(x => x.Name == "LiveDisplay0").FirstOrDefault();
            // Finds the lowest unused suffix: with LiveDisplay0 and LiveDisplay2 present, count
            // stops at 1 and the new display is LiveDisplay1.
            int count = 0;
            while (child != null)
            {
                count++;
                child = this.Children.Where(x => x.Name == "LiveDisplay" + count.ToString()).FirstOrDefault();
            }
            string newName = "LiveDisplay" + count.ToString();

            this.Children.Add(new NavigationLiveDisplayTreeViewItem(this, dataProxy, this.IsOfflineConnection, this.UserAccessLevel, new SensorDisplayViewModel(base.UserAccessLevel) { DisplayName = newName})
            {
                Name = newName,
                EnableRemoteSites = EnableRemoteSites
            });
            // The name is stored only after the child is in the tree; LoadChildren later rebuilds
            // from this stored list.
            FenveRiaResourcesXML.AddLiveDisplay(newName);
        }

        public override void LoadChildren()
        {
            XmlNodeList displays = null;
            displays = FenveRiaResourcesXML.GetLiveDisplays();

            Children.Clear();
            if (displays == null || displays.Count == 0)
            {
                FenveRiaResourcesXML.AddLiveDisplay("LiveDisplay0");
                Children.Add(new NavigationLiveDisplayTreeViewItem(this, dataProxy, this.IsOfflineConnection, this.UserAccessLevel, new SensorDisplayViewModel(base.UserAccessLevel) { DisplayName = "LiveDisplay0" })
                {
                    Name = "LiveDisplay0",
                    EnableRemoteSites = EnableRemoteSites
                });
                return;
            }
            foreach (XmlNode display in displays)
            {
                // Each stored node needs a DisplayName attribute; its value names both the tree
                // item and its SensorDisplayViewModel.
                this.Children.Add(new NavigationLiveDisplayTreeViewItem(this, dataProxy, this.IsOfflineConnection, this.UserAccessLevel, new SensorDisplayViewModel(base.UserAccessLevel) { DisplayName = display.Attributes["DisplayName"].Value })
                {
                    Name = display.Attributes["DisplayName"].Value,
                    EnableRemoteSites = EnableRemoteSites
                });
            }
        }
    }
}
