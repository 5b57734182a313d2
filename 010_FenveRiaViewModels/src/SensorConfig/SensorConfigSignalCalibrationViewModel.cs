/*
 * Backs a screen that edits a sensor's signal calibration: the orbiter arm type, the air and water
 * frequency and amplitude reference values, and the temperature offsets and coefficients for the
 * electronics, resonator and material. Each editable value has its own property.
 * DiscardConfiguration fills these properties from initialSensorConfiguration, and CanSave
 * compares them against it, so that object is the shared baseline that saving, discarding and
 * reloading all read and overwrite. Three BackgroundWorkers keep sensor calls off the UI thread:
 * two average ten resonator readings into the air or water values, and one starts an on-sensor
 * auto-calibration and polls its status for up to thirty seconds. The Can* properties stop these
 * jobs from overlapping and gate them on offline mode, the "DEMO" sensor ID and the sensor's
 * custom configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SensorCommunication.Contracts;
using MVVMFramework;
using System.ComponentModel;
using System.Timers;
using System.Windows.Input;
using DrWPF.Windows.Data;
using Infralution.Localization.Wpf;
using System.Resources;
using System.Reflection;
using System.Windows;

namespace FenveRia.ViewModels.SensorConfig
{
    /// <summary>
    /// The proxies (sensorProxy, dataProxy), the offline flags and initialSensorConfiguration come
    /// from SensorConfigViewModelBase; this class adds only the signal-calibration fields and the
    /// three sensor jobs.
    /// </summary>
    public class SensorConfigSignalCalibrationViewModel : SensorConfigViewModelBase
    {
        /// <summary>
        /// Holds one of the keys of OrbArmTypes as an int; CanAutoCal treats the value -99 as a
        /// special case.
        /// </summary>
        private int configOrbArmType = 0;
        private double frequencyWaterCalibration = 0;
        private double frequencyAirCalibration = 0;
        /// <summary>
        /// The two amplitude fields receive -99 instead of 0 when a measured average comes out
        /// exactly zero (see the worker completion handlers).
        /// </summary>
        private double amplitudeWaterCalibration = 0;
        private double amplitudeAirCalibration = 0;
        private double electronicsTemperatureOffset = 0.0;
        private double electronicsFrequencyCoefficient = 0.0;
        private double electronicsAmplitudeCoefficient = 0.0;
        private double resonatorTemperatureOffset = 0.0;
        private double resonatorFrequencyCoefficient = 0.0;
        private double resonatorAmplitudeCoefficient = 0.0;
        private double materialTemperatureOffset = 0.0;
        private double materialFrequencyCoefficient = 0.0;
        private double materialAmplitudeCoefficient = 0.0;
        
        private RelayCommand autoCalCommand;
        private RelayCommand updateAirCommand;
        private RelayCommand updateWaterCommand;
        private ObservableDictionary<int, string> orbArmTypes;
        /// <summary>
        /// Counts progress-timer ticks, one per second, during an auto-calibration run; it is reset
        /// to 0 before and after each run.
        /// </summary>
        private int autoCalProgress;
        /// <summary>
        /// Written by autoCalTimer on a timer thread and read by the polling loop in
        /// autocalSensorWorker_DoWork; it is reset to false at the start of every run so an earlier
        /// timeout cannot end a new run.
        /// </summary>
        private bool autocalTimeout;
        /// <summary>
        /// Both timers are created anew for each auto-calibration run and stopped when its polling
        /// loop ends.
        /// </summary>
        private Timer autoCalTimer;
        private Timer autoCalProgressTimer;
        /// <summary>
        /// Percent shown while the air or water average is being measured; the workers report 10
        /// through 90 in steps of 10.
        /// </summary>
        private int airReadingUpdate;
        private int waterReadingUpdate;
        /// <summary>
        /// Nothing in this class sets it back to false; DiscardConfiguration only ever switches it
        /// on.
        /// </summary>
        private bool isArmTypeEditable;
        /// <summary>
        /// Null, "FFFFFFFF" and other values each lead to a different branch in ArmTypeNotEditable.
        /// </summary>
        private string orbiterArmID = null;
        private string autoCalMessage;

        /// <summary>
        /// WorkerReportsProgress must be true, or the ReportProgress calls in the DoWork handlers
        /// and the progress timer would throw; ProgressChanged and RunWorkerCompleted are raised on
        /// the thread that started the worker, so those handlers can set bound properties directly.
        /// </summary>
        protected readonly BackgroundWorker autocalSensorWorker = new BackgroundWorker() { WorkerReportsProgress = true };
        protected readonly BackgroundWorker updateAirWorker = new BackgroundWorker() { WorkerReportsProgress = true };
        protected readonly BackgroundWorker updateWaterWorker = new BackgroundWorker() { WorkerReportsProgress = true };
        

        /// <summary>
        /// Shared by all instances; the strings come from the LanguageStrings resources embedded in
        /// this assembly.
        /// </summary>
        private static ResourceManager rm = new ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", Assembly.GetExecutingAssembly());

        #region Constuctors
        public SensorConfigSignalCalibrationViewModel(Guid SiteID, string EndpointAddress, SensorConfiguration Sensor, 
            DatabasePersistenceService.DataPersistenceClient DatabaseProxy,
            FenveRia.ViewModels.SensorNetworkServiceProxy.SensorNetworkServiceClient SensorNetworkProxy,
            bool IsOfflineConnection,
            bool isEdittable)
            : base(SiteID, EndpointAddress, Sensor, DatabaseProxy, SensorNetworkProxy, IsOfflineConnection, isEdittable)
        {
            // The handlers are attached once, before any command can call RunWorkerAsync, so every
            // run gets its progress and completion callbacks.
            this.autocalSensorWorker.DoWork += new DoWorkEventHandler(autocalSensorWorker_DoWork);
            this.autocalSensorWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(autocalSensorWorker_RunWorkerCompleted);
            this.autocalSensorWorker.ProgressChanged += new ProgressChangedEventHandler(autocalSensorWorker_ProgressChanged);
            this.updateAirWorker.DoWork += new DoWorkEventHandler(updateAirWorker_DoWork);
            this.updateAirWorker.ProgressChanged += new ProgressChangedEventHandler(updateAirWorker_ProgressChanged);
            this.updateAirWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(updateAirWorker_RunWorkerCompleted);
            this.updateWaterWorker.DoWork += new DoWorkEventHandler(updateWaterWorker_DoWork);
            this.updateWaterWorker.ProgressChanged += new ProgressChangedEventHandler(updateWaterWorker_ProgressChanged);
            this.updateWaterWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(updateWaterWorker_RunWorkerCompleted);

            //Initialize Orbiter Arm Types available for the system
            OrbArmTypes = new ObservableDictionary<int, string>();
            // The keys are the arm type codes that ConfigOrbArmType stores; the labels are looked
            // up once, in the UI culture current at construction.
            OrbArmTypes.Add(16, rm.GetString("ConfigOrbiterArmType_ORBA1", CultureManager.UICulture));
            OrbArmTypes.Add(32, rm.GetString("ConfigOrbiterArmType_ORBA2560", CultureManager.UICulture));
            OrbArmTypes.Add(33, rm.GetString("ConfigOrbiterArmType_ORBA2700", CultureManager.UICulture));
            OrbArmTypes.Add(34, rm.GetString("ConfigOrbiterArmType_ORBA21200", CultureManager.UICulture));
            OrbArmTypes.Add(35, rm.GetString("ConfigOrbiterArmType_ORBA21420", CultureManager.UICulture));

            // An editable offline session works on the configuration object it was given, unless
            // that object is the "DEMO" sensor; every other case loads the stored configuration by
            // ID from the database.
            if (this.IsOfflineConnection == true && this.IsEdittable && Sensor.ID != "DEMO")
            {
                InitialSensorConfiguration = Sensor;
            }
            else
            {
                InitialSensorConfiguration = this.dataProxy.GetSensorConfig(Sensor.ID);
            }
            // If the database has no record for this ID, the configuration passed in becomes the
            // baseline, so later code never dereferences a null initialSensorConfiguration.
            if (InitialSensorConfiguration == null)
            {
                InitialSensorConfiguration = Sensor;
            }
            // This must run last: it copies the chosen baseline into every bound property and may
            // write the baseline back to the database.
            DiscardConfiguration();
        }
        #endregion Constuctors

        public int AirReadingUpdate
        {
            get
            {
                return airReadingUpdate;
            }
            set
            {
                airReadingUpdate = value;
                OnPropertyChanged("AirReadingUpdate");
            }
        }

        /// <summary>
        /// Averages ten compensated readings from the sensor's resonator so the result is less
        /// noisy than a single sample; the result goes back as a double array in the order
        /// frequency, then amplitude.
        /// </summary>
        void updateAirWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            DiagnosticsData diagnostics = sensorProxy.GetSensorResonatorParameters(initialSensorConfiguration.ID);
            double frequency = diagnostics.CompensatedFrequency;
            double amplitude = diagnostics.CompensatedAmplitude;

            // The first reading is taken before the loop, so iterations 1 to 9 make ten readings
            // in all, and progress climbs 10, 20, ..., 90.
            for( int iter = 1; iter < 10; iter++)
            {
                diagnostics = sensorProxy.GetSensorResonatorParameters(initialSensorConfiguration.ID);
                frequency += diagnostics.CompensatedFrequency;
                amplitude += diagnostics.CompensatedAmplitude;

                updateAirWorker.ReportProgress( iter * 10 );
            }

            // Dividing by 10 matches the ten readings; for example, frequencies summing to 1002.0
            // give an average of 100.2.
            e.Result = new double[]
            {   
                frequency / 10.0f, 
                amplitude / 10.0f
            };
        }

        void updateAirWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            AirReadingUpdate = e.ProgressPercentage;
        }

        void updateAirWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // When a sensor call throws, the air values stay as they were; the requery still runs
            // so the buttons disabled by IsBusy come back.
            if (e.Error != null)
            {
                CommandManager.InvalidateRequerySuggested();
                return;
            }
            // The worker's double array is read as a sequence and turned into a list; index 0 is
            // frequency and index 1 is amplitude.
            List<double> resultList = (e.Result as IEnumerable<double>).ToList<double>();
            // An average amplitude of exactly 0 is stored as -99 rather than 0.
            AmplitudeAirCalibration = resultList[1] == 0 ? -99 : resultList[1];
            FrequencyAirCalibration = resultList[0];
            // IsBusy is not a bound property, so WPF is told here to ask every command's
            // CanExecute again and re-enable the update and auto-calibration buttons.
            CommandManager.InvalidateRequerySuggested();
        }

        public int WaterReadingUpdate
        {
            get
            {
                return waterReadingUpdate;
            }
            set
            {
                waterReadingUpdate = value;
                OnPropertyChanged("WaterReadingUpdate");
            }
        }

        public bool IsArmTypeEditable
        {
            get
            {
                return isArmTypeEditable;
            }
            set
            {
                isArmTypeEditable = value;
                OnPropertyChanged("IsArmTypeEditable");
            }
        }

        public ObservableDictionary<int, string> OrbArmTypes
        {
            get
            {
                return orbArmTypes;
            }
            set
            {
                orbArmTypes = value;
                OnPropertyChanged("OrbArmTypes");
            }
        }

        /// <summary>
        /// Does the same ten-reading average as the air worker, but feeds the water values; the air
        /// and water averages differ only in the medium the sensor is in at the time.
        /// </summary>
        void updateWaterWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            DiagnosticsData diagnostics = sensorProxy.GetSensorResonatorParameters(initialSensorConfiguration.ID);
            double frequency = diagnostics.CompensatedFrequency;
            double amplitude = diagnostics.CompensatedAmplitude;

            for (int iter = 1; iter < 10; iter++)
            {
                diagnostics = sensorProxy.GetSensorResonatorParameters(initialSensorConfiguration.ID);
                frequency += diagnostics.CompensatedFrequency;
                amplitude += diagnostics.CompensatedAmplitude;

                // Progress goes to WaterReadingUpdate through updateWaterWorker_ProgressChanged,
                // 10 through 90.
                updateWaterWorker.ReportProgress(iter * 10);
            }

            e.Result = new double[]
            {   
                frequency / 10.0f, 
                amplitude / 10.0f
            };
        }

        void updateWaterWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            WaterReadingUpdate = e.ProgressPercentage;
        }

        void updateWaterWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // On failure the water values stay as they were; the requery still re-enables the
            // commands.
            if (e.Error != null)
            {
                CommandManager.InvalidateRequerySuggested();
                return;
            }
            List<double> resultList = ((double[])e.Result).ToList<double>();
            // As for air, an exact zero amplitude becomes -99.
            AmplitudeWaterCalibration = resultList[1] == 0 ? -99 : resultList[1];
            FrequencyWaterCalibration = resultList[0];
            CommandManager.InvalidateRequerySuggested();
        }

        public string OrbiterArmID
        {
            get
            {
                return orbiterArmID;
            }
            set
            {
                orbiterArmID = value;
                OnPropertyChanged("OrbiterArmID");
            }
        }

        public string AutoCalMessage
        {
            get
            {
                return autoCalMessage;
            }
            set
            {
                autoCalMessage = value;
                OnPropertyChanged("AutoCalMessage");
            }
        }

        /// <summary>
        /// Shows the percent computed by autoCalProgressTimer_Elapsed, for example "50%" after 15
        /// one-second ticks.
        /// </summary>
        void autocalSensorWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            AutoCalMessage = e.ProgressPercentage.ToString() + "%";
        }

        void autocalSensorWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Success needs both no exception and a final status of 1; DoWork has then already
            // reloaded initialSensorConfiguration from the sensor, and UpdateAirWaterCalValues
            // copies only its air and water values into the properties, so the other coefficients
            // keep their current values.
            if (e.Error == null && (int)e.Result == 1)
            {
                AutoCalMessage = rm.GetString("AutoCalSuccessfulText");
                UpdateAirWaterCalValues();
            }
            else
            {
                // Covers a thrown exception, a first status other than HS_RT_STATUS_NOTCALIB
                // (result 0) and a 30-second timeout with a last status other than 1.
                AutoCalMessage = rm.GetString("AutoCalFailedText");
            }
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Starts calibration on the sensor, then polls its status until it reports 1 or the
        /// 30-second timer fires; e.Result carries the last status, which the completion handler
        /// checks for 1.
        /// </summary>
        void autocalSensorWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Polling only happens when the start call answers HS_RT_STATUS_NOTCALIB; any other
            // answer ends the run at once with result 0.
            if (sensorProxy.ActionCalibrate(initialSensorConfiguration.ID) == SensorClass.Sensor.HS_STATUS.HS_RT_STATUS_NOTCALIB)
            {
                autocalTimeout = false;
                // 30000 ms bounds the polling loop; the Elapsed handler only sets a flag, so the
                // loop stops at its next check.
                autoCalTimer = new Timer(30000);
                autoCalTimer.Elapsed += new ElapsedEventHandler(autoCalTimer_Elapsed);
                autoCalTimer.Start();
                // A separate one-second timer drives the percent display, because the polling loop
                // reports no progress of its own.
                autoCalProgressTimer = new Timer(1000);
                autoCalProgressTimer.Elapsed += new ElapsedEventHandler(autoCalProgressTimer_Elapsed);
                autoCalProgress = 0;
                autoCalProgressTimer.Start();
                // int.TryParse leaves rt_status at 0 when the status text does not parse, so an
                // unreadable reply counts as not finished and polling goes on.
                int rt_status;
                do
                {
                    // If calibration is not successful, keep repeatedly requesting status for up to 30 seconds
                    int.TryParse(sensorProxy.ActionCalibrateStatus(initialSensorConfiguration.ID), out rt_status);
                } while (rt_status != 1 && !autocalTimeout);
                // Both timers are stopped before the result is set, so no tick reports progress
                // after the worker has finished.
                autoCalProgressTimer.Stop();
                autoCalProgress = 0;
                autoCalTimer.Stop();
                e.Result = rt_status;
                if (rt_status == 1)
                {
                    // Passing the field by ref lets the sensor proxy fill
                    // initialSensorConfiguration with the new calibration values that the
                    // completion handler then shows.
                    sensorProxy.GetSensorSignalCalibrationSettings(ref initialSensorConfiguration);
                }
            }
            else
            {
                e.Result = 0;
            }
        }

        /// <summary>
        /// Runs on a timer thread; the percent is ticks divided by 30 times 100, so tick 15 gives
        /// 50 and tick 30 gives 100, matching the 30-second timeout.
        /// </summary>
        void autoCalProgressTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            autoCalProgress++;
            double progress = Convert.ToDouble(autoCalProgress) / 30.0 * 100;
            this.autocalSensorWorker.ReportProgress(Convert.ToInt32(progress));
        }

        /// <summary>
        /// Only raises the flag; it does not interrupt a status call already under way.
        /// </summary>
        void autoCalTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            autocalTimeout = true;
        }

        public int ConfigOrbArmType
        {
            get
            {
                return configOrbArmType;
            }
            set
            {
                configOrbArmType = value;
                OnPropertyChanged("ConfigOrbArmType");
            }
        }

        public double FrequencyWaterCalibration
        {
            get
            {
                return frequencyWaterCalibration;
            }
            set
            {
                frequencyWaterCalibration = value;
                OnPropertyChanged("FrequencyWaterCalibration");
            }
        }

        public double FrequencyAirCalibration
        {
            get
            {
                return frequencyAirCalibration;
            }
            set
            {
                frequencyAirCalibration = value;
                OnPropertyChanged("FrequencyAirCalibration");
            }
        }

        public double AmplitudeWaterCalibration
        {
            get
            {
                return amplitudeWaterCalibration;
            }
            set
            {
                amplitudeWaterCalibration = value;
                OnPropertyChanged("AmplitudeWaterCalibration");
            }
        }

        public double AmplitudeAirCalibration
        {
            get
            {
                return amplitudeAirCalibration;
            }
            set
            {
                amplitudeAirCalibration = value;
                OnPropertyChanged("AmplitudeAirCalibration");
            }
        }

        public double ElectronicsTemperatureOffset
        {
            get
            {
                return electronicsTemperatureOffset;
            }
            set
            {
                electronicsTemperatureOffset = value;
                OnPropertyChanged("ElectronicsTemperatureOffset");
            }
        }

        public double ElectronicsFrequencyCoefficient
        {
            get
            {
                return electronicsFrequencyCoefficient;
            }
            set
            {
                electronicsFrequencyCoefficient = value;
                OnPropertyChanged("ElectronicsFrequencyCoefficient");
            }
        }

        public double ElectronicsAmplitudeCoefficient
        {
            get
            {
                return electronicsAmplitudeCoefficient;
            }
            set
            {
                electronicsAmplitudeCoefficient = value;
                OnPropertyChanged("ElectronicsAmplitudeCoefficient");
            }
        }

        public double ResonatorTemperatureOffset
        {
            get
            {
                return resonatorTemperatureOffset;
            }
            set
            {
                resonatorTemperatureOffset = value;
                OnPropertyChanged("ResonatorTemperatureOffset");
            }
        }

        public double ResonatorFrequencyCoefficient
        {
            get
            {
                return resonatorFrequencyCoefficient;
            }
            set
            {
                resonatorFrequencyCoefficient = value;
                OnPropertyChanged("ResonatorFrequencyCoefficient");
            }
        }

        public double ResonatorAmplitudeCoefficient
        {
            get
            {
                return resonatorAmplitudeCoefficient;
            }
            set
            {
                resonatorAmplitudeCoefficient = value;
                OnPropertyChanged("ResonatorAmplitudeCoefficient");
            }
        }

        public double MaterialTemperatureOffset
        {
            get
            {
                return materialTemperatureOffset;
            }
            set
            {
                materialTemperatureOffset = value;
                OnPropertyChanged("MaterialTemperatureOffset");
            }
        }

        public double MaterialFrequencyCoefficient
        {
            get
            {
                return materialFrequencyCoefficient;
            }
            set
            {
                materialFrequencyCoefficient = value;
                OnPropertyChanged("MaterialFrequencyCoefficient");
            }
        }

        public double MaterialAmplitudeCoefficient
        {
            get
            {
                return materialAmplitudeCoefficient;
            }
            set
            {
                materialAmplitudeCoefficient = value;
                OnPropertyChanged("MaterialAmplitudeCoefficient");
            }
        }

        #region SensorConfigViewModelBase Members
        /// <summary>
        /// False when every editable value equals the baseline or the sensor is the "DEMO" sensor;
        /// any single difference, such as a new air frequency from updateAirWorker, makes it true.
        /// </summary>
        public override bool CanSave
        {
            get 
            {
                if ((ConfigOrbArmType == initialSensorConfiguration.ConfigOrbArmType &&
                    FrequencyWaterCalibration == initialSensorConfiguration.FrequencyWaterCalibration &&
                    FrequencyAirCalibration == initialSensorConfiguration.FrequencyAirCalibration &&
                    AmplitudeWaterCalibration == initialSensorConfiguration.AmplitudeWaterCalibration &&
                    AmplitudeAirCalibration == initialSensorConfiguration.AmplitudeAirCalibration &&
                    ElectronicsTemperatureOffset == initialSensorConfiguration.ElectronicsTemperatureOffset && 
                    ElectronicsFrequencyCoefficient == initialSensorConfiguration.ElectronicsFrequencyCoefficient && 
                    ElectronicsAmplitudeCoefficient == initialSensorConfiguration.ElectronicsAmplitudeCoefficient && 
                    ResonatorTemperatureOffset == initialSensorConfiguration.ResonatorTemperatureOffset && 
                    ResonatorFrequencyCoefficient == initialSensorConfiguration.ResonatorFrequencyCoefficient && 
                    ResonatorAmplitudeCoefficient == initialSensorConfiguration.ResonatorAmplitudeCoefficient && 
                    MaterialTemperatureOffset == initialSensorConfiguration.MaterialTemperatureOffset && 
                    MaterialFrequencyCoefficient == initialSensorConfiguration.MaterialFrequencyCoefficient &&
                    MaterialAmplitudeCoefficient == initialSensorConfiguration.MaterialAmplitudeCoefficient) ||
                    initialSensorConfiguration.ID == "DEMO")
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Discard and Save are enabled together, since both only make sense when the values differ
        /// from the baseline.
        /// </summary>
        public override bool CanDiscard
        {
            get {return CanSave; }
        }

        /// <summary>
        /// The command is built on first access and then reused; its CanExecute reads CanAutoCal
        /// each time WPF requeries.
        /// </summary>
        public ICommand AutoCalCommand
        {
            get
            {
                if (this.autoCalCommand == null)
                {
                    this.autoCalCommand = new RelayCommand((param) =>
                    {
                        this.AutoCal();
                    },
                    (param) => this.CanAutoCal);
                }
                return this.autoCalCommand;
            }
        }

        /// <summary>
        /// A sensor with the CIC custom configuration always allows auto-calibration, even when
        /// offline, busy or "DEMO". Any other sensor is blocked by arm type -99 (unless it is an
        /// HS0102 that is not Brix-only), offline mode, any busy worker, the CB30, CB30i or CBM10
        /// configurations, or the "DEMO" ID.
        /// </summary>
        public bool CanAutoCal
        {
            get
            {
                if( initialSensorConfiguration.CustomConfigs != SensorClass.Sensor.SensorConfig.HS_RT_CSTM_CFG_CIC &&
                    ((ConfigOrbArmType == -99 && (!IsHS0102 || InitialSensorConfiguration.IsBrixOnly())) ||
                    IsOffline ||
                    autocalSensorWorker.IsBusy ||
                    updateWaterWorker.IsBusy ||
                    initialSensorConfiguration.CustomConfigs == SensorClass.Sensor.SensorConfig.HS_RT_CSTM_CFG_CB30 ||
                    initialSensorConfiguration.CustomConfigs == SensorClass.Sensor.SensorConfig.HS_RT_CSTM_CFG_CB30i ||
                    initialSensorConfiguration.CustomConfigs == SensorClass.Sensor.SensorConfig.HS_RT_CSTM_CFG_CBM10 ||
                    updateAirWorker.IsBusy ||
                    initialSensorConfiguration.ID == "DEMO"))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// With no arm ID, only the HS_LEVEL and HS_LEVEL_HT configurations leave the arm type
        /// editable. An ID of "FFFFFFFF" or the "DEMO" sensor makes it editable, and any other ID
        /// is editable only at a UserAccessLevel of 5 or above.
        /// </summary>
        public bool ArmTypeNotEditable
        {
            get 
            {
                if (OrbiterArmID == null)
                {
                    if (InitialSensorConfiguration.CustomConfigs == SensorClass.Sensor.SensorConfig.HS_RT_CSTM_CFG_HS_LEVEL ||
                        InitialSensorConfiguration.CustomConfigs == SensorClass.Sensor.SensorConfig.HS_RT_CSTM_CFG_HS_LEVEL_HT)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else if (OrbiterArmID == "FFFFFFFF" || initialSensorConfiguration.ID == "DEMO")
                {
                    return false;
                }
                else if ((int)UserAccessLevel < 5)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Built lazily like AutoCalCommand; its CanExecute reads CanUpdateAir.
        /// </summary>
        public ICommand UpdateAirCommand
        {
            get
            {
                if (this.updateAirCommand == null)
                {
                    this.updateAirCommand = new RelayCommand((param) =>
                    {
                        this.UpdateAir();
                    },
                    (param) => this.CanUpdateAir);
                }
                return this.updateAirCommand;
            }
        }

        /// <summary>
        /// Any running worker blocks a new air reading, so air, water and auto-calibration never
        /// share the sensor at once.
        /// </summary>
        public bool CanUpdateAir
        {
            get
            {
                if (IsOffline ||
                    updateWaterWorker.IsBusy ||
                    updateAirWorker.IsBusy ||
                    autocalSensorWorker.IsBusy ||
                    initialSensorConfiguration.ID == "DEMO")
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// The IsBusy check keeps a second click from calling RunWorkerAsync on a running worker,
        /// which would throw InvalidOperationException.
        /// </summary>
        public void UpdateAir()
        {
            if (this.updateAirWorker.IsBusy == false)
                this.updateAirWorker.RunWorkerAsync();
        }

        public ICommand UpdateWaterCommand
        {
            get
            {
                if (this.updateWaterCommand == null)
                {
                    this.updateWaterCommand = new RelayCommand((param) =>
                    {
                        this.UpdateWater();
                    },
                    (param) => this.CanUpdateWater);
                }
                return this.updateWaterCommand;
            }
        }

        /// <summary>
        /// The same rules as CanUpdateAir, so the two buttons enable and disable together.
        /// </summary>
        public bool CanUpdateWater
        {
            get
            {
                if (IsOffline ||
                    updateWaterWorker.IsBusy ||
                    updateAirWorker.IsBusy ||
                    autocalSensorWorker.IsBusy ||
                    initialSensorConfiguration.ID == "DEMO")
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Same IsBusy guard as UpdateAir.
        /// </summary>
        public void UpdateWater()
        {
            if (this.updateWaterWorker.IsBusy == false)
                this.updateWaterWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Only reachable through AutoCalCommand, whose CanAutoCal check comes first; the IsBusy
        /// test still stops a second start.
        /// </summary>
        private void AutoCal()
        {
            if (this.autocalSensorWorker.IsBusy == false)
                this.autocalSensorWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Copies every edited value, including OrbiterArmID, into the caller's configuration
        /// without touching the baseline, so CanSave and CanDiscard stay as they were.
        /// </summary>
        public void GetCurrentParameters(ref SensorConfiguration configToUpdate)
        {
            configToUpdate.ConfigOrbArmType = ConfigOrbArmType;
            configToUpdate.OrbiterArmID = OrbiterArmID;
            configToUpdate.FrequencyWaterCalibration = FrequencyWaterCalibration;
            configToUpdate.FrequencyAirCalibration = FrequencyAirCalibration;
            configToUpdate.AmplitudeWaterCalibration = AmplitudeWaterCalibration;
            configToUpdate.AmplitudeAirCalibration = AmplitudeAirCalibration;
            configToUpdate.ElectronicsTemperatureOffset = ElectronicsTemperatureOffset;
            configToUpdate.ElectronicsFrequencyCoefficient = ElectronicsFrequencyCoefficient;
            configToUpdate.ElectronicsAmplitudeCoefficient = ElectronicsAmplitudeCoefficient;
            configToUpdate.ResonatorTemperatureOffset = ResonatorTemperatureOffset;
            configToUpdate.ResonatorFrequencyCoefficient = ResonatorFrequencyCoefficient;
            configToUpdate.ResonatorAmplitudeCoefficient = ResonatorAmplitudeCoefficient;
            configToUpdate.MaterialTemperatureOffset = MaterialTemperatureOffset;
            configToUpdate.MaterialFrequencyCoefficient = MaterialFrequencyCoefficient;
            configToUpdate.MaterialAmplitudeCoefficient = MaterialAmplitudeCoefficient;
        }

        /// <summary>
        /// Saves the configuration to the database and pushes it to the sensor.
        /// </summary>
        public override void SaveConfiguration()
        {
            // The base save runs first; the copy into the baseline then makes CanSave false until
            // the user edits again.
            base.SaveConfiguration();
            initialSensorConfiguration.ConfigOrbArmType = ConfigOrbArmType;
            initialSensorConfiguration.OrbiterArmID = OrbiterArmID;
            initialSensorConfiguration.FrequencyWaterCalibration = FrequencyWaterCalibration;
            initialSensorConfiguration.FrequencyAirCalibration = FrequencyAirCalibration;
            initialSensorConfiguration.AmplitudeWaterCalibration = AmplitudeWaterCalibration;
            initialSensorConfiguration.AmplitudeAirCalibration = AmplitudeAirCalibration;
            initialSensorConfiguration.ElectronicsTemperatureOffset = ElectronicsTemperatureOffset;
            initialSensorConfiguration.ElectronicsFrequencyCoefficient = ElectronicsFrequencyCoefficient;
            initialSensorConfiguration.ElectronicsAmplitudeCoefficient = ElectronicsAmplitudeCoefficient;
            initialSensorConfiguration.ResonatorTemperatureOffset = ResonatorTemperatureOffset;
            initialSensorConfiguration.ResonatorFrequencyCoefficient = ResonatorFrequencyCoefficient;
            initialSensorConfiguration.ResonatorAmplitudeCoefficient = ResonatorAmplitudeCoefficient;
            initialSensorConfiguration.MaterialTemperatureOffset = MaterialTemperatureOffset;
            initialSensorConfiguration.MaterialFrequencyCoefficient = MaterialFrequencyCoefficient;
            initialSensorConfiguration.MaterialAmplitudeCoefficient = MaterialAmplitudeCoefficient;

            // Offline sessions skip the sensor but still write the database.
            if (this.IsOfflineConnection == false)
            {
                sensorProxy.SetSensorCalibrationSettings(initialSensorConfiguration);
            }
            dataProxy.UpdateSignalCalibration(initialSensorConfiguration);

            // Every view model with this mediator sink, this one included, reloads the
            // configuration for a matching ID from the database and calls DiscardConfiguration.
            this.MediatorProperty.NotifyColleagues("UpdateSensorConfigSignalCalibrationRequest", initialSensorConfiguration);
            // Shows a reading status, then starts loadSensorWorker to read the saved settings back
            // from the sensor.
            this.ConfigSaveStatus = rm.GetString("ReadingDataText", CultureManager.UICulture) + "...";
            this.loadSensorWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Discards changes to the configuration since the screen was last drawn.
        /// </summary>
        public override void DiscardConfiguration()
        {
            // Resets every editable property from the baseline, which raises PropertyChanged for
            // each, so bindings and CanSave follow.
            ConfigOrbArmType = initialSensorConfiguration.ConfigOrbArmType;
            OrbiterArmID = initialSensorConfiguration.OrbiterArmID;
            // Air and water values go through UpdateAirWaterCalValues, the same path the
            // auto-calibration success handler uses.
            UpdateAirWaterCalValues();
            ElectronicsTemperatureOffset = initialSensorConfiguration.ElectronicsTemperatureOffset;
            ElectronicsFrequencyCoefficient = initialSensorConfiguration.ElectronicsFrequencyCoefficient;
            ElectronicsAmplitudeCoefficient = initialSensorConfiguration.ElectronicsAmplitudeCoefficient;
            ResonatorTemperatureOffset = initialSensorConfiguration.ResonatorTemperatureOffset;
            ResonatorFrequencyCoefficient = initialSensorConfiguration.ResonatorFrequencyCoefficient;
            ResonatorAmplitudeCoefficient = initialSensorConfiguration.ResonatorAmplitudeCoefficient;
            MaterialTemperatureOffset = initialSensorConfiguration.MaterialTemperatureOffset;
            MaterialFrequencyCoefficient = initialSensorConfiguration.MaterialFrequencyCoefficient;
            MaterialAmplitudeCoefficient = initialSensorConfiguration.MaterialAmplitudeCoefficient;

            // The baseline is written back to the database unless the session is offline and not
            // editable.
            if (!this.IsOffline || this.IsEdittable)
            {
                this.dataProxy.UpdateSignalCalibration(initialSensorConfiguration);
            }

            //If the sensor is an HS0102 or the arm type is a valid one, either user accessible for HS0101, or uneditable for HS0102
            //we don't want to allow the user to change the arm type.
            if (OrbiterArmID == "FFFFFFFF" && !IsHS0102)
            {
                IsArmTypeEditable = true;
            }
        }

        /// <summary>
        /// Sets the Air and Water cal values to their initial sensor configuration values.
        /// </summary>
        public void UpdateAirWaterCalValues()
        {
            // Used both when discarding and after a successful auto-calibration, once DoWork has
            // reloaded the baseline from the sensor.
            FrequencyWaterCalibration = initialSensorConfiguration.FrequencyWaterCalibration;
            FrequencyAirCalibration = initialSensorConfiguration.FrequencyAirCalibration;
            AmplitudeWaterCalibration = initialSensorConfiguration.AmplitudeWaterCalibration;
            AmplitudeAirCalibration = initialSensorConfiguration.AmplitudeAirCalibration;
        }

        /// <summary>
        /// Reads the sensor's current calibration settings into the baseline by ref; offline
        /// sessions leave the baseline as it is.
        /// </summary>
        public override void loadSensorWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (this.isOfflineConnection == false)
            {
                sensorProxy.GetSensorSignalCalibrationSettings(ref initialSensorConfiguration);
            }
        }

        public override void loadSensorWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // After the base completion work, the reloaded baseline is broadcast; receivers use
            // only its ID and reload their configuration from the database.
            base.loadSensorWorker_RunWorkerCompleted(sender, e);
            this.MediatorProperty.NotifyColleagues("UpdateSensorConfigSignalCalibrationRequest", initialSensorConfiguration);
        }

        /// <summary>
        /// The mediator calls this for every "UpdateSensorConfigSignalCalibrationRequest" message,
        /// including those this class sends from SaveConfiguration and
        /// loadSensorWorker_RunWorkerCompleted.
        /// </summary>
        [MediatorMessageSink("UpdateSensorConfigSignalCalibrationRequest", ParameterType = typeof(SensorConfiguration))]
        public void UpdateSensorConfigSignalCalibrationRequest(SensorConfiguration nodeToUpdate)
        {
            // Messages for other sensors are ignored; for this sensor, the baseline is replaced by
            // the database copy and all properties are reset from it.
            if (InitialSensorConfiguration.ID == nodeToUpdate.ID)
            {
                InitialSensorConfiguration = this.dataProxy.GetSensorConfig(nodeToUpdate.ID);
                DiscardConfiguration();
            }
        }
        #endregion SensorConfigViewModelBase Members
    }
}
