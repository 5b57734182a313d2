/*
 * Base view model for viewing and editing one sensor's configuration. It holds the starting
 * configuration, a database proxy, a sensor network proxy and two background workers, one for
 * loading and one for saving. The constructor wires the workers' handlers and starts loading at
 * once unless the connection is offline. LoadSensorConfiguration makes sure the database holds a
 * record for the sensor. When offline it reads that record back; when online it probes the sensor
 * and starts the load worker. A successful load calls DiscardConfiguration, sets IsLoaded and
 * raises ConfigLoaded, while the work, save and discard steps are virtual hooks for subclasses.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Input;
using MVVMFramework;
using FenveRia.ViewModels.DatabasePersistenceService;
using FenveRia.ViewModels.SensorNetworkServiceProxy;
using SensorCommunication.Contracts;
using System.Resources;
using System.Reflection;
using Infralution.Localization.Wpf;
using System.Timers;

namespace FenveRia.ViewModels.SensorConfig
{
    public class SensorConfigViewModelBase : WorkspaceViewModel
    {
        #region Fields

        /// <summary>
        /// Configuration passed to the constructor. It is replaced by the stored record when
        /// offline, and UpdateSensorDetailsRequest changes its address and name in place.
        /// </summary>
        protected SensorConfiguration initialSensorConfiguration;

        protected readonly DataPersistenceClient dataProxy;
        protected readonly SensorNetworkServiceClient sensorProxy;

        public readonly BackgroundWorker loadSensorWorker = new BackgroundWorker();
        public readonly BackgroundWorker saveSensorWorker = new BackgroundWorker();
        public Guid siteID;
        private readonly string endpointAddress;

        protected bool isOfflineConnection;
        protected bool isLoaded;
        protected string configSaveStatus;
        protected bool saveSuccessful;
        /// <summary>
        /// Shared by all instances and used to build the localized status text, looked up with the
        /// current UI culture.
        /// </summary>
        static ResourceManager rm = new ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", Assembly.GetExecutingAssembly());
        private bool isEdittable;

        #endregion

        #region Construction

        public SensorConfigViewModelBase(Guid SiteID, string EndpointAddress, SensorConfiguration Sensor,
            DataPersistenceClient DatabaseProxy, SensorNetworkServiceClient SensorNetworkProxy,
            bool IsOfflineConnection, bool isEdittable)
            : base(AccessLevel.User)
        {
            // Registers this instance with the mediator so that methods marked with
            // MediatorMessageSink, such as UpdateSensorDetailsRequest, receive broadcast messages.
            this.MediatorProperty.Register(this);

            dataProxy = DatabaseProxy;
            sensorProxy = SensorNetworkProxy;
            this.siteID = SiteID;
            this.IsOfflineConnection = IsOfflineConnection;
            IsEdittable = isEdittable;

            initialSensorConfiguration = Sensor;
            this.endpointAddress = EndpointAddress;

            // The handlers are attached before the worker can be started below. Because the
            // handlers are virtual, any subclass overrides are the ones that run.
            loadSensorWorker.DoWork += new DoWorkEventHandler(loadSensorWorker_DoWork);
            loadSensorWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(loadSensorWorker_RunWorkerCompleted);

            saveSensorWorker.DoWork += new DoWorkEventHandler(saveSensorWorker_DoWork);
            saveSensorWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(saveSensorWorker_RunWorkerCompleted);

            // For a freshly built instance the worker is idle and IsLoaded is false, so in
            // practice only the offline flag decides whether loading starts here.
            if (!loadSensorWorker.IsBusy && !this.IsLoaded && !isOfflineConnection)
            {
                loadSensorWorker.RunWorkerAsync();
            }
        }

        #endregion

        #region Properties

        public bool IsOfflineConnection
        {
            get { return isOfflineConnection; }
            set
            {
                isOfflineConnection = value;
                OnPropertyChanged("IsOfflineConnection");
            }
        }

        public bool IsEdittable
        {
            get { return isEdittable; }
            set
            {
                isEdittable = value;
                OnPropertyChanged("IsEdittable");
            }
        }

        public SensorConfiguration InitialSensorConfiguration
        {
            get { return initialSensorConfiguration; }
            set
            {
                initialSensorConfiguration = value;
                OnPropertyChanged("InitialSensorConfiguration");
            }
        }

        /// <summary>
        /// Returns true if the sensor is offline; a demo sensor is never reported as offline
        /// </summary>
        public bool IsOffline
        {
            get 
            {
                // A sensor with ID "DEMO" is reported online even on an offline connection.
                // IsOfflineIgnoreDemo gives the raw flag instead.
                if (InitialSensorConfiguration.ID == "DEMO")
                    return false;

                return isOfflineConnection; 
            }
        }

        /// <summary>
        /// Returns the true offline state regardless of if the sensor is a demo sensor
        /// </summary>
        public bool IsOfflineIgnoreDemo
        {
            get
            {
                return isOfflineConnection;
            }
        }

        public bool IsLoaded
        {
            get { return isLoaded;  }
            set
            {
                isLoaded = value;
                OnPropertyChanged("IsLoaded");
            }
        }

        public string ConfigSaveStatus
        {
            get { return configSaveStatus; }
            set
            {
                configSaveStatus = value;
                OnPropertyChanged("ConfigSaveStatus");
            }
        }

        public bool IsHS0102
        {
            // Both flags come from extension or instance methods on the current configuration, so
            // they follow any later replacement through InitialSensorConfiguration.
            get { return initialSensorConfiguration.IsHS0102(); }
        }

        public bool IsMultiMode
        {
            get { return initialSensorConfiguration.IsMultiMode(); }
        }

        #endregion

        #region Commands

        RelayCommand saveChangesCommand;
        public ICommand SaveChangesCommand
        {
            get
            {
                if (saveChangesCommand == null)
                {
                    // Created once on first access. RelayCommand asks CanSave whenever the UI
                    // queries whether the command can run.
                    saveChangesCommand = new RelayCommand(
                        param => SaveConfiguration(),
                        param => CanSave);
                }

                return saveChangesCommand;
            }
        }

        RelayCommand discardChangesCommand;
        public ICommand DiscardChangesCommand
        {
            get
            {
                if (discardChangesCommand == null)
                {
                    discardChangesCommand = new RelayCommand(
                        param => DiscardConfiguration(),
                        param => CanDiscard);
                }
                return discardChangesCommand;
            }
        }

        ICommand loadedCommand;
        public virtual ICommand LoadedCommand
        {
            get
            {
                if (loadedCommand == null)
                {
                    // The Loaded and GotFocus commands both run LoadSensorConfiguration, so the
                    // sensor is probed again each time the view gains focus.
                    loadedCommand = new RelayCommand(
                        param => LoadSensorConfiguration(),
                        param => true);
                }
                return loadedCommand;
            }
        }

        ICommand gotFocusCommand;
        public ICommand GotFocusCommand
        {
            get
            {
                if (gotFocusCommand == null)
                {
                    gotFocusCommand = new RelayCommand(
                        param => LoadSensorConfiguration(),
                        param => true);
                }
                return gotFocusCommand;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The base view model permits saving and discarding at all times; subclasses override
        /// these to gate the commands.
        /// </summary>
        public virtual bool CanSave
        {
            get { return true; }
        }

        public virtual bool CanDiscard
        {
            get { return true; }
        }

        //Base command is executed to save
        public virtual void SaveConfiguration()
        {
            // Shows the localized writing text followed by "..." as the save status. Overrides can
            // call this before doing their own save work.
            ConfigSaveStatus = rm.GetString("WritingDataText", Infralution.Localization.Wpf.CultureManager.UICulture) + "...";
        }

        //Command is to be execuded when save is complete
        public virtual void SaveCompleted(object e)
        {
        }

        public virtual void DiscardConfiguration()
        {

        }

        public void LoadSensorConfiguration()
        {
            // there is an issue whereby when new children are loaded the parent passes though new values through SensorIsConnected
            // the child model is thus reset to the initial connection config discarding unsaved options.
            // I've put in this check to stop reloading everything if the Database already has config data for this sensor.
            if (dataProxy.GetSensorConfig(initialSensorConfiguration.ID) == null)
            {
                // The starting configuration is added only when no stored record exists, so a
                // record that is already saved is not overwritten.
                dataProxy.UpdateOrAddSensorConfiguration(siteID, initialSensorConfiguration);
            }

            if (isOfflineConnection)
            {
                // The sensor is not contacted. The stored record replaces the configuration
                // through the property, so bindings see the change.
                InitialSensorConfiguration = dataProxy.GetSensorConfig(initialSensorConfiguration.ID);
                return;
            }

            // While a load is running, the sensor is not probed at all.
            if (!loadSensorWorker.IsBusy)
            {
                string fullChannelAddress = sensorProxy.GetNetworkChannelAddressForSensor(InitialSensorConfiguration.ID);

                // The sensor counts as reachable only when GetSensorInfo returns a value for its
                // channel and address.
                if (sensorProxy.GetSensorInfo(fullChannelAddress, initialSensorConfiguration.SensorAddress, 1000).HasValue)
                {
                    // The connection notice goes out every time the sensor answers, but the load
                    // worker is started only until a load has succeeded once.
                    MediatorProperty.NotifyColleagues<SensorConfiguration>("SensorIsConnected", InitialSensorConfiguration);
                    if(!IsLoaded) loadSensorWorker.RunWorkerAsync();
                }
            }
        }

        public virtual void loadSensorWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The status is cleared before the error check, so it is reset even after a failed
            // load. After an error IsLoaded stays false, so the next call to
            // LoadSensorConfiguration with a reachable sensor retries the load.
            ConfigSaveStatus = string.Empty;

            if (e.Error != null)
            {
                return;
            }

            // Runs the overridable discard step before marking the view model as loaded, so
            // subclass state is reset from the freshly loaded data first.
            DiscardConfiguration();
            IsLoaded = true;

            // Raised only after a load without error. The null check skips it when there are no
            // subscribers.
            if (ConfigLoaded != null)
            {
                ConfigLoaded(this,new EventArgs());
            }
        }

        public delegate void ConfigLoadedEventHandler(object sender, EventArgs e);

        public event ConfigLoadedEventHandler ConfigLoaded;

        /// <summary>
        /// Empty hook that runs on a worker thread. An exception thrown here arrives in
        /// loadSensorWorker_RunWorkerCompleted as e.Error.
        /// </summary>
        public virtual void loadSensorWorker_DoWork(object sender, DoWorkEventArgs e)
        {

        }

        public virtual void saveSensorWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // After a save the status shows the localized reading text. The next successful or
            // failed load completion clears it.
            ConfigSaveStatus = rm.GetString("ReadingDataText", Infralution.Localization.Wpf.CultureManager.UICulture) + "...";
        }

        public virtual void saveSensorWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            
        }

        /// <summary>
        /// Invoked through the mediator for "UpdateSensorDetailsRequest" messages. Only a
        /// configuration with the same ID is touched, and the address and name are copied onto the
        /// existing object without raising InitialSensorConfiguration's change notification.
        /// </summary>
        [MediatorMessageSink("UpdateSensorDetailsRequest", ParameterType = typeof(SensorConfiguration))]
        public virtual void UpdateSensorDetailsRequest(SensorConfiguration nodeToUpdate)
        {
            if (this.InitialSensorConfiguration.ID == nodeToUpdate.ID)
            {
                this.InitialSensorConfiguration.SensorAddress = nodeToUpdate.SensorAddress;
                this.InitialSensorConfiguration.SensorName = nodeToUpdate.SensorName;
            }
        }
        #endregion


    }

}
