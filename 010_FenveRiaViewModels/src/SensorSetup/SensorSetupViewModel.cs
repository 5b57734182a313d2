/*
 * Runs the setup workspace for one sensor. It builds a calibration view model, a diagnostics view
 * model and five configuration view models, and all of them share one SensorConfiguration object
 * and the same two proxies. The five configuration children raise ConfigLoaded, and only when all
 * five report IsLoaded is "SensorConfigurationLoaded" sent through the mediator. Mediator messages
 * matched by sensor ID update the tab title, the connection and upgrade flags, and restart loading
 * after a restore. The tab-selection properties start and stop calibration and diagnostics
 * updates. A backup pulls current values from every child into the shared sensor and writes them
 * to an XML file as readable comments, a property-by-property dump, calibration points and the
 * diagnostics event log.
 */
namespace FenveRia.ViewModels.SensorSetup
{
    using FenveRia.Contracts;
    using FenveRia.ViewModels.Database;
    using FenveRia.ViewModels.DatabasePersistenceService;
    using FenveRia.ViewModels.SensorConfig;
    using FenveRia.ViewModels.SensorNetworkServiceProxy;
    using HydroLinkProtocol;
    using Microsoft.Win32;
    using SensorClass;
    using SensorCommunication.Contracts;
    using HelperClasses;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Resources;
    using System.ServiceModel;
    using System.Windows.Input;
    using System.Xml;
    using System.Text;
    using System.Threading;
    using Infralution.Localization.Wpf;

    /// <summary>
    /// The ViewModel for the Setup View
    /// </summary>
    public class SensorSetupViewModel : MVVMFramework.WorkspaceViewModel
    {
        /// <summary>
        /// Database proxy passed to the calibration view model. The five configuration children
        /// receive the constructor argument itself, which is the same reference.
        /// </summary>
        private readonly DataPersistenceClient dataProxy;
        /// <summary>
        /// Used for live queries. Reconnect checks it for null, but SensorIsOffline and the online
        /// branch of the backup call it directly, so those paths need the full constructor with a
        /// non-null proxy.
        /// </summary>
        private readonly SensorNetworkServiceClient sensorProxy;

        /// <summary>
        /// The single SensorConfiguration shared by every child view model. Its ID is the key each
        /// mediator handler compares against incoming messages. BackupSensorToFile passes this
        /// field by reference to each child's GetCurrentParameters, so the object it points to can
        /// change during a backup.
        /// </summary>
        private SensorConfiguration sensor;
        private bool isConnected;
        private ICommand reconnectCommand;
        private ICommand disconnectCommand;
        private ICommand upgradeFirmwareCommand;
        private ICommand backupSensorToFileCommand;
        private bool offlineAndEdittable;
        private bool canUpgrade;
        /// <summary>
        /// Holds the last result computed by ConfigLoaded. IsLoaded ignores it for offline
        /// sessions.
        /// </summary>
        private bool isLoaded;
        /// <summary>
        /// Backing fields for three of the tab flags. CalibrationSelected and
        /// SignalProcessingSelected have no field here because they read and write the children's
        /// IsSelected instead.
        /// </summary>
        private bool configurationSelected;
        private bool calibrationFocused;
        private bool isEdittable;
        private bool isSupervisor;
        private bool diagnosticsSelected;

        /// <summary>
        /// Strings from this assembly's LanguageStrings resources: title suffixes, the file filter,
        /// table headings and mode labels. Calls to GetString without a culture argument use the
        /// current thread's UI culture, which is standard ResourceManager behaviour.
        /// </summary>
        private ResourceManager rm = new ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings",
            Assembly.GetExecutingAssembly());
        /// <summary>
        /// Static, so the SensorClass assembly is loaded by name once for the type. A load failure
        /// here shows up as a type initialization error the first time the class is used. It
        /// supplies most labels for the readable comments in the backup file.
        /// </summary>
        private static ResourceManager sensorClassRM = new ResourceManager("SensorClass.LanguageFolder.LanguageStrings",
            Assembly.Load("SensorClass"));

        #region Constructors

        /// <summary>
        /// Default parameterless constructor.
        /// </summary>
        public SensorSetupViewModel()
            : base(MVVMFramework.AccessLevel.LimitedUser)
        {
            // Only the title is set here. There is no mediator registration, no proxy and no child
            // view model, so the tab-selection properties, the message handlers and the commands
            // that touch children all need the other constructor.
            this.DisplayName = "Sensor Setup";
        }

        /// <summary>
        /// Order matters in this constructor. The sensor, offline flag and edit flag are stored
        /// before the title, upgrade flag and children use them. CalibrationVM and
        /// DiagnosticsViewModel are created before CalibrationSelected is set, because that setter
        /// dereferences both. ConfigLoaded handlers are attached only after all five configuration
        /// children exist, since the handler reads all five.
        /// </summary>
        public SensorSetupViewModel(Guid SiteID, string EndpointAddress, SensorConfiguration SensorToSetup, DataPersistenceClient databaseProxy, 
            SensorNetworkServiceClient sensorCommsProxy, bool IsOfflineConnection, bool IsEdittable, MVVMFramework.AccessLevel RequiredAccessLevel)
            : base(MVVMFramework.AccessLevel.LimitedUser)
        {
            // Registration with the shared mediator comes first. The methods marked
            // MediatorMessageSink further down are the receivers for named messages such as
            // "SensorIsOffLine" and "BackupSensorToFile".
            this.MediatorProperty.Register(this);
            // The base constructor is given LimitedUser, and the level passed in replaces it here.
            // This happens before CalibrationVM and IsSupervisor read UserAccessLevel.
            this.UserAccessLevel = RequiredAccessLevel;
            this.dataProxy = databaseProxy;
            this.sensorProxy = sensorCommsProxy;
            this.sensor = SensorToSetup;
            this.IsOfflineConnection = IsOfflineConnection;
            this.NetworkAddress = EndpointAddress;
            // The title is the address, a colon, then the name: address 5 and name Mixer give
            // "5:Mixer". UpdateSensorDetailsRequest rebuilds the title with the same rule, so the
            // two places have to change together.
            this.DisplayName = this.sensor.SensorAddress + ":" + this.sensor.SensorName;
            this.IsEdittable = IsEdittable;

            // Only a live connection is offered as a bookmark. Offline workspaces do not set
            // CanAddAsBookmark here.
            if (!IsOfflineConnection)
            {
                this.CanAddAsBookmark = true;
            }

            // Suffix rule: offline and read-only appends the localized OfflineText, and offline
            // and editable appends SensorConfigurationEditorText. A live connection gets no suffix
            // whatever IsEdittable holds.
            if ((this.IsOfflineConnection) && (this.IsEdittable == false))
            {
                this.DisplayName += " - " + rm.GetString("OfflineText");
            }
            else if ((this.IsOfflineConnection) && (this.IsEdittable == true))
            {
                this.DisplayName += " - " + rm.GetString("SensorConfigurationEditorText");
            }

            // CanUpgrade starts true only when the sensor ID is exactly the string "FFFFFFFF"; any
            // other ID starts it false. SensorIsOffline can overwrite it later, and
            // UpgradeFirmwareCommand uses it as its CanExecute test.
            if (this.sensor.ID == "FFFFFFFF")
            {
                this.CanUpgrade = true;
            }
            else
            {
                this.CanUpgrade = false;
            }
            this.IsConnected = true; // Assume True initially, to give time to find Connection Status.
            // The two branches differ only in the sixth argument. It is true exactly when the
            // session is offline and editable, the same condition OfflineAndEdittable computes.
            // The fifth argument is true for a live connection.
            if ((this.IsOfflineConnection) && (this.IsEdittable == true))
            {
                this.CalibrationVM = new CalibrationViewModel(SiteID, this.sensor, this.dataProxy, this.sensorProxy, !IsOfflineConnection, true, this.UserAccessLevel);
            }
            else
            {
                this.CalibrationVM = new CalibrationViewModel(SiteID, this.sensor, this.dataProxy, this.sensorProxy, !IsOfflineConnection, false, this.UserAccessLevel);
            }

            // The same split applies to diagnostics: the third argument is true only for an
            // offline, editable session. This child also supplies SensorEventEntries for the
            // backup file's event log.
            if ((this.IsOfflineConnection) && (this.IsEdittable == true))
            {
                DiagnosticsViewModel = new SensorDiagnosticsViewModel(this.sensor, this.sensorProxy, true);
            }
            else
            {
                DiagnosticsViewModel = new SensorDiagnosticsViewModel(this.sensor, this.sensorProxy, false);
            }

            // Relies on the ordering of AccessLevel: Supervisor, or any level that compares
            // greater, sets IsSupervisor, and anything lower clears it. The value is computed once
            // here and is not recomputed if UserAccessLevel changes later.
            if (this.UserAccessLevel >= MVVMFramework.AccessLevel.Supervisor)
            {
                this.IsSupervisor = true;
            }
            else
            {
                this.IsSupervisor = false;
            }

            // Ensure Calibration View is the default tab.
            this.CalibrationSelected = true;

            // Config View Models
            this.ConfigIOViewModel = new SensorConfigIOViewModel(SiteID, EndpointAddress, this.sensor, databaseProxy, sensorCommsProxy, IsOfflineConnection, IsEdittable);
            // Like ConfigIOViewModel above and the three below, this child gets identical
            // arguments: site, endpoint, the shared sensor object, both proxies and both mode
            // flags. These children are created after CalibrationSelected has been set, so that
            // setter cannot rely on them.
            this.DetailsViewModel = new SensorDetailsViewModel(SiteID, EndpointAddress, this.sensor, databaseProxy, sensorCommsProxy, IsOfflineConnection, IsEdittable);
            this.SignalProcessingViewModel = new SensorConfigSignalProcessingViewModel(SiteID, EndpointAddress, this.sensor, databaseProxy, sensorCommsProxy, IsOfflineConnection, IsEdittable);
            this.AveragingAndAutotrackViewModel = new SensorConfigAveragingAndAutoTrackViewModel(SiteID, EndpointAddress, this.sensor, databaseProxy, sensorCommsProxy, IsOfflineConnection, IsEdittable);
            this.SignalCalibrationViewModel = new SensorConfigSignalCalibrationViewModel(SiteID, EndpointAddress, this.sensor, databaseProxy, sensorCommsProxy, IsOfflineConnection, IsEdittable);

            // Each child's ConfigLoaded goes to the single ConfigLoaded handler, which re-checks
            // all five. An event a child raises during its own construction happens before this
            // subscription and is not seen. OnDispose removes these same five subscriptions.
            this.ConfigIOViewModel.ConfigLoaded += this.ConfigLoaded;
            this.DetailsViewModel.ConfigLoaded += this.ConfigLoaded;
            this.SignalProcessingViewModel.ConfigLoaded += this.ConfigLoaded;
            this.AveragingAndAutotrackViewModel.ConfigLoaded += this.ConfigLoaded;
            this.SignalCalibrationViewModel.ConfigLoaded += this.ConfigLoaded;

        }

        #endregion Constructors

        /// <summary>
        /// Gets or sets whether the logged in user can edit the Sensor Configuration.
        /// </summary>
        public bool IsEdittable
        {
            get
            {
                return this.isEdittable;
            }
            // Raises a change for IsEdittable alone. The title, the children and the calibration
            // arguments all used the value this flag had during construction, while
            // OfflineAndEdittable reads it afresh on each get.
            set
            {
                this.isEdittable = value;
                this.OnPropertyChanged("IsEdittable");
            }
        }

        /// <summary>
        /// True when UserAccessLevel is Supervisor or above. The constructor sets it once, and the
        /// setter notifies bindings of the value.
        /// </summary>
        public bool IsSupervisor
        {
            get { return this.isSupervisor;  }
            set
            {
                this.isSupervisor = value;
                this.OnPropertyChanged("IsSupervisor");
            }
        }

        /// <summary>
        /// Returns whatever the sensor field holds now. After a backup, that may be the object left
        /// by the children's GetCurrentParameters calls rather than the one passed to the
        /// constructor.
        /// </summary>
        public SensorConfiguration SensorToSetup { get { return this.sensor; } }
        /// <summary>
        /// Set by the constructor. It decides the title suffix, bookmarking, IsLoaded, whether the
        /// connection messages are acted on, and where the backup takes its calibration data from.
        /// </summary>
        public bool IsOfflineConnection { get; set; }
        public CalibrationViewModel CalibrationVM { get; set; }
        public SensorDiagnosticsViewModel DiagnosticsViewModel { get; set; }
        /// <summary>
        /// The five configuration children from here down share the sensor object and feed
        /// ConfigLoaded. They are also the targets of GetCurrentParameters during a backup and of
        /// the worker restarts in SensorRestored.
        /// </summary>
        public SensorConfigIOViewModel ConfigIOViewModel { get; set; }
        public SensorDetailsViewModel DetailsViewModel { get; set; }
        public SensorConfigSignalProcessingViewModel SignalProcessingViewModel { get; set; }
        public SensorConfigAveragingAndAutoTrackViewModel AveragingAndAutotrackViewModel { get; set; }
        public SensorConfigSignalCalibrationViewModel SignalCalibrationViewModel { get; set; }

        /// <summary>
        /// The endpoint string given to the constructor, used as the address argument of every
        /// GetSensorInfo call.
        /// </summary>
        public string NetworkAddress { get; set; }

        #region Public Properties

        /// <summary>
        /// Created on first read and cached. The second lambda makes it executable at all times,
        /// even when IsConnected is already true.
        /// </summary>
        public ICommand ReconnectCommand
        {
            get
            {
                if (this.reconnectCommand == null)
                {
                    this.reconnectCommand = new MVVMFramework.RelayCommand(param => this.Reconnect(), param => true);
                }
                return this.reconnectCommand;
            }
        }

        /// <summary>
        /// Executable at all times; runs Disconnect, which sends the disconnect and close requests
        /// through the mediator.
        /// </summary>
        public ICommand DisconnectCommand
        {
            get
            {
                if (this.disconnectCommand == null)
                {
                    this.disconnectCommand = new MVVMFramework.RelayCommand(param => this.Disconnect(), param => true);
                }
                return this.disconnectCommand;
            }
        }

        /// <summary>
        /// CanExecute reads CanUpgrade each time WPF re-queries commands. SensorIsOffline calls
        /// CommandManager.InvalidateRequerySuggested after changing that flag, so the bound control
        /// updates without waiting for user input.
        /// </summary>
        public ICommand UpgradeFirmwareCommand
        {
            get
            {
                if (this.upgradeFirmwareCommand == null)
                {
                    this.upgradeFirmwareCommand = new MVVMFramework.RelayCommand(param => this.UpgradeFirmware(), param => this.CanUpgrade);
                }
                return this.upgradeFirmwareCommand;
            }
        }

        /// <summary>
        /// Exports the Sensor configuration to a file.
        /// </summary>
        public ICommand BackupSensorToFileCommand
        {
            // Calls BackupSensorToFile directly with this workspace's own DetailsViewModel. The
            // same method is also a mediator sink for "BackupSensorToFile" messages carrying other
            // details view models, and its ID and WorkspaceID checks decide whether this instance
            // acts.
            get
            {
                if (this.backupSensorToFileCommand == null)
                {
                    backupSensorToFileCommand = new MVVMFramework.RelayCommand(param => this.BackupSensorToFile(DetailsViewModel), param => true);
                }
                return backupSensorToFileCommand;
            }
        }

        /// <summary>
        /// Gets or sets whether the sensor is connected.
        /// </summary>
        public bool IsConnected
        {
            get { return this.isConnected; }
            // Written by the constructor (true), Reconnect, UpgradeFirmware, SensorIsConnected and
            // SensorIsOffline. Each write raises a change, even when the value is unchanged.
            set
            {
                this.isConnected = value;
                this.OnPropertyChanged("IsConnected");
            }
        }

        public bool OfflineAndEdittable
        {
            // Computed on each read: true only when the session is offline and editable. For
            // example, offline with read-only editing gives false, and so does any live session.
            get
            {
                if (this.IsOfflineConnection && this.IsEdittable)
                {
                    return true;
                }
                return false;
            }
            set
            {
                this.offlineAndEdittable = value;
                this.OnPropertyChanged("OfflineAndEdittable");
            }
        }

        /// <summary>
        /// Gets or sets whether the sensor can be upgraded via HydroLink.
        /// </summary>
        public bool CanUpgrade
        {
            get { return this.canUpgrade; }
            set
            {
                this.canUpgrade = value;
                this.OnPropertyChanged("CanUpgrade");
            }
        }

        /// <summary>
        /// Gets or sets whether every screen has finished loading up.
        /// </summary>
        public bool IsLoaded
        {
            // Offline sessions report true without consulting the field. A live session reports
            // the value ConfigLoaded last stored, which stays false until all five children report
            // loaded.
            get
            {
                if (this.IsOfflineConnection)
                {
                    return true;
                }
                return this.isLoaded;
            }
            set
            {
                this.isLoaded = value;
                this.OnPropertyChanged("IsLoaded");
            }
        }

        #endregion Public Properties

        #region Upgrade Code (OLD)

        /// <summary>
        /// Marks the sensor connected, points the details view model at address 0x10 (decimal 16,
        /// the address SensorIsOffline polls), then hands the work to
        /// DetailsViewModel.UpgradeFirmware. The address is assigned before that call, so it is
        /// already in place when the method runs.
        /// </summary>
        private void UpgradeFirmware()
        {
            this.IsConnected = true;
            this.DetailsViewModel.SensorAddress = 0x10;
            this.DetailsViewModel.UpgradeFirmware();
        }

        #endregion Upgrade Code

        #region Reconnect Code

        /// <summary>
        /// Polls the sensor once through the proxy on the calling thread, passing 1000 as the last
        /// argument. A returned value means connected and an empty nullable means not connected. A
        /// missing proxy also means not connected, and no call is made.
        /// </summary>
        private void Reconnect()
        {
            if (this.sensorProxy != null)
            {
                if (this.sensorProxy.GetSensorInfo(this.NetworkAddress, this.sensor.SensorAddress, 1000).HasValue)
                {
                    this.IsConnected = true;
                }
                else
                {
                    this.IsConnected = false;
                }
            }
            else
            {
                this.IsConnected = false;
            }
        }

        #endregion Reconnect Code

        #region Disconnect Code

        /// <summary>
        /// Send a message to all other View Models to close the Sensor Setup View.
        /// </summary>
        private void Disconnect()
        {
            // Two notifications go out in order. First the sensor itself is announced under
            // DisconnectSensorRequest, then this workspace is passed with ViewModelRequestClose.
            // The actual disconnect and close are left to whichever mediator colleagues handle
            // those messages.
            this.MediatorProperty.NotifyColleagues<SensorConfiguration>("DisconnectSensorRequest", this.sensor);
            this.MediatorProperty.NotifyColleagues<MVVMFramework.WorkspaceViewModel>("ViewModelRequestClose", this);
        }

        #endregion Disconnect Code

        #region Loading Code

        /// <summary>
        /// Shared handler for all five children. Each time any child reports, all five IsLoaded
        /// flags are checked again. For example, after four children have loaded IsLoaded stays
        /// false; when the fifth reports, IsLoaded becomes true and SensorConfigurationLoaded is
        /// sent with the shared sensor. A later report while all five are still loaded sends the
        /// message again.
        /// </summary>
        private void ConfigLoaded(object sender, EventArgs e)
        {
            if ((this.ConfigIOViewModel.IsLoaded == true) && (this.DetailsViewModel.IsLoaded == true) &&
                (this.SignalProcessingViewModel.IsLoaded == true) && (this.AveragingAndAutotrackViewModel.IsLoaded == true) &&
                (this.SignalCalibrationViewModel.IsLoaded == true))
            {
                this.IsLoaded = true;
                this.MediatorProperty.NotifyColleagues<SensorConfiguration>("SensorConfigurationLoaded", this.sensor);
            }
            else
            {
                this.IsLoaded = false;
            }
        }

        #endregion Loading Code

        /// <summary>
        /// Detaches the five ConfigLoaded handlers before disposing the seven children. All steps
        /// share one try block, so the first exception skips the remaining steps; after the
        /// parameterless constructor, for example, the first child is null.
        /// </summary>
        protected override void OnDispose()
        {
            try
            {
                this.ConfigIOViewModel.ConfigLoaded -= this.ConfigLoaded;
                this.DetailsViewModel.ConfigLoaded -= this.ConfigLoaded;
                this.SignalProcessingViewModel.ConfigLoaded -= this.ConfigLoaded;
                this.AveragingAndAutotrackViewModel.ConfigLoaded -= this.ConfigLoaded;
                this.SignalCalibrationViewModel.ConfigLoaded -= this.ConfigLoaded;
                this.CalibrationVM.Dispose();
                this.DiagnosticsViewModel.Dispose();
                this.ConfigIOViewModel.Dispose();
                this.DetailsViewModel.Dispose();
                this.SignalProcessingViewModel.Dispose();
                this.AveragingAndAutotrackViewModel.Dispose();
                this.SignalCalibrationViewModel.Dispose();
                
            }
            catch (Exception ex) 
            {
                // The exception is not rethrown. Its message and stack trace go to the trace
                // listeners and are flushed at once.
                Trace.WriteLine(ex.Message); 
                Trace.WriteLine(ex.StackTrace);
                Trace.Flush();
            }

        }

        #region Configuration View Models.s

        #region Properties.

        /// <summary>
        /// Forwards to the signal-processing child's own IsSelected. Selecting it starts that
        /// child's updates; deselecting it does not stop them here.
        /// </summary>
        public bool SignalProcessingSelected
        {
            get { return SignalProcessingViewModel.IsSelected; }
            set 
            { 
                SignalProcessingViewModel.IsSelected = value;
                if (value)
                {
                    this.SignalProcessingViewModel.StartUpdate();
                }
                OnPropertyChanged("SignalProcessingSelected");
            }
        }

        /// <summary>
        /// Backed by CalibrationVM.IsSelected rather than a field. Any assignment, true or false,
        /// stops all diagnostics updates. Calibration updates are started by CalibrationFocused,
        /// not here.
        /// </summary>
        public bool CalibrationSelected
        {
            get { return CalibrationVM.IsSelected; }
            set
            {
                CalibrationVM.IsSelected = value;
                DiagnosticsViewModel.StopAllUpdates();
                OnPropertyChanged("CalibrationSelected");
            }
        }

        /// <summary>
        /// Stores the flag and, whatever the value, stops calibration updates and all diagnostics
        /// updates.
        /// </summary>
        public bool ConfigurationSelected
        { 
            get { return configurationSelected; }
            set
            {
                this.configurationSelected = value;
                CalibrationVM.StopUpdate();
                DiagnosticsViewModel.StopAllUpdates();
                OnPropertyChanged("ConfigurationSelected");
            }
        }
        
        /// <summary>
        /// Any assignment, even false, starts calibration updates and stops diagnostics updates.
        /// This is the place where calibration updating resumes after another tab has stopped it.
        /// </summary>
        public bool CalibrationFocused
        {
            get { return calibrationFocused; }
            set
            {
                this.calibrationFocused = value;
                CalibrationVM.StartUpdate();
                DiagnosticsViewModel.StopAllUpdates();
                OnPropertyChanged("CalibrationFocused");
            }
        }

        /// <summary>
        /// Stores the flag and stops calibration updates. Diagnostics updates are not started from
        /// here.
        /// </summary>
        public bool DiagnosticsSelected
        {
            get { return diagnosticsSelected; }
            set
            {
                this.diagnosticsSelected = value;
                CalibrationVM.StopUpdate();
                OnPropertyChanged("DiagnosticsSelected");
            }
        }

        #endregion Properties.

        #region Functions.

        /// <summary>
        /// Maps a measurement mode to the short label used in the backup comments. Mode.None gives
        /// the localized legacy text in CultureManager.UICulture, and each letter mode gives a
        /// space plus its letter; for example, Mode.V gives " V". A value that matches no member,
        /// such as an out-of-range integer cast to Sensor.Mode, gives an empty string.
        /// </summary>
        public string GetModeString(Sensor.Mode ModeToConvert)
        {
            ResourceManager sensorResourceManager = new ResourceManager("SensorClass.LanguageFolder.LanguageStrings",
                Assembly.GetExecutingAssembly());
            string ModeString;
            switch (ModeToConvert)
            {
                case Sensor.Mode.None:      ModeString = rm.GetString("ConfigMeasurementMode_Legacy", CultureManager.UICulture);    break;
                case Sensor.Mode.F:         ModeString = " F";                                                                      break;
                case Sensor.Mode.A:         ModeString = " A";                                                                      break;
                case Sensor.Mode.V:         ModeString = " V";                                                                      break;
                case Sensor.Mode.E:         ModeString = " E";                                                                      break;
                case Sensor.Mode.I:         ModeString = " I";                                                                      break;
                default:                    ModeString = String.Empty;                                                              break;
            }
            return ModeString;
        }

        #region Backup Sensor to File

        /// <summary>
        /// Steps: gather current parameters from the children, collect the calibration points, ask
        /// for a file name, then write the XML. Nothing happens unless both checks below pass.
        /// </summary>
        [MVVMFramework.MediatorMessageSink("BackupSensorToFile", ParameterType = typeof(SensorDetailsViewModel))]
        private void BackupSensorToFile(SensorDetailsViewModel SensorDetailsToBackup)
        {
            // Both conditions must hold: the same sensor ID and the same WorkspaceID. The ID alone
            // would not separate two workspaces open on the same sensor.
            if ((SensorDetailsToBackup.InitialSensorConfiguration.ID == this.sensor.ID) &&
                (this.DetailsViewModel.WorkspaceID == SensorDetailsToBackup.WorkspaceID))
            {
                // Each child copies its current values into the shared sensor. The field is passed
                // by reference, so any call may replace the object, and the clone made below comes
                // from whatever the last call leaves.
                this.ConfigIOViewModel.GetCurrentParameters(ref this.sensor);
                this.DetailsViewModel.GetCurrentParameters(ref this.sensor);
                this.SignalProcessingViewModel.GetCurrentParameters(ref this.sensor);
                this.AveragingAndAutotrackViewModel.GetCurrentParameters(ref this.sensor);
                this.SignalCalibrationViewModel.GetCurrentParameters(ref this.sensor);

                // Get Sensor Calibration data, if any is available.
                Calibration tempCalibration = new Calibration();
                List<CalibrationPoint> tempCalibrationData = new List<CalibrationPoint>();
                // Local calibration points converted to record form. This list is written unless
                // the online path replaces it or the sensor-type check sets it to null.
                List<CalibrationRecord> CalibrationDataToSave = new List<CalibrationRecord>();

                // Fills both temporaries from the calibration view model. tempCalibration supplies
                // the coefficients in the offline branch, and tempCalibrationData supplies the
                // points.
                this.CalibrationVM.GetSensorCalibration(ref tempCalibration, ref tempCalibrationData);
                foreach (CalibrationPoint pts in tempCalibrationData)
                {
                    // A missing person becomes an empty string, so every locally converted point
                    // has a non-null Note for the concatenation and the Note.ToString() call later
                    // on.
                    if (pts.Person == null)
                    {
                        pts.Person = String.Empty;
                    }
                    // SampleTime is whole minutes since 1 January 2000, rounded by Convert.ToInt32
                    // to the nearest integer with ties going to even. 2 January 2000 01:30 gives
                    // 1530; a point 30 seconds after that base time gives 0.5, which rounds to 0.
                    // Readings and moisture are rounded to two decimals, so 12.347 becomes 12.35.
                    CalibrationRecord cr = new CalibrationRecord
                    {
                        SampleTime = Convert.ToInt32((pts.Date.Subtract(new DateTime(2000, 1, 1))).TotalMinutes),
                        Moisture = Math.Round(pts.Moisture, 2),
                        ModeF = Math.Round(pts.ModeF, 2),
                        ModeA = Math.Round(pts.ModeA, 2),
                        ModeV = Math.Round(pts.ModeV, 2),
                        ModeE = Math.Round(pts.ModeE, 2),
                        ModeI = Math.Round(pts.ModeI, 2),
                        Include = pts.Include,
                        Note = pts.Person
                    };
                    CalibrationDataToSave.Add(cr);
                }
                
                // The default file name is the sensor ID with the .xml extension. The filter label
                // is localized text followed by "(.xml)".
                SaveFileDialog saveSensorData = new SaveFileDialog();
                saveSensorData.FileName = this.sensor.ID;
                saveSensorData.DefaultExt = ".xml";
                saveSensorData.Filter = rm.GetString("XMLFilesText") + "(.xml)|*.xml";
                // The default folder is "FenveRia" under the user's documents folder. It is
                // created first so the dialog can open there.
                if (!Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\FenveRia"))
                {
                    Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\FenveRia");
                }
                saveSensorData.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\FenveRia";

                // ShowDialog returns a nullable bool, and only false (cancel) stops the backup, so
                // both true and null go ahead. Writing works on a clone of the sensor, so the
                // coefficient changes below leave the shared object untouched.
                if (saveSensorData.ShowDialog() != false)
                {
                    // Create FileHelper Header and Data Sections.
                    SensorConfiguration savedSensor = (SensorConfiguration)Copy.CloneObject(this.sensor);


                    // Write File.
                    using (XmlWriter writer = XmlWriter.Create(saveSensorData.FileName))
                    {
                        // Begin Writing.
                        writer.WriteStartDocument(true);
                        // Document layout, in order: a root DalvevioSensorBackup containing
                        // FileInformation, ConfigurationData (readable XML comments, then one
                        // element per property), CalibrationData and EventLogData.
                        // WriteStartDocument(true) above marks the XML declaration standalone.
                        writer.WriteStartElement("DalvevioSensorBackup");

                        // File Information.
                        writer.WriteStartElement("FileInformation");
                        // Records the number decimal separator of CultureManager.BaseCulture, for
                        // instance "." or ",", alongside the numeric values that follow.
                        writer.WriteElementString("DecimalSeperator", CultureManager.BaseCulture.NumberFormat.NumberDecimalSeparator);
                        writer.WriteEndElement();

                        // Sensor Configuration.
                        writer.WriteStartElement("ConfigurationData");

                        // Sensor Information.
                        writer.WriteComment(Environment.NewLine + "#===========================================#" + Environment.NewLine);
                        // The banner comments include the executing assembly's version string,
                        // which has dotted parts such as 1.2.0.0.
                        writer.WriteComment("        FenveRia: HS0099 v" + Assembly.GetExecutingAssembly().GetName().Version.ToString() + Environment.NewLine);
                        writer.WriteComment("#===========================================#" + Environment.NewLine);
                        writer.WriteComment(Environment.NewLine);
                        // Current local time in the "g" pattern, which is the current culture's
                        // short date plus short time.
                        writer.WriteComment(DateTime.Now.ToString("g") + Environment.NewLine);
                        writer.WriteComment(Environment.NewLine);
                        // These four lines are read from the clone before the online branch below
                        // can replace savedSensor, so the name, ID, address and firmware reflect
                        // the children's current values.
                        writer.WriteComment(sensorClassRM.GetString("NameText", CultureManager.UICulture) + ":" + savedSensor.SensorName + Environment.NewLine);
                        writer.WriteComment(sensorClassRM.GetString("SensorText", CultureManager.UICulture) + ":" + savedSensor.ID + Environment.NewLine);
                        writer.WriteComment(sensorClassRM.GetString("AddressText", CultureManager.UICulture) + ":" + savedSensor.SensorAddress.ToString() + Environment.NewLine);
                        writer.WriteComment(sensorClassRM.GetString("FirmwareText", CultureManager.UICulture) + " " + savedSensor.FirmwareVersion + Environment.NewLine);
                        // Online, savedSensor is replaced by the object GetCalibrationCoefficients
                        // returns for this ID, and then given the calibration in use and its name
                        // from the proxy. Every later comment and the property dump read that
                        // object. Offline, the clone keeps its values and only its calibration
                        // fields are filled from tempCalibration.
                        if (!this.IsOfflineConnection)
                        {
                            savedSensor = this.sensorProxy.GetCalibrationCoefficients(savedSensor.ID);
                            savedSensor.CurrentCalibrationInUse = this.sensorProxy.GetCurrentCalibrationInUseID(savedSensor.ID);
                            savedSensor.ConfigCalibrationName = this.sensorProxy.GetCalibrationName(savedSensor.ID);
                        }
                        else
                        {
                            // Offline mapping: DCoeff goes to CalibrationSSD, and ACoeff, BCoeff
                            // and CCoeff go to the legacy coefficients. The fifteen per-mode
                            // coefficients follow, then the type, rules, name and ID.
                            savedSensor.CalibrationSSD = tempCalibration.DCoeff;
                            savedSensor.CalibrationCoefficientA = tempCalibration.ACoeff;
                            savedSensor.CalibrationCoefficientB = tempCalibration.BCoeff;
                            savedSensor.CalibrationCoefficientC = tempCalibration.CCoeff;

                            savedSensor.CalibrationCoefficientAModeF = tempCalibration.ACoeffModeF;
                            savedSensor.CalibrationCoefficientBModeF = tempCalibration.BCoeffModeF;
                            savedSensor.CalibrationCoefficientCModeF = tempCalibration.CCoeffModeF;
                            savedSensor.CalibrationCoefficientAModeA = tempCalibration.ACoeffModeA;
                            savedSensor.CalibrationCoefficientBModeA = tempCalibration.BCoeffModeA;
                            savedSensor.CalibrationCoefficientCModeA = tempCalibration.CCoeffModeA;
                            savedSensor.CalibrationCoefficientAModeV = tempCalibration.ACoeffModeV;
                            savedSensor.CalibrationCoefficientBModeV = tempCalibration.BCoeffModeV;
                            savedSensor.CalibrationCoefficientCModeV = tempCalibration.CCoeffModeV;
                            savedSensor.CalibrationCoefficientAModeE = tempCalibration.ACoeffModeE;
                            savedSensor.CalibrationCoefficientBModeE = tempCalibration.BCoeffModeE;
                            savedSensor.CalibrationCoefficientCModeE = tempCalibration.CCoeffModeE;
                            savedSensor.CalibrationCoefficientAModeI = tempCalibration.ACoeffModeI;
                            savedSensor.CalibrationCoefficientBModeI = tempCalibration.BCoeffModeI;
                            savedSensor.CalibrationCoefficientCModeI = tempCalibration.CCoeffModeI;
                            savedSensor.ConfigCalibrationType = tempCalibration.CalibrationType;
                            savedSensor.ConfigCalibrationRules = tempCalibration.RuleType;
                            savedSensor.ConfigCalibrationName = tempCalibration.Name;
                            savedSensor.CurrentCalibrationInUse = tempCalibration.ID;
                        }
                        // Readable coefficient block. Every coefficient is printed with F4, four
                        // decimals, so 1.23456 appears as 1.2346. The reflected elements further
                        // down hold each property's default ToString form instead.
                        writer.WriteComment(sensorClassRM.GetString("SensorText", CultureManager.UICulture) + " " +
                        sensorClassRM.GetString("ConfigurationText", CultureManager.UICulture) + Environment.NewLine);
                        writer.WriteComment(rm.GetString("CalibrationViewModel_Title", CultureManager.UICulture) + " " +
                        sensorClassRM.GetString("CoeffsText", CultureManager.UICulture) + Environment.NewLine);
                        writer.WriteComment(sensorClassRM.GetString("CurrentCalibrationInUse", CultureManager.UICulture) + " = " +
                            savedSensor.CurrentCalibrationInUse + Environment.NewLine);
                        writer.WriteComment(sensorClassRM.GetString("ConfigCalibrationName", CultureManager.UICulture) + " = " +
                            savedSensor.ConfigCalibrationName + Environment.NewLine);
                        // Order of the lines: D first, then the legacy A, B and C, then A, B and C
                        // for each of the modes F, A, V, E and I.
                        writer.WriteComment(sensorClassRM.GetString("CoeffText", CultureManager.UICulture) + " D = " + savedSensor.CalibrationSSD.ToString("F4") + Environment.NewLine);
                        writer.WriteComment(rm.GetString("LegacyText", CultureManager.UICulture) + " " + sensorClassRM.GetString("CoeffText", CultureManager.UICulture) + " A = " + savedSensor.CalibrationCoefficientA.ToString("F4") + Environment.NewLine);
                        writer.WriteComment(rm.GetString("LegacyText", CultureManager.UICulture) + " " + sensorClassRM.GetString("CoeffText", CultureManager.UICulture) + " B = " + savedSensor.CalibrationCoefficientB.ToString("F4") + Environment.NewLine);
                        writer.WriteComment(rm.GetString("LegacyText", CultureManager.UICulture) + " " + sensorClassRM.GetString("CoeffText", CultureManager.UICulture) + " C = " + savedSensor.CalibrationCoefficientC.ToString("F4") + Environment.NewLine);
                        writer.WriteComment(rm.GetString("ModeType_ModeF", CultureManager.UICulture) + " " + sensorClassRM.GetString("CoeffText", CultureManager.UICulture) + " A = " + savedSensor.CalibrationCoefficientAModeF.ToString("F4") + Environment.NewLine);
                        writer.WriteComment(rm.GetString("ModeType_ModeF", CultureManager.UICulture) + " " + sensorClassRM.GetString("CoeffText", CultureManager.UICulture) + " B = " + savedSensor.CalibrationCoefficientBModeF.ToString("F4") + Environment.NewLine);
                        writer.WriteComment(rm.GetString("ModeType_ModeF", CultureManager.UICulture) + " " + sensorClassRM.GetString("CoeffText", CultureManager.UICulture) + " C = " + savedSensor.CalibrationCoefficientCModeF.ToString("F4") + Environment.NewLine);
                        writer.WriteComment(rm.GetString("ModeType_ModeA", CultureManager.UICulture) + " " + sensorClassRM.GetString("CoeffText", CultureManager.UICulture) + " A = " + savedSensor.CalibrationCoefficientAModeA.ToString("F4") + Environment.NewLine);
                        writer.WriteComment(rm.GetString("ModeType_ModeA", CultureManager.UICulture) + " " + sensorClassRM.GetString("CoeffText", CultureManager.UICulture) + " B = " + savedSensor.CalibrationCoefficientBModeA.ToString("F4") + Environment.NewLine);
                        writer.WriteComment(rm.GetString("ModeType_ModeA", CultureManager.UICulture) + " " + sensorClassRM.GetString("CoeffText", CultureManager.UICulture) + " C = " + savedSensor.CalibrationCoefficientCModeA.ToString("F4") + Environment.NewLine);
                        writer.WriteComment(rm.GetString("ModeType_ModeV", CultureManager.UICulture) + " " + sensorClassRM.GetString("CoeffText", CultureManager.UICulture) + " A = " + savedSensor.CalibrationCoefficientAModeV.ToString("F4") + Environment.NewLine);
                        writer.WriteComment(rm.GetString("ModeType_ModeV", CultureManager.UICulture) + " " + sensorClassRM.GetString("CoeffText", CultureManager.UICulture) + " B = " + savedSensor.CalibrationCoefficientBModeV.ToString("F4") + Environment.NewLine);
                        writer.WriteComment(rm.GetString("ModeType_ModeV", CultureManager.UICulture) + " " + sensorClassRM.GetString("CoeffText", CultureManager.UICulture) + " C = " + savedSensor.CalibrationCoefficientCModeV.ToString("F4") + Environment.NewLine);
                        writer.WriteComment(rm.GetString("ModeType_ModeE", CultureManager.UICulture) + " " + sensorClassRM.GetString("CoeffText", CultureManager.UICulture) + " A = " + savedSensor.CalibrationCoefficientAModeE.ToString("F4") + Environment.NewLine);
                        writer.WriteComment(rm.GetString("ModeType_ModeE", CultureManager.UICulture) + " " + sensorClassRM.GetString("CoeffText", CultureManager.UICulture) + " B = " + savedSensor.CalibrationCoefficientBModeE.ToString("F4") + Environment.NewLine);
                        writer.WriteComment(rm.GetString("ModeType_ModeE", CultureManager.UICulture) + " " + sensorClassRM.GetString("CoeffText", CultureManager.UICulture) + " C = " + savedSensor.CalibrationCoefficientCModeE.ToString("F4") + Environment.NewLine);
                        writer.WriteComment(rm.GetString("ModeType_ModeI", CultureManager.UICulture) + " " + sensorClassRM.GetString("CoeffText", CultureManager.UICulture) + " A = " + savedSensor.CalibrationCoefficientAModeI.ToString("F4") + Environment.NewLine);
                        writer.WriteComment(rm.GetString("ModeType_ModeI", CultureManager.UICulture) + " " + sensorClassRM.GetString("CoeffText", CultureManager.UICulture) + " B = " + savedSensor.CalibrationCoefficientBModeI.ToString("F4") + Environment.NewLine);
                        writer.WriteComment(rm.GetString("ModeType_ModeI", CultureManager.UICulture) + " " + sensorClassRM.GetString("CoeffText", CultureManager.UICulture) + " C = " + savedSensor.CalibrationCoefficientCModeI.ToString("F4") + Environment.NewLine);
                        // The calibration table and the CalibrationData points are produced only
                        // when savedSensor.IsHS0102() returns true. For any other sensor,
                        // CalibrationDataToSave is set to null, which leaves the CalibrationData
                        // element empty.
                        if (savedSensor.IsHS0102())
                        {
                            writer.WriteComment(rm.GetString("CalibrationTableText", CultureManager.UICulture) + Environment.NewLine);
                            writer.WriteComment(rm.GetString("SampleTimeText", CultureManager.UICulture) + "\t" + 
                                rm.GetString("ModeType_ModeF", CultureManager.UICulture) + "\t" + 
                                rm.GetString("ModeType_ModeA", CultureManager.UICulture) + "\t" +
                                rm.GetString("ModeType_ModeV", CultureManager.UICulture) + "\t" + 
                                rm.GetString("ModeType_ModeE", CultureManager.UICulture) + "\t" + 
                                rm.GetString("ModeType_ModeI", CultureManager.UICulture) + "\t" + 
                                rm.GetString("MoistureText", CultureManager.UICulture) + "\t" +
                                rm.GetString("IncludeText", CultureManager.UICulture) + "\t" + 
                                rm.GetString("NoteText", CultureManager.UICulture) + "\t" + Environment.NewLine);
                            // Online, the locally converted points are discarded and the proxy's
                            // list for this ID is written instead. Offline backups therefore carry
                            // the calibration view model's points, and online backups carry the
                            // proxy's.
                            if (!this.IsOfflineConnection)
                            {
                                CalibrationDataToSave = this.sensorProxy.GetAllCalibrationPoints(savedSensor.ID,0).ToList(); //NB. Call method where CalibrationDataSetNumber has no effect on calibration used.
                            }
                            // One tab-separated comment line per point, written for every point
                            // whatever its Include flag; the flag only chooses the localized true
                            // or false text. SampleTime is turned back into a date: 1530 minutes
                            // gives "02/01/2000 01:30", with "/" replaced by the current culture's
                            // date separator.
                            foreach (CalibrationRecord calibrationPoint in CalibrationDataToSave)
                            {
                                if (calibrationPoint.Include == true)
                                {
                                    writer.WriteComment(
                                    (new DateTime(2000, 1, 1)).AddMinutes(calibrationPoint.SampleTime).ToString("dd/MM/yyyy HH:mm") + "\t" +
                                    calibrationPoint.ModeF.ToString("F2") + "\t" +
                                    calibrationPoint.ModeA.ToString("F2") + "\t" +
                                    calibrationPoint.ModeV.ToString("F2") + "\t" +
                                    calibrationPoint.ModeE.ToString("F2") + "\t" +
                                    calibrationPoint.ModeI.ToString("F2") + "\t" +
                                    calibrationPoint.Moisture.ToString("F2") + "\t" +
                                    rm.GetString("TrueText", CultureManager.UICulture) + "\t" +
                                    calibrationPoint.Note + Environment.NewLine);
                                }
                                else
                                {
                                    writer.WriteComment(
                                    (new DateTime(2000, 1, 1)).AddMinutes(calibrationPoint.SampleTime).ToString("dd/MM/yyyy HH:mm") + "\t" +
                                    calibrationPoint.ModeF.ToString("F2") + "\t" +
                                    calibrationPoint.ModeA.ToString("F2") + "\t" +
                                    calibrationPoint.ModeV.ToString("F2") + "\t" +
                                    calibrationPoint.ModeE.ToString("F2") + "\t" +
                                    calibrationPoint.ModeI.ToString("F2") + "\t" +
                                    calibrationPoint.Moisture.ToString("F2") + "\t" +
                                    rm.GetString("FalseText", CultureManager.UICulture) + "\t" +
                                    calibrationPoint.Note + Environment.NewLine);
                                }
                            }
                        }
                        else
                        {
                            CalibrationDataToSave = null;
                        }

                        // Output, input and averaging settings are written as "label = value"
                        // comments. Labels come from the SensorClass resources, and Sensor's
                        // static helpers turn stored codes into localized text.
                        writer.WriteComment(sensorClassRM.GetString("AnalogueText", CultureManager.UICulture) + " " + sensorClassRM.GetString("OutputText", CultureManager.UICulture) + Environment.NewLine);
                        writer.WriteComment(sensorClassRM.GetString("OPTypeText", CultureManager.UICulture) + " = " + Sensor.GetOPTypeText(savedSensor.ConfigOutputType, CultureManager.UICulture) + Environment.NewLine);
                        writer.WriteComment(sensorClassRM.GetString("OPVarText", CultureManager.UICulture) + " 1 = " + Sensor.GetOPConfigStringExtention(savedSensor.ConfigOutputVariable, CultureManager.UICulture) + Environment.NewLine);
                        // The output mode codes are cast to Sensor.Mode and passed through
                        // GetModeString, so a code matching no mode appears as an empty value.
                        writer.WriteComment(sensorClassRM.GetString("OPVarText", CultureManager.UICulture) + " 1 " + sensorClassRM.GetString("ModeText", CultureManager.UICulture) + " = " + this.GetModeString((Sensor.Mode)savedSensor.ConfigOutput1VariableMode) + Environment.NewLine);
                        writer.WriteComment(sensorClassRM.GetString("OPVarText", CultureManager.UICulture) + " 2 = " + Sensor.GetOPConfigStringExtention(savedSensor.ConfigOutput2Variable, CultureManager.UICulture) + Environment.NewLine);
                        writer.WriteComment(sensorClassRM.GetString("OPVarText", CultureManager.UICulture) + " 2 " + sensorClassRM.GetString("ModeText", CultureManager.UICulture) + " = " + this.GetModeString((Sensor.Mode)savedSensor.ConfigOutput2VariableMode) + Environment.NewLine);
                        writer.WriteComment(sensorClassRM.GetString("HighText", CultureManager.UICulture) + " % = " + savedSensor.ConfigOutputHighMoisture.ToString("F2") + Environment.NewLine);
                        writer.WriteComment(sensorClassRM.GetString("LowText", CultureManager.UICulture) + " % = " + savedSensor.ConfigOutputLowMoisture.ToString("F2") + Environment.NewLine);
                        writer.WriteComment(sensorClassRM.GetString("ConfigMaterialTemperatureLowAlarm", CultureManager.UICulture) + " = " + savedSensor.ConfigMaterialTempLowAlarm.ToString("F2") + Environment.NewLine);
                        writer.WriteComment(sensorClassRM.GetString("ConfigMaterialTemperatureHighAlarm", CultureManager.UICulture) + " = " + savedSensor.ConfigMaterialTempHighAlarm.ToString("F2") + Environment.NewLine);

                        writer.WriteComment(sensorClassRM.GetString("DigitalText", CultureManager.UICulture) + " " + sensorClassRM.GetString("InputText", CultureManager.UICulture) + "/" + sensorClassRM.GetString("OutputText", CultureManager.UICulture) + Environment.NewLine);
                        writer.WriteComment(sensorClassRM.GetString("Input1UseText", CultureManager.UICulture) + " = " + Sensor.GetInput1Use(savedSensor.ConfigInputUse, CultureManager.UICulture) + Environment.NewLine);
                        writer.WriteComment(sensorClassRM.GetString("Input2UseText", CultureManager.UICulture) + " = " + Sensor.GetIO2Use(savedSensor.ConfigIO2Use, CultureManager.UICulture) + Environment.NewLine);

                        writer.WriteComment(sensorClassRM.GetString("AveragingText", CultureManager.UICulture) + Environment.NewLine);
                        writer.WriteComment(sensorClassRM.GetString("MoistureText", CultureManager.UICulture) + " " + sensorClassRM.GetString("LowText", CultureManager.UICulture) + " = " + savedSensor.AverageIncludeLow.ToString("F2") + Environment.NewLine);
                        writer.WriteComment(sensorClassRM.GetString("MoistureText", CultureManager.UICulture) + " " + sensorClassRM.GetString("HighText", CultureManager.UICulture) + " = " + savedSensor.AverageIncludeHigh.ToString("F2") + Environment.NewLine);
                        writer.WriteComment(sensorClassRM.GetString("UnscaledText", CultureManager.UICulture) + " " + sensorClassRM.GetString("LowText", CultureManager.UICulture) + " = " + savedSensor.UnscaledIncludeLow.ToString("F2") + Environment.NewLine);
                        writer.WriteComment(sensorClassRM.GetString("UnscaledText", CultureManager.UICulture) + " " + sensorClassRM.GetString("HighText", CultureManager.UICulture) + " = " + savedSensor.UnscaledIncludeHigh.ToString("F2") + Environment.NewLine);

                        writer.WriteComment(sensorClassRM.GetString("AvgHoldText", CultureManager.UICulture) + " " + sensorClassRM.GetString("DelayText", CultureManager.UICulture) + " = " + Sensor.GetAverageHoldDelay(savedSensor.AverageHoldDelay, CultureManager.UICulture) + Environment.NewLine);
                        writer.WriteComment(sensorClassRM.GetString("ConfigAutotrackTime", CultureManager.UICulture) + " = " + savedSensor.AutotrackTime.ToString() + Environment.NewLine);
                        writer.WriteComment(sensorClassRM.GetString("ConfigAutotrackDeviationThreshold", CultureManager.UICulture) + " = " + savedSensor.AutotrackDeviationThreshold.ToString() + Environment.NewLine);

                        writer.WriteComment(sensorClassRM.GetString("SigProcText", CultureManager.UICulture) + Environment.NewLine);
                        writer.WriteComment(sensorClassRM.GetString("UnscaledType", CultureManager.UICulture) + " 1 = " + Sensor.GetMeasurementModeStringExtention(savedSensor.UnscaledType, CultureManager.UICulture) + Environment.NewLine);
                        writer.WriteComment(sensorClassRM.GetString("UnscaledType", CultureManager.UICulture) + " 2 = " + Sensor.GetMeasurementModeStringExtention(savedSensor.UnscaledType2, CultureManager.UICulture) + Environment.NewLine);
                        writer.WriteComment(sensorClassRM.GetString("AveragingModeText", CultureManager.UICulture) + " = " + Sensor.GetAveragingModeStringExtention(savedSensor.ConfigAveragingMode, CultureManager.UICulture) + Environment.NewLine);
                        writer.WriteComment(sensorClassRM.GetString("FiltTimeText", CultureManager.UICulture) + " = " + Sensor.GetSmoothingTime(savedSensor.SmoothingTime, CultureManager.UICulture) + Environment.NewLine);
                        writer.WriteComment(sensorClassRM.GetString("SlewRateText", CultureManager.UICulture) + " + = " + Sensor.GetSlewRateStringExtension(savedSensor.PositiveSlew, CultureManager.UICulture) + Environment.NewLine);
                        writer.WriteComment(sensorClassRM.GetString("SlewRateText", CultureManager.UICulture) + " - = " + Sensor.GetSlewRateStringExtension(savedSensor.NegativeSlew, CultureManager.UICulture) + Environment.NewLine);
                        writer.WriteComment(sensorClassRM.GetString("DSPText", CultureManager.UICulture) + " = " + Sensor.GetDSPType(savedSensor.DSPType, CultureManager.UICulture) + Environment.NewLine);
                        writer.WriteComment(sensorClassRM.GetString("FilterInclude", CultureManager.UICulture) + " = " + savedSensor.FilterInclude.ToString() + Environment.NewLine);
                        writer.WriteComment(sensorClassRM.GetString("ConfigOrbiterArmType", CultureManager.UICulture) + " = " + Sensor.GetOrbiterArmType(savedSensor.ConfigOrbArmType, Thread.CurrentThread.CurrentUICulture) + Environment.NewLine);
                        writer.WriteComment(sensorClassRM.GetString("OrbiterArmID", CultureManager.UICulture) + " = " + savedSensor.OrbiterArmID + Environment.NewLine);
                        writer.WriteComment(sensorClassRM.GetString("ConfigCalibrationType", CultureManager.UICulture) + " = " + Sensor.GetCalibrationType(savedSensor.ConfigCalibrationType, Thread.CurrentThread.CurrentUICulture) + Environment.NewLine);

                        writer.WriteComment(sensorClassRM.GetString("WaterText", CultureManager.UICulture) + " " + sensorClassRM.GetString("FrequencyText", CultureManager.UICulture) + " = " + savedSensor.FrequencyWaterCalibration.ToString("F2") + Environment.NewLine);
                        writer.WriteComment(sensorClassRM.GetString("AirText", CultureManager.UICulture) + " " + sensorClassRM.GetString("FrequencyText", CultureManager.UICulture) + " = " + savedSensor.FrequencyAirCalibration.ToString("F2") + Environment.NewLine);
                        writer.WriteComment(sensorClassRM.GetString("WaterText", CultureManager.UICulture) + " " + sensorClassRM.GetString("AmplitudeText", CultureManager.UICulture) + " = " + savedSensor.AmplitudeWaterCalibration.ToString("F2") + Environment.NewLine);
                        writer.WriteComment(sensorClassRM.GetString("AirText", CultureManager.UICulture) + " " + sensorClassRM.GetString("AmplitudeText", CultureManager.UICulture) + " = " + savedSensor.AmplitudeAirCalibration.ToString("F2") + Environment.NewLine);

                        writer.WriteComment(sensorClassRM.GetString("ElectronicsTemperatureOffset", CultureManager.UICulture) + " = " + savedSensor.ElectronicsTemperatureOffset.ToString("F4") + Environment.NewLine);
                        writer.WriteComment(sensorClassRM.GetString("ElectronicsFrequencyCoefficient", CultureManager.UICulture) + " = " + savedSensor.ElectronicsFrequencyCoefficient.ToString("F4") + Environment.NewLine);
                        writer.WriteComment(sensorClassRM.GetString("ElectronicsAmplitudeCoefficient", CultureManager.UICulture) + " = " + savedSensor.ElectronicsAmplitudeCoefficient.ToString("F4") + Environment.NewLine);
                        writer.WriteComment(sensorClassRM.GetString("ResonatorTemperatureOffset", CultureManager.UICulture) + " = " + savedSensor.ResonatorTemperatureOffset.ToString("F4") + Environment.NewLine);
                        writer.WriteComment(sensorClassRM.GetString("ResonatorFrequencyCoefficient", CultureManager.UICulture) + " = " + savedSensor.ResonatorFrequencyCoefficient.ToString("F4") + Environment.NewLine);
                        writer.WriteComment(sensorClassRM.GetString("ResonatorAmplitudeCoefficient", CultureManager.UICulture) + " = " + savedSensor.ResonatorAmplitudeCoefficient.ToString("F4") + Environment.NewLine);
                        writer.WriteComment(sensorClassRM.GetString("MaterialTemperatureOffset", CultureManager.UICulture) + " = " + savedSensor.MaterialTemperatureOffset.ToString("F4") + Environment.NewLine);
                        writer.WriteComment(sensorClassRM.GetString("MaterialFrequencyCoefficient", CultureManager.UICulture) + " = " + savedSensor.MaterialFrequencyCoefficient.ToString("F4") + Environment.NewLine);
                        writer.WriteComment(sensorClassRM.GetString("MaterialAmplitudeCoefficient", CultureManager.UICulture) + " = " + savedSensor.MaterialAmplitudeCoefficient.ToString("F4") + Environment.NewLine);

                        // The temperatures are concatenated without a format string, so they
                        // appear in their default string form rather than with fixed decimals.
                        writer.WriteComment(sensorClassRM.GetString("MinText", CultureManager.UICulture) + " " + sensorClassRM.GetString("TemperatureText", CultureManager.UICulture) + " = " + savedSensor.MinimumTemperature + Environment.NewLine);
                        writer.WriteComment(sensorClassRM.GetString("MaxText", CultureManager.UICulture) + " " + sensorClassRM.GetString("TemperatureText", CultureManager.UICulture) + " = " + savedSensor.MaximumTemperature + Environment.NewLine);

                        // Write Configuration File.
                        foreach (PropertyInfo pInfo in typeof(SensorConfiguration).GetProperties())
                        {
                            // Each public property of SensorConfiguration becomes an element named
                            // after it, with the value read from the runtime object's property of
                            // the same name. The value is converted before WriteElementString
                            // runs, so a null value or a failing getter throws before anything is
                            // written. The catch then writes that element once with empty content.
                            try
                            {
                                object result = savedSensor.GetType().GetProperty(pInfo.Name).GetValue(savedSensor, null);
                                writer.WriteElementString(pInfo.Name, result.ToString());
                            }
                            catch
                            {
                                writer.WriteElementString(pInfo.Name, String.Empty);
                            }
                        }
                        writer.WriteEndElement(); // Info + Config Data.

                        // Always written. Points become Point0, Point1 and so on in list order,
                        // with each field in its default ToString form.
                        writer.WriteStartElement("CalibrationData");
                        if (CalibrationDataToSave != null)
                        {
                            int CalibrationDataCount = 0; 
                            foreach (CalibrationRecord calibrationPoint in CalibrationDataToSave) 
                            {
                                writer.WriteStartElement("Point" + CalibrationDataCount);
                                writer.WriteElementString("SampleTime", calibrationPoint.SampleTime.ToString());
                                writer.WriteElementString("ModeF", calibrationPoint.ModeF.ToString());
                                writer.WriteElementString("ModeA", calibrationPoint.ModeA.ToString());
                                writer.WriteElementString("ModeV", calibrationPoint.ModeV.ToString());
                                writer.WriteElementString("ModeE", calibrationPoint.ModeE.ToString());
                                writer.WriteElementString("ModeI", calibrationPoint.ModeI.ToString());
                                writer.WriteElementString("Moisture", calibrationPoint.Moisture.ToString());
                                writer.WriteElementString("Include", calibrationPoint.Include.ToString());
                                writer.WriteElementString("Note", calibrationPoint.Note.ToString());
                                writer.WriteEndElement();
                                CalibrationDataCount++;
                            }
                        }
                        writer.WriteEndElement(); // CalibrationData.

                        // Each entry held in DiagnosticsViewModel.SensorEventEntries at this
                        // moment becomes Record0, Record1 and so on. The event flags are nested
                        // under EventDescription, with the counters after it. Element names match
                        // the entry's member names as spelled, including ResestCause, which is
                        // stored as its integer value.
                        writer.WriteStartElement("EventLogData");
                        int EventLogCount = 0;
                        // Sensor Event Log.
                        foreach (EventLogEventEntry eventEntry in DiagnosticsViewModel.SensorEventEntries)
                        {
                            writer.WriteStartElement("Record" + EventLogCount);
                            writer.WriteElementString("MinutesRun", eventEntry.MinutesRun.ToString());
                            writer.WriteStartElement("EventDescription");
                            writer.WriteElementString("DataInvalid", eventEntry.EventDescription.DataInvalid.ToString());
                            writer.WriteElementString("Unreliable", eventEntry.EventDescription.Unreliable.ToString());
                            writer.WriteElementString("Offscale", eventEntry.EventDescription.Offscale.ToString());
                            writer.WriteElementString("SensorTooHot", eventEntry.EventDescription.SensorTooHot.ToString());
                            writer.WriteElementString("SensorTooCold", eventEntry.EventDescription.SensorTooCold.ToString());
                            writer.WriteElementString("AutoTrackStatus", eventEntry.EventDescription.AutoTrackStatus.ToString());
                            writer.WriteElementString("MaterialTemperatureTooHot", eventEntry.EventDescription.MaterialTemperatureTooHot.ToString());
                            writer.WriteElementString("MaterialTemperatureTooCold", eventEntry.EventDescription.MaterialTemperatureTooCold.ToString());
                            writer.WriteElementString("CalibrationOutOfRange", eventEntry.EventDescription.CalibrationOutOfRange.ToString());
                            writer.WriteElementString("FrequencyOrAmplitudeOutOfRange", eventEntry.EventDescription.FrequencyOrAmplitudeOutOfRange.ToString());
                            writer.WriteElementString("InternalSupplyVoltageOutOfTolerance", eventEntry.EventDescription.InternalSupplyVoltageOutOfTolerance.ToString());
                            writer.WriteElementString("RFRecalibrationError", eventEntry.EventDescription.RFRecalibrationError.ToString());
                            writer.WriteEndElement();
                            writer.WriteElementString("CorruptCount", eventEntry.CorruptCount.ToString());
                            writer.WriteElementString("FlashWrites", eventEntry.FlashWrites.ToString());
                            writer.WriteElementString("ResetCount", eventEntry.ResetCount.ToString());
                            writer.WriteElementString("ResestCause", Convert.ToInt32(eventEntry.ResestCause).ToString());
                            writer.WriteEndElement();
                            EventLogCount++;
                        }
                        writer.WriteEndElement(); // EventLogData.

                        // WriteFullEndElement closes the root with an explicit end tag. Leaving
                        // the using block disposes the writer, which flushes and closes the file.
                        writer.WriteFullEndElement(); //DalvevioSensorBackup.
                        writer.WriteEndDocument();
                    }
                }
            }
        }

        #endregion Backup Sensor to File

        #region Sensor Update Code.

        /// <summary>
        /// Only a message for this sensor ID changes the tab title. The title is rebuilt from the
        /// message's address and name with the constructor's suffix rule; for example, address 7
        /// and name Dryer in an offline read-only session give "7:Dryer - " followed by
        /// OfflineText.
        /// </summary>
        [MVVMFramework.MediatorMessageSink("UpdateSensorDetailsRequest", ParameterType = typeof(SensorConfiguration))]
        public void UpdateSensorDetailsRequest(SensorConfiguration nodeToUpdate)
        {
            if (this.sensor.ID == nodeToUpdate.ID)
            {
                this.DisplayName = nodeToUpdate.SensorAddress + ":" + nodeToUpdate.SensorName;
                if ((this.IsOfflineConnection) && (this.IsEdittable == false))
                {
                    this.DisplayName += " - " + rm.GetString("OfflineText");
                }
                else if ((this.IsOfflineConnection) && (this.IsEdittable == true))
                {
                    this.DisplayName += " - " + rm.GetString("SensorConfigurationEditorText");
                }
            }
        }

        /// <summary>
        /// Sets this.Connected to true, where the sensor matches what is being updated.
        /// </summary>
        /// <param name="nodeToUpdate"></param>
        [MVVMFramework.MediatorMessageSink("SensorIsConnected", ParameterType = typeof(SensorConfiguration))]
        public void SensorIsConnected(SensorConfiguration nodeToUpdate)
        {
            // Ignored for offline sessions and for other sensor IDs, so an offline workspace keeps
            // the IsConnected value set by the constructor.
            if (this.sensor.ID == nodeToUpdate.ID && !IsOfflineConnection)
            {
                this.IsConnected = true;
            }
        }

       /// <summary>
        /// Sets this.Connected to false, where the sensor matches what is being updated.
        /// This indicates to the user as soon as possible, if a sensor has lost communications.
        /// </summary>
        /// <param name="nodeToUpdate"></param>
        [MVVMFramework.MediatorMessageSink("SensorIsOffLine", ParameterType = typeof(SensorConfiguration))]
        public void SensorIsOffline(SensorConfiguration nodeToUpdate)
        {
            // After marking this sensor disconnected, the handler polls address 16 on the same
            // endpoint. CanUpgrade becomes true only when a reply comes back whose Name is exactly
            // "Upgrade Required"; no reply, or any other name, clears it. The requery that follows
            // refreshes UpgradeFirmwareCommand, whose CanExecute reads CanUpgrade.
            if (this.sensor.ID == nodeToUpdate.ID && !IsOfflineConnection)
            {
                this.IsConnected = false;
                HydroLink.SensorInfo? sensorInformation;
                // This call runs on the thread that delivered the message, and it needs the
                // non-null proxy from the full constructor.
                sensorInformation = this.sensorProxy.GetSensorInfo(this.NetworkAddress, 16, 1000);
                if (sensorInformation.HasValue && (sensorInformation.Value.Name != null) && (sensorInformation.Value.Name == "Upgrade Required"))
                {
                    this.CanUpgrade = true;
                }
                else
                {
                    this.CanUpgrade = false;
                }
                CommandManager.InvalidateRequerySuggested();
            }
        }

        #endregion Sensor Update Code.

        #region Sensor Status Update Code.

        /// <summary>
        /// For this sensor only, restarts the load worker of each configuration child whose worker
        /// is not busy, then reinitializes the calibration view model. A busy worker is left
        /// running instead of being started a second time.
        /// </summary>
        [MVVMFramework.MediatorMessageSink("SensorRestored", ParameterType = typeof(SensorConfiguration))]
        public void SensorRestored(SensorConfiguration nodeToUpdate)
        {
            if (this.sensor.ID == nodeToUpdate.ID)
            {
                if (!this.DetailsViewModel.loadSensorWorker.IsBusy)
                {
                    this.DetailsViewModel.loadSensorWorker.RunWorkerAsync();
                }
                if (!this.ConfigIOViewModel.loadSensorWorker.IsBusy)
                {
                    this.ConfigIOViewModel.loadSensorWorker.RunWorkerAsync();
                }
                if (!this.SignalProcessingViewModel.loadSensorWorker.IsBusy)
                {
                    this.SignalProcessingViewModel.loadSensorWorker.RunWorkerAsync();
                }
                if (!this.AveragingAndAutotrackViewModel.loadSensorWorker.IsBusy)
                {
                    this.AveragingAndAutotrackViewModel.loadSensorWorker.RunWorkerAsync();
                }
                if (!this.SignalCalibrationViewModel.loadSensorWorker.IsBusy)
                {
                    this.SignalCalibrationViewModel.loadSensorWorker.RunWorkerAsync();
                }
                this.CalibrationVM.Initialize();
            }
        }

        #endregion Sensor Status Update Code.

        #region Workspace Message Code.

        /// <summary>
        /// Any change of active workspace stops diagnostics updates, whichever workspace the
        /// message names, including this one.
        /// </summary>
        [MVVMFramework.MediatorMessageSink("ActiveWorkspaceChanged", ParameterType = typeof(MVVMFramework.WorkspaceViewModel))]
        private void WorkspaceChanged(MVVMFramework.WorkspaceViewModel workspace)
        {
            this.DiagnosticsViewModel.StopAllUpdates();
        }

        /// <summary>
        /// Reacts the same way when any view model closes. It is virtual, so a subclass can replace
        /// it.
        /// </summary>
        [MVVMFramework.MediatorMessageSink("ViewModelClosed", ParameterType = typeof(MVVMFramework.WorkspaceViewModel))]
        public virtual void ViewModelClosed(MVVMFramework.WorkspaceViewModel workspace)
        {
            this.DiagnosticsViewModel.StopAllUpdates();
        }
        #endregion Workspace Message Code.

        #endregion Functions.

        #endregion Configuration View Models.
    }
}
