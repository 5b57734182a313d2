using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;
using MVVMFramework;

using FenveRia.Contracts;
using FenveRia.ViewModels.DatabasePersistenceService;

using FenveRia.ViewModels.XML;

namespace FenveRia.ViewModels.NavigationTreeView
{
    /// <summary>
    ///  Represents a view model for a sensor management display in the navigation tree. It lists the companies beneath it
    ///  and notifies the relevant mediator colleagues when companies or the display itself are added or removed.
    /// </summary>
    public class NavigationSensorManagementDisplayTreeViewItem : NavigationTreeViewItem
    {

        #region Fields

        private readonly DataPersistenceClient dataProxy;
        #endregion

        #region Properties
        private System.Resources.ResourceManager rm = new System.Resources.ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", System.Reflection.Assembly.GetExecutingAssembly());

        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the NavigationSensorManagementDisplayTreeViewItem class.
        /// </summary>
        /// <param name="parent">The parent tree node for this new item.</param>
        /// <param name="databaseProxy">The proxy to the database web service.</param>
        /// <param name="isOffLineConnection">Indicates whether this item should be displayed offline.</param>
        /// <param name="RequiredAccessLevel">The access level required to use this item.</param>
        /// <param name="viewModelToRequest">The view model to request.</param>
        public NavigationSensorManagementDisplayTreeViewItem(NavigationTreeViewItem parent, DataPersistenceClient databaseProxy, bool isOffLineConnection, AccessLevel RequiredAccessLevel, WorkspaceViewModel viewModelToRequest = null)
            : base(parent, true, isOffLineConnection, RequiredAccessLevel)
        {
            this.dataProxy = databaseProxy;
            this.IsOfflineConnection = isOffLineConnection;
        }



        #endregion

        #region Public Properties
        /// <summary>
        ///  Gets the proxy used to communicate with the web service
        /// </summary>
        public DataPersistenceClient DataProxy
        {
            get
            {
                return this.dataProxy;
            }

        }

        /// <summary>
        ///  Gets a command which can be used to remove this sensor management display
        /// </summary>
        public ICommand RemoveSensorManagementDisplayCommand
        {
            get
            {
                return new RelayCommand(p => this.RemoveSensorManagementDisplay(), p => this.CanDeleteSensorManagementDisplay);
            }
        }

        /// <summary>
        ///  Gets a value indicating whether the current sensor management display can be deleted
        ///  <value>True if yes, false if no</value>
        /// </summary>
        public bool CanDeleteSensorManagementDisplay
        {
            get
            {
                // Deleting is allowed only while a sibling display remains, so the sensor
                // management node never ends up with no displays.
                return Parent.Children.Count() > 1;
            }
        }

        /// <summary>
        ///  Gets a command which can be used to edit this sensor management display
        /// </summary>
        public ICommand EditSensorManagementDisplayCommand
        {
            get
            {

                return new RelayCommand(p => this.EditSensorManagementDisplay());
            }
        }

        /// <summary>
        ///  Gets a command which is used to add a new company to the database
        /// </summary>
        public ICommand AddNewCompanyCommand
        {
            get
            {
                return new RelayCommand(p => this.AddNewCompany());
            }
        }




        #endregion

        #region Commands

        /// <summary>
        ///  Command to add a new company to the database
        /// </summary>
        public void AddNewCompany()
        {
            // Probes NewCompany0, NewCompany1, … and stops at the first name not in use, so with
            // NewCompany0 and NewCompany1 taken the new company is NewCompany2. Each probe fetches
            // the full company list again from the service.
            Company NewCompany = this.dataProxy.GetAllCompanies().Where(x => x.CompanyName == "NewCompany0").FirstOrDefault();
            int i = 0;
            while (NewCompany != null)
            {

                i++;
                NewCompany = this.dataProxy.GetAllCompanies().Where(x => x.CompanyName == "NewCompany" + i.ToString()).FirstOrDefault();

            }

            string NewName = "NewCompany" + i.ToString();
            Company newCompany = new Company() { ID = Guid.NewGuid(), CompanyName = NewName };
            // The company is saved before any tree item is built, so the new item and its site
            // refer to a record that already exists.
            this.dataProxy.UpdateOrAddCompany(newCompany);
            if (this.EnableRemoteSites == true)
            {
                NavigationCompanyTreeViewItem newCompanyTreeViewItem = new NavigationCompanyTreeViewItem(this, newCompany, this.dataProxy, this.EnableRemoteSites ,this.IsOfflineConnection, this.UserAccessLevel);
                // With remote sites enabled the tree is told to show the new company before a site
                // is added to it.
                this.MediatorProperty.NotifyColleagues<NavigationTreeViewItem>("AddCompanyToTreeRequest", newCompanyTreeViewItem);
                //Add new site to this company
                newCompanyTreeViewItem.AddSite();
            }
            else
            {
                // Without remote sites the item is never added to the tree; it exists only so that
                // AddSite can create the company's site.
                NavigationCompanyTreeViewItem newCompanyTreeViewItem = new NavigationCompanyTreeViewItem(this, newCompany, this.dataProxy, this.EnableRemoteSites, this.IsOfflineConnection, this.UserAccessLevel);
                newCompanyTreeViewItem.AddSite();


            }


        }

        /// <summary>
        ///  Command to edit this sensor management display
        /// </summary>
        private void EditSensorManagementDisplay()
        {
            this.RequestViewModel(new FenveRia.ViewModels.Database.EditSensorManagementDisplayViewModel(this));
        }

        private void RemoveSensorManagementDisplay()
        {

            if (System.Windows.MessageBox.Show(rm.GetString("AreYouSureText", Infralution.Localization.Wpf.CultureManager.UICulture), rm.GetString("ConfirmationText", Infralution.Localization.Wpf.CultureManager.UICulture), System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes)
            {

                // Colleagues are told before the node is detached and disposed, so handlers still
                // see a live item with its parent.
                this.MediatorProperty.NotifyColleagues<NavigationSensorManagementDisplayTreeViewItem>("DeleteSensorManagementDisplay", this);

                //Remove the navigation item
                this.Parent.Children.Remove(this);

                // The display's name is its key in the resources file, so renaming a display
                // without updating the file would leave this removal pointing at the wrong entry.
                FenveRiaResourcesXML.RemoveSensorManagementDisplay(this.Name);

                this.Dispose();


            }




        }

        #endregion

        #region Overidden Methods

        /// <summary>
        ///  Loads all the child nodes for this navigation tree item.
        /// </summary>
        public override void LoadChildren()
        {
            // Children are cleared first so that reloading never duplicates company nodes.
            this.Children.Clear();

            Company[] avaliableCompanies = this.dataProxy.GetAllCompanies();

            if (this.EnableRemoteSites == true)
            {
                foreach (var currentCompany in avaliableCompanies)
                {
                    this.Children.Add(new NavigationCompanyTreeViewItem(this, currentCompany, this.dataProxy, this.EnableRemoteSites, this.IsOfflineConnection, this.UserAccessLevel));
                }
            }
            else
            {

              // Without remote sites only the company named "Local Machine" is shown. If no such
              // company exists, the child is built with a null company.
              Company company =   avaliableCompanies.Where(x => x.CompanyName == "Local Machine").FirstOrDefault();

            this.Children.Add(new NavigationCompanyTreeViewItem(this, company, this.dataProxy, this.EnableRemoteSites, this.IsOfflineConnection, this.UserAccessLevel));
                
            
            
            
            
            }
        }
        #endregion

        #region Mediator Colleague Message handlers
        /// <summary>
        /// Handles the delete company request.
        /// </summary>
        /// <param name="nodeToDelete">The navigation tree node to delete.</param>
        [MediatorMessageSink("DeleteCompanyRequest", ParameterType = typeof(NavigationTreeViewItem))]
        public void DeleteCompanyRequest(NavigationTreeViewItem nodeToDelete)
        {
            // The cast throws if the message carries a node that is not a company item.
            Company companyToDelete = ((NavigationCompanyTreeViewItem)(object)nodeToDelete).CompanyItem;
            //Remove this company from this view
            for (int i = (this.Children.Count - 1); i >= 0; i--)
            {
                // The loop runs backwards so that removing a child does not shift the indexes
                // still to be visited.
                if ((this.Children[i] is NavigationCompanyTreeViewItem) && ((NavigationCompanyTreeViewItem)(object)this.Children[i]).CompanyItem.ID == companyToDelete.ID)
                {
                    //remove child
                    this.Children.Remove(this.Children[i]);
                }

            }

        }
        #endregion

    }
}
