/*
 * Backs a sensor signal-processing settings view: it holds the smoothing, slew, DSP,
 * unscaled-type, filter-include and seed-point selections, compares them with the stored
 * configuration to enable save and discard, and sends them to the sensor, the database and other
 * listeners. While the view is active, two self-rescheduling timers run a live preview. The sensor
 * timer reads raw trend points, filters them locally with the current unsaved selections, and
 * merges both series into five-minute buffers. The graph timer takes the points added since its
 * last pass and draws them. Both timers share those buffers and the hand-off timestamp under one
 * lock, and StartUpdate must run before StopUpdate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Input;
using System.Xml.Linq;
using Dalvevio.WPF.Controls.Models;
using Dalvevio.WPF.Controls.ViewModels.DynamicDataDisplay;
using MVVMFramework;
using SensorCommunication.Contracts;
using Dalvevio.Math;
using System.Collections.ObjectModel;
using Ionic.Zip;
using Dalvevio.WPF.Controls.ViewModels;
using FenveRia.Contracts;
using System.Windows;
using FenveRia.ViewModels.Helpers;
using System.Reflection;
using System.ServiceModel.Channels;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using System.Timers;
using HelperClasses;
using System.Linq.Expressions;
using System.Diagnostics;
using SensorFiltering;

namespace FenveRia.ViewModels.SensorConfig
{
    /// <summary>
    /// Selections hold option keys, not values: smoothing key 6 and slew key 4 mean that the
    /// matching Custom property holds the real value. The stored configuration and everything sent
    /// out hold real numbers, and DiscardConfiguration and GetCurrentParameters convert between the
    /// two forms.
    /// </summary>
    public class SensorConfigSignalProcessingViewModel : SensorConfigViewModelBase
    {
        #region Fields

        #region Public
        
        #endregion

        #region Static

        /// <summary>
        /// Resolves this assembly's language strings; enum display strings come from remoteRM
        /// instead.
        /// </summary>
        private static System.Resources.ResourceManager rm = new System.Resources.ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", System.Reflection.Assembly.GetExecutingAssembly());
        /// <summary>
        /// Being static, this lock is shared by every instance of the class, so sensor and graph
        /// passes of different views also wait for each other.
        /// </summary>
        private static readonly object updateSensorValueBufferLock = new object();

        #endregion

        #region Private

        /// <summary>
        /// Smoothing option key, 0 to 5 for the presets or 6 for a custom value.
        /// </summary>
        private int smoothingTime;

        /// <summary>
        /// Real smoothing value, used only when the selected key is 6.
        /// </summary>
        private int customSmoothingTime;

        /// <summary>
        /// Positive slew option key, 0 to 3, or 4 for a custom value.
        /// </summary>
        private int positiveSlew;

        private int customPositiveSlew;

        private int negativeSlew;

        private int customNegativeSlew;

        /// <summary>
        /// DSP option key 0 to 5, passed to the local filter by an enum cast.
        /// </summary>
        private int dspType;

        private int unscaledType;
        
        private int unscaledType2;
        
        private double filterInclude;

        private int filterSeedPoint;

        /// <summary>
        /// Restarted at each graph tick, so its elapsed time at the next tick is the gap between
        /// the two ticks.
        /// </summary>
        private Stopwatch updateTimerCheck = new Stopwatch();

        /// <summary>
        /// Set by StartUpdate and cleared by StopUpdate; each timer handler restarts its timer only
        /// while this is true, so clearing it ends both loops after their current pass.
        /// </summary>
        private bool isFocused;
        
        private bool hasFilterSeedPoint;
        
        private DrWPF.Windows.Data.ObservableDictionary<int, string> smoothingTimeOptions;

        private DrWPF.Windows.Data.ObservableDictionary<int, string> positiveSlewOptions;

        private DrWPF.Windows.Data.ObservableDictionary<int, string> negativeSlewOptions;

        private DrWPF.Windows.Data.ObservableDictionary<int, string> dspOptions;

        private DrWPF.Windows.Data.ObservableDictionary<int, string> unscaledType1Options;

        private DrWPF.Windows.Data.ObservableDictionary<int, string> unscaledType2Options;

        private DrWPF.Windows.Data.ObservableDictionary<int, string> filterSeedPointOptions;

        /// <summary>
        /// DiscardConfiguration writes to the database only while this is true; it stays false
        /// through most of the constructor and is cleared again on dispose.
        /// </summary>
        private bool isInitialized;

        /// <summary>
        /// Pairs each graph with the log group and mode it shows; UpdateGraphLines finds its target
        /// lines here, not in LineGraphs.
        /// </summary>
        private List<TrendLine> Lines = new List<TrendLine>();

        /// <summary>
        /// Bound graph collection; AddLine fills it and LostFocus empties its point sources.
        /// </summary>
        private ObservableCollection<DateTimeLineGraphViewModel> lineGraphs;

        private RandomPastelColorGenerator colourGenerator = new RandomPastelColorGenerator();

        /// <summary>
        /// Created by StartUpdate with AutoReset off; each handler restarts its own timer, so
        /// passes of one timer never overlap.
        /// </summary>
        private System.Timers.Timer updateGraphTimer;

        private System.Timers.Timer updateSensorTimer;

        private System.Resources.ResourceManager remoteRM;

        /// <summary>
        /// Raw points of the last five minutes keyed by timestamp, written by the sensor timer and
        /// read by the graph timer, both under updateSensorValueBufferLock.
        /// </summary>
        private Dictionary<DateTime, ModeAnalysisParameters> combinedRaw = new Dictionary<DateTime, ModeAnalysisParameters>();

        /// <summary>
        /// Filtered counterpart of combinedRaw, kept under the same lock and age limit.
        /// </summary>
        private Dictionary<DateTime, ModeAnalysisParameters> combinedFiltered = new Dictionary<DateTime, ModeAnalysisParameters>();

        /// <summary>
        /// Newest timestamp already handed to the graphs; it starts at construction time, so points
        /// stamped before then are never drawn.
        /// </summary>
        private DateTime lastAddedDataPoints = DateTime.Now;

        /// <summary>
        /// Last filtered point, passed to the filter as the starting state of the next batch. It is
        /// null until the first successful sensor pass, and the graph timer draws nothing until
        /// then.
        /// </summary>
        private ModeAnalysisParameters lastFilteredPoints;

        /// <summary>
        /// Latest raw batch, replaced on every sensor tick.
        /// </summary>
        private Dictionary<DateTime, ModeAnalysisParameters> rawData = new Dictionary<DateTime, ModeAnalysisParameters>();

        private Dictionary<DateTime, ModeAnalysisParameters> sensorFilteredData = new Dictionary<DateTime, ModeAnalysisParameters>();

        /// <summary>
        /// Local filter created with the sensor's stored DSP type; the DSPType setter later changes
        /// its DSP filter.
        /// </summary>
        private SensorFiltering.FilterRawValues filter;

        private string updateTimerCheckTime;

        private string sensorReadTime = null;

        private string graphUpdateTime = null;

        private string filterCalculationTime = null;

        private string totalUpdateTime = null;

        private bool isCustomSmoothingTime = false;

        private bool isCustomPositiveSlew = false;
        
        private bool isCustomNegativeSlew = false;
        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// Creates an instance of <c>SensorConfigSignalProcessingViewModel</c> using the supplied site, endpoint and sensor information.
        /// </summary>
        /// <param name="SiteID">The site ID.</param>
        /// <param name="EndpointAddress">The endpoint address.</param>
        /// <param name="Sensor">The sensor configuration.</param>
        /// <param name="DatabaseProxy">The database proxy.</param>
        /// <param name="SensorNetworkProxy">The sensor network proxy.</param>
        /// <param name="IsOfflineConnection">Whether the connection is offline.</param>
        /// <param name="isEdittable">Whether the configuration can be edited.</param>
        public SensorConfigSignalProcessingViewModel(Guid SiteID, string EndpointAddress, SensorConfiguration Sensor, DatabasePersistenceService.DataPersistenceClient DatabaseProxy, SensorNetworkServiceProxy.SensorNetworkServiceClient SensorNetworkProxy, bool IsOfflineConnection, bool isEdittable)
            : base(SiteID, EndpointAddress, Sensor, DatabaseProxy, SensorNetworkProxy, IsOfflineConnection, isEdittable)
        {
           

            // Created before any property is assigned, so the DSPType setter reached through
            // DiscardConfiguration already finds a filter.
            this.filter = new FilterRawValues((SensorCommunication.Contracts.DSPType)Sensor.DSPType);

            this.isInitialized = false;

            // The enum display strings live in the contracts assembly, loaded by name;
            // Assembly.Load throws if that assembly cannot be found.
            System.Reflection.Assembly asm = System.Reflection.Assembly.Load("SensorCommunication.Contracts");
            remoteRM = new System.Resources.ResourceManager("SensorCommunication.Contracts.Resources.SensorEnums.SensorEnumStrings", asm);
            
            // The lists must exist before UpdateLanguages, which clears them; only the two
            // unscaled-type getters create their list lazily.
            this.PositiveSlewOptions = new DrWPF.Windows.Data.ObservableDictionary<int, string>();
            this.NegativeSlewOptions = new DrWPF.Windows.Data.ObservableDictionary<int, string>();
            this.DSPOptions = new DrWPF.Windows.Data.ObservableDictionary<int, string>();
            this.UnscaledType1Options = new DrWPF.Windows.Data.ObservableDictionary<int, string>();
            this.UnscaledType2Options = new DrWPF.Windows.Data.ObservableDictionary<int, string>();
            this.SmoothingTimeOptions = new DrWPF.Windows.Data.ObservableDictionary<int, string>();
            this.FilterSeedPointOptions = new DrWPF.Windows.Data.ObservableDictionary<int, string>();

            try
            {
                this.InitialSensorConfiguration.GetFirmwareVersionNumber();
                // The seed-point option is shown only for an HS0102 configuration with firmware
                // above 1.12, so 1.12 gives false and 1.13 gives true. Any exception from these
                // checks leaves it false.
                if (this.InitialSensorConfiguration.IsHS0102() & InitialSensorConfiguration.GetFirmwareVersionNumber() > 1.12)
                {
                    HasFilterSeedPoint = true;
                }
                else
                {
                    HasFilterSeedPoint = false;
                }
            }
            catch
            {
                HasFilterSeedPoint = false;
            }
           
            

            // This runs while isInitialized is false, so the DiscardConfiguration it ends with
            // only copies values and writes nothing to the database.
            this.UpdateLanguages();

            // Admin and higher levels get the extra ModeA and ModeI unscaled-type options.
            if(this.UserAccessLevel >= FenveRiaUserAccess.Admin )
            {
                this.UpdateAccessLevel();
            }
            CustomSmoothingTime = 11;
            // An editable offline connection to a sensor other than "DEMO" keeps the passed
            // configuration. In every other case the database copy is loaded, and the passed
            // configuration is the fallback when that returns null.
            if (IsOfflineConnection && IsEdittable && Sensor.ID != "DEMO")
            {
                this.InitialSensorConfiguration = Sensor;
            }
            else
            {
                this.InitialSensorConfiguration = this.dataProxy.GetSensorConfig(Sensor.ID);
            }
            if(this.InitialSensorConfiguration == null)
            {
                this.InitialSensorConfiguration = Sensor;
            }
            // With isInitialized now set, this DiscardConfiguration writes the chosen
            // configuration to the database, except offline without edit rights, and then copies
            // it into the selections.
            this.isInitialized = true;
            this.DiscardConfiguration();

        }

        #endregion

        /// <summary>
        /// Each read builds a new command; its parameter is ignored.
        /// </summary>
        public ICommand LostFocusCommand
        {
            get
            {
                return new RelayCommand((param) => this.LostFocus());
            }
        }

        public ICommand StartUpdateCommand
        {
            get
            {
                return new RelayCommand((param) => this.StartUpdate());
            }
        }

        /// <summary>
        /// Gets or sets the time measured between graph update timer ticks.
        /// </summary>
        public string UpdateTimerCheckTime
        {
            get { return updateTimerCheckTime; }
            set
            {
                updateTimerCheckTime = value;
                this.OnPropertyChanged("UpdateTimerCheckTime");
            }
        }

        /// <summary>
        /// Read only by Loaded, which starts the live preview when this is true.
        /// </summary>
        public bool IsSelected { get; set; }

        /// <summary>
        /// Set only after a sensor pass that ends without an exception.
        /// </summary>
        public string SensorReadTime
        {
            get { return sensorReadTime; }
            set
            {
                sensorReadTime = value;
                this.OnPropertyChanged("SensorReadTime");
            }
        }

        public string GraphUpdateTime
        {
            get { return graphUpdateTime; }
            set
            {
                graphUpdateTime = value;
                this.OnPropertyChanged("GraphUpdateTime");
            }
        }

        public string FilterCalculationTime
        {
            get { return filterCalculationTime; }
            set
            {
                filterCalculationTime = value;
                this.OnPropertyChanged("FilterCalculationTime");
            }
        }

        /// <summary>
        /// Both timer handlers write this in their finally blocks, so it shows whichever pass
        /// finished last.
        /// </summary>
        public string TotalUpdateTime
        {
            get { return totalUpdateTime; }
            set
            {
                totalUpdateTime = value;
                this.OnPropertyChanged("TotalUpdateTime");
            }
        }

        /// <summary>
        /// Each call creates a fresh pair of timers and sets isFocused. Both first fire after 800
        /// ms and then reschedule themselves from their own handlers.
        /// </summary>
        public void StartUpdate()
        {
            isFocused = true;
            updateGraphTimer = new System.Timers.Timer(800);
            updateGraphTimer.AutoReset = false;
            updateGraphTimer.Elapsed += new ElapsedEventHandler(updateGraphTimer_Elapsed);
            updateGraphTimer.Start();

            updateSensorTimer = new System.Timers.Timer(800);
            updateSensorTimer.AutoReset = false;
            updateSensorTimer.Elapsed += new ElapsedEventHandler(updateSensorTimer_Elapsed);
            updateSensorTimer.Start();
        }

        /// <summary>
        /// Clearing isFocused first keeps a handler that is already running from restarting its
        /// timer. The timers must exist, as StartUpdate creates them. Unhooking with a new delegate
        /// works because delegates compare equal by target and method.
        /// </summary>
        public void StopUpdate()
        {
            isFocused = false;
            updateGraphTimer.Stop();
            updateGraphTimer.Elapsed -= new ElapsedEventHandler(updateGraphTimer_Elapsed);
            updateGraphTimer.Dispose();

            updateSensorTimer.Stop();
            updateSensorTimer.Elapsed -= new ElapsedEventHandler(updateSensorTimer_Elapsed);
            updateSensorTimer.Dispose();
        }

        /// <summary>
        /// Gets the command to be called when the window has completed loading.
        /// </summary>
        public override ICommand LoadedCommand
        {
            get
            {
                return new RelayCommand((param) => this.Loaded());
            }
        }

        /// <summary>
        /// Clears the graph lines and stops the update timers when the view loses focus.
        /// </summary>
        void LostFocus()
        {
            // Clearing the points and stopping both run on the UI thread. Any exception, including
            // one from StopUpdate when no timers exist, is swallowed.
            try
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                        foreach (DateTimeLineGraphViewModel l in LineGraphs)
                        {
                            l.PointDataSource.Collection.Clear();
                        }

                    StopUpdate();
                    isFocused = false;
                }));
            }
            catch
            {
                //Do nothing (ObjectDisposedException occurs sometimes sometimes when closing the view)
            }
        }

        /// <summary>
        /// A fresh colour generator is advanced one step before any line takes a colour, and this
        /// happens on every load, even when the lines already exist.
        /// </summary>
        void Loaded()
        {
            colourGenerator = new RandomPastelColorGenerator();
            colourGenerator.GetNext();
            

            // The preview starts here only if the view is marked selected; otherwise
            // StartUpdateCommand starts it.
            if (IsSelected)
            {
                StartUpdate();
            }

            if (!isInitialized)
            {
                this.isInitialized = true;
            }

            // Lines are built only once; a later load reuses the existing graphs and their points.
            if (LineGraphs.Count() == 0)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // Multi-mode adds one raw line for each ConfigMeasurementMode value except
                    // ModeI and ModeD, then a filtered line for each of those same modes, so all
                    // raw lines come first in LineGraphs.
                    if (this.IsMultiMode)
                    {
                        foreach (var item in Enum.GetValues(typeof(ConfigMeasurementMode)))
                        {
                            switch ((ConfigMeasurementMode)item)
                            {
                                case ConfigMeasurementMode.ModeI:
                                    break;
                                case ConfigMeasurementMode.ModeD:
                                    break;
                                default:
                                    // The enum cast keeps the numeric value. UpdateGraphLines
                                    // matches lines by name, so the LiveParameterType member at
                                    // that value must be named like a ModeAnalysisParameters
                                    // property. The label joins the raw prefix and the mode name
                                    // from the remote resources.
                                    this.AddLine((remoteRM.GetString("ConfigAveragingMode_Raw", Infralution.Localization.Wpf.CultureManager.UICulture)) + " " + remoteRM.GetString("ConfigMeasurementMode_" + ((ConfigMeasurementMode)item).ToString(), Infralution.Localization.Wpf.CultureManager.UICulture), LogGroup.RawUnscaled, (LiveParameterType)(ConfigMeasurementMode)item);
                                    break;
                            }
                        }
                        foreach (var item in Enum.GetValues(typeof(ConfigMeasurementMode)))
                        {
                            switch ((ConfigMeasurementMode)item)
                            {
                                case ConfigMeasurementMode.ModeI:
                                    break;
                                case ConfigMeasurementMode.ModeD:
                                    break;
                                default:
                                    this.AddLine((remoteRM.GetString("ConfigAveragingMode_Filtered", Infralution.Localization.Wpf.CultureManager.UICulture)) + " " + remoteRM.GetString("ConfigMeasurementMode_" + ((ConfigMeasurementMode)item).ToString(), Infralution.Localization.Wpf.CultureManager.UICulture), LogGroup.FilteredUnscaled, (LiveParameterType)(ConfigMeasurementMode)item);
                                    break;
                            }
                        }
                    }
                    else if (this.IsHS0102)
                    {
                        // An HS0102 sensor gets ModeF lines only, one raw and one filtered.
                        this.AddLine((remoteRM.GetString("ConfigAveragingMode_Raw", Infralution.Localization.Wpf.CultureManager.UICulture)) + " " + remoteRM.GetString("ConfigMeasurementMode_" + ConfigMeasurementMode.ModeF.ToString(), Infralution.Localization.Wpf.CultureManager.UICulture), LogGroup.RawUnscaled, LiveParameterType.ModeF);
                        this.AddLine((remoteRM.GetString("ConfigAveragingMode_Filtered", Infralution.Localization.Wpf.CultureManager.UICulture)) + " " + remoteRM.GetString("ConfigMeasurementMode_" + ConfigMeasurementMode.ModeF.ToString(), Infralution.Localization.Wpf.CultureManager.UICulture), LogGroup.FilteredUnscaled, LiveParameterType.ModeF);
                    }
                    else
                    {
                        // Every other sensor gets one raw and one filtered line tagged Unscaled1.
                        this.AddLine((remoteRM.GetString("ConfigAveragingMode_Raw", Infralution.Localization.Wpf.CultureManager.UICulture)), LogGroup.RawUnscaled, LiveParameterType.Unscaled1);

                        this.AddLine((remoteRM.GetString("ConfigAveragingMode_Filtered", Infralution.Localization.Wpf.CultureManager.UICulture)), LogGroup.FilteredUnscaled, LiveParameterType.Unscaled1);
                    }
                }));
            }
        }

        /// <summary>
        /// Builds the graph on the UI thread. X maps each date through the date axis's double
        /// conversion and Y is used directly. The TrendLine keeps the group and mode that
        /// UpdateGraphLines uses to find the line. If the dispatcher throws, the exception is
        /// swallowed and no line is added.
        /// </summary>
        private void AddLine(string LineName, LogGroup LogTypeToRead, LiveParameterType MeasurementMode)
        {
            try
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        DateTimeLineGraphViewModel Line = new DateTimeLineGraphViewModel();
                        HorizontalDateTimeAxis dateAxis = new HorizontalDateTimeAxis();
                        Line.PointDataSource = new ObservableDataSource<DatePoint>();
                        Line.PointDataSource.SetXMapping(p => ((Microsoft.Research.DynamicDataDisplay.Charts.AxisBase<DateTime>)dateAxis).ConvertToDouble(p.X));
                        Line.PointDataSource.SetYMapping(p => p.Y);
                        Line.Name = LineName;
                        Line.Color = colourGenerator.GetNext();
                        Line.EntityId = Guid.NewGuid();
                        Line.LineType = Dalvevio.WPF.Controls.ViewModels.DynamicDataDisplay.LineType.Line;
                        Line.Thickness = 4;
                        this.LineGraphs.Add(Line);
                        this.Lines.Add(new TrendLine() { Line = Line, LogGroupToDisplay = LogTypeToRead, Mode = MeasurementMode });
                    }));
            }
            catch
            {
                //object disposed. Do nothing
            }
        }

        /// <summary>
        /// Multi-mode configurations, and those with CombinedBinFipTrend, get every mode value per
        /// timestamp from the proxy. The others get one series, and its values go into ModeF while
        /// the other modes keep their defaults. A mode-restricted configuration asks for Mode_F,
        /// all others for All; the numeric argument is passed as it stands.
        /// </summary>
        private Dictionary<DateTime, ModeAnalysisParameters> GetRawSensorTrendData()
        {
            Dictionary<DateTime, ModeAnalysisParameters> output = new Dictionary<DateTime, ModeAnalysisParameters>();
            if (this.InitialSensorConfiguration.IsMultiMode() || this.InitialSensorConfiguration.CustomConfigs == SensorClass.Sensor.SensorConfig.CombinedBinFipTrend)
            {
                output = this.sensorProxy.GetModeAnalysisParameters(this.initialSensorConfiguration.ID, false);
            }
            else
            {
                Dictionary<DateTime, double> RawData = new Dictionary<DateTime, double>();
                if (this.InitialSensorConfiguration.IsModeRestricted())
                {
                    RawData = this.sensorProxy.GetTrendData(this.initialSensorConfiguration.ID, 100, SensorClass.Sensor.Mode.Mode_F);
                }
                else
                {
                    RawData = this.sensorProxy.GetTrendData(this.initialSensorConfiguration.ID, 100, SensorClass.Sensor.Mode.All);
                }
                // The keys come from a dictionary and are unique, so Add cannot meet a duplicate
                // here.
                foreach (KeyValuePair<DateTime, double> item in RawData)
                {
                    output.Add(item.Key, new ModeAnalysisParameters() { ModeF = item.Value });
                }
            }
            return output;
        }

        /// <summary>
        /// Same shape as the raw reader, with a different numeric argument and only the multi-mode
        /// test, so CombinedBinFipTrend configurations take the single-series path here.
        /// </summary>
        private Dictionary<DateTime, ModeAnalysisParameters> GetFilteredSensorTrendData()
        {
            Dictionary<DateTime, ModeAnalysisParameters> output = new Dictionary<DateTime, ModeAnalysisParameters>(); ;
            if (this.InitialSensorConfiguration.IsMultiMode())
            {
                output = this.sensorProxy.GetModeAnalysisParametersFilteredUnscaled(this.initialSensorConfiguration.ID, false);
            }
            else
            {
                Dictionary<DateTime, double> FilteredUnscaledData = new Dictionary<DateTime, double>();
                if (this.InitialSensorConfiguration.IsModeRestricted())
                {
                    FilteredUnscaledData = this.sensorProxy.GetTrendData(this.initialSensorConfiguration.ID, 102, SensorClass.Sensor.Mode.Mode_F);
                }
                else
                {
                    FilteredUnscaledData = this.sensorProxy.GetTrendData(this.initialSensorConfiguration.ID, 102, SensorClass.Sensor.Mode.All);
                }
                foreach (KeyValuePair<DateTime, double> item in FilteredUnscaledData)
                {
                    output.Add(item.Key, new ModeAnalysisParameters() { ModeF = item.Value });
                }
            }
            return output;
        }

        /// <summary>
        /// Filters locally with the on-screen selections, so the preview reflects unsaved edits.
        /// Smoothing key 6 is replaced by customSmoothingTime: key 6 with custom 11 passes 11,
        /// while key 3 passes 3. The slew and DSP keys are cast to enums as they stand, the product
        /// type comes from CustomConfigs, and lastFilteredPoints lets the filter continue from the
        /// previous batch.
        /// </summary>
        private Dictionary<DateTime, ModeAnalysisParameters> CalculateFilteredTrendData(Dictionary<DateTime, ModeAnalysisParameters> RawData)
        {
            Stopwatch s = new Stopwatch();
            s.Start();

            int smoothingTimeToUse = this.SmoothingTime == 6 ? customSmoothingTime : this.SmoothingTime;
            var FilteredUnscaledData = this.filter.ApplyAllFiltersMultiMode(RawData, (SensorFiltering.EnumsFilter.SlewRate)this.PositiveSlew, (SensorFiltering.EnumsFilter.SlewRate)this.NegativeSlew, (SensorCommunication.Contracts.DSPType)this.DSPType, smoothingTimeToUse, SensorFiltering.FilterRawValues.GetProductTypeFromCustomConfig(this.InitialSensorConfiguration.CustomConfigs), this.lastFilteredPoints);

            s.Stop();
            FilterCalculationTime = s.ElapsedMilliseconds.ToString() + " ms";
            
            return FilteredUnscaledData;
        }

        /// <summary>
        /// One sensor pass: read, filter, merge and prune under the shared lock, then reschedule.
        /// </summary>
        private void updateSensorTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Stopwatch s2 = new Stopwatch();
            s2.Start();
            // The timer is restarted only in finally, so a slow read delays the next tick instead
            // of overlapping it.
            updateSensorTimer.Stop();

            try
            {
                lock (updateSensorValueBufferLock)
                {

                    // Reading and filtering both happen inside the lock, so the graph timer never
                    // sees a half-merged batch; it blocks for the whole read instead.
                    rawData = GetRawSensorTrendData();

                    // The first pass seeds the filter state with the first raw point. An empty
                    // read throws here, the catch ends the pass, and the seed stays null.
                    if (this.lastFilteredPoints == null)
                    {
                        lastFilteredPoints = rawData.Values.First();
                    }

                    Dictionary<DateTime, ModeAnalysisParameters> filteredUnscaledData = CalculateFilteredTrendData(rawData);

                    // The value enumerated last in the filtered batch becomes the filter state
                    // carried into the next call.
                    lastFilteredPoints = filteredUnscaledData.Values.Last();

                    foreach (var item in rawData)
                    {
                        // A timestamp that is already buffered is overwritten with the value just
                        // read, so overlapping reads keep the rest of the batch.
                        combinedRaw[item.Key] = item.Value;
                    }

                    // Filtered points follow the same overwrite-by-timestamp rule as the raw ones.
                    foreach (var item in filteredUnscaledData)
                    {
                        combinedFiltered[item.Key] = item.Value;
                    }

                    // Entries older than five minutes at the time of the check are dropped.
                    // ToDictionary copies the matches first, because removing from a dictionary
                    // while enumerating it throws.
                    foreach (var item in combinedRaw.Where(x => x.Key < DateTime.Now - new TimeSpan(0, 5, 0)).ToDictionary(x => x.Key, x => x.Value))
                    {
                        this.combinedRaw.Remove(item.Key);
                    }

                    foreach (var item in combinedFiltered.Where(x => x.Key < DateTime.Now - new TimeSpan(0, 5, 0)).ToDictionary(x => x.Key, x => x.Value))
                    {
                        this.combinedFiltered.Remove(item.Key);
                    }
                }
                // SensorReadTime covers only passes that reach this point.
                s2.Stop();
                this.SensorReadTime = s2.ElapsedMilliseconds.ToString() + " ms";
            }
            catch
            {
                //Do nothing, rawData or filteredData variable can be incorrect at rare instances
            }

            finally
            {
                s2.Stop();
                TotalUpdateTime = s2.ElapsedMilliseconds.ToString() + " ms";
                // Ticks stay about 800 ms apart, start to start: a 300 ms pass sets the next
                // interval to 500 ms, and a pass of 800 ms or more sets 1 ms, so the next pass
                // starts at once. Interval must be positive, hence 1 rather than 0.
                if (s2.ElapsedMilliseconds >= 800)
                {
                    updateSensorTimer.Interval = 1;
                }

                else
                {
                    updateSensorTimer.Interval = 800-s2.ElapsedMilliseconds;
                }

                // Once StopUpdate has cleared isFocused, the timer is not restarted and the loop
                // ends.
                if (isFocused)
                {
                    updateSensorTimer.Start();
                }
                
            }
        }

        /// <summary>
        /// In the multi-mode and mode-restricted cases, every property of lastFilteredPoints' type
        /// whose name contains "Mode" is tried. The first line of the group whose Mode name equals
        /// that property name gets the values, read by reflection in timestamp order.
        /// </summary>
        private void UpdateGraphLines(LogGroup GroupToUpdate, Dictionary<DateTime, ModeAnalysisParameters> dataToAdd)
        {
            List<PropertyInfo> props = ((object)this.lastFilteredPoints).GetType().GetProperties().Where(x => x.Name.Contains("Mode")).ToList();
            if(InitialSensorConfiguration.IsMultiMode() || InitialSensorConfiguration.IsModeRestricted())
            {
                foreach (var mode in props)
                {
                    TrendLine LineToModify = Lines.Where(x => x.LogGroupToDisplay == GroupToUpdate && x.Mode.ToString() == mode.Name.ToString()).FirstOrDefault();

                    if (LineToModify != null)
                    {
                        List<DatePoint> points = new List<DatePoint>();
                        foreach (KeyValuePair<DateTime, ModeAnalysisParameters> t in dataToAdd.OrderBy(x=>x.Key.Ticks))
                        {
                            // The unboxing cast throws unless the property holds a double; the
                            // graph timer's catch then ends the whole pass.
                            double Value = (double)t.Value.GetType().GetProperty(mode.Name.ToString()).GetValue(t.Value, null);

                            var point = new DatePoint(t.Key, Value, "");

                            points.Add(point);
                        }

                        // All points of one mode are appended in one call, and then points older
                        // than 60 seconds are removed. Graphs keep a one-minute window while the
                        // buffers keep five minutes.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            LineToModify.Line.PointDataSource.AppendMany(points);
                        }));

                        Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                LineToModify.Line.PointDataSource.Collection.Remove(point => point.X < (DateTime.Now - new TimeSpan(0, 0, 60)));
                            }));
                    }
                }
            }
            else
            {
                // The other case takes the first line of the group, reads ModeF only, appends each
                // point on its own and trims after every point.
                TrendLine LineToModify = Lines.Where(x => x.LogGroupToDisplay == GroupToUpdate).FirstOrDefault();

                if (LineToModify != null)
                {
                    foreach (KeyValuePair<DateTime, ModeAnalysisParameters> t in dataToAdd.OrderBy(x => x.Key.Ticks))
                    {
                        double Value = (double)t.Value.GetType().GetProperty("ModeF").GetValue(t.Value, null);

                        var point = new DatePoint(t.Key, Value, "");

                        LineToModify.Line.PointDataSource.AppendAsync(Application.Current.Dispatcher, point);

                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            LineToModify.Line.PointDataSource.Collection.Remove(p => p.X < (DateTime.Now - new TimeSpan(0, 0, 60)));
                        }));
                    }
                }
            }
        }

        /// <summary>
        /// One graph pass: take the new points from the buffers under the lock, draw them on the UI
        /// thread, then reschedule.
        /// </summary>
        private void updateGraphTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The field stopwatch is never started before the first tick, so the first reading is
            // 0.
            updateTimerCheck.Stop();
            this.UpdateTimerCheckTime = updateTimerCheck.ElapsedMilliseconds.ToString();
            updateTimerCheck.Reset();
            updateTimerCheck.Start();

            Stopwatch s3 = new Stopwatch();
            s3.Start();

            try
            {
                this.updateGraphTimer.Stop();
                Stopwatch s4 = new Stopwatch();
                s4.Start();

                Dictionary<DateTime, ModeAnalysisParameters> rawPointsToAdd = new Dictionary<DateTime, ModeAnalysisParameters>();
                Dictionary<DateTime, ModeAnalysisParameters> filteredPointsToAdd = new Dictionary<DateTime, ModeAnalysisParameters>();

                // The lock covers only the copying, so drawing on the UI thread does not hold up
                // the sensor timer.
                lock (updateSensorValueBufferLock)
                {
                    // Only points newer than the previous hand-off are taken. The cut-off is set
                    // to the newest key taken, under the same lock that the sensor thread uses to
                    // add points.
                    rawPointsToAdd = combinedRaw.Where(x => x.Key > lastAddedDataPoints).ToDictionary(x => x.Key, x => x.Value);
                    filteredPointsToAdd = combinedFiltered.Where(x => x.Key > lastAddedDataPoints).ToDictionary(x => x.Key, x => x.Value);
                    // With cut-off T, new raw keys T+1s and T+2s and a filtered key T+2s, the
                    // cut-off becomes T+2s. With no new keys, DefaultIfEmpty keeps T.
                    lastAddedDataPoints = rawPointsToAdd.Keys.Concat(filteredPointsToAdd.Keys).DefaultIfEmpty(lastAddedDataPoints).Max();
                }


                // UpdateGraphLines runs on the UI thread, so its own Dispatcher.Invoke calls run
                // at once on that same thread.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // Drawing waits for the first filtered point, because UpdateGraphLines takes
                    // the mode property list from lastFilteredPoints' type.
                    if (this.lastFilteredPoints != null)
                    {
                        UpdateGraphLines(LogGroup.RawUnscaled, rawPointsToAdd);
                        UpdateGraphLines(LogGroup.FilteredUnscaled, filteredPointsToAdd);
                    }
                }));

                s4.Stop();
                this.GraphUpdateTime = s4.ElapsedMilliseconds.ToString() + " ms";
            }

            catch
            {
                //do nothing - Objects could be modified at some instances
            }

            finally
            {
                s3.Stop();
                this.TotalUpdateTime = s3.ElapsedMilliseconds.ToString() + " ms";
                // Uses the same 800 ms start-to-start rescheduling as the sensor timer.
                if (s3.ElapsedMilliseconds >= 800)
                {
                    this.updateGraphTimer.Interval = 1;
                }

                else
                {
                    this.updateGraphTimer.Interval = 800 - s3.ElapsedMilliseconds;
                }

                if (this.isFocused)
                {
                    this.updateGraphTimer.Start();
                }
                
            }
        }

        /// <summary>
        /// Rebuilds all seven option lists in the current UI culture. The keys are the values
        /// stored in the selections: slew 0 to 3, DSP 0 to 5, unscaled types 0, 2 and 3.
        /// </summary>
        public override void UpdateLanguages()
        {
            this.PositiveSlewOptions.Clear();
            this.NegativeSlewOptions.Clear();
            this.DSPOptions.Clear();
            this.UnscaledType1Options.Clear();
            this.UnscaledType2Options.Clear();
            this.SmoothingTimeOptions.Clear();
            this.FilterSeedPointOptions.Clear();

            PositiveSlewOptions.Add(0, remoteRM.GetString("ConfigSlew_None", Infralution.Localization.Wpf.CultureManager.UICulture));
            PositiveSlewOptions.Add(1, remoteRM.GetString("ConfigSlew_Light", Infralution.Localization.Wpf.CultureManager.UICulture));
            PositiveSlewOptions.Add(2, remoteRM.GetString("ConfigSlew_Medium", Infralution.Localization.Wpf.CultureManager.UICulture));
            PositiveSlewOptions.Add(3, remoteRM.GetString("ConfigSlew_Heavy", Infralution.Localization.Wpf.CultureManager.UICulture));

            NegativeSlewOptions.Add(0, remoteRM.GetString("ConfigSlew_None", Infralution.Localization.Wpf.CultureManager.UICulture));
            NegativeSlewOptions.Add(1, remoteRM.GetString("ConfigSlew_Light", Infralution.Localization.Wpf.CultureManager.UICulture));
            NegativeSlewOptions.Add(2, remoteRM.GetString("ConfigSlew_Medium", Infralution.Localization.Wpf.CultureManager.UICulture));
            NegativeSlewOptions.Add(3, remoteRM.GetString("ConfigSlew_Heavy", Infralution.Localization.Wpf.CultureManager.UICulture));

            DSPOptions.Add(0, remoteRM.GetString("DSPType_Unused", Infralution.Localization.Wpf.CultureManager.UICulture));
            DSPOptions.Add(1, remoteRM.GetString("DSPType_VeryLight", Infralution.Localization.Wpf.CultureManager.UICulture));
            DSPOptions.Add(2, remoteRM.GetString("DSPType_Light", Infralution.Localization.Wpf.CultureManager.UICulture));
            DSPOptions.Add(3, remoteRM.GetString("DSPType_Medium", Infralution.Localization.Wpf.CultureManager.UICulture));
            DSPOptions.Add(4, remoteRM.GetString("DSPType_Heavy", Infralution.Localization.Wpf.CultureManager.UICulture));
            DSPOptions.Add(5, remoteRM.GetString("DSPType_VeryHeavy", Infralution.Localization.Wpf.CultureManager.UICulture));

            UnscaledType1Options.Add(0, rm.GetString("ConfigMeasurementMode_ModeF", Infralution.Localization.Wpf.CultureManager.UICulture));
            UnscaledType1Options.Add(2, rm.GetString("ConfigMeasurementMode_ModeV", Infralution.Localization.Wpf.CultureManager.UICulture));
            UnscaledType1Options.Add(3, rm.GetString("ConfigMeasurementMode_ModeE", Infralution.Localization.Wpf.CultureManager.UICulture));

            UnscaledType2Options.Add(0, rm.GetString("ConfigMeasurementMode_ModeF", Infralution.Localization.Wpf.CultureManager.UICulture));
            UnscaledType2Options.Add(2, rm.GetString("ConfigMeasurementMode_ModeV", Infralution.Localization.Wpf.CultureManager.UICulture));
            UnscaledType2Options.Add(3, rm.GetString("ConfigMeasurementMode_ModeE", Infralution.Localization.Wpf.CultureManager.UICulture));

            // Smoothing keys 0 to 5 show 0, 1, 2.5, 5, 7.5 and 10.
            SmoothingTimeOptions.Add(0, 0.ToString());
            SmoothingTimeOptions.Add(1, 1.ToString());
            SmoothingTimeOptions.Add(2, "2.5");
            SmoothingTimeOptions.Add(3, 5.ToString());
            SmoothingTimeOptions.Add(4, "7.5");
            SmoothingTimeOptions.Add(5, 10.ToString());
            // Key 6, the custom smoothing entry, is offered only when CustomConfigs is neither
            // None nor CompactType3INOX.
            if (this.InitialSensorConfiguration.CustomConfigs != SensorClass.Sensor.SensorConfig.None && this.InitialSensorConfiguration.CustomConfigs != SensorClass.Sensor.SensorConfig.CompactType3INOX)
            {
                SmoothingTimeOptions.Add(6, rm.GetString("AnyText", Infralution.Localization.Wpf.CultureManager.UICulture));
            }

            FilterSeedPointOptions.Add(0, rm.GetString("FilterSeedPointOption0", Infralution.Localization.Wpf.CultureManager.UICulture));
            FilterSeedPointOptions.Add(1, rm.GetString("FilterSeedPointOption1", Infralution.Localization.Wpf.CultureManager.UICulture));

            // Custom slew, key 4, is offered only for HS0102 configurations.
            if (this.InitialSensorConfiguration.IsHS0102())
            {
                PositiveSlewOptions.Add(4, rm.GetString("AnyText", Infralution.Localization.Wpf.CultureManager.UICulture));
                NegativeSlewOptions.Add(4, rm.GetString("AnyText", Infralution.Localization.Wpf.CultureManager.UICulture));
            }

            // Clearing the lists emptied what the selections refer to, so the stored configuration
            // is applied to them again. After construction this also writes to the database under
            // DiscardConfiguration's rule.
            this.DiscardConfiguration();

        }

        /// <summary>
        /// Adds keys 1 for ModeA and 4 for ModeI to both unscaled-type lists, filling the gaps that
        /// UpdateLanguages leaves.
        /// </summary>
        public override void UpdateAccessLevel()
        {
            UnscaledType1Options.Add(1, rm.GetString("ConfigMeasurementMode_ModeA", Infralution.Localization.Wpf.CultureManager.UICulture));
            UnscaledType1Options.Add(4, rm.GetString("ConfigMeasurementMode_ModeI", Infralution.Localization.Wpf.CultureManager.UICulture));

            UnscaledType2Options.Add(1, rm.GetString("ConfigMeasurementMode_ModeA", Infralution.Localization.Wpf.CultureManager.UICulture));
            UnscaledType2Options.Add(4, rm.GetString("ConfigMeasurementMode_ModeI", Infralution.Localization.Wpf.CultureManager.UICulture));

        }

        #region UnscaledOptions

        /// <summary>
        /// Gets or sets the unscaled options.
        /// </summary>
        public DrWPF.Windows.Data.ObservableDictionary<int, string> UnscaledType1Options
        {
            // Created lazily here, unlike the other option lists, which the constructor creates.
            get
            {
                if (unscaledType1Options == null)
                {
                    unscaledType1Options = new DrWPF.Windows.Data.ObservableDictionary<int, string>();
                }
                return unscaledType1Options;
            }
            set
            {
                unscaledType1Options = value;
                this.OnPropertyChanged("UnscaledType1Options");
            }
        }
        #endregion

        #region PositiveSlewOptions

        /// <summary>
        /// Gets or sets the positive slew options.
        /// </summary>
        public DrWPF.Windows.Data.ObservableDictionary<int, string> PositiveSlewOptions
        {
            get
            {
                return positiveSlewOptions;
            }
            set
            {
                positiveSlewOptions = value;
                this.OnPropertyChanged("PositiveSlewOptions");
            }
        }
        #endregion

        #region NegativeSlewOptions

        /// <summary>
        /// Gets or sets the negative slew options.
        /// </summary>
        public DrWPF.Windows.Data.ObservableDictionary<int, string> NegativeSlewOptions
        {
            get
            {
                return negativeSlewOptions;
            }
            set
            {
                negativeSlewOptions = value;
                this.OnPropertyChanged("NegativeSlewOptions");
            }
        }
        #endregion

        #region DSPOptions

        /// <summary>
        /// Gets or sets the DSP options.
        /// </summary>
        public DrWPF.Windows.Data.ObservableDictionary<int, string> DSPOptions
        {
            get
            {
                return dspOptions;
            }
            set
            {
                dspOptions = value;
                this.OnPropertyChanged("DSPOptions");
            }
        }
        #endregion

        #region Unscaled Type 2 Options

        /// <summary>
        /// Gets or sets the unscaled options.
        /// </summary>
        public DrWPF.Windows.Data.ObservableDictionary<int, string> UnscaledType2Options
        {
            get
            {
                if (unscaledType2Options == null)
                {
                    unscaledType2Options = new DrWPF.Windows.Data.ObservableDictionary<int, string>();
                }
                return unscaledType2Options;
            }
            set
            {
                unscaledType2Options = value;
                this.OnPropertyChanged("UnscaledType2Options");
            }
        }
        #endregion

        #region Smoothing Time

        /// <summary>
        /// Gets or sets the smoothing time options.
        /// </summary>
        public DrWPF.Windows.Data.ObservableDictionary<int, string> SmoothingTimeOptions
        {
            get
            {
                return smoothingTimeOptions;
            }
            set
            {
                smoothingTimeOptions = value;
                this.OnPropertyChanged("SmoothingTimeOptions");
            }
        }
        #endregion

        #region Filter Seed Point

        /// <summary>
        /// Gets or sets the filter seed point options.
        /// </summary>
        public DrWPF.Windows.Data.ObservableDictionary<int, string> FilterSeedPointOptions
        {
            get
            {
                return filterSeedPointOptions;
            }
            set
            {
                filterSeedPointOptions = value;
                this.OnPropertyChanged("FilterSeedPointOptions");
            }
        }
        #endregion

        #region SmoothingTime
        /// <summary>
        /// Gets or sets the current smoothing time.
        /// </summary>
        public int SmoothingTime
        {
            get
            {
                return smoothingTime;
            }
            // Key 6 sets IsCustomSmoothingTime, which shows the custom value entry; any other key
            // clears it.
            set
            {
                smoothingTime = value;

                if(smoothingTime == 6)
                {
                    IsCustomSmoothingTime = true;
                }
                else
                {
                    IsCustomSmoothingTime = false;
                }
                this.OnPropertyChanged("SmoothingTime");
                
            }
        }

        /// <summary>
        /// Gets or sets whether a custom smoothing time is selected.
        /// </summary>
        public bool IsCustomSmoothingTime
        {
            get { return this.isCustomSmoothingTime; }
            set
            {
                this.isCustomSmoothingTime = value;
                this.OnPropertyChanged("IsCustomSmoothingTime");
            }
        }

        /// <summary>
        /// Gets or sets the custom smoothing time.
        /// </summary>
        public int CustomSmoothingTime
        {
            get
            {
                return customSmoothingTime;
            }
            set
            {
                customSmoothingTime = value;
                this.OnPropertyChanged("CustomSmoothingTime");
            }
        }
        #endregion

        #region PositiveSlew
        /// <summary>
        /// Gets or sets the current positive slew.
        /// </summary>
        public int PositiveSlew
        {
            get
            {
                return positiveSlew;
            }
            // Key 4 marks a custom positive slew; any other key clears the flag.
            set
            {
                positiveSlew = value;
                if (value == 4)
                {
                    IsCustomPositiveSlew = true;
                }
                else
                {
                    IsCustomPositiveSlew = false;
                }
                this.OnPropertyChanged("PositiveSlew");
            }
        }

        /// <summary>
        /// Gets or sets the custom positive slew.
        /// </summary>
        public int CustomPositiveSlew
        {
            get { return this.customPositiveSlew; }
            set
            {
                this.customPositiveSlew = value;
                this.OnPropertyChanged("CustomPositiveSlew");
            }
        }

        /// <summary>
        /// Gets or sets whether a custom positive slew is selected.
        /// </summary>
        public bool IsCustomPositiveSlew
        {
            get { return this.isCustomPositiveSlew; }
            set
            {
                this.isCustomPositiveSlew = value;
                this.OnPropertyChanged("IsCustomPositiveSlew");
            }
        }
        #endregion

        #region NegativeSlew
        /// <summary>
        /// Gets or sets the current negative slew.
        /// </summary>
        public int NegativeSlew
        {
            get
            {
                return negativeSlew;
            }
            // Key 4 marks a custom negative slew; any other key clears the flag.
            set
            {
                negativeSlew = value;
                if (value == 4)
                {
                    IsCustomNegativeSlew = true;
                }
                else
                {
                    IsCustomNegativeSlew = false;
                }
                this.OnPropertyChanged("NegativeSlew");
            }
        }

        /// <summary>
        /// Gets or sets the custom negative slew.
        /// </summary>
        public int CustomNegativeSlew
        {
            get { return this.customNegativeSlew; }
            set
            {
                this.customNegativeSlew = value;
                this.OnPropertyChanged("CustomNegativeSlew");
            }
        }

        /// <summary>
        /// Gets or sets whether a custom negative slew is selected.
        /// </summary>
        public bool IsCustomNegativeSlew
        {
            get { return this.isCustomNegativeSlew; }
            set
            {
                this.isCustomNegativeSlew = value;
                this.OnPropertyChanged("IsCustomNegativeSlew");
            }
        }
        #endregion

        #region DSPType
        /// <summary>
        /// Gets or sets the current DSP type.
        /// </summary>
        public int DSPType
        {
            get
            {
                return dspType;
            }
            // Besides storing the key, this switches the live preview filter at once, so a changed
            // DSP choice shows in the next sensor pass.
            set
            {
                dspType = value;

                if(this.filter != null)
                {
                    this.filter.SetDSPFilter((SensorCommunication.Contracts.DSPType)value);
                }
                this.OnPropertyChanged("DSPType");
            }
        }
        #endregion

        #region UnscaledType1
        /// <summary>
        /// Gets or sets the current unscaled type.
        /// </summary>
        public int UnscaledType
        {
            get
            {
                return unscaledType;
            }
            set
            {
                unscaledType = value;
                this.OnPropertyChanged("UnscaledType");
            }
        }
        #endregion

        #region UnscaledType2
        /// <summary>
        /// Gets or sets the current unscaled type.
        /// </summary>
        public int UnscaledType2
        {
            get
            {
                return unscaledType2;
            }
            set
            {
                unscaledType2 = value;
                this.OnPropertyChanged("UnscaledType2");
            }
        }
        #endregion

        #region FilterInclude

        /// <summary>
        /// Compared in CanSave and copied on save and discard; it is not passed to the local
        /// filter.
        /// </summary>
        public double FilterInclude
        {
            get
            {
                return this.filterInclude;
            }
            set
            {
                this.filterInclude = value;
                this.OnPropertyChanged("FilterInclude");
            }
        }
        #endregion

        #region FilterSeedPoint

        public int FilterSeedPoint
        {
            get
            {
                return this.filterSeedPoint;
            }
            set
            {
                this.filterSeedPoint = value;
                this.OnPropertyChanged("FilterSeedPoint");
            }
        }

        /// <summary>
        /// Set only by the constructor's firmware check.
        /// </summary>
        public bool HasFilterSeedPoint
        {
            get
            {
                return this.hasFilterSeedPoint;
            }
            set
            {
                this.hasFilterSeedPoint = value;
                this.OnPropertyChanged("HasFilterSeedPoint");
            }
        }
        #endregion

        /// <summary>
        /// Gets or sets whether the save command is enabled.
        /// </summary>
        public override bool CanSave
        {
            // An offline connection never enables save. Otherwise any changed selection enables
            // it, except in one smoothing case: with stored value 15, key 6 with custom 15 is no
            // change, while custom 20 is a change. The other selections are compared by key alone.
            get
            {
                if (!this.isOfflineConnection)
                {
                        return ((this.SmoothingTime != this.initialSensorConfiguration.SmoothingTime && ! (this.SmoothingTime == 6 && this.CustomSmoothingTime == this.initialSensorConfiguration.SmoothingTime)) || this.PositiveSlew != initialSensorConfiguration.PositiveSlew || this.NegativeSlew != initialSensorConfiguration.NegativeSlew || this.DSPType != initialSensorConfiguration.DSPType || this.UnscaledType != initialSensorConfiguration.UnscaledType || this.UnscaledType2 != initialSensorConfiguration.UnscaledType2  || this.FilterInclude != initialSensorConfiguration.FilterInclude || this.FilterSeedPoint != initialSensorConfiguration.FilterSeedPoint);
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the discard command is enabled.
        /// </summary>
        public override bool CanDiscard
        {
            // Discard is enabled exactly when save is.
            get
            {
                return this.CanSave;
            }
        }
        #region LineGraphs

        /// <summary>
        /// Created lazily, so Loaded and LostFocus can use it before anything assigns it.
        /// </summary>
        public ObservableCollection<DateTimeLineGraphViewModel> LineGraphs
        {
            get
            {
                if (lineGraphs == null)
                {
                    lineGraphs = new ObservableCollection<DateTimeLineGraphViewModel>();
                }
                return lineGraphs;
            }

            set
            {
                lineGraphs = value;
                this.OnPropertyChanged("LineGraphs");
            }
        }
        #endregion

        /// <summary>
        /// Gets the current parameters that have been set by the user in 
        /// order to present to other parts of the application that may
        /// require update these settings.
        /// </summary>
        /// <param name="configToUpdate">Config to update.</param>
        public void GetCurrentParameters(ref SensorConfiguration configToUpdate)
        {
            // Custom keys are turned back into real values: SmoothingTime 6 with
            // CustomSmoothingTime 15 writes 15, and key 3 writes 3.
            configToUpdate.SmoothingTime = (this.SmoothingTime != 6 ? this.SmoothingTime : this.CustomSmoothingTime);
            configToUpdate.PositiveSlew = (this.PositiveSlew != 4 ? this.PositiveSlew : this.CustomPositiveSlew);
            configToUpdate.NegativeSlew = (this.NegativeSlew != 4 ? this.NegativeSlew : this.CustomNegativeSlew);
            configToUpdate.DSPType = this.DSPType;
            configToUpdate.UnscaledType = this.UnscaledType;
            configToUpdate.UnscaledType2 = this.UnscaledType2;
            configToUpdate.FilterInclude = this.FilterInclude;
            configToUpdate.FilterSeedPoint = this.FilterSeedPoint;
        }

        /// <summary>
        /// Saves the sensor configuration.
        /// </summary>
        public override void SaveConfiguration()
        {
            // The base save runs first. The selections are then copied into the stored
            // configuration with custom keys turned into real values, as in GetCurrentParameters.
            base.SaveConfiguration();
            this.initialSensorConfiguration.SmoothingTime = (this.SmoothingTime != 6 ? this.SmoothingTime : this.CustomSmoothingTime);
            this.initialSensorConfiguration.PositiveSlew = (this.PositiveSlew != 4 ? this.PositiveSlew : this.CustomPositiveSlew);
            this.initialSensorConfiguration.NegativeSlew = (this.NegativeSlew != 4 ? this.NegativeSlew : this.CustomNegativeSlew);
            this.initialSensorConfiguration.DSPType = this.DSPType;
            this.initialSensorConfiguration.UnscaledType = this.UnscaledType;
            this.initialSensorConfiguration.UnscaledType2 = this.UnscaledType2;
            this.initialSensorConfiguration.FilterInclude = this.FilterInclude;
            this.initialSensorConfiguration.FilterSeedPoint = this.FilterSeedPoint;

            if (!this.IsOfflineConnection)
            {
                // Only an online connection pushes the settings to the sensor; the database is
                // updated in both cases.
                this.sensorProxy.SetSensorFilterSettings(this.initialSensorConfiguration);
            }

            this.dataProxy.UpdateSignalProcessing(this.initialSensorConfiguration);
            // Handlers registered for this message, such as
            // UpdateSensorConfigSignalProcessingRequest below, reload the configuration for a
            // matching ID.
            this.MediatorProperty.NotifyColleagues<SensorConfiguration>("UpdateSensorConfigSignalProcessingRequest", this.initialSensorConfiguration);

            this.ConfigSaveStatus = rm.GetString("ReadingDataText", Infralution.Localization.Wpf.CultureManager.UICulture) + "...";
            // The worker reads the filter settings back from the sensor, and its completion
            // broadcasts the result again.
            this.loadSensorWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Discards the sensor configuration.
        /// </summary>
        public override void DiscardConfiguration()
        {
            // The current initial configuration is written to the database before the fields are
            // reset. This is skipped for an offline connection that is not editable, and while
            // the constructor has not yet reloaded the stored configuration.
            if (this.isInitialized && (!this.IsOffline || (this.IsOffline && this.IsEdittable)))
            {
                this.dataProxy.UpdateSignalProcessing(this.initialSensorConfiguration);
            }
            // The preset key is kept only when both the current key and the stored value are below
            // 6. Current 2 with stored 3 gives 3; stored 15 gives 6 with custom 15; and a current
            // key of 6 stays 6 even for stored 3.
            this.SmoothingTime = (SmoothingTime < 6 && this.initialSensorConfiguration.SmoothingTime < 6 ? this.initialSensorConfiguration.SmoothingTime : 6);
            // The custom field always takes the stored value, even when a preset key is selected.
            this.CustomSmoothingTime = this.initialSensorConfiguration.SmoothingTime;
            // Slew follows the same rule with 4 as the custom key: stored 7 gives key 4 with
            // CustomPositiveSlew 7.
            this.PositiveSlew = (PositiveSlew < 4 && this.initialSensorConfiguration.PositiveSlew < 4 ? this.initialSensorConfiguration.PositiveSlew : 4);
            this.CustomPositiveSlew = this.initialSensorConfiguration.PositiveSlew;
            this.NegativeSlew = (NegativeSlew < 4 && this.initialSensorConfiguration.NegativeSlew < 4 ? this.initialSensorConfiguration.NegativeSlew : 4);
            this.CustomNegativeSlew = this.initialSensorConfiguration.NegativeSlew;
            this.DSPType = this.initialSensorConfiguration.DSPType;
            this.UnscaledType = this.initialSensorConfiguration.UnscaledType;
            this.UnscaledType2 = this.initialSensorConfiguration.UnscaledType2;
            this.FilterInclude = this.initialSensorConfiguration.FilterInclude;
            this.FilterSeedPoint = this.initialSensorConfiguration.FilterSeedPoint;
        }

        /// <summary>
        /// A method that runs in a background thread, in which the sensor configuration is read
        /// from the sensor if supported matching the mode that is being configured.
        /// </summary>
        public override void loadSensorWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread and fills initialSensorConfiguration by ref from the
            // sensor; offline it does nothing.
            if(!this.isOfflineConnection)
            {
                this.sensorProxy.GetSensorFilterSettings(ref this.initialSensorConfiguration);
            }
        }

        public override void loadSensorWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            base.loadSensorWorker_RunWorkerCompleted(sender, e);
            // The configuration now holds what the sensor reported, and it is broadcast so that
            // matching views reload.
            this.MediatorProperty.NotifyColleagues<SensorConfiguration>("UpdateSensorConfigSignalProcessingRequest", this.initialSensorConfiguration);
        }

        private void CultureManager_UICultureChanged(object sender, EventArgs e)
        {
            // Rebuilds the option lists in the new culture.
            UpdateLanguages();
        }

        protected override void OnDispose()
        {
            Infralution.Localization.Wpf.CultureManager.UICultureChanged -= new System.EventHandler(this.CultureManager_UICultureChanged);
            // Clearing this stops any later DiscardConfiguration from writing to the database.
            this.isInitialized = false;
            // StopUpdate disposes both timers, so it runs only if StartUpdate created them.
            if (this.updateGraphTimer != null)
            {
                StopUpdate();
                this.updateGraphTimer.Dispose();
                this.updateSensorTimer.Dispose();
            }
            base.OnDispose();
        }

        /// <summary>
        /// A method that is called when a configuration upload is requested.
        /// </summary>
        /// <param name="nodeToUpdate">The configuration node to get latest configuration for.</param>
        [MediatorMessageSink("UpdateSensorConfigSignalProcessingRequest", ParameterType = typeof(SensorConfiguration))]
        public void UpdateSensorConfigSignalProcessingRequest(SensorConfiguration nodeToUpdate)
        {
            // Only a view with the same sensor ID reacts. It reloads the database copy and
            // discards into it, which also writes that copy back under DiscardConfiguration's
            // rule.
            if (this.InitialSensorConfiguration.ID == nodeToUpdate.ID)
            {
                this.InitialSensorConfiguration = dataProxy.GetSensorConfig(nodeToUpdate.ID);
                this.DiscardConfiguration();
            }
        }
    }
}
