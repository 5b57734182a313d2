/*
 * Turns a saved BookmarkXML into a leaf tree item that reopens a workspace page. The constructor
 * checks Bookmark.ModelToView and builds the matching view model into ViewModelToRequest. For
 * sensor setup pages, it first looks up the sensor's site and configuration and opens a sensor
 * network connection. RequestViewModel and BookmarkSelected both publish mediator messages:
 * "ViewModelRequest" carrying a view model, then "AddSensorLogTrendFromBookmark" (with this item)
 * for trend and display pages, or "AddSensorManagementDisplayFromXML" (with the display name) for
 * sensor management pages. Deletion is only announced through a message.
 */
using System;
using System.Windows;
using Dalvevio.WPF.Controls.Models;
using MVVMFramework;
using FenveRia.ViewModels.XML;
using System.Windows.Input;
using System.ServiceModel;
using System.Resources;
using Infralution.Localization.Wpf;
using FenveRia.ViewModels.DatabasePersistenceService;
using FenveRia.Contracts;
using FenveRia.ViewModels.SensorNetworkServiceProxy;
using FenveRia.ViewModels.Database;
using FenveRia.ViewModels.ConfigurationViewModels;
using FenveRia.ViewModels.SensorDisplay;
using FenveRia.ViewModels.SensorSetup;
using FenveRia.ViewModels.TrendingAndLogging;
using FenveRia.ViewModels.Helpers;
namespace FenveRia.ViewModels.NavigationTreeView
{
    public class NavigationBookmarkTreeviewItem : NavigationTreeViewItem
    {
        /// <summary>
        /// Kept so that BookmarkSelected can query site and sensor records again after
        /// construction.
        /// </summary>
        private readonly DataPersistenceClient databaseProxy;
        public NavigationBookmarkTreeviewItem(NavigationTreeViewItem parent, DataPersistenceClient databaseProxy, string itemName, BookmarkXML BookmarkToOpen, Boolean isOffLineConnection, AccessLevel RequiredAccessLevel)
            : base(parent , true, isOffLineConnection, RequiredAccessLevel , null)
        {
            this.Bookmark = BookmarkToOpen;
            // A bookmark is a leaf, so it keeps no child collection.
            this.Children = null;
            this.DisplayName = itemName;
            this.databaseProxy = databaseProxy;

            /*Create view model user requested if it is setup sensor page as these needs to be re-created*/
            if (Bookmark.ModelToView == typeof(SensorSetupViewModel))
            {
                try
                {
                    // Only the first SensorParameters entry is used. Its SensorID gives the site
                    // ID, which gives the Site. An empty array or a failed lookup throws into the
                    // catch below.
                    var CurrentSite = databaseProxy.GetSiteByID(databaseProxy.GetSiteIDForSensor(this.Bookmark.SensorParameters[0].SensorID));

                    var currentSensor = databaseProxy.GetSensorConfig(this.Bookmark.SensorParameters[0].SensorID);

                    // Opens a connection to the site's sensor network; a failure here is also
                    // caught below.
                    var proxy = SetupSensorProxy.OpenSensorNetworkConnection(CurrentSite);
                    var sensorSetupViewModel = new SensorSetupViewModel(CurrentSite.ID, this.Bookmark.SensorParameters[0].EndpointAddress, currentSensor, databaseProxy, proxy, false, true,UserAccessLevel);

                    this.ViewModelToRequest = sensorSetupViewModel;
                }
                catch
                {
                    // Any failure in the lookups or the connection still leaves the bookmark with
                    // a default-constructed setup view model to request.
                    var sensorSetupViewModel = new SensorSetupViewModel();
                    this.ViewModelToRequest = sensorSetupViewModel;
                }

            }
            else if (Bookmark.ModelToView == typeof(RemoteTrendingAndLoggingViewModel))
            {
                // The trend view is created empty; the bookmark itself is later sent with
                // "AddSensorLogTrendFromBookmark" to whoever fills it.
                RemoteTrendingAndLoggingViewModel remoteTrendingAndLoggingViewModel = new RemoteTrendingAndLoggingViewModel(UserAccessLevel, databaseProxy);
                this.ViewModelToRequest = remoteTrendingAndLoggingViewModel;
            }
            else if (Bookmark.ModelToView == typeof(SensorDisplayViewModel))
            {
                SensorDisplayViewModel displayViewModel = new SensorDisplayViewModel(UserAccessLevel);
                // The display page takes the bookmark's name as its title.
                displayViewModel.DisplayName = Bookmark.Name;
                this.ViewModelToRequest = displayViewModel;
            }
            else if (Bookmark.ModelToView == typeof(SensorManagementDisplay.SensorManagementDisplayViewModel))
            {
                SensorManagementDisplay.SensorManagementDisplayViewModel displayViewModel = new SensorManagementDisplay.SensorManagementDisplayViewModel(Bookmark.Name, UserAccessLevel);
                this.ViewModelToRequest = displayViewModel;
            
            }

        }

        /// <summary>
        /// Sends the view model prebuilt in the constructor, if there is one, and then the
        /// type-specific follow-up message. For a sensor setup bookmark, only the view model
        /// request goes out. For a ModelToView that matches none of the four types,
        /// ViewModelToRequest stays null and no view model is sent.
        /// </summary>
        public override void RequestViewModel()
        {
           
            if (ViewModelToRequest != null)
            {
                MediatorProperty.NotifyColleagues<WorkspaceViewModel>("ViewModelRequest", ViewModelToRequest);
            }
            //Add Sensor log if its a trending and logging view type
            if (Bookmark.ModelToView == typeof(RemoteTrendingAndLoggingViewModel))
            {
                 MediatorProperty.NotifyColleagues<NavigationBookmarkTreeviewItem>("AddSensorLogTrendFromBookmark", this);
            }
            else if (Bookmark.ModelToView == typeof(SensorDisplayViewModel))
            {
                MediatorProperty.NotifyColleagues<NavigationBookmarkTreeviewItem>("AddSensorLogTrendFromBookmark", this);
            }
            else if (Bookmark.ModelToView == typeof(SensorManagementDisplay.SensorManagementDisplayViewModel))
            {
                MediatorProperty.NotifyColleagues<string>("AddSensorManagementDisplayFromXML", this.DisplayName);
            }
       
        }

        /// <summary>
        /// A new RelayCommand is built on every read, and its parameter is ignored.
        /// </summary>
        public ICommand DeleteBookmarkCommand { get
                {
                    return new RelayCommand((param) => this.DeleteBookmark());
                }
        }
        public BookmarkXML Bookmark { get; set; }
        public override bool IsSelected
        {
            get
            {
                return this._isSelected;
            }
            // The assigned value is ignored: false is stored and a change is raised, so the bound
            // tree never keeps a bookmark shown as selected.
            set
            {
                this._isSelected = false;
                this.OnPropertyChanged("IsSelected");
            }
        }
        /// <summary>
        /// Unlike the constructor, this builds fresh view models on each call and has no try/catch,
        /// so lookup or connection failures reach the caller. For sensor management bookmarks, no
        /// view model is requested; only the XML display message is sent.
        /// </summary>
        public void BookmarkSelected()
        {
            //Setup Remote sensor
            if (Bookmark.ModelToView == typeof(SensorSetupViewModel))
            {

                var CurrentSite = databaseProxy.GetSiteByID(databaseProxy.GetSiteIDForSensor(this.Bookmark.SensorParameters[0].SensorID));

                var currentSensor = databaseProxy.GetSensorConfig(this.Bookmark.SensorParameters[0].SensorID);

                var proxy = SetupSensorProxy.OpenSensorNetworkConnection(CurrentSite);
                var sensorSetupViewModel = new SensorSetupViewModel(CurrentSite.ID, this.Bookmark.SensorParameters[0].EndpointAddress, currentSensor, databaseProxy, proxy, false, true,UserAccessLevel);

                MediatorProperty.NotifyColleagues<WorkspaceViewModel>("ViewModelRequest", sensorSetupViewModel);
            }
            else if (Bookmark.ModelToView == typeof(RemoteTrendingAndLoggingViewModel))
            {
                RemoteTrendingAndLoggingViewModel RemoteTrendViewModel = new RemoteTrendingAndLoggingViewModel(UserAccessLevel, databaseProxy);
                MediatorProperty.NotifyColleagues<WorkspaceViewModel>("ViewModelRequest", RemoteTrendViewModel);
                MediatorProperty.NotifyColleagues<NavigationBookmarkTreeviewItem>("AddSensorLogTrendFromBookmark", this);
            }
            else if (Bookmark.ModelToView == typeof(SensorDisplay.SensorDisplayViewModel))
            {
                SensorDisplayViewModel displayViewModel = new SensorDisplayViewModel(UserAccessLevel);
                MediatorProperty.NotifyColleagues<WorkspaceViewModel>("ViewModelRequest", displayViewModel);
                MediatorProperty.NotifyColleagues<NavigationBookmarkTreeviewItem>("AddSensorLogTrendFromBookmark", this);
            }
            else if (Bookmark.ModelToView == typeof(SensorManagementDisplay.SensorManagementDisplayViewModel))
            {
                MediatorProperty.NotifyColleagues<string>("AddSensorManagementDisplayFromXML", this.DisplayName);
            }
           
        }

        private void DeleteBookmark()
        {
            // Only announces the request; removing the bookmark from the tree or from storage is
            // left to the message receivers.
            MediatorProperty.NotifyColleagues<NavigationBookmarkTreeviewItem>("DeleteBookmark", this);
        }

    }
}
