/*
 * Holds the averaging and auto-track settings of one sensor for editing, against a baseline
 * configuration. The constructor picks the baseline: the passed sensor for an editable offline
 * non-DEMO connection, otherwise the database copy, and the passed sensor again if the database
 * has none. It then builds the localised option lists and copies the baseline into the properties
 * through DiscardConfiguration. CanSave and CanDiscard compare the properties with that baseline.
 * Saving applies the edits to a fresh database copy, sends them to the sensor when online, stores
 * them, broadcasts a mediator message, and starts a background re-read of the sensor whose
 * completion broadcasts again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Reflection;
using FenveRia.ViewModels;
using MVVMFramework;
using System.Resources;
using Infralution.Localization.Wpf;
using SensorCommunication.Contracts;

namespace FenveRia.ViewModels.SensorConfig
{
    /// ViewModel for the Averaging and Auto-Track config setting.
    public class SensorConfigAveragingAndAutoTrackViewModel : SensorConfigViewModelBase
    {
        #region Internal State Variables

        /// <summary>
        /// Holds an integer key of AverageHoldDelayOptions, cast from ConfigAverageHoldDelayType.
        /// </summary>
        int averageHoldDelay;
        double averageIncludeLow;
        double averageIncludeHigh;
        double unscaledIncludeLow;
        double unscaledIncludeHigh;
        double autoTrackTime;
        /// <summary>
        /// Holds an integer key of AveragingModeOptions, cast from ConfigAveragingModeType.
        /// </summary>
        int configaveragingMode;
        double autotrackDeviationThreshold;

        #endregion

        #region Ctor

        /// Sole constructor.
        /// SiteID of the site the sensor belongs to.
        /// Endpoint address of the sensor.
        /// Reference to the sensor on which the setting to load and modify resides.
        /// Proxy that will be used to read from and write to the database.
        /// Proxy that will be used to read from and write to the sensor.
        /// Whether or not an offline connection is being used. This overrides the user setting to make the connection online.
        /// Specifies whether or not the current settings may be changed.
        public SensorConfigAveragingAndAutoTrackViewModel(Guid SiteID, string EndpointAddress, SensorConfiguration Sensor, FenveRia.ViewModels.DatabasePersistenceService.DataPersistenceClient DatabaseProxy, FenveRia.ViewModels.SensorNetworkServiceProxy.SensorNetworkServiceClient SensorNetworkProxy, bool IsOfflineConnection, bool isEdittable)
            : base(SiteID, EndpointAddress, Sensor, DatabaseProxy, SensorNetworkProxy, IsOfflineConnection, isEdittable)
        {
            // The enum display strings are resources in the contracts assembly, so remoteRM must
            // be built before UpdateLanguages reads from it below.
            Assembly contractsAssembly = Assembly.Load("SensorCommunication.Contracts");
            remoteRM = new ResourceManager("SensorCommunication.Contracts.Resources.SensorEnums.SensorEnumStrings", contractsAssembly);
            // Both dictionaries must exist before UpdateLanguages, which clears and refills them
            // rather than creating them.
            AverageHoldDelayOptions = new DrWPF.Windows.Data.ObservableDictionary<int, string>();
            AveragingModeOptions = new DrWPF.Windows.Data.ObservableDictionary<int, string>();

            // An editable offline connection to a real sensor edits the sensor object it was
            // handed; every other case starts from the stored database configuration.
            if(IsOfflineConnection && IsEdittable && Sensor.ID != "DEMO")
            {
                InitialSensorConfiguration = Sensor;
            }
            else
            {
                InitialSensorConfiguration = dataProxy.GetSensorConfig(Sensor.ID);
            }
            
            // With no database record, the passed sensor becomes the baseline, so every later read
            // of initialSensorConfiguration has an object.
            if (InitialSensorConfiguration == null)
            {
                InitialSensorConfiguration = Sensor;  //Fallback for when the sensor is not on the database
            }
            // Options are filled before the properties are set from the baseline.
            // DiscardConfiguration may also write the baseline to the database, depending on
            // IsOffline and IsEdittable.
            UpdateLanguages();
            DiscardConfiguration();
        }

        #endregion

        #region Data Properties

        public int AverageHoldDelay
        {
            get { return averageHoldDelay; }
            set
            {
                averageHoldDelay = value;
                this.OnPropertyChanged("AverageHoldDelay");
            }
        }

        public int ConfigAveragingMode
        {
            get { return configaveragingMode; }
            set
            {
                configaveragingMode = value;
                this.OnPropertyChanged("ConfigAveragingMode");
            }

        }

        private ResourceManager remoteRM;
        private static ResourceManager rm = new System.Resources.ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", System.Reflection.Assembly.GetExecutingAssembly());

        DrWPF.Windows.Data.ObservableDictionary<int, string> averageHoldDelayOptions;
        /// List of options for the Average Hold Delay setting.
        public DrWPF.Windows.Data.ObservableDictionary<int, string> AverageHoldDelayOptions
        {
            get { return averageHoldDelayOptions; }
            set
            {
                averageHoldDelayOptions = value;
                this.OnPropertyChanged("AverageHoldDelayOptions");
            }
        }

        DrWPF.Windows.Data.ObservableDictionary<int, string> averagingModeOptions;
        /// List of options for the Average Mode setting.
        public DrWPF.Windows.Data.ObservableDictionary<int, string> AveragingModeOptions
        {
            get { return averagingModeOptions; }
            set
            {
                averagingModeOptions = value;
                this.OnPropertyChanged("AveragingModeOptions");
            }
        }

        public double AverageIncludeLow
        {
            get { return averageIncludeLow; }
            set
            {
                // Values are rounded to one decimal with Math.Round's default to-even rule, so
                // 12.34 becomes 12.3 and 0.25 becomes 0.2. A baseline of 12.34 therefore loads as
                // 12.3, and CanSave is true at once.
                averageIncludeLow = Math.Round(value, 1);
                this.OnPropertyChanged("AverageIncludeLow");
            }
        }

        public double AverageIncludeHigh
        {
            get { return averageIncludeHigh; }
            set
            {
                averageIncludeHigh = Math.Round(value, 1);
                this.OnPropertyChanged("AverageIncludeHigh");
            }
        }

        public double UnscaledIncludeLow
        {
            get { return unscaledIncludeLow; }
            set
            {
                unscaledIncludeLow = Math.Round(value, 1);
                this.OnPropertyChanged("UnscaledIncludeLow");
            }
        }

        public double UnscaledIncludeHigh
        {
            get { return unscaledIncludeHigh; }
            set
            {
                unscaledIncludeHigh = Math.Round(value, 1);
                this.OnPropertyChanged("UnscaledIncludeHigh");
            }
        }

        public double AutotrackTime
        {
            get { return autoTrackTime; }
            set
            {
                autoTrackTime = Math.Round(value, 1);
                this.OnPropertyChanged("AutotrackTime");
            }
        }

        public double AutotrackDeviationThreshold
        {
            get { return autotrackDeviationThreshold; }
            set
            {
                autotrackDeviationThreshold = Math.Round(value, 1);
                this.OnPropertyChanged("AutotrackDeviationThreshold");
            }
        }
        public override bool CanSave
        {
            get
            {
                // Each of the eight edited fields is compared exactly with the baseline, so any
                // difference enables saving. A DEMO configuration can never be saved, whatever
                // changed.
                if ((AverageHoldDelay != initialSensorConfiguration.AverageHoldDelay ||
                    ConfigAveragingMode != initialSensorConfiguration.ConfigAveragingMode ||
                    AverageIncludeLow != initialSensorConfiguration.AverageIncludeLow ||
                    AverageIncludeHigh != initialSensorConfiguration.AverageIncludeHigh ||
                    UnscaledIncludeLow != initialSensorConfiguration.UnscaledIncludeLow ||
                    UnscaledIncludeHigh != initialSensorConfiguration.UnscaledIncludeHigh ||
                    AutotrackTime != initialSensorConfiguration.AutotrackTime ||
                    AutotrackDeviationThreshold != initialSensorConfiguration.AutotrackDeviationThreshold) &&
                    initialSensorConfiguration.ID != "DEMO")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public override bool CanDiscard
        {
            get
            {
                // Discard is offered exactly when there are unsaved changes, under the same DEMO
                // rule.
                return this.CanSave;
            }
        }
        #endregion

        #region localisation

        /// Change strings to match new language.
        public override void UpdateLanguages()
        {
            // Each list is cleared before refilling, so the method can run again on every language
            // change. Keys are the enum values and stay the same, so the selected AverageHoldDelay
            // and ConfigAveragingMode still match an entry; only the labels change.
            // ResourceManager.GetString returns null for a missing name.
            AveragingModeOptions.Clear();
            AveragingModeOptions.Add((int)ConfigAveragingModeType.ConfigAveragingMode_Raw, remoteRM.GetString("ConfigAveragingMode_Raw", CultureManager.UICulture));
            AveragingModeOptions.Add((int)ConfigAveragingModeType.ConfigAveragingMode_Filtered, remoteRM.GetString("ConfigAveragingMode_Filtered", CultureManager.UICulture));

            AverageHoldDelayOptions.Clear();
            AverageHoldDelayOptions.Add((int)ConfigAverageHoldDelayType.ConfigAverageHoldDelay_ZeroSecond, remoteRM.GetString("ConfigAverageHoldDelay_ZeroSecond", CultureManager.UICulture));
            AverageHoldDelayOptions.Add((int)ConfigAverageHoldDelayType.ConfigAverageHoldDelay_HalfSecond, remoteRM.GetString("ConfigAverageHoldDelay_HalfSecond", CultureManager.UICulture));
            AverageHoldDelayOptions.Add((int)ConfigAverageHoldDelayType.ConfigAverageHoldDelay_OneSecond, remoteRM.GetString("ConfigAverageHoldDelay_OneSecond", CultureManager.UICulture));
            AverageHoldDelayOptions.Add((int)ConfigAverageHoldDelayType.ConfigAverageHoldDelay_OneAndHalfSecond, remoteRM.GetString("ConfigAverageHoldDelay_OneAndHalfSecond", CultureManager.UICulture));
            AverageHoldDelayOptions.Add((int)ConfigAverageHoldDelayType.ConfigAverageHoldDelay_TwoSecond, remoteRM.GetString("ConfigAverageHoldDelay_TwoSecond", CultureManager.UICulture));
            AverageHoldDelayOptions.Add((int)ConfigAverageHoldDelayType.ConfigAverageHoldDelay_FiveSecond, remoteRM.GetString("ConfigAverageHoldDelay_FiveSecond", CultureManager.UICulture));
            AverageHoldDelayOptions.Add((int)ConfigAverageHoldDelayType.ConfigAverageHoldDelay_TenSecond, remoteRM.GetString("ConfigAverageHoldDelay_TenSecond", CultureManager.UICulture));
            AverageHoldDelayOptions.Add((int)ConfigAverageHoldDelayType.ConfigAverageHoldDelay_TwentySecond, remoteRM.GetString("ConfigAverageHoldDelay_TwentySecond", CultureManager.UICulture));
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Copies only the eight fields edited here into the caller's configuration and leaves all
        /// its other fields as they were.
        /// </summary>
        public void GetCurrentParameters(ref SensorConfiguration configToUpdate)
        {
            configToUpdate.AverageHoldDelay = this.AverageHoldDelay;
            configToUpdate.ConfigAveragingMode = this.ConfigAveragingMode;
            configToUpdate.AverageIncludeLow = this.AverageIncludeLow;
            configToUpdate.AverageIncludeHigh = this.AverageIncludeHigh;
            configToUpdate.UnscaledIncludeLow = this.UnscaledIncludeLow;
            configToUpdate.UnscaledIncludeHigh = this.UnscaledIncludeHigh;
            configToUpdate.AutotrackTime = this.AutotrackTime;
            configToUpdate.AutotrackDeviationThreshold = this.AutotrackDeviationThreshold;
        }

        public override void SaveConfiguration()
        {
            // The base class's save logic runs before any of this class's writes.
            base.SaveConfiguration();
            // The database copy, when there is one, is reloaded before the edited fields are
            // applied, so fields not shown on this page are written back with their stored values
            // rather than the local baseline's.
            initialSensorConfiguration = dataProxy.GetSensorConfig(initialSensorConfiguration.ID) ?? initialSensorConfiguration;

            // The current, already rounded property values overwrite the matching fields of the
            // reloaded configuration.
            initialSensorConfiguration.AverageHoldDelay = AverageHoldDelay;
            initialSensorConfiguration.ConfigAveragingMode = ConfigAveragingMode;
            initialSensorConfiguration.AverageIncludeLow = AverageIncludeLow;
            initialSensorConfiguration.AverageIncludeHigh = AverageIncludeHigh;
            initialSensorConfiguration.UnscaledIncludeLow = UnscaledIncludeLow;
            initialSensorConfiguration.UnscaledIncludeHigh = UnscaledIncludeHigh;
            initialSensorConfiguration.AutotrackTime = AutotrackTime;
            initialSensorConfiguration.AutotrackDeviationThreshold = AutotrackDeviationThreshold;
            
            // On an offline connection nothing is sent to the sensor, but the database is still
            // updated below.
            if (!IsOfflineConnection)
            {
                sensorProxy.SetSensorAveragingAndAutotrackSettings(initialSensorConfiguration);
            }

            // The database is written on every save, online or offline.
            dataProxy.UpdateAveragingAndAutoTrack(initialSensorConfiguration);
            
            // Other view models receive the saved configuration; a colleague with the matching
            // sink and sensor ID reloads it from the database.
            base.MediatorProperty.NotifyColleagues("UpdateSensorConfigAveragingAndAutoTrackRequest", initialSensorConfiguration);
            // The status shows the localised reading text followed by "...", while the worker
            // reads the sensor again.
            ConfigSaveStatus = rm.GetString("ReadingDataText", CultureManager.UICulture) + "...";
            // BackgroundWorker.RunWorkerAsync throws if the worker is still busy, so a second save
            // before the previous read finishes fails here.
            loadSensorWorker.RunWorkerAsync();
            
        }

        public override void DiscardConfiguration()
        {
            // Setting through the properties rounds each value and raises a change notification,
            // so bound controls show the baseline.
            AverageHoldDelay = initialSensorConfiguration.AverageHoldDelay;
            ConfigAveragingMode = initialSensorConfiguration.ConfigAveragingMode;
            AverageIncludeLow = initialSensorConfiguration.AverageIncludeLow;
            AverageIncludeHigh = initialSensorConfiguration.AverageIncludeHigh;
            UnscaledIncludeLow = initialSensorConfiguration.UnscaledIncludeLow;
            UnscaledIncludeHigh = initialSensorConfiguration.UnscaledIncludeHigh;
            AutotrackTime = initialSensorConfiguration.AutotrackTime;
            AutotrackDeviationThreshold = initialSensorConfiguration.AutotrackDeviationThreshold;

            // The baseline is written back to the database unless IsOffline is set while
            // IsEdittable is not. This runs on every discard, including the one in the
            // constructor.
            if ((!IsOffline || IsEdittable))
            {
                dataProxy.UpdateAveragingAndAutoTrack(initialSensorConfiguration);
            }
        }

        public override void loadSensorWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (!isOfflineConnection)
            {
                // Runs on the worker thread; when online it fills the baseline by reference with
                // the values the sensor reports. Offline, the baseline stays as saved.
                sensorProxy.GetSensorAveragingAndAutotrackSettings(ref initialSensorConfiguration);
            }
        }

        public override void loadSensorWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Base completion handling runs first, then the baseline, now possibly refreshed from
            // the sensor, is broadcast under the same message as in SaveConfiguration.
            base.loadSensorWorker_RunWorkerCompleted(sender, e);
            base.MediatorProperty.NotifyColleagues("UpdateSensorConfigAveragingAndAutoTrackRequest", initialSensorConfiguration);
        }

        #endregion

        #region Mediator Messages

        /// Receives data from other view models.
        /// New data to resume configuring.
        [MediatorMessageSink("UpdateSensorConfigAveragingAndAutoTrackRequest", ParameterType = typeof(SensorConfiguration))]
        public void UpdateSensorConfigAveragingAndAutoTrackRequest(SensorConfiguration nodeToUpdate)
        {
            // Messages for other sensors are ignored. For this sensor, the database copy becomes
            // the new baseline and the properties are reset to it, which drops any unsaved edits.
            if (InitialSensorConfiguration.ID == nodeToUpdate.ID)
            {
                InitialSensorConfiguration = dataProxy.GetSensorConfig(nodeToUpdate.ID);
                DiscardConfiguration();
            }
        }

        #endregion
        
    }
}
