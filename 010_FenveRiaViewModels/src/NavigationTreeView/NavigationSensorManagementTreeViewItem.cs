using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;

using Infralution.Localization.Wpf;
using MVVMFramework;
using System.Windows.Resources;
using System.Xml;

using Dalvevio.WPF.Controls.Models;

using FenveRia.ViewModels.Database;
using FenveRia.ViewModels.DatabasePersistenceService;
using FenveRia.ViewModels.SensorManagementDisplay;

using FenveRia.ViewModels.XML;

namespace FenveRia.ViewModels.NavigationTreeView
{
    /// <summary>
    ///  Represents a view model for the sensor management node of the navigation tree. It holds one child item for each
    ///  sensor management display stored in the resources file.
    /// </summary>
    public class NavigationSensorManagementTreeViewItem : NavigationMainTreeViewItem
    {

        #region Fields

        private readonly DataPersistenceClient dataProxy;

        #endregion

        #region Properties
        private System.Resources.ResourceManager rm = new System.Resources.ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", System.Reflection.Assembly.GetExecutingAssembly());

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the NavigationSensorManagementTreeViewItem class.
        /// </summary>
        /// <param name="parent">The parent tree node for this new item.</param>
        /// <param name="databaseProxy">The proxy to the database web service.</param>
        /// <param name="isOffLineConnection">Indicates whether this item should be displayed offline.</param>
        /// <param name="RequiredAccessLevel">The access level required to use this item.</param>
        /// <param name="enableRemoteSites">if set to <c>true</c> [enable remote sites].</param>
        /// <param name="viewModelToRequest">The view model to request.</param>
        public NavigationSensorManagementTreeViewItem(NavigationTreeViewItem parent, DataPersistenceClient databaseProxy, bool isOffLineConnection, AccessLevel RequiredAccessLevel, bool enableRemoteSites, WorkspaceViewModel viewModelToRequest = null)
            : base(parent, databaseProxy, isOffLineConnection, RequiredAccessLevel, viewModelToRequest)
        {
            this.dataProxy = databaseProxy;
            this.EnableRemoteSites = enableRemoteSites;
            // Children are loaded in the constructor, so the displays in the resources file are
            // read as soon as this node is created.
            this.LoadChildren();
        }

        #endregion

        #region Overidden Methods

        /// <summary>
        /// Updates the language strings to represent the current user's selected language.
        /// </summary>
        public override void UpdateLanguages()
        {
            this.Name = rm.GetString("SensorManagementText", CultureManager.UICulture);
        }
        #endregion
        #region Public Properties
        /// <summary>
        ///  Gets a command which can be used to add a new sensor management display.
        /// </summary>
        public ICommand AddSensorManagementDisplayCommand
        {
            get
            {
                return new RelayCommand(p => this.AddSensorManagementDisplay());
            }
        }
        #endregion

        #region Commands

        /// <summary>
        ///  Command to add a new sensor management display
        /// </summary>
        public void AddSensorManagementDisplay()
        {
            // A collapsed node may not have its children loaded, so they are loaded here before
            // the name check.
            if (this.IsExpanded == false)
            {
                this.LoadChildren();
            }
            //Load the settings from the file, get a unique name of sensor management display
            TreeViewItemViewModel SMD = this.Children.Where(x => x.Name == rm.GetString("SensorManagementText", CultureManager.UICulture) + "0").FirstOrDefault();
            int i = 0;
            while (SMD != null)
            {
                i++;
                SMD = this.Children.Where(x => x.Name == rm.GetString("SensorManagementText", CultureManager.UICulture) + i.ToString()).FirstOrDefault();

            }
            string Name = rm.GetString("SensorManagementText", CultureManager.UICulture) + i.ToString();


            //create the new sensor display
            this.Children.Add(new NavigationSensorManagementDisplayTreeViewItem(this, this.dataProxy, this.IsOfflineConnection, this.UserAccessLevel, new SensorManagementDisplayViewModel(Name, this.UserAccessLevel)) { Name = Name, EnableRemoteSites = this.EnableRemoteSites });
            // The display is added to the tree first and then written to the file, so that the
            // next load restores it.
            FenveRiaResourcesXML.AddSensorManagementDisplay(Name);



        }
        #endregion

        #region Overidden Methods

        /// <summary>
        ///  Loads all the child nodes for this navigation tree item.
        /// </summary>
        public override void LoadChildren()
        {
            //Load info from XML file
            XmlNodeList SMDlist = FenveRiaResourcesXML.GetSensorManagementDisplays();

            // Children are cleared after the file is read and before the items are rebuilt.
            this.Children.Clear();
            //check if file has no info, add the default one
            if (SMDlist == null || SMDlist.Count == 0)
            {
                // An empty or missing list gets a default display numbered 0, which is written
                // back to the file so that it persists.
                FenveRiaResourcesXML.AddSensorManagementDisplay(rm.GetString("SensorManagementText", CultureManager.UICulture) + "0");

                this.Children.Add(new NavigationSensorManagementDisplayTreeViewItem(this, this.dataProxy, this.IsOfflineConnection, this.UserAccessLevel, new SensorManagementDisplayViewModel(rm.GetString("SensorManagementText", CultureManager.UICulture) + "0", this.UserAccessLevel)) { Name = rm.GetString("SensorManagementText", CultureManager.UICulture) + "0", EnableRemoteSites = this.EnableRemoteSites });

            }
            //add the sensor display from the file
            else
            {

                foreach (XmlNode SMD in SMDlist)
                {
                    // Each entry needs a DisplayName attribute; an entry without one throws when
                    // it is read.
                    this.Children.Add(new NavigationSensorManagementDisplayTreeViewItem(this, this.dataProxy, this.IsOfflineConnection, this.UserAccessLevel, new SensorManagementDisplayViewModel(SMD.Attributes["DisplayName"].Value, this.UserAccessLevel)) { Name = SMD.Attributes["DisplayName"].Value, EnableRemoteSites = this.EnableRemoteSites });
                }
            }



        }
        #endregion




    }
}
