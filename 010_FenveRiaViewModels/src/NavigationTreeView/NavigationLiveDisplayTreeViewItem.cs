/*
 * Represents one live display in the navigation tree, with company nodes read through the data
 * proxy as its children. Its commands edit the display by requesting an EditLiveDisplayViewModel,
 * or remove it after a Yes confirmation by notifying mediator colleagues, detaching from the
 * parent, dropping it from the XML store and disposing it. A third command adds a company under a
 * generated unique name and gives it a first site. A mediator sink drops matching company children
 * when a company deletion is broadcast. RequestViewModel broadcasts this display's stored sensor
 * parameters under a narrow set of conditions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;
using MVVMFramework;
using FenveRia.Contracts;
using FenveRia.ViewModels.DatabasePersistenceService;
using System.Resources;
using System.Reflection;
using System.Windows;
using Infralution.Localization.Wpf;
using Dalvevio.WPF.Controls.Models;
using FenveRia.ViewModels.XML;
using FenveRia.ViewModels.SensorDisplay;

namespace FenveRia.ViewModels.NavigationTreeView
{
    public class NavigationLiveDisplayTreeViewItem : NavigationTreeViewItem
    {
        private readonly DataPersistenceClient dataProxy;
        ResourceManager rm = new ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", Assembly.GetExecutingAssembly());

        public NavigationLiveDisplayTreeViewItem(NavigationTreeViewItem parent, DataPersistenceClient databaseProxy, bool isOffLineConnection, AccessLevel RequiredAccessLevel, WorkspaceViewModel viewModelToRequest = null)
            : base(parent, true, isOffLineConnection, RequiredAccessLevel, viewModelToRequest)
        {
            dataProxy = databaseProxy;
            this.IsOfflineConnection = isOffLineConnection;
        }

        public DataPersistenceClient DataProxy { get { return dataProxy; } }

        public ICommand RemoveLiveDisplayCommand
        {
            get
            {
                // Can-execute is tied to CanDeleteLiveDisplay, so the remove command is disabled
                // for the last display.
                return new RelayCommand(param => RemoveLiveDisplay(),
                param => CanDeleteLiveDisplay);
            }
        }

        /// <summary>
        /// True only while the parent holds more than one child: two displays give true, one gives
        /// false.
        /// </summary>
        public bool CanDeleteLiveDisplay { get { return Parent.Children.Count() > 1; } }

        public ICommand EditLiveDisplayCommand
        {
            get
            {
                return new RelayCommand(param => EditLiveDisplay());
            }
        }

        public ICommand AddNewCompanyCommand
        {
            get
            {
                return new RelayCommand(param => AddNewCompany());
            }
        }

        public void AddNewCompany()
        {
            //Create a Company in the database
            Company testCompany0 = dataProxy.GetAllCompanies().Where(x => x.CompanyName == "NewCompany0").FirstOrDefault();
            // Probes NewCompany0, NewCompany1 and so on, querying every company from the proxy on
            // each pass; if NewCompany0 and NewCompany1 exist, the new name is NewCompany2.
            int count = 0;
            while (testCompany0 != null)
            {
                count++;
                testCompany0 = dataProxy.GetAllCompanies().Where(x => x.CompanyName == "NewCompany" + count.ToString()).FirstOrDefault();
            }
            string newName = "NewCompany" + count.ToString();

            Company newCompany = new Company() { ID = Guid.NewGuid(), CompanyName = newName };
            // The company is written to the database before its tree node is built.
            dataProxy.UpdateOrAddCompany(newCompany);
            NavigationCompanyTreeViewItem newItem = new NavigationCompanyTreeViewItem(this, newCompany, dataProxy, this.EnableRemoteSites, this.IsOfflineConnection, this.UserAccessLevel);

            // The new node is not added to Children here; it is broadcast for insertion only when
            // remote sites are enabled.
            if (EnableRemoteSites)
                MediatorProperty.NotifyColleagues<NavigationTreeViewItem>("AddCompanyToTreeRequest", newItem);

            //Add a Site automatically
            newItem.AddSite();
        }

        void EditLiveDisplay()
        {
            RequestViewModel(new ViewModels.Database.EditLiveDisplayViewModel(this));
        }

        void RemoveLiveDisplay()
        {
            if (MessageBox.Show(rm.GetString("AreYouSureText", CultureManager.UICulture), rm.GetString("ConfirmationText", CultureManager.UICulture), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                // Colleagues are notified while this node is still attached to its parent; then it
                // is detached, dropped from the stored list by Name and disposed.
                MediatorProperty.NotifyColleagues<NavigationLiveDisplayTreeViewItem>("DeleteLiveDisplay", this);
                //Finally remove myself
                Parent.Children.Remove(this);
                FenveRiaResourcesXML.RemoveLiveDisplay(Name);
                this.Dispose();
            }
        }
        public override void LoadChildren()
        {
            Children.Clear();

            // Offline or remote-site mode lists every company; otherwise only the company named
            // "Local Machine" is shown.
            Company[] companies = dataProxy.GetAllCompanies();

            //Differential between what is shown if the client display is Remote Connection or not
            if (IsOfflineConnection || EnableRemoteSites)
            {
                foreach (Company company in companies)
                    this.Children.Add(new NavigationCompanyTreeViewItem(this, company, dataProxy, this.EnableRemoteSites, this.IsOfflineConnection, this.UserAccessLevel));
            }
            else
            {
                //First get the local machine
                Company company = companies.Where(x => x.CompanyName == "Local Machine").FirstOrDefault();
                this.Children.Add(new NavigationCompanyTreeViewItem(this, company, dataProxy, this.EnableRemoteSites, this.IsOfflineConnection, this.UserAccessLevel));
            }
        }

        #region Mediator

        [MediatorMessageSink("DeleteCompanyRequest", ParameterType = typeof(NavigationTreeViewItem))]
        public void DeleteCompanyRequest(NavigationTreeViewItem nodeToDelete)
        {
            // The node must be a NavigationCompanyTreeViewItem, or the cast throws
            // InvalidCastException.
            Company companyToDelete = ((NavigationCompanyTreeViewItem)nodeToDelete).CompanyItem;


            // Walks backwards so removing an entry does not shift the ones still to be checked;
            // matching is by company ID.
            for (int i = this.Children.Count - 1; i >= 0; i--)
            {

                if (this.Children[i] is NavigationCompanyTreeViewItem && ((NavigationCompanyTreeViewItem)Children[i]).CompanyItem.ID == companyToDelete.ID)
                    this.Children.Remove(this.Children[i]);
            }
        }

        #endregion

        public override void RequestViewModel()
        {
            // Does not call the base method; it sends this display's stored sensor parameters on
            // LoadSensorParameters only when a view model is set, the node is collapsed and
            // HasDummyChild is true.
            if (this.ViewModelToRequest != null)
            {
                if (!IsExpanded && this.HasDummyChild)
                {
                    List<SensorParameterXML> parameters = FenveRiaResourcesXML.GetLiveSensorDisplay(Name);
                    MediatorProperty.NotifyColleagues<List<SensorParameterXML>>("LoadSensorParameters", parameters);
                }
            }
        }
    }
}
