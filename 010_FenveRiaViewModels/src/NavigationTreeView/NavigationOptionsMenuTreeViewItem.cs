/*
 * Builds the Options branch of the navigation tree. Every user gets a client configuration entry,
 * and database server and service manager entries are added when remote sites are enabled in
 * settings and the user is Engineer or above. If building the entries throws
 * MessageSecurityException or CommunicationObjectFaultedException, the node replaces its data
 * proxy with a new DataPersistenceClient. That client uses a fresh secure message binding and
 * carries the same user name and password, and the entries are then built once more, with a
 * message box shown if that attempt fails. Any other exception is swallowed, leaving whatever
 * entries were already added.
 */
using System;
using System.Linq;
using System.Text;
using MVVMFramework;
using FenveRia.ViewModels.DatabasePersistenceService;
using System.Resources;
using System.Reflection;
using FenveRia.ViewModels.Client;
using FenveRia.ViewModels.ConfigurationViewModels;
using Infralution.Localization.Wpf;
using System.Windows;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Security;
using FenveRia.ViewModels.Helpers;

namespace FenveRia.ViewModels.NavigationTreeView
{
    public class NavigationOptionsMenuTreeViewItem : NavigationMainTreeViewItem
    {
        /// <summary>
        /// Not readonly: both recovery paths swap in a rebuilt client, which later LoadChildren
        /// calls and the view models they create then use.
        /// </summary>
        private DataPersistenceClient dataProxy;
        ResourceManager rm = new ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", Assembly.GetExecutingAssembly());

        public NavigationOptionsMenuTreeViewItem(NavigationTreeViewItem parent, DataPersistenceClient databaseProxy, bool isOffLineConnection, AccessLevel RequiredAccessLevel, WorkspaceViewModel viewModelToRequest = null)
            : base(parent, databaseProxy, isOffLineConnection, RequiredAccessLevel, viewModelToRequest)
        {
            dataProxy = databaseProxy;
        }

        public override void UpdateLanguages()
        {
            Name = rm.GetString("OptionsText", CultureManager.UICulture);
        }

        public override void LoadChildren()
        {
            //Coming back from working offline to online, the expiration might cause the connection to
            //fails.
            try
            {
                // Clearing first makes a repeated load replace the entries instead of appending
                // duplicates.
                Children.Clear();
                // The client configuration entry is added for every user, before the settings and
                // access check.
                this.Children.Add(new NavigationTerminationTreeViewItem(this, rm.GetString("ClientConfigurationText", CultureManager.UICulture), new ClientConfigurationViewModel(dataProxy, UserAccessLevel) { }, IsOfflineConnection, UserAccessLevel));
                // The server and service entries need remote sites enabled and Engineer level or
                // higher; the retry paths below apply the same check.
                if (Properties.Settings.Default.EnableRemoteSites && UserAccessLevel >= AccessLevel.Engineer)
                {
                    // Each view model's DisplayName is the same localized text as its node label.
                    this.Children.Add(new NavigationTerminationTreeViewItem(this, rm.GetString("DatabaseServerConfigurationText", CultureManager.UICulture), new DatabaseServerViewModel(dataProxy) { DisplayName = rm.GetString("DatabaseServerConfigurationText", CultureManager.UICulture) }, IsOfflineConnection, UserAccessLevel));
                    this.Children.Add(new NavigationTerminationTreeViewItem(this, rm.GetString("ServiceConfigurationManagerText", CultureManager.UICulture), new ServiceManagerSettingsViewModel(dataProxy) { DisplayName = rm.GetString("ServiceConfigurationManagerText", CultureManager.UICulture) }, IsOfflineConnection, UserAccessLevel));
                }
            }
            //Same thing occurs when we connect to a server not running.
            //Miror same result as for communicationfaulted with bad credentials, refresh connection before loading children.
            catch (System.ServiceModel.Security.MessageSecurityException)
            {
                // Builds a secure message binding set to user name credentials, matching the
                // credentials copied below.
                WSHttpBinding offlineBinding1 = BindingHelper.CreateSecureMessageBinding();
                offlineBinding1.Security.Message.ClientCredentialType = MessageCredentialType.UserName;

                ClientCredentials offlineClientCredentials1 = new ClientCredentials();
                // The user name and password are read from the old proxy before dataProxy is
                // replaced below.
                offlineClientCredentials1.UserName.UserName = dataProxy.ClientCredentials.UserName.UserName;
                offlineClientCredentials1.UserName.Password = dataProxy.ClientCredentials.UserName.Password;

                // The new client targets the same endpoint address as the faulted one.
                dataProxy = new DataPersistenceClient(offlineBinding1, dataProxy.Endpoint.Address);
                // Endpoint behaviors hold one entry per type, so any existing ClientCredentials
                // behavior is removed before the copied one is added; adding a second would throw.
                dataProxy.Endpoint.Behaviors.RemoveAll<ClientCredentials>();
                dataProxy.Endpoint.Behaviors.Add(offlineClientCredentials1);
                dataProxy.ChannelFactory.CreateChannel();
                try
                {

                    // Cleared again because the failed first attempt may already have added some
                    // entries.
                    Children.Clear();
                    this.Children.Add(new NavigationTerminationTreeViewItem(this, rm.GetString("ClientConfigurationText", CultureManager.UICulture), new ClientConfigurationViewModel(dataProxy, UserAccessLevel), IsOfflineConnection, UserAccessLevel));
                    if (Properties.Settings.Default.EnableRemoteSites && UserAccessLevel >= AccessLevel.Engineer)
                    {
                        this.Children.Add(new NavigationTerminationTreeViewItem(this, rm.GetString("DatabaseServerConfigurationText", CultureManager.UICulture), new DatabaseServerViewModel(dataProxy) { DisplayName = rm.GetString("DatabaseServerConfigurationText", CultureManager.UICulture) }, IsOfflineConnection, UserAccessLevel));
                        this.Children.Add(new NavigationTerminationTreeViewItem(this, rm.GetString("ServiceConfigurationManagerText", CultureManager.UICulture), new ServiceManagerSettingsViewModel(dataProxy) { DisplayName = rm.GetString("ServiceConfigurationManagerText", CultureManager.UICulture) }, IsOfflineConnection, UserAccessLevel));
                    }
                }
                catch (Exception ex)
                {
                    // A failure on the retry is shown with its message and stack trace and is not
                    // retried further.
                    MessageBox.Show(ex.Message + "\r" + ex.StackTrace, "Failed To load options");
                }
            }
            //Miror same result for badcredentials, where we get different response ex type when applications first opens.
            catch (System.ServiceModel.CommunicationObjectFaultedException)
            {
                // Same rebuild and single retry as the MessageSecurityException branch above.
                WSHttpBinding offlineBinding1 = BindingHelper.CreateSecureMessageBinding();
                offlineBinding1.Security.Message.ClientCredentialType = MessageCredentialType.UserName;

                ClientCredentials offlineClientCredentials1 = new ClientCredentials();
                offlineClientCredentials1.UserName.UserName = dataProxy.ClientCredentials.UserName.UserName;
                offlineClientCredentials1.UserName.Password = dataProxy.ClientCredentials.UserName.Password;

                dataProxy = new DataPersistenceClient(offlineBinding1, dataProxy.Endpoint.Address);
                dataProxy.Endpoint.Behaviors.RemoveAll<ClientCredentials>();
                dataProxy.Endpoint.Behaviors.Add(offlineClientCredentials1);
                dataProxy.ChannelFactory.CreateChannel();
                try
                {

                    Children.Clear();
                    this.Children.Add(new NavigationTerminationTreeViewItem(this, rm.GetString("ClientConfigurationText", CultureManager.UICulture), new ClientConfigurationViewModel(dataProxy, UserAccessLevel), IsOfflineConnection, UserAccessLevel));
                    if (Properties.Settings.Default.EnableRemoteSites && UserAccessLevel >= AccessLevel.Engineer)
                    {
                        this.Children.Add(new NavigationTerminationTreeViewItem(this, rm.GetString("DatabaseServerConfigurationText", CultureManager.UICulture), new DatabaseServerViewModel(dataProxy) { DisplayName = rm.GetString("DatabaseServerConfigurationText", CultureManager.UICulture) }, IsOfflineConnection, UserAccessLevel));
                        this.Children.Add(new NavigationTerminationTreeViewItem(this, rm.GetString("ServiceConfigurationManagerText", CultureManager.UICulture), new ServiceManagerSettingsViewModel(dataProxy) { DisplayName = rm.GetString("ServiceConfigurationManagerText", CultureManager.UICulture) }, IsOfflineConnection, UserAccessLevel));
                    }
                }
                catch (Exception exJ)
                {
                    // Any entries added before this failure stay in Children.
                    MessageBox.Show(exJ.Message + "\r" + exJ.StackTrace, "Failed To load options");
                }

            }
            //When communicating with a server not running.
            catch (Exception)
            {
            }
        }
    }
}
