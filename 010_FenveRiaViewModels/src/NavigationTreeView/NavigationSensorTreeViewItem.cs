/*
 * Shows one sensor configuration as a node in the navigation tree, and finds its site, endpoint
 * and database context by walking up its ancestors with GetParentOfType. In setup or database
 * trees, the constructor builds a SensorSetupViewModel as the view model to request and marks the
 * node as loading until a SensorConfigurationLoaded message with the same sensor ID arrives. Under
 * live display or trend-and-log ancestors, LoadChildren fills the node with parameter items chosen
 * by sensor configuration and user access level. Mediator messages matched by sensor ID refresh
 * the display name on the UI thread. A command deletes the sensor and its calibration data through
 * the site's data proxy, then has the site reload its children.
 */
using System;
using System.Linq;
using System.Text;
using FenveRia.ViewModels.SensorSetup;
using System.Windows;
using System.Windows.Input;
using FenveRia.Contracts;
using SensorCommunication.Contracts;
using FenveRia.ViewModels.DatabasePersistenceService;
using MVVMFramework;
using System.Windows.Threading;
using System.Resources;
using Dalvevio.WPF.Controls.Models;
using FenveRia.ViewModels.Helpers;

namespace FenveRia.ViewModels.NavigationTreeView
{
    /// <summary>
    /// View Model for a Navigation Tree Sensor Item
    /// </summary>
    public class NavigationSensorTreeViewItem : NavigationTreeViewItem
    {
        /// <summary>
        /// Backing field for SensorToView, which also holds the sensor's ID used to match incoming
        /// mediator messages.
        /// </summary>
        private SensorConfiguration sensor;

        /// <summary>
        /// Looks up localized strings in the LanguageStrings resources of this assembly; the
        /// constructor uses it for the loading suffix.
        /// </summary>
        private ResourceManager rm = new ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings",
                                                       System.Reflection.Assembly.GetExecutingAssembly());

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent">The parent for this object</param>
        /// <param name="sensorConfig">The sensor that this object represents</param>
        /// <param name="isOfflineConnection">Whether this is an offline connection or not</param>
        /// <param name="RequiredAccessLevel">The access level required to connect to this navigation item</param>
        public NavigationSensorTreeViewItem(NavigationTreeViewItem parent, SensorConfiguration sensorConfig,
            bool isOfflineConnection, AccessLevel RequiredAccessLevel)
            : base(parent, true, isOfflineConnection, RequiredAccessLevel, null)
        {
            // Display name is address and name joined by a colon, so address 5 and name Pump gives
            // "5:Pump"; both message handlers rebuild it the same way.
            this.Name = sensorConfig.SensorAddress + ":" + sensorConfig.SensorName;
            // Must be set before the isDemo test below, which reads SensorToView.ID.
            sensor = sensorConfig;


            // Unlike the other ancestor lookups, this result is not null-checked, so every sensor
            // item must sit under a site item.
            DataPersistenceClient dataProxy = GetParentOfType<NavigationSiteTreeViewItem>().DataProxy;
            SensorNetworkServiceProxy.SensorNetworkServiceClient sensorProxy = null;

            // Offline items get no sensor proxy; online items must have an endpoint ancestor or
            // this lookup fails.
            if (IsOfflineConnection == false)
            {
                sensorProxy = GetParentOfType<NavigationEndpointTreeViewItem>().SensorProxy;
            }

            // False only when a database ancestor exists and the ID is not "DEMO": under a
            // database with ID "S1" it is false, while with ID "DEMO" or with no database ancestor
            // it is true.
            Boolean isDemo = !(GetParentOfType<NavigationDatabaseTreeViewItem>() != null && SensorToView.ID != "DEMO");
            var siteID = GetParentOfType<NavigationSiteTreeViewItem>().SiteItem.ID;

            NavigationEndpointTreeViewItem endpoint =
                GetParentOfType<NavigationEndpointTreeViewItem>();

            // A setup view model is built only in sensor setup or database trees; other trees
            // leave ViewModelToRequest as the base class set it.
            if (GetParentOfType<NavigationSensorSetupViewModel>() != null || GetParentOfType<NavigationDatabaseTreeViewItem>() != null)
            {
                // Without an endpoint ancestor, null is passed in place of the endpoint name.
                if (endpoint != null)
                {
                    ViewModelToRequest = new SensorSetupViewModel(siteID,
                                                                  endpoint.OriginalName,
                                                                  sensorConfig,
                                                                  dataProxy,
                                                                  sensorProxy,
                                                                  isOfflineConnection,
                                                                  isDemo,
                                                                  UserAccessLevel);
                }
                else
                {
                    ViewModelToRequest = new SensorSetupViewModel(siteID,
                                                                  null,
                                                                  sensorConfig,
                                                                  dataProxy,
                                                                  sensorProxy,
                                                                  isOfflineConnection,
                                                                  isDemo,
                                                                  UserAccessLevel);
                }

                // The node starts expanded and flagged as loading; SensorConfigurationLoaded for
                // this sensor's ID clears the flag.
                IsExpanded = true;
                IsLoadingConfiguration = true;
                if (!IsOfflineConnection)
                {
                    // Online items show a suffix such as "5:Pump..." followed by the localized
                    // loading text; offline items keep the plain name.
                    Name = Name + "..." + rm.GetString("LoadingText", Infralution.Localization.Wpf.CultureManager.UICulture);
                }
            }
        }

        /// <summary>
        /// True exactly when a database item is among the ancestors, the same test the constructor
        /// uses for the setup view model and the demo flag.
        /// </summary>
        public Boolean IsDatabaseTree
        {
            get
            {
                if (GetParentOfType<NavigationDatabaseTreeViewItem>() == null)
                {
                    return false;
                }

                return true;
            }
        }

        
        /// <summary>
        /// The sensor configuration
        /// </summary>
        public SensorConfiguration SensorToView
        {
            get
            {
                return sensor;
            }
            set
            {
                // Assigning a new configuration does not rename the item; only the message
                // handlers rebuild Name.
                sensor = value;
            }
        }

        /// <summary>
        /// Returns true if the sensor configuration has not yet been loaded.
        /// </summary>
        public bool IsLoadingConfiguration
        {
            // As an auto-property it raises no change notification of its own.
            get;
            set;
        }

        /// <summary>
        /// Command which deletes a sensor from the database
        /// </summary>
        public ICommand RemoveSensorCommand
        {
            get
            {
                // A new RelayCommand is built on each read; the command parameter is ignored.
                return new RelayCommand(param =>
                {
                    RemoveSensorFromDatabase();
                });
            }
        }

        private void RemoveSensorFromDatabase()
        {
            // Deletion runs from points to calibrations to the configuration itself, removing each
            // record's dependents before the record.
            var dataProxy = GetParentOfType<NavigationSiteTreeViewItem>().DataProxy;

            var calibrations = dataProxy.GetCalibrationsForSensor(SensorToView.ID);
            // Count() is re-evaluated on each pass, and indexing requires the returned collection
            // to support [i].
            for (int i = 0; i < calibrations.Count(); i++)
            {
                dataProxy.DeleteAllPointsForCalibration(calibrations[i].ID);
                dataProxy.DeleteCalibration(calibrations[i].ID);
            }

            var sensorcalibs = dataProxy.GetSensorCalibrationForSensor(SensorToView.ID, 0);
            for (int i = 0; i < sensorcalibs.Count(); i++)
            {
                dataProxy.DeleteAllPointsForSensorCalibration(sensorcalibs[i].ID);
                dataProxy.DeleteSensorCalibration(sensorcalibs[i].ID);
            }
            dataProxy.DeleteSensorConfiguration(SensorToView.ID);

            // The site reloads its children so the tree no longer lists the deleted sensor; this
            // item is not removed directly.
            GetParentOfType<NavigationSiteTreeViewItem>().LoadChildren();

        }

        /// <summary>
        ///  Loads the children for this object - for the database this will consist of the sensor configuration
        /// </summary>
        public override void LoadChildren()
        {
            // Clearing first means a repeated call replaces the children instead of appending
            // duplicates.
            Children.Clear();

            var siteID = GetParentOfType<NavigationSiteTreeViewItem>().SiteItem.ID;
            var dataProxy = GetParentOfType<NavigationSiteTreeViewItem>().DataProxy;
            SensorNetworkServiceProxy.SensorNetworkServiceClient sensorProxy = null;



            if (IsOfflineConnection == false)
            {
                sensorProxy = GetParentOfType<NavigationEndpointTreeViewItem>().SensorProxy;
            }

            
            // Live parameter items appear only under a live display or trend-and-log ancestor;
            // other trees get none from this block.
            if (GetParentOfType<NavigationLiveDisplayTreeViewItem>() != null
                || GetParentOfType<NavigationTrendAndLogviewModel>() != null)
            {
                // Raw and filtered unscaled titles come first for every sensor in this block.
                Children.Add(new NavigationLiveParametersTitleTreeViewItem(LogGroup.RawUnscaled, this, IsOfflineConnection, UserAccessLevel) as TreeViewItemViewModel);
                Children.Add(new NavigationLiveParametersTitleTreeViewItem(LogGroup.FilteredUnscaled, this, IsOfflineConnection, UserAccessLevel) as TreeViewItemViewModel);
                

                // Just mode frequency sensors for hydroreturn, hs0009a and ground water sensor
                if (SensorToView.CustomConfigs == SensorClass.Sensor.SensorConfig.HydrolateConfig ||
                     SensorToView.CustomConfigs == SensorClass.Sensor.SensorConfig.HydroReturnConfig ||
                     SensorToView.CustomConfigs == SensorClass.Sensor.SensorConfig.GroundwaterConfig ||
                     SensorToView.CustomConfigs == SensorClass.Sensor.SensorConfig.StandardBrixOnlyConfig ||
                     SensorToView.CustomConfigs == SensorClass.Sensor.SensorConfig.Luyten)
                {
                    // Five configurations get these four mode-frequency display items in place of
                    // the moisture title items.
                    Children.Add(new NavigationSensorDisplayTreeViewItem(LogGroup.AverageUnscaled, LiveParameterType.ModeF, this, UserAccessLevel) as TreeViewItemViewModel);
                    Children.Add(new NavigationSensorDisplayTreeViewItem(LogGroup.AverageMoisture, LiveParameterType.ModeF, this, UserAccessLevel) as TreeViewItemViewModel);
                    Children.Add(new NavigationSensorDisplayTreeViewItem(LogGroup.FilteredMoisture, LiveParameterType.ModeF, this, UserAccessLevel) as TreeViewItemViewModel);
                    Children.Add(new NavigationSensorDisplayTreeViewItem(LogGroup.RawMoisture, LiveParameterType.ModeF, this, UserAccessLevel) as TreeViewItemViewModel);
                }
                else if (SensorToView.IsBrixOnly())
                {
                    Children.Add(new NavigationLiveParametersTitleTreeViewItem(LogGroup.AverageUnscaled, this, IsOfflineConnection, UserAccessLevel) as TreeViewItemViewModel);

                }
                else
                {
                    Children.Add(new NavigationLiveParametersTitleTreeViewItem(LogGroup.AverageUnscaled, this, IsOfflineConnection, UserAccessLevel) as TreeViewItemViewModel);
                    Children.Add(new NavigationLiveParametersTitleTreeViewItem(LogGroup.RawMoisture, this, IsOfflineConnection, UserAccessLevel) as TreeViewItemViewModel);
                    Children.Add(new NavigationLiveParametersTitleTreeViewItem(LogGroup.FilteredMoisture, this, IsOfflineConnection, UserAccessLevel) as TreeViewItemViewModel);
                    Children.Add(new NavigationLiveParametersTitleTreeViewItem(LogGroup.AverageMoisture, this, IsOfflineConnection, UserAccessLevel) as TreeViewItemViewModel);
                    // HS0102 sensors add two auto-track titles after the four moisture-related
                    // titles.
                    if (SensorToView.IsHS0102())
                    {
                        Children.Add(new NavigationLiveParametersTitleTreeViewItem(LogGroup.AutoTrackDeviation, this, IsOfflineConnection, UserAccessLevel) as TreeViewItemViewModel);
                        Children.Add(new NavigationLiveParametersTitleTreeViewItem(LogGroup.AutoTrackValue, this, IsOfflineConnection, UserAccessLevel) as TreeViewItemViewModel);
                    }
                }

                //Show Brix for brix capable configurations
                if (SensorToView.CustomConfigs == SensorClass.Sensor.SensorConfig.ExtendedBrixConfig ||
                    SensorToView.CustomConfigs == SensorClass.Sensor.SensorConfig.ScratchBoardConfig ||
                    SensorToView.CustomConfigs == SensorClass.Sensor.SensorConfig.StandardBrixOnlyConfig ||
                    SensorToView.CustomConfigs == SensorClass.Sensor.SensorConfig.SixInch ||
                    SensorToView.CustomConfigs == SensorClass.Sensor.SensorConfig.AdvancedBrixOnly ||
                    SensorToView.CustomConfigs == SensorClass.Sensor.SensorConfig.ExtendedBrixConfig2)
                {
                    Children.Add(new NavigationSensorDisplayTreeViewItem(LogGroup.Brix, LiveParameterType.Brix, this, UserAccessLevel) as TreeViewItemViewModel);
                }

                // Temperature is always last in this block: for StandardBrixOnlyConfig the node
                // gets two unscaled titles, four mode-frequency items, Brix and Temperature, eight
                // children in all.
                Children.Add(new NavigationLiveParametersTitleTreeViewItem(LogGroup.Temperature, this, IsOfflineConnection, UserAccessLevel) as TreeViewItemViewModel);
            }

            // Only show msa for diagnostics and above
            if (GetParentOfType<NavigationTrendAndLogviewModel>() != null && UserAccessLevel >= AccessLevel.Diag)
            {

                if (SensorToView.IsHS0102() || SensorToView.IsHS0089())
                {
                    Children.Add(new NavigationSensorDisplayTreeViewItem(LogGroup.MeasurementModeAnalysis, LiveParameterType.MeasurementModeAnalysis, this, UserAccessLevel) as TreeViewItemViewModel);
                }
            }

        }

        /// <summary>
        /// Handles UpdateSensorDetailsRequest messages; each sensor item receives them and acts
        /// only on its own ID.
        /// </summary>
        [MediatorMessageSink("UpdateSensorDetailsRequest", ParameterType = typeof(SensorConfiguration))]
        public void UpdateSensorDetailsRequest(SensorConfiguration sensorToUpdate)
        {
            if (SensorToView.ID == sensorToUpdate.ID)
            {
                // Dispatcher.Invoke runs the update on the application's UI thread and blocks the
                // sender until it finishes.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // Replaces the stored configuration and renames from it, which also drops any
                    // loading suffix; IsLoadingConfiguration is left unchanged.
                    SensorToView = sensorToUpdate;

                    this.Name = SensorToView.SensorAddress + ":" + SensorToView.SensorName;
                    
                }), new object[0]);
            }
        }

        /// <summary>
        /// Ends the loading state set by the constructor once this sensor's configuration has been
        /// loaded.
        /// </summary>
        [MediatorMessageSink("SensorConfigurationLoaded", ParameterType = typeof(SensorConfiguration))]
        public void SensorConfigurationLoaded(SensorConfiguration sensorToUpdate)
        {
            // Only the ID of the received configuration is used; the stored configuration is not
            // replaced.
            if (SensorToView.ID == sensorToUpdate.ID)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // Rebuilding the name from the stored address and name removes the loading
                    // suffix added by the constructor.
                    this.Name = SensorToView.SensorAddress + ":" + SensorToView.SensorName;
                    IsLoadingConfiguration = false;
                }), new object[0]);
            }
        }
    }
}
