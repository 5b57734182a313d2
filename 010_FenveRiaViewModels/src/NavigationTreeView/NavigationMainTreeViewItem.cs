using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Security;
using FenveRia.Contracts;
using FenveRia.ViewModels.DatabasePersistenceService;
using FenveRia.ViewModels.Helpers;
using FenveRia.ViewModels.TrendingAndLogging;
using Dalvevio.WPF.Controls.Models;
using MVVMFramework;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Resources;
using System.Reflection;
using MVVMFramework.Interfaces;

namespace FenveRia.ViewModels.NavigationTreeView
{
    /// <summary>
    /// Root of the navigation tree that lists companies from the data service; children load
    /// lazily, and the proxy may be swapped for a fresh one if a load fails.
    /// </summary>
    public class NavigationMainTreeViewItem : NavigationTreeViewItem
    {
        /// <summary>
        /// Not readonly because LoadChildren replaces it after a security or faulted-channel
        /// failure, and later company items get the new proxy.
        /// </summary>
        private DataPersistenceClient dataProxy;
        ResourceManager rm = new ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", Assembly.GetExecutingAssembly());

        #region Constructor Methods
        /// <summary>
        /// Sets Dataproxy for connection to database 
        /// </summary>
        /// <param name="databaseProxy">Client for database connection</param>
        public NavigationMainTreeViewItem(NavigationTreeViewItem parent, DataPersistenceClient databaseProxy, bool isOffLineConnection, AccessLevel RequiredAccessLevel, WorkspaceViewModel viewModelToRequest = null)
            : base(parent, true, isOffLineConnection, RequiredAccessLevel, viewModelToRequest)
        {
            // IsOfflineConnection is also passed to the base constructor; it is set again here
            // directly.
            dataProxy = databaseProxy;
             IsOfflineConnection = isOffLineConnection;
        }
        #endregion

        #region Method calls and events

        /// <summary>
        /// This method is called when the item gets expanded for the first time and 
        /// it will populate the item with child items.
        /// 
        /// As this item will have children, this method will create 
        /// a new item of each company from the database for 
        /// the user and add it.
        /// </summary>
        public override void LoadChildren()
        {
            // Each load hits the service once; on a security or faulted-channel error it rebuilds
            // the proxy and retries exactly once, and any other failure just shows a message box
            // and leaves the tree as is.
            try
            {

                // Cleared first so a reload never duplicates company nodes.
                Children.Clear();

                var companies = dataProxy.GetAllCompanies();

                // Offline or remote-enabled sessions see every company; otherwise only the one
                // named "Local Machine" is shown.
                if (IsOfflineConnection || EnableRemoteSites)
                {
                    //populate list of all companies
                   foreach (Company company in companies)
                       //create new company view model to add as child
                        Children.Add(new NavigationCompanyTreeViewItem(this, company, dataProxy,EnableRemoteSites,IsOfflineConnection, UserAccessLevel));
                }
                else
                {
                    // If no company has that name, comp is null and a node is still added with a
                    // null company.
                    Company comp = companies.Where(x => x.CompanyName == "Local Machine").FirstOrDefault();
                    Children.Add(new NavigationCompanyTreeViewItem(this, comp, dataProxy, EnableRemoteSites, IsOfflineConnection, UserAccessLevel));  
                }
                
            }
            catch (MessageSecurityException)
            {
                //re-establish connection - next time might work normally
                var binding = BindingHelper.CreateSecureMessageBinding();
                // Already set by CreateSecureMessageBinding; repeated here explicitly.
                binding.Security.Message.ClientCredentialType = MessageCredentialType.UserName;

                // Credentials are copied from the old proxy before it is replaced, since the old
                // reference is read while building the new client.
                var clientCredentials = new System.ServiceModel.Description.ClientCredentials();
                clientCredentials.UserName.UserName = dataProxy.ClientCredentials.UserName.UserName;
                clientCredentials.UserName.Password = dataProxy.ClientCredentials.UserName.Password;
            // Certificate revocation checking is turned off for the rebuilt connection.
            clientCredentials.ServiceCertificate.Authentication.RevocationMode = System.Security.Cryptography.X509Certificates.X509RevocationMode.NoCheck;

                //create service connection
                dataProxy = new DataPersistenceClient(binding, dataProxy.Endpoint.Address);
                // The new client carries a default ClientCredentials behavior; it is removed
                // before adding ours, because an endpoint holds only one behavior of a type.
                dataProxy.Endpoint.Behaviors.RemoveAll<System.ServiceModel.Description.ClientCredentials>();
                dataProxy.Endpoint.Behaviors.Add(clientCredentials);
                dataProxy.ChannelFactory.CreateChannel();

                //try again to load the site
                try
                {

                    // Retry after reconnecting; a second failure is reported and not retried
                    // again.
                    Children.Clear();

                    var companies = dataProxy.GetAllCompanies();

            if (IsOfflineConnection || EnableRemoteSites)
                    {
                        //populate list of all companies
                        foreach (Company company in companies)
                            //create new company view model to add as child
                            Children.Add(new NavigationCompanyTreeViewItem(this, company, dataProxy,EnableRemoteSites,IsOfflineConnection, UserAccessLevel));
                    }
                    else
                    {
                        Company comp = companies.Where(x => x.CompanyName == "Local Machine").FirstOrDefault();
                        Children.Add(new NavigationCompanyTreeViewItem(this, comp, dataProxy,EnableRemoteSites,IsOfflineConnection, UserAccessLevel));  
                    }
                }
                catch (Exception ex)
                {
                    // Shows the message and stack trace to the user, then gives up.
                    MessageBox.Show(ex.Message + "\r" + ex.StackTrace, "Failed To load options");
                    return;
                }
            }
            catch (CommunicationObjectFaultedException)
            {
                //re-establish connection - next time might work normally
                var binding = BindingHelper.CreateSecureMessageBinding();
                // Same reconnect as the security case, used when the channel has already faulted
                // and cannot be reused.
                binding.Security.Message.ClientCredentialType = MessageCredentialType.UserName;

                var clientCredentials = new System.ServiceModel.Description.ClientCredentials();
                clientCredentials.UserName.UserName = dataProxy.ClientCredentials.UserName.UserName;
                clientCredentials.UserName.Password = dataProxy.ClientCredentials.UserName.Password;
                clientCredentials.ServiceCertificate.Authentication.RevocationMode = System.Security.Cryptography.X509Certificates.X509RevocationMode.NoCheck;

                //create service connection
                dataProxy = new DataPersistenceClient(binding, dataProxy.Endpoint.Address);
                dataProxy.Endpoint.Behaviors.RemoveAll<System.ServiceModel.Description.ClientCredentials>();
                dataProxy.Endpoint.Behaviors.Add(clientCredentials);
                // The proxy reference is replaced before the retry, so even if the retry fails,
                // later calls use the new proxy.
                dataProxy.ChannelFactory.CreateChannel();

                //try again to load the site
                try
                {

                    Children.Clear();

                    var companies = dataProxy.GetAllCompanies();

                    if (IsOfflineConnection || EnableRemoteSites)
                    {
                        //populate list of all companies
                        foreach (Company company in companies)
                            //create new company view model to add as child
                            Children.Add(new NavigationCompanyTreeViewItem(this, company, dataProxy,EnableRemoteSites,IsOfflineConnection, UserAccessLevel));
                    }
                    else
                    {
                        Company comp = companies.Where(x => x.CompanyName == "Local Machine").FirstOrDefault();
                        Children.Add(new NavigationCompanyTreeViewItem(this, comp, dataProxy,EnableRemoteSites,IsOfflineConnection, UserAccessLevel));  
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message + "\r" + ex.StackTrace, "Failed To load options");
                    return;
                }
            }
            catch (Exception ex)
            {
                // Any other error is reported and the tree is left as it was after the clear.
                MessageBox.Show(ex.Message + "\r" + ex.StackTrace, "Failed To load options");
                return;
            }
        }


        /// <summary>
        /// Method to delete a company off the treeview - message sink
        /// when DeleteCompanyRequestMessage gets called  - called from Nav Company Item
        /// </summary>
        /// <param name="nodeToDelete">Company node to remove</param>
        [MediatorMessageSink(
             "DeleteCompanyRequest",
             ParameterType = typeof(NavigationTreeViewItem))]
        public void DeleteCompanyRequest(NavigationTreeViewItem nodeToDelete)
        {
            // Throws an InvalidCastException if the node is not a company item. Matches by ID
            // rather than by reference, so a different node instance for the same company is also
            // removed.
            Company companyToDelete = ((NavigationCompanyTreeViewItem)nodeToDelete).CompanyItem;
            // Walks backwards so removing an item does not skip the next one.
            for (int i = Children.Count - 1; i >= 0; i--)
                if (Children[i] is NavigationCompanyTreeViewItem &&
                    ((NavigationCompanyTreeViewItem)Children[i]).CompanyItem.ID == companyToDelete.ID)
                    Children.Remove(Children[i]);
        }


        #endregion

        public ICommand AddNewCompanyCommand
        {
            get
            {
                // A new command object is built on every get.
                return new RelayCommand(param => this.AddNewCompany());
            }
        }

        /// <summary>
        /// Picks the first free name "NewCompanyN", N = 0, 1, 2…; e.g. with NewCompany0 and
        /// NewCompany1 taken, it creates NewCompany2. The company list is fetched again for every
        /// attempt.
        /// </summary>
        public void AddNewCompany()
        {
            Company company = dataProxy.GetAllCompanies().Where(x => x.CompanyName == "NewCompany0").FirstOrDefault();
            int attempt = 0;
            //check to make sure the new company we create has a unique name
            while (company != null)
            {
                attempt++;
                company = dataProxy.GetAllCompanies().Where(x => x.CompanyName == "NewCompany" + attempt).FirstOrDefault();
            }

            // attempt is the first number whose name was not found.
            string newName = "NewCompany" + attempt;
            //create new company
            var newCompany = new Company { ID = Guid.NewGuid(), CompanyName = newName };
            //save company to database
            dataProxy.UpdateOrAddCompany(newCompany);
            //create new navigation company
            NavigationCompanyTreeViewItem NewCompany = new NavigationCompanyTreeViewItem(this, newCompany, dataProxy, EnableRemoteSites, IsOfflineConnection, UserAccessLevel);
            //show on treview
            base.MediatorProperty.NotifyColleagues("AddCompanyToTreeRequest", (NavigationTreeViewItem)NewCompany);
            //add a site to the new company
            NewCompany.AddSite();
        }



        /// <summary>
        /// Receives the notification that a view model is requesting to close. Usually due to 
        /// the user clicking the button to close the workspace.
        /// Unticks the matching check box items in the tree for trending and live display workspaces.
        /// </summary>
        /// <param name="workspace">The view model which is being closed</param>
        [MediatorMessageSink("ViewModelClosed",ParameterType = typeof(WorkspaceViewModel))]
        public override void ViewModelClosed(WorkspaceViewModel workspace)
        {
            // Clears the check boxes under the trend/log branch when a trending workspace closes,
            // or under the live display branch when a sensor display closes; all matching boxes
            // are unticked, not only the one that opened the workspace.
            if (workspace is RemoteTrendingAndLoggingViewModel)
            {
                // Throws an InvalidCastException if an item that passes the parent test is not a
                // CheckBoxTreeViewItemViewModel.
                foreach (TreeViewItemViewModel item in FindMatches(this))
                    if (item.GetParentOfType<NavigationTrendAndLogviewModel>() != null)
                        ((CheckBoxTreeViewItemViewModel)item).IsChecked = false;
            }
            //if closing a display that was opened from the NavigationLiveDisplayTreeViewItem
            else if (workspace is SensorDisplay.SensorDisplayViewModel)
            {
                foreach (TreeViewItemViewModel item in FindMatches(this))
                    if (item.GetParentOfType<NavigationLiveDisplayTreeViewItem>() != null)
                        ((CheckBoxTreeViewItemViewModel)item).IsChecked = false;
            }
        }

        /// <summary>
        /// Recursively search for all check box items
        /// </summary>
        IEnumerable<TreeViewItemViewModel> FindMatches(TreeViewItemViewModel treeViewItem)
        {
            // Depth-first, lazily evaluated; a check box item is yielded and its children are
            // still searched.
            if (treeViewItem is CheckBoxTreeViewItemViewModel)
                yield return treeViewItem;
            if (treeViewItem.Children != null)
                foreach (TreeViewItemViewModel temp in treeViewItem.Children)
                    foreach (TreeViewItemViewModel child in FindMatches(temp))
                        yield return child;
        }
    }
}
