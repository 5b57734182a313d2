/*
 * A company node in the navigation tree that loads its sites as child nodes and offers delete,
 * edit and add-site commands. Each command first checks whether the company name equals the
 * "LocalMachineText" resource in any Language value; that company cannot be changed, and the user
 * only gets a message. Changes go through the DataPersistenceClient and are then broadcast as
 * mediator messages. The class also listens for site add, delete and update messages, company
 * refreshes and proxy changes to keep its children, name and client in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Dalvevio.WPF.Controls.Models;
using MVVMFramework;
using FenveRia.ViewModels.XML;
using System.Windows.Input;
using System.ServiceModel;
using System.Resources;
using System.Globalization;
using Infralution.Localization.Wpf;
using System.Reflection;
using FenveRia.ViewModels.DatabasePersistenceService;
using FenveRia.Contracts;
using FenveRia.ViewModels.SensorNetworkServiceProxy;
using FenveRia.ViewModels.Database;
using FenveRia.ViewModels.ConfigurationViewModels;
using FenveRia.ViewModels.SensorDisplay;
using FenveRia.ViewModels.TrendingAndLogging;
using FenveRia.ViewModels.Helpers;

namespace FenveRia.ViewModels.NavigationTreeView
{
    public class NavigationCompanyTreeViewItem : NavigationTreeViewItem
    {
        /// <summary>
        /// Static, so one resource manager serves every company node.
        /// </summary>
        private static readonly ResourceManager rm = new ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", Assembly.GetExecutingAssembly());
        private Company companyItem;
        /// <summary>
        /// Not readonly: ChangeConnectionProxyRequest replaces it, and later commands use the new
        /// client.
        /// </summary>
        private DataPersistenceClient dataProxy;

        public NavigationCompanyTreeViewItem(NavigationTreeViewItem parent, Company company, DataPersistenceClient client, Boolean remoteSites, Boolean isOfflineConnection, AccessLevel RequiredAccessLevel)
            : base(parent , true, isOfflineConnection, RequiredAccessLevel, null)
        {
            // Name must be set before UpdateLanguages, because that method tests Name for the
            // local machine text.
            this.Name = company.CompanyName;
            this.UpdateLanguages();
            this.dataProxy = client;
            // Passed on to every child site node this item creates.
            this.EnableRemoteSites = remoteSites;
            this.companyItem = company;

        }

        public DataPersistenceClient DataProxy
        {
            get { return dataProxy; }
        }

        public Company CompanyItem
        {
            get
            {
                return companyItem;
            }
            set
            {
                companyItem = value;
                this.OnPropertyChanged("CompanyItem");
            }
        }
        public ICommand DeleteCompanyCommand { get {
            
                return new RelayCommand((param) => this.DeleteCompany());
            
            } } 
        public ICommand EditCompanyCommand { get {
            return new RelayCommand((param) => this.EditCompany());
        } }
        public ICommand AddSiteCommand { get {
            return new RelayCommand((param) => this.AddSite());
        } }
        /// <summary>
        /// If the name is the local machine text in any supported language, it is replaced by that
        /// text in the current UI culture. For example, a name in one language becomes the current
        /// language's text after a culture switch. Other company names are left unchanged.
        /// </summary>
        public override void UpdateLanguages()
        {
            if (IsLocalMachineText(this.Name))
            {
                this.Name = rm.GetString("LocalMachineText", CultureManager.UICulture);
            }
        }
        /// <summary>
        /// Tries every Language enum value, builds a CultureInfo from the value's name, and
        /// compares the resource text for exact equality. It returns false when no language
        /// matches.
        /// </summary>
        private Boolean IsLocalMachineText(string textToCheck)
        {
            //Determine if Local Machine
            foreach (Language l in Enum.GetValues(typeof(Language)))
            {
                if (rm.GetString("LocalMachineText", new CultureInfo(l.ToString())) == textToCheck)
                {
                    return true;
                }
            }
            return false;
        }
        private void DeleteCompany()
        {
            // Nothing is deleted unless the user answers Yes.
            if (MessageBox.Show(rm.GetString("AreYouSureText", CultureManager.UICulture), rm.GetString("ConfirmationText", CultureManager.UICulture), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                //Determine if Local Machine
                
                if (!IsLocalMachineText(this.CompanyItem.CompanyName))
                {

                    // Cascading delete from the leaves up. For each site and each of its sensors,
                    // every calibration loses its points before the calibration itself is deleted,
                    // and the same is done for sensor calibrations. Then the sensor configuration,
                    // the site and finally the company row are deleted.
                    Site[] sites = this.dataProxy.GetCompanySites(this.CompanyItem.CompanyName);
                    for (int j = 0; j < sites.Count(); j++)
                    {
                        SensorCommunication.Contracts.SensorConfiguration[] sensors = this.dataProxy.GetSensors(this.CompanyItem.CompanyName, sites[j].SiteName);
                        for (int i = 0; i < sensors.Count(); i++)
                        {
                            var calibrations = this.dataProxy.GetCalibrationsForSensor(sensors[i].ID);

                            for (int k = 0; k < calibrations.Count(); k++)
                            {
                                this.dataProxy.DeleteAllPointsForCalibration(calibrations[k].ID);
                                this.dataProxy.DeleteCalibration(calibrations[k].ID);

                            }

                            var sensorCal = dataProxy.GetSensorCalibrationForSensor(sensors[i].ID, 0);
                            for (int x = 0; x < sensorCal.Count(); x++)
                            {
                                this.dataProxy.DeleteAllPointsForSensorCalibration(sensorCal[x].ID);
                                this.dataProxy.DeleteSensorCalibration(sensorCal[x].ID);
                            }
                            this.dataProxy.DeleteSensorConfiguration(sensors[i].ID);
                        }
                        this.dataProxy.DeleteSite(sites[j].ID);
                    }

                    this.dataProxy.DeleteCompany(this.CompanyItem.ID);
                    // The tree removal is announced only after all database deletions have
                    // returned.
                    MediatorProperty.NotifyColleagues<NavigationTreeViewItem>("DeleteCompanyRequest", this);
                }
                else
                { 
                    MessageBox.Show(rm.GetString("NoRecordModificationText", CultureManager.UICulture));
                }
            }
        }
        private void EditCompany()
        {
            if (!IsLocalMachineText(this.CompanyItem.CompanyName))
            {
                // Opens an edit page bound to this company and the current data client.
                RequestViewModel(new EditCompanyViewModel(this.CompanyItem, this.DataProxy));
            }
            else
            {
                MessageBox.Show(rm.GetString("NoRecordModificationText", CultureManager.UICulture));
            }
        }
        public void AddSite()
        {
            if (!IsLocalMachineText(this.CompanyItem.CompanyName))
            {
                // Probes the names "<SiteText>0", "<SiteText>1", and so on, until GetSite finds
                // nothing. For example, if Site0 and Site1 exist, the new site is named Site2. The
                // probe stops at the first gap: if Site0 is missing, Site0 is used even when Site1
                // exists.
                Site SiteInDB = this.dataProxy.GetSite(this.CompanyItem.CompanyName, rm.GetString("SiteText", CultureManager.UICulture) + "0").FirstOrDefault();
                string NewSiteName;

                int i = 0;
                while (SiteInDB != null)
                {
                    i++;
                    SiteInDB = this.dataProxy.GetSite(this.CompanyItem.CompanyName, rm.GetString("SiteText", CultureManager.UICulture) + i.ToString()).FirstOrDefault();
                }
                NewSiteName = rm.GetString("SiteText", CultureManager.UICulture) + i.ToString();

                Site newSite = new Site();
                newSite.ID = Guid.NewGuid();
                newSite.CompanyID = this.CompanyItem.ID;
                newSite.SiteName = NewSiteName;
                newSite.Host = "127.0.0.1";
                newSite.Port = "8733";
                newSite.BasicHttpConnectionEnabled = true;
                newSite.BasicHttpNetworkDiscoveryPort = 8732;
                newSite.BasicHttpSensorCommunicationPort = 8733;
                newSite.WSHttpConnectionEnabled = false;
                newSite.WSHttpNetworkDiscoveryPort = 8734;
                newSite.WSHttpSensorCommunicationPort = 8735;
                newSite.DNSIdentity = "DalvevioTest";

                this.dataProxy.UpdateOrAddSite(newSite);

                // The new node is not added here directly. The message reaches every listening
                // company node, and AddSiteToTreeRequest adds it only to the node whose name
                // matches.
                MediatorProperty.NotifyColleagues<NavigationSiteTreeViewItem>("AddSiteToTreeRequest", new NavigationSiteTreeViewItem(newSite, this, this.DataProxy, this.EnableRemoteSites, this.IsOfflineConnection,UserAccessLevel));
            }
            else
            {
                MessageBox.Show(rm.GetString("NoRecordModificationText", CultureManager.UICulture));
            }
        }
        /// <summary>
        /// Rebuilds the children from the database on each call. The local machine company is
        /// always queried with the literal "Local Machine", because its displayed Name may be
        /// translated.
        /// </summary>
        public override void LoadChildren()
        {

           
            if (IsLocalMachineText(this.Name))
            {
                this.Children.Clear();
                foreach (var site in this.DataProxy.GetCompanySites("Local Machine"))
                {
                    this.Children.Add(new NavigationSiteTreeViewItem(site, this, DataProxy, EnableRemoteSites, IsOfflineConnection,UserAccessLevel));
                }
            }
            else
            {
                this.Children.Clear();
                foreach (var site in this.DataProxy.GetCompanySites(this.Name))
                {
                    this.Children.Add(new NavigationSiteTreeViewItem(site, this, DataProxy, EnableRemoteSites, IsOfflineConnection,UserAccessLevel));
                }
            }
                
        }
        [MediatorMessageSink("AddSiteToTreeRequest", ParameterType = typeof(NavigationSiteTreeViewItem))]
        public void AddSiteToTreeRequest(NavigationSiteTreeViewItem nodeToAdd)
        {
            // The match is by parent name, then by site name, so a site name that is already
            // present is not added twice.
            if (nodeToAdd.Parent.Name == this.Name)
            {
                if (Children.Where(x => x.Name == nodeToAdd.Name).FirstOrDefault() == null)
                {
                    // The placeholder child is cleared first. A collapsed node then reloads from
                    // the database, which can already return the new site because it was saved
                    // before the message was sent; the second name check stops that duplicate.
                    if (this.HasDummyChild)
                    {
                        this.Children.Clear();
                    }
                    if (!this.IsExpanded)
                    {
                        this.LoadChildren();
                    }
                    if (Children.Where(x => x.Name == nodeToAdd.Name).FirstOrDefault() == null)
                    {
                        this.Children.Add(nodeToAdd);
                    }

                }

            }
        }
         [MediatorMessageSink("DeleteSiteRequest", ParameterType = typeof(NavigationTreeViewItem ))]
        public void DeleteSiteRequest(NavigationTreeViewItem nodeToDelete)
        {

            // Every company node receives this message and tries to remove the node from its own
            // children.
            Children.Remove(nodeToDelete);
        }
         [MediatorMessageSink("UpdateSiteRequest", ParameterType = typeof(Site))]
         public void UpdateSiteRequest(Site nodeToUpdate)
         {
             // Runs synchronously on the UI thread's dispatcher. Children are only searched once
             // they are loaded (no dummy child), matched by site ID, and renamed; other site
             // fields are not updated.
             Application.Current.Dispatcher.Invoke(new Action(() =>
             {

                 if (!this.HasDummyChild)
                 {
                     var item = Children.Cast<NavigationSiteTreeViewItem>().Where(x => x.SiteItem.ID == nodeToUpdate.ID).FirstOrDefault();
                     if (item != null)
                     {
                         item.Name = nodeToUpdate.SiteName;
                     }

                 }
             }));
         }
         [MediatorMessageSink("RefreshCompanyRequest", ParameterType = typeof(Company))]
         public void UpdateCompanyRequest(Company nodeToUpdate)
         {
             // Only the node whose company ID matches takes the new record and its name.
             Application.Current.Dispatcher.Invoke(new Action(() =>
             {
                 if (CompanyItem.ID == nodeToUpdate.ID)
                 {
                     this.CompanyItem = nodeToUpdate;
                     this.Name = CompanyItem.CompanyName;
                 }

             }));
         }
         [MediatorMessageSink("ChangeConnectionProxyRequest", ParameterType = typeof(LocalConnectionSettings))]
         public void ChangeConnectionProxyRequest(LocalConnectionSettings localConnectionSettings)
         {
             // Later calls made through this node use the new client; children that were already
             // created keep the client they were given.
             this.dataProxy = localConnectionSettings.DatabaseProxy;
         }
    }
}
