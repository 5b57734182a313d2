/*
 * Runs a live trend screen that turns checked sensor display items from a navigation tree into
 * date-time line graphs, polls each sensor once per pass through its network proxy, appends the
 * points and trims each graph to a sliding time window. A one-second timer drives UpdateTrend,
 * which stops itself and restarts in its finally block, so polling passes never overlap. At the
 * Raw rate, buffered trend data is collected into per-sensor SensorLog objects and written by a
 * raw text writer; at other rates one sample per sensor is gathered into a StandardLogItem that a
 * second timer hands to a background worker for writing. A log file must be created before
 * StartLogging is enabled, and CloseLogFile drops the writers. Graph collections are changed
 * through the application dispatcher because polling runs on timer and worker threads, and a
 * marker request is only a flag that the next poll picks up.
 */
using DrWPF.Windows.Data;
using Dalvevio.WPF.Controls.Models;
using Dalvevio.WPF.Controls.ViewModels.DynamicDataDisplay;
using FenveRia.ViewModels.Database;
using FenveRia.ViewModels.Helpers;
using FenveRia.ViewModels.NavigationTreeView;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Research.DynamicDataDisplay.PointMarkers;
using Microsoft.Win32;
using MVVMFramework;
using SensorClass;
using SensorCommunication.Contracts;
using SensorCommunication.SensorLogging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using HelperClasses;
using System.IO;
using Infralution.Localization.Wpf;


namespace FenveRia.ViewModels.TrendingAndLogging
{

    /// <summary>
    /// ViewModel for the Remote Endpoint Trending and Logging screen.
    /// </summary>
    public class RemoteTrendingAndLoggingViewModel : WorkspaceViewModel
    {
        #region Private Members

        /// <summary>
        /// Set once from the optional constructor argument, so it is null unless a proxy is passed
        /// in.
        /// </summary>
        private readonly FenveRia.ViewModels.DatabasePersistenceService.DataPersistenceClient databaseProxy;
        /// <summary>
        /// Command backing fields; each is created lazily by its property on first read and then
        /// reused.
        /// </summary>
        private RelayCommand createLogFileCommand;
        private RelayCommand startLoggingCommand;
        private RelayCommand stopLoggingCommand;
        private RelayCommand closeLogFileCommand;
        private ICommand loadedCommand;

        /// <summary>
        /// Hands out the colour for each new line in AddLineGraph; the constructor draws and
        /// discards one colour first.
        /// </summary>
        private readonly RandomPastelColorGenerator colourGenerator = new RandomPastelColorGenerator();
        /// <summary>
        /// Maps each LogRate to its label in the current UI culture; filled once in the constructor
        /// and relabelled in place by UpdateLanguages so the keys never change.
        /// </summary>
        private ObservableDictionary<LogRate, string> logRates = new ObservableDictionary<LogRate, string>();
        /// <summary>
        /// Links every line built by AddLineGraph to the tree item it came from, so UpdateLanguages
        /// can rename lines and DisconnectSensorRequest can find a sensor's lines; marker lines are
        /// never added here.
        /// </summary>
        private Dictionary<DateTimeLineGraphViewModel, CheckBoxTreeViewItemViewModel> dataLines;
        /// <summary>
        /// String table of this assembly; rm2 supplies the log-rate labels and remoteRM the
        /// parameter and column names, each from another assembly loaded in the constructor.
        /// </summary>
        private ResourceManager rm = new ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", Assembly.GetExecutingAssembly());
        private ResourceManager rm2;
        private ResourceManager remoteRM;
        /// <summary>
        /// Created on first read by the LineGraphs getter, so LineGraphs never returns null.
        /// </summary>
        private ObservableCollection<DateTimeLineGraphViewModel> lineGraphs;
        /// <summary>
        /// Its integer value is used directly as a millisecond interval by the setter,
        /// StartLogging, UpdateStandardLograte and UpdateStandardLogFile.
        /// </summary>
        private LogRate selectedLogRate;
        /// <summary>
        /// UpdateTrend calls StopLogging on the first poll after this moment while logging is on.
        /// </summary>
        private DateTime logFinishTime;
        /// <summary>
        /// True while no log file is open; CanCreateLogFile returns it and CanCloseLogFile returns
        /// its inverse, so only one of the two commands is enabled at a time.
        /// </summary>
        private bool isEditable;
        /// <summary>
        /// Polls sensors; its handler stops it and UpdateTrend restarts it, so it behaves as a
        /// one-shot timer that is re-armed after each pass.
        /// </summary>
        private Timer updateGraphTimer;
        /// <summary>
        /// Drives UpdateStandardLogFile at non-raw rates; started by StartLogging and stopped by
        /// StopLogging and ViewModelClosed.
        /// </summary>
        private Timer updateLogTimer;
        /// <summary>
        /// Holds one SensorLog per sensor ID; AddItem creates and removes entries, UpdateRawLogRate
        /// appends to them, and the raw text writer receives the list by reference.
        /// </summary>
        private List<SensorLog> rawLog = new List<SensorLog>();
        /// <summary>
        /// Raw-rate text writer, created only when a .txt file is chosen while SelectedLogRate is
        /// Raw, and cleared by CloseLogFile.
        /// </summary>
        private SensorLogToTextFile sensorLogFile = null;
        /// <summary>
        /// Draws mode-specific raw trend buffers off the timer thread; UpdateRawLogRate runs its
        /// DoWork inline instead when it is still busy.
        /// </summary>
        public readonly BackgroundWorker updateGraphWorker = new BackgroundWorker();
        /// <summary>
        /// Writes the current logItem to the text log; UpdateStandardLogFile starts it only when it
        /// is idle, so a tick that finds it busy writes nothing.
        /// </summary>
        public readonly BackgroundWorker writeToLogWorker = new BackgroundWorker();
        /// <summary>
        /// Set when a screen of this type is closed and cleared by Initialize; while true,
        /// updateGraphTimer_Elapsed skips UpdateTrend and the timer stays stopped.
        /// </summary>
        private bool StopCommsTimers = false;
        private ObservableCollection<string> markValues;
        /// <summary>
        /// Number suffix for the next vertical marker line name; it starts at 1 because suffix 0
        /// belongs to the diamond marker line created on first load.
        /// </summary>
        private int markers = 1;
        /// <summary>
        /// Width of the sliding graph window; points with an X earlier than now minus this span are
        /// removed after each append.
        /// </summary>
        private TimeSpan graphDisplayTimeSpan;
        /// <summary>
        /// Started and reset around each UpdateStandardLograte pass.
        /// </summary>
        private Stopwatch logTimer = new Stopwatch();
        /// <summary>
        /// Measures the real gap between successive UpdateStandardLogFile ticks so the next
        /// interval can make up for timer drift.
        /// </summary>
        private Stopwatch writeStopWatch = new Stopwatch();
        /// <summary>
        /// Latest standard-rate snapshot, set by UpdateStandardLograte on the polling thread and
        /// read by WriteToLogWorker_DoWork on a worker thread; null while logging is off.
        /// </summary>
        private StandardLogItem logItem;
        
        #endregion

        #region Constructor

        /// <summary>
        /// The base class always receives Viewer, while the caller's level is stored in
        /// UserAccessLevel and decides which mode lines are created, drawn and logged.
        /// </summary>
        public RemoteTrendingAndLoggingViewModel(AccessLevel requiredAccessLevel, FenveRia.ViewModels.DatabasePersistenceService.DataPersistenceClient customerDatabaseProxy = null)
            : base(AccessLevel.Viewer)
        {
            MarkValues = new ObservableCollection<string>();
            
            // Registers the instance for the mediator, which delivers the DisconnectSensorRequest
            // and ViewModelClosed messages to the marked sink methods below.
            MediatorProperty.Register(this);

            CanAddAsBookmark = true;

            GraphDisplayTimeSpan = new TimeSpan(0, 2, 0);

            UserAccessLevel = requiredAccessLevel;

            LogRates = new ObservableDictionary<LogRate, string>();

            dataLines = new Dictionary<DateTimeLineGraphViewModel, CheckBoxTreeViewItemViewModel>();

            colourGenerator.GetNext();

            // Assembly.Load throws if either named assembly can't be found, so construction fails
            // rather than leaving the resource managers null.
            Assembly remoteAssembly = Assembly.Load("Dalvevio.WPF.Controls");
            remoteRM = new ResourceManager("Dalvevio.WPF.Controls.Resources.LanguageStrings", remoteAssembly);

            Assembly versionAssembly = Assembly.Load("FenveRia.WPF");
            rm2 = new ResourceManager("FenveRia.WPF.Resources.LanguageStrings", versionAssembly);

            // Only DoWork does any work; the completion handler is empty.
            updateGraphWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(updateGraphWorker_DoWork);
            updateGraphWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(updateGraphWorker_RunWorkerCompleted);

            writeToLogWorker.DoWork += new DoWorkEventHandler(WriteToLogWorker_DoWork);

            DisplayName = rm.GetString("TrendingAndLoggingText");
            SensorDisplays = new List<NavigationSensorDisplayTreeViewItem>();
            // System.Timers.Timer raises Elapsed on a thread-pool thread when no synchronizing
            // object is set, which is why later graph updates go through
            // Application.Current.Dispatcher.
            updateGraphTimer = new Timer(1000);
            updateGraphTimer.Elapsed += new ElapsedEventHandler(updateGraphTimer_Elapsed);
            
            updateLogTimer = new Timer(1000);
            updateLogTimer.Elapsed += new ElapsedEventHandler(UpdateStandardLogFile);

            // Both timers must exist before SelectedLogRate is set below, because its setter
            // writes updateGraphTimer.Interval.
            TrendMarshal = new SensorTrendMarshal();
            TrendItems = new List<TrendItem>();
            IsEditable = true;
            databaseProxy = customerDatabaseProxy;
            // Polling starts in raw mode, so UpdateTrend takes the UpdateRawLogRate path until the
            // user picks another rate.
            SelectedLogRate = LogRate.Raw;
            // By default a logging session stops itself one day after the screen is created.
            LogFinishTime = DateTime.Now.AddDays(1);

            rawLog = new List<SensorLog>();

            // ObservableDictionary.Add throws on a key that is already present, so the dictionary
            // is cleared before the eight rates are added.
            LogRates.Clear();
            LogRates.Add(LogRate.Raw, rm2.GetString("LogRate_Raw", CultureManager.UICulture));
            LogRates.Add(LogRate.OneSecond, rm2.GetString("LogRate_OneSecond", CultureManager.UICulture));
            LogRates.Add(LogRate.FiveSeconds, rm2.GetString("LogRate_FiveSeconds", CultureManager.UICulture));
            LogRates.Add(LogRate.TenSeconds, rm2.GetString("LogRate_TenSeconds", CultureManager.UICulture));
            LogRates.Add(LogRate.OneMinute, rm2.GetString("LogRate_OneMinute", CultureManager.UICulture));
            LogRates.Add(LogRate.TenMinutes, rm2.GetString("LogRate_TenMinutes", CultureManager.UICulture));
            LogRates.Add(LogRate.ThirtyMinutes, rm2.GetString("LogRate_ThirtyMinutes", CultureManager.UICulture));
            LogRates.Add(LogRate.SixtyMinutes, rm2.GetString("LogRate_SixtyMinutes", CultureManager.UICulture));

            // dataLines is still empty here, so this call only relabels the rates and the display
            // name.
            UpdateLanguages();
        }

        /// <summary>
        /// Write data to the log file.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WriteToLogWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Writes the snapshot that logItem holds when the worker starts, with its marker if
            // one was set; logItem is not cleared here, and a null logItem writes nothing.
            if(logItem != null && logItem.Marker != null)
            {
                TrendMarshal.TextLogFile.WriteLogEntries(logItem.LogValues, logItem.Marker);
            }
            else if(logItem != null)
            {
                TrendMarshal.TextLogFile.WriteLogEntries(logItem.LogValues, null);
            }
        }
        /// <summary>
        /// Relabels the screen, the log rates and every tracked line in the current UI culture.
        /// </summary>
        public override void UpdateLanguages()
        {
            DisplayName = rm.GetString("TrendingAndLoggingText", CultureManager.UICulture);
            // The selected rate is saved and assigned again after the labels change, so bindings
            // on the selection are notified after the new labels are in place.
            LogRate _SelectedLogRate = SelectedLogRate;

            LogRates[LogRate.Raw] = rm2.GetString("LogRate_Raw", CultureManager.UICulture);
            LogRates[LogRate.OneSecond] = rm2.GetString("LogRate_OneSecond", CultureManager.UICulture);
            LogRates[LogRate.FiveSeconds] = rm2.GetString("LogRate_FiveSeconds", CultureManager.UICulture);
            LogRates[LogRate.TenSeconds] = rm2.GetString("LogRate_TenSeconds", CultureManager.UICulture);
            LogRates[LogRate.OneMinute] = rm2.GetString("LogRate_OneMinute", CultureManager.UICulture);
            LogRates[LogRate.TenMinutes] = rm2.GetString("LogRate_TenMinutes", CultureManager.UICulture);
            LogRates[LogRate.ThirtyMinutes] = rm2.GetString("LogRate_ThirtyMinutes", CultureManager.UICulture);
            LogRates[LogRate.SixtyMinutes] = rm2.GetString("LogRate_SixtyMinutes", CultureManager.UICulture);

            SelectedLogRate = _SelectedLogRate;

            foreach (var line in dataLines)
            {
                // Each line is found by its old name, removed and added again under its new name,
                // because remove and add are what make the observable collection tell the legend
                // about the change.
                DateTimeLineGraphViewModel matchingLine = LineGraphs.FirstOrDefault(x => x.Name == line.Key.Name);
                LineGraphs.Remove(x => x.Name == line.Key.Name);
                NavigationSensorDisplayTreeViewItem modeItem = line.Value as NavigationSensorDisplayTreeViewItem;
                // Mode analysis lines have names built from sensor address, name and mode label,
                // so GetModeLineName rebuilds them; every other line is named again from its tree
                // item by GetLineName.
                if (modeItem != null && (modeItem.TypeOfDisplay == LiveParameterType.MeasurementModeAnalysis || modeItem.LogGroupToDisplay == LogGroup.MeasurementModeAnalysis))
                {
                    matchingLine.Name = GetModeLineName(modeItem, line.Key.Name);
                }
                else
                {
                    matchingLine.Name = GetLineName(line.Value);
                }
                LineGraphs.Add(matchingLine);
            }
        }

        public ObservableCollection<string> MarkValues
        {
            get
            {
                return markValues;
            }

            set
            {
                markValues = value;
                OnPropertyChanged("MarkValues");
            }
        }


        public TimeSpan GraphDisplayTimeSpan
        {
            get
            {
                return graphDisplayTimeSpan;
            }

            set
            {
                graphDisplayTimeSpan = value;
                OnPropertyChanged("GraphDisplayTimeSpan");
            }
        }

        #endregion

        #region Public Properties
        public ObservableDictionary<LogRate, string> LogRates
        {
            get { return logRates; }
            set
            {
                logRates = value;
                OnPropertyChanged("LogRates");
            }
        }

        /// <summary>
        /// Chosen by the extension picked in CreateLogFile; each poll uses it to choose between the
        /// XML writer and the text writers.
        /// </summary>
        public enum LogFileType
        {
            xml,
            text
        }

        private LogFileType _fileType;
        /// <summary>
        /// The setter raises no change notification, so bindings do not see a new file type.
        /// </summary>
        public LogFileType FileType
        {
            get
            {
                return _fileType;
            }
            set
            {
                _fileType = value;
            }
        }

        /// <summary>
        /// List of sensor trends to add to the graph.
        /// </summary>
        public List<NavigationSensorDisplayTreeViewItem> SensorDisplays { get; set; }

        /// <summary>
        /// Collection of trends that are to be shown on the graph.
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
                OnPropertyChanged("LineGraphs");
            }
        }

        /// <summary>
        /// Trend object per endpoint with trending enabled.
        /// </summary>
        public SensorTrendMarshal TrendMarshal { get; set; }

        private string fileName;

        /// <summary>
        /// Location of the trending file.
        /// </summary>
        public string FileName
        {
            get
            {
                return fileName;
            }
            set
            {
                fileName = value;
                OnPropertyChanged("FileName");
            }
        }

        /// <summary>
        /// Currently selected logging interval.
        /// </summary>
        public LogRate SelectedLogRate
        {
            get
            {
                return selectedLogRate;
            }
            set
            {
                selectedLogRate = value;

                // UpdateTrend overwrites this interval at the end of every pass, so it only sets
                // the delay before the next poll.
                updateGraphTimer.Interval = (int)selectedLogRate;

                OnPropertyChanged("SelectedLogRate");
            }
        }

        /// <summary>
        /// Date/time data taking should be halted.
        /// </summary>
        public DateTime LogFinishTime
        {
            get
            {
                return logFinishTime;
            }
            set
            {
                logFinishTime = value;
                OnPropertyChanged("LogFinishTime");
            }
        }

        #region Marker Properties

        private ICommand markCommand;
        private string markValue;
        private double markNumberValue;

        public ICommand MarkCommand
        {
            get
            {
                if (markCommand == null)
                {
                    markCommand = new RelayCommand(param => this.MarkLogFile());
                }
                return markCommand;
            }
        }

        public string MarkValue
        {
            get
            {
                return markValue;
            }
            set
            {
                markValue = value;
                OnPropertyChanged("MarkValue");
            }
        }

        public double MarkNumberValue
        {
            get
            {
                return markNumberValue;
            }
            set
            {
                markNumberValue = value;
                OnPropertyChanged("MarkNumberValue");
            }
        }

        bool addMarker = false;

        /// <summary>
        /// Adds a marker to the log file and graph.
        /// </summary>
        private void MarkLogFile()
        {
            // Only raises a flag; the next poll draws the marker line and writes the marker text
            // and MarkNumberValue to the log, so a marker lands at most one polling pass later.
            addMarker = true;
            // Add to list of historical marker values
            if (!MarkValues.Contains(MarkValue))
            {
                MarkValues.Add(MarkValue);
            }
        }
        #endregion

        #region Command Bindings
        public ICommand CreateLogFileCommand
        {
            get
            {
                if (createLogFileCommand == null)
                {
                    createLogFileCommand = new RelayCommand(param => this.CreateLogFile(),
                        param => this.CanCreateLogFile);
                }
                return createLogFileCommand;
            }
        }

        /// <summary>
        /// Matches IsEditable, so a new log file can only be created while none is open.
        /// </summary>
        public bool CanCreateLogFile
        {
            get
            {
                // If editable allow new log file
                return (IsEditable) ? true : false;
            }
        }

        public ICommand StartLoggingCommand
        {
            get
            {
                if (startLoggingCommand == null)
                {
                    // Enabled only when a writer exists and logging is not already running.
                    startLoggingCommand = new RelayCommand(param => this.StartLogging(),
                        param => this.CanLog && !LogTrend);
                }
                return startLoggingCommand;
            }
        }

        private bool _logTrend;
        public bool LogTrend
        {
            get
            {
                return _logTrend;
            }
            set
            {
                _logTrend = value;
                OnPropertyChanged("LogTrend");
            }
        }
        public bool CanLog
        {
            // Can only log if there's a log file to write to.
            get
            {
                // True when at least one of the XML, standard text or raw text writers exists.
                return (TrendMarshal.XmlLogFile == null && TrendMarshal.TextLogFile == null && sensorLogFile == null) ? false : true;
            }
        }
        public bool IsDeveloper
        {
            get { return (UserAccessLevel < AccessLevel.Developer) ? false : true; }
        }

        public ICommand LoadedCommand
        {
            get
            {
                if (loadedCommand == null)
                {
                    // Bound to the view's loaded event, so Initialize runs every time the screen
                    // is shown and restarts polling.
                    loadedCommand = new RelayCommand(param => this.Initialize(),
                        param => this.LoadedPredicate);
                }
                return loadedCommand;
            }
        }
        private bool LoadedPredicate // Can always load this screen.
        {
            get { return true; }
        }

        public ICommand StopLoggingCommand
        {
            get
            {
                if (stopLoggingCommand == null)
                {
                    // Enabled only while LogTrend is true.
                    stopLoggingCommand = new RelayCommand(param => this.StopLogging(),
                        param => this.StopLoggingPredicate);
                }
                return stopLoggingCommand;
            }
        }
        private bool StopLoggingPredicate
        {
            get
            {
                return LogTrend;
            }
        }

        public ICommand CloseLogFileCommand
        {
            get
            {
                if (closeLogFileCommand == null)
                {
                    closeLogFileCommand = new RelayCommand(param => this.CloseLogFile(),
                        param => this.CanCloseLogFile);
                }
                return closeLogFileCommand;
            }
        }
        private bool CanCloseLogFile
        {

            get
            {
                // Enabled only after CreateLogFile has opened a file and cleared IsEditable.
                return (!IsEditable);
            }
        }
        #endregion
        /// <summary>
        /// Has no change notification; the command predicates pick the new value up when WPF
        /// requeries commands.
        /// </summary>
        public bool IsEditable
        {
            get { return this.isEditable; }
            set { this.isEditable = value; }
        }

        public List<TrendItem> TrendItems { get; set; }

        /// <summary>
        /// Creates the hidden diamond-only marker line, named with suffix 0, on its first call;
        /// each later call adds a diamond point on that line plus a vertical line at the same
        /// moment.
        /// </summary>
        private void AddMarkerLine()
        {
            // The lookup uses the name in the current UI culture, so it finds the marker line only
            // while that culture matches the one the line was created with.
            DateTimeLineGraphViewModel markerLine = LineGraphs.FirstOrDefault(x => x.Name == rm.GetString("MarkersText", CultureManager.UICulture) + "0");

            if (markerLine == null)
            {
                DateTimeLineGraphViewModel line = new DateTimeLineGraphViewModel();
                HorizontalDateTimeAxis markerdateAxis = new HorizontalDateTimeAxis();

                line.PointDataSource = new ObservableDataSource<DatePoint>();
                // The horizontal axis is never shown; it only converts each point's DateTime into
                // the double that the plotter needs for X.
                line.PointDataSource.SetXMapping(p => markerdateAxis.ConvertToDouble(p.X));
                line.PointDataSource.SetYMapping(p => p.Y);

                // 0.0.16: COSMO-265 change to tooltip
                line.PointDataSource.AddMapping(ShapeElementPointMarker.ToolTipTextProperty, s => s.Text);

                line.Name = rm.GetString("MarkersText", CultureManager.UICulture) + "0";
                line.LineType = LineType.None;
                line.Color = Colors.Black;
                line.EntityId = Guid.NewGuid();

                line.IsVisibleInLegend = false;
                line.MarkerShape = MarkerType.Diamond;

                line.Thickness = Properties.Settings.Default.GraphLineThickness;

                LineGraphs.Add(line);
            }
            else
            {
                // The diamond sits at MarkNumberValue on the Y axis and carries MarkValue as its
                // tooltip text.
                DateTime time = DateTime.Now;
                DatePoint mdata = new DatePoint(time, MarkNumberValue, MarkValue);

                // AppendAsync posts the point through the dispatcher because this runs on the
                // polling thread.
                markerLine.PointDataSource.AppendAsync(Application.Current.Dispatcher, mdata);

                // Invoke blocks until the UI thread has added the vertical line, so LineGraphs is
                // never changed from two threads at once.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    DateTimeLineGraphViewModel line = new DateTimeLineGraphViewModel();
                    HorizontalDateTimeAxis dateAxis = new HorizontalDateTimeAxis();

                    line.PointDataSource = new ObservableDataSource<DatePoint>();
                    line.PointDataSource.SetXMapping(p => dateAxis.ConvertToDouble(p.X));
                    line.PointDataSource.SetYMapping(p => p.Y);

                    // 0.0.16: COSMO-265 Change the marker to use a tooltip
                    line.PointDataSource.AddMapping(ShapeElementPointMarker.ToolTipTextProperty, s => s.Text);



                    // Example: the first marker after load makes a line with suffix 1 and moves
                    // the counter to 2, so vertical line names never repeat.
                    line.Name = rm.GetString("MarkersText", CultureManager.UICulture) + markers.ToString();
                    markers++;

                    line.LineType = LineType.Line;
                    line.Color = Colors.Black;
                    line.EntityId = Guid.NewGuid();

                    line.IsVisibleInLegend = false;
                    line.MarkerShape = MarkerType.None;

                    line.Thickness = Properties.Settings.Default.GraphLineThickness;

                    List<DatePoint> linePoints = new List<DatePoint>();
                    // The vertical line is drawn from Y -10 to Y 150 at the marker time; the two
                    // points appended below are what is plotted.
                    linePoints.Add(new DatePoint(time, -10, ""));
                    linePoints.Add(new DatePoint(time, 150, ""));

                    LineGraphs.Add(line);
                    line.PointDataSource.AppendAsync(Application.Current.Dispatcher, new DatePoint(time, -10, ""));
                    line.PointDataSource.AppendAsync(Application.Current.Dispatcher, new DatePoint(time, 150, ""));


                }), new object[] { });

            }
        }
        #endregion

        #region TrendingMethods


        /// <summary>
        /// Runs on each load; the line rearrangement and marker line creation happen once, and only
        /// after at least one line exists.
        /// </summary>
        private void Initialize()
        {
            if (LineGraphs.Count() > 0 && !isInitialized)
            {
                // The first line is moved to the end of the collection before the marker line is
                // added after it.
                DateTimeLineGraphViewModel markersLine = LineGraphs[0];
                LineGraphs.Remove(markersLine);
                LineGraphs.Add(markersLine);

                AddMarkerLine();

                isInitialized = true;
            }

            // Always restarts polling and clears the stop flag, so showing the screen again after
            // ViewModelClosed resumes trending.
            updateGraphTimer.Start();
            StopCommsTimers = false;
        }

        /// <summary>
        /// Handles both checking and unchecking of a tree item, choosing by its IsChecked value,
        /// and keeps SensorDisplays, the lines, TrendItems and rawLog consistent with each other.
        /// </summary>
        public void AddItem(NavigationSensorDisplayTreeViewItem itemToAdd)
        {
            if (itemToAdd.IsChecked == true)
            {
                if (itemToAdd.TypeOfDisplay == LiveParameterType.MeasurementModeAnalysis || itemToAdd.LogGroupToDisplay == LogGroup.MeasurementModeAnalysis)
                {

                    // Checking an item that is already listed adds no second set of lines or
                    // TrendItem.
                    if (!SensorDisplays.Exists(x => x == itemToAdd))
                    {
                        SensorDisplays.Add(itemToAdd);


                        DateTimeLineGraphViewModel lineF = AddLineGraph(itemToAdd, itemToAdd.SensorToView.SensorAddress + ":" + itemToAdd.SensorToView.SensorName + " " + rm.GetString("MeasurementModeAnalysisText", CultureManager.UICulture) + " " + rm.GetString("ModeType_ModeF", CultureManager.UICulture));
                        DateTimeLineGraphViewModel lineV = AddLineGraph(itemToAdd, itemToAdd.SensorToView.SensorAddress + ":" + itemToAdd.SensorToView.SensorName + " " + rm.GetString("MeasurementModeAnalysisText", CultureManager.UICulture) + " " + rm.GetString("ModeType_ModeV", CultureManager.UICulture));
                        DateTimeLineGraphViewModel lineE = AddLineGraph(itemToAdd, itemToAdd.SensorToView.SensorAddress + ":" + itemToAdd.SensorToView.SensorName + " " + rm.GetString("MeasurementModeAnalysisText", CultureManager.UICulture) + " " + rm.GetString("ModeType_ModeE", CultureManager.UICulture));

                        if (UserAccessLevel > AccessLevel.Operator)
                        {
                            DateTimeLineGraphViewModel lineA = AddLineGraph(itemToAdd, itemToAdd.SensorToView.SensorAddress + ":" + itemToAdd.SensorToView.SensorName + " " + rm.GetString("MeasurementModeAnalysisText", CultureManager.UICulture) + " " + rm.GetString("ModeType_ModeA", CultureManager.UICulture));
                            DateTimeLineGraphViewModel lineI = AddLineGraph(itemToAdd, itemToAdd.SensorToView.SensorAddress + ":" + itemToAdd.SensorToView.SensorName + " " + rm.GetString("MeasurementModeAnalysisText", CultureManager.UICulture) + " " + rm.GetString("ModeType_ModeI", CultureManager.UICulture));
                        }

                        TrendItems.Add(new TrendItem(lineF, itemToAdd));

                        if (!rawLog.Exists(x => x.Sensor.ID == itemToAdd.SensorToView.ID))
                        {
                            SensorLog newlog;

                            // The second SensorLog argument is true only from Developer upward.
                            if (UserAccessLevel >= AccessLevel.Developer)
                            {
                                newlog = new SensorLog(itemToAdd.SensorToView, true);
                            }
                            else
                            {
                                newlog = new SensorLog(itemToAdd.SensorToView, false);
                            }

                            // The configuration is fetched by ref so the proxy can fill in its
                            // filter settings, and the result is stored back on the log;
                            // CreateLogFile later copies those settings from here.
                            SensorConfiguration sc = newlog.Sensor;
                            itemToAdd.NetworkProxy.GetSensorFilterSettings(ref sc);
                            newlog.Sensor = sc;

                            rawLog.Add(newlog);
                        }
                    }
                }
                else
                {
                    if (!SensorDisplays.Exists(x => x == itemToAdd))
                    {
                        SensorDisplays.Add(itemToAdd);

                        DateTimeLineGraphViewModel line = AddLineGraph(itemToAdd);

                        TrendItems.Add(new TrendItem(line, itemToAdd));

                        // Only one SensorTrend with a 60 second span is kept per sensor ID,
                        // however many of its parameters are checked.
                        if(TrendMarshal.Trends.Where(x=>x.Probe.ID == itemToAdd.SensorToView.ID).FirstOrDefault() == null)
                        {
                            TrendMarshal.Trends.Add(new SensorTrend(itemToAdd.SensorToView,new TimeSpan(0,0,60)));
                        }
                    }

                    // Check whether item exists in raw data collection and add if not
                    if (!rawLog.Exists(x => x.Sensor.ID == itemToAdd.SensorToView.ID))
                    {
                        SensorLog newlog;

                        if (UserAccessLevel >= AccessLevel.Developer)
                        {
                            newlog = new SensorLog(itemToAdd.SensorToView, true);
                        }
                        else
                        {
                            newlog = new SensorLog(itemToAdd.SensorToView, false);
                        }

                        SensorConfiguration sc = newlog.Sensor;
                        itemToAdd.NetworkProxy.GetSensorFilterSettings(ref sc);
                        newlog.Sensor = sc;



                        CommonLiveParameterType parameter = CommonLiveParameterType.None;
                        // When ParameterName doesn't parse, TryParse sets the enum's default
                        // value, and that value is what is added to ParametersToLog.
                        Enum.TryParse(itemToAdd.ParameterName, out parameter);
                        newlog.ParametersToLog.Add(parameter);

                        rawLog.Add(newlog);
                    }
                    else
                    {
                        CommonLiveParameterType parameter = CommonLiveParameterType.None;
                        Enum.TryParse(itemToAdd.ParameterName, out parameter);
                        rawLog.FirstOrDefault(x => x.Sensor.ID == itemToAdd.SensorToView.ID).ParametersToLog.Add(parameter);
                    }
                }
            }
            else
            {
                // Unchecked items go through AddLineGraph with the same names, and because
                // IsChecked is not true there it removes the lines instead of creating them.
                if (itemToAdd.TypeOfDisplay == LiveParameterType.MeasurementModeAnalysis || itemToAdd.LogGroupToDisplay == LogGroup.MeasurementModeAnalysis)
                {
                    AddLineGraph(itemToAdd, itemToAdd.SensorToView.SensorAddress + ":" + itemToAdd.SensorToView.SensorName + " " + rm.GetString("MeasurementModeAnalysisText", CultureManager.UICulture) + " " + rm.GetString("ModeType_ModeF", CultureManager.UICulture));
                    AddLineGraph(itemToAdd, itemToAdd.SensorToView.SensorAddress + ":" + itemToAdd.SensorToView.SensorName + " " + rm.GetString("MeasurementModeAnalysisText", CultureManager.UICulture) + " " + rm.GetString("ModeType_ModeV", CultureManager.UICulture));
                    AddLineGraph(itemToAdd, itemToAdd.SensorToView.SensorAddress + ":" + itemToAdd.SensorToView.SensorName + " " + rm.GetString("MeasurementModeAnalysisText", CultureManager.UICulture) + " " + rm.GetString("ModeType_ModeE", CultureManager.UICulture));

                    if (UserAccessLevel > AccessLevel.Operator)
                    {
                        AddLineGraph(itemToAdd, itemToAdd.SensorToView.SensorAddress + ":" + itemToAdd.SensorToView.SensorName + " " + rm.GetString("MeasurementModeAnalysisText", CultureManager.UICulture) + " " + rm.GetString("ModeType_ModeA", CultureManager.UICulture));
                        AddLineGraph(itemToAdd, itemToAdd.SensorToView.SensorAddress + ":" + itemToAdd.SensorToView.SensorName + " " + rm.GetString("MeasurementModeAnalysisText", CultureManager.UICulture) + " " + rm.GetString("ModeType_ModeI", CultureManager.UICulture));
                    }

                    // In the unchecked mode-analysis case the trend item is removed, and the raw
                    // log is dropped when no other display still uses the sensor.
                    SensorDisplays.Remove(itemToAdd);
                    TrendItems.RemoveAll(x => x.SensorDisplayItem == itemToAdd);
                    // The raw log is kept when another display still refers to the same sensor ID.
                    if (!GetActiveSensorsList().Exists(x => x.ID == itemToAdd.SensorToView.ID))
                    {
                        rawLog.RemoveAll(x => x.Sensor.ID == itemToAdd.SensorToView.ID);
                    }

                }
                else
                {
                    // The display is removed before GetActiveSensorsList runs, so that list
                    // reflects only the displays that remain.
                    SensorDisplays.Remove(itemToAdd);
                    AddLineGraph(itemToAdd);
                    TrendItems.RemoveAll(x => x.SensorDisplayItem == itemToAdd);

                    if (!GetActiveSensorsList().Exists(x => x.ID == itemToAdd.SensorToView.ID))
                    {
                        SensorLog itemToRemove = rawLog.FirstOrDefault(x => x.Sensor.ID == itemToAdd.SensorToView.ID);
                        rawLog.Remove(itemToRemove);
                    }
                    else
                    {
                        SensorLog itemToRemove = rawLog.FirstOrDefault(x => x.Sensor.ID == itemToAdd.SensorToView.ID);
                        CommonLiveParameterType parameter = CommonLiveParameterType.None;
                        // Only a parameter that parses is removed, so the sensor's log stays in
                        // place with its other parameters.
                        if (Enum.TryParse(itemToAdd.ParameterName, out parameter))
                        {
                            itemToRemove.ParametersToLog.Remove(parameter);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Returns each sensor once, taking the first display found for each ID; for example
        /// displays for sensors 7, 7 and 9 give the configurations of 7 and 9 in that order.
        /// </summary>
        private List<SensorConfiguration> GetActiveSensorsList()
        {
            List<NavigationSensorDisplayTreeViewItem> MyList = new List<NavigationSensorDisplayTreeViewItem>();
            List<SensorConfiguration> MySensorList = new List<SensorConfiguration>();

            foreach (NavigationSensorDisplayTreeViewItem display in SensorDisplays)
            {
                if (!MyList.Exists(x => x.SensorToView.ID == display.SensorToView.ID))
                {
                    MyList.Add(display);
                    MySensorList.Add(display.SensorToView);
                }
            }

            return MySensorList;
        }

        /// <summary>
        /// Checks whether text is in all languages.
        /// </summary>
        /// <param name="textToCheck"></param>
        /// <returns></returns>
        public bool IsTemperatureText(string textToCheck)
        {
            // Each Language enum name is passed to CultureInfo, so every name must be a valid
            // culture name or the constructor throws.
            foreach (var language in Enum.GetValues(typeof(Language)))
            {
                if (rm.GetString("TemperatureText", new System.Globalization.CultureInfo(language.ToString())) == textToCheck)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the correct name for the legend which depends on the type of unit.
        /// </summary>
        /// <param name="TrendParameter"></param>
        /// <returns></returns>
        private string GetLineName(CheckBoxTreeViewItemViewModel TrendParameter)
        {
            // Expects a three-level tree of parameter, group and owner; a missing Parent or
            // grandparent throws on the first access.
            string lineName;

            // Check if it's a navigation tree view item and handle it properly
            if (TrendParameter.Parent.Parent.GetType() != typeof(NavigationEndpointTreeViewItem))
            {
                // Under a non-endpoint owner the name is the owner's name plus a localized label
                // from the control library; the label key is the parameter name for temperature
                // groups, the group name plus 1 or 2 for Unscaled1 and Unscaled2, and otherwise
                // group name plus parameter name, for example group G and parameter P give key GP.
                if (IsTemperatureText(TrendParameter.Parent.Name))
                {
                    lineName = TrendParameter.Parent.Parent.Name + " " + remoteRM.GetString(TrendParameter.Name, CultureManager.UICulture);
                }
                else if (TrendParameter.Name == "Unscaled1")
                {
                    lineName = TrendParameter.Parent.Parent.Name + " " + remoteRM.GetString(TrendParameter.Parent.Name + "1", CultureManager.UICulture);
                }
                else if (TrendParameter.Name == "Unscaled2")
                {
                    lineName = TrendParameter.Parent.Parent.Name + " " + remoteRM.GetString(TrendParameter.Parent.Name + "2", CultureManager.UICulture);
                }
                else
                {
                    lineName = TrendParameter.Parent.Parent.Name + " " + remoteRM.GetString(TrendParameter.Parent.Name + TrendParameter.Name, CultureManager.UICulture);
                }

            }
            else
            {
                // Under an endpoint owner no lookup is done; the group name and the item's
                // DisplayName are joined with a space.
                lineName = TrendParameter.Parent.Name + " " + TrendParameter.DisplayName;
            }

            return lineName;
        }

        /// <summary>
        /// Returns the mode analysis line name in the current language, keeping the mode that the
        /// existing name ends with.
        /// </summary>
        private string GetModeLineName(NavigationSensorDisplayTreeViewItem item, string currentName)
        {
            // Modes are tried in the order F, V, E, A, I, and for each mode in every language; the
            // first mode label that ends the current name decides the result, which is then built
            // from the sensor address, name and label in the current UI culture.
            string[] modeKeys = { "ModeType_ModeF", "ModeType_ModeV", "ModeType_ModeE", "ModeType_ModeA", "ModeType_ModeI" };
            foreach (string modeKey in modeKeys)
            {
                foreach (var language in Enum.GetValues(typeof(Language)))
                {
                    if (currentName.EndsWith(" " + rm.GetString(modeKey, new System.Globalization.CultureInfo(language.ToString()))))
                    {
                        return item.SensorToView.SensorAddress + ":" + item.SensorToView.SensorName + " " + rm.GetString("MeasurementModeAnalysisText", CultureManager.UICulture) + " " + rm.GetString(modeKey, CultureManager.UICulture);
                    }
                }
            }

            // A name that ends with no known mode label in any language is returned unchanged.
            return currentName;
        }

        /// <summary>
        /// Checked parameters get a new line that is returned; unchecked ones have their line found
        /// by name and removed, and null is returned; a parameter with no parent is ignored.
        /// </summary>
        public DateTimeLineGraphViewModel AddLineGraph(CheckBoxTreeViewItemViewModel TrendParameter, string LineName = "")
        {
            if (TrendParameter.Parent != null)
            {
                if (TrendParameter.IsChecked == true)
                {
                    DateTimeLineGraphViewModel line = new DateTimeLineGraphViewModel();
                    HorizontalDateTimeAxis dateAxis = new HorizontalDateTimeAxis();


                    line.PointDataSource = new ObservableDataSource<DatePoint>();
                    line.PointDataSource.SetXMapping(p => dateAxis.ConvertToDouble(p.X));
                    line.PointDataSource.SetYMapping(p => p.Y);

                    // An empty LineName means the name comes from the tree through GetLineName;
                    // mode analysis callers pass a ready-made name.
                    if (LineName == "")
                    {
                        line.Name = GetLineName(TrendParameter);
                    }
                    else
                    {
                        line.Name = LineName;
                    }

                    line.Color = colourGenerator.GetNext();
                    line.EntityId = Guid.NewGuid();
                    line.LineType = LineType.Line;
                    line.MarkerShape = MarkerType.Diamond;

                    line.Thickness = Properties.Settings.Default.GraphLineThickness;
                    // 0.0.16 COSMO-263 allow users to see which lines are checked
                    line.IsVisibleInLegend = true;


                    // A line whose name is already on the graph is not added again, but it is
                    // still recorded in dataLines and returned to the caller.
                    if (LineGraphs.Where(x => x.Name == line.Name).FirstOrDefault() == null)
                    {
                        LineGraphs.Add(line);
                    }


                    dataLines.Add(line, TrendParameter);

                    return line;
                }
                else
                {
                    DateTimeLineGraphViewModel itemToRemove;

                    if (LineName == "")
                    {
                        // When no name is given, the name is rebuilt with GetLineName in the
                        // current culture, so it must match the name the line was created with.
                        itemToRemove = LineGraphs.FirstOrDefault(x => x.Name == GetLineName(TrendParameter));
                        LineGraphs.Remove(itemToRemove);
                        dataLines.Remove(itemToRemove);
                    }
                    else
                    {
                        itemToRemove = LineGraphs.FirstOrDefault(x => x.Name == LineName);
                        if (itemToRemove != null)
                        {
                            LineGraphs.Remove(itemToRemove);
                            dataLines.Remove(itemToRemove);
                        }
                    }
                }
            }

            return null;
        }

        private string updateTime;

        /// <summary>
        /// Duration in milliseconds of the last polling pass, set by UpdateTrend in its finally
        /// block.
        /// </summary>
        public string UpdateTime
        {
            get
            {
                return updateTime;
            }

            set
            {
                updateTime = value;
                OnPropertyChanged("UpdateTime");
            }
        }

        /// <summary>
        /// Asks each sensor to return its current values and then adds them to each endpoints line graph. 
        /// </summary>
        public void UpdateTrend()
        {
            // Runs on the timer thread; any exception from the pass is swallowed, and the finally
            // block always re-arms the timer.
            Stopwatch timer = new Stopwatch();

            try
            {
                timer.Start();

                // Check if sensor log should finish
                if (DateTime.Now > LogFinishTime && LogTrend)
                {
                    // StopLogging changes bound state and the command predicates, so it runs on
                    // the UI thread and commands are asked to requery at once.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        StopLogging();
                        CommandManager.InvalidateRequerySuggested();
                    }), new object[] { });
                }


                // Raw mode draws every buffered sample; the other rates take one sample per sensor
                // per pass.
                if (SelectedLogRate == LogRate.Raw)
                {
                    UpdateRawLogRate();
                }
                else
                {
                    UpdateStandardLograte();
                }
            }
            catch
            {
                //Errors do not need to be globally handled.
            }
            finally
            {
                timer.Stop();
                this.UpdateTime = timer.ElapsedMilliseconds.ToString();

                // Keeps passes about one second apart: a pass taking 300 ms sets the next interval
                // to 700 ms, while a pass of 1000 ms or more waits the full 1000 ms.
                if (timer.ElapsedMilliseconds < 1000)
                {
                    updateGraphTimer.Interval = (1000 - timer.ElapsedMilliseconds);
                }
                else
                {
                    updateGraphTimer.Interval = 1000;
                }

                updateGraphTimer.Start();
            }
        }

        /// <summary>
        /// Visits each TrendItem and fetches data in one of three ways, by mode analysis, by live
        /// parameters or by mode-specific trend buffer; afterwards it handles a pending marker,
        /// writes the raw log while logging and trims old raw values while only previewing.
        /// </summary>
        private void UpdateRawLogRate()
        {
            foreach (TrendItem item in TrendItems)
            {
                if (item.SensorDisplayItem.LogGroupToDisplay == LogGroup.MeasurementModeAnalysis)
                {
                    // Returns the sensor's buffered mode values keyed by sample time, each split
                    // below into five point series.
                    Dictionary<DateTime, ModeAnalysisParameters> buffer = item.SensorDisplayItem.NetworkProxy.GetModeAnalysisParameters(item.SensorDisplayItem.SensorToView.ID, false);

                    List<DatePoint> modeFPlotPoints = new List<DatePoint>();
                    List<DatePoint> modeAPlotPoints = new List<DatePoint>();
                    List<DatePoint> modeVPlotPoints = new List<DatePoint>();
                    List<DatePoint> modeEPlotPoints = new List<DatePoint>();
                    List<DatePoint> modeIPlotPoints = new List<DatePoint>();

                    foreach (KeyValuePair<DateTime, ModeAnalysisParameters> valuePair in buffer)
                    {
                        DatePoint pointF = new DatePoint(valuePair.Key, valuePair.Value.ModeF, "");
                        DatePoint pointA = new DatePoint(valuePair.Key, valuePair.Value.ModeA, "");
                        DatePoint pointV = new DatePoint(valuePair.Key, valuePair.Value.ModeV, "");
                        DatePoint pointE = new DatePoint(valuePair.Key, valuePair.Value.ModeE, "");
                        DatePoint pointI = new DatePoint(valuePair.Key, valuePair.Value.ModeI, "");
                        modeFPlotPoints.Add(pointF);
                        modeAPlotPoints.Add(pointA);
                        modeVPlotPoints.Add(pointV);
                        modeEPlotPoints.Add(pointE);
                        modeIPlotPoints.Add(pointI);
                    }

                    // Lines are found by name: the mode analysis text must appear anywhere in the
                    // name, and the mode label must appear in the last ten characters.
                    DateTimeLineGraphViewModel lineF = LineGraphs.FirstOrDefault(x => x.Name.Contains(rm.GetString("MeasurementModeAnalysisText", CultureManager.UICulture))
                        && x.Name.Substring(x.Name.Length - 10).Contains(rm.GetString("ModeType_ModeF", CultureManager.UICulture)));
                    DateTimeLineGraphViewModel lineA = LineGraphs.FirstOrDefault(x => x.Name.Contains(rm.GetString("MeasurementModeAnalysisText", CultureManager.UICulture))
                        && x.Name.Substring(x.Name.Length - 10).Contains(rm.GetString("ModeType_ModeA", CultureManager.UICulture)));
                    DateTimeLineGraphViewModel lineV = LineGraphs.FirstOrDefault(x => x.Name.Contains(rm.GetString("MeasurementModeAnalysisText", CultureManager.UICulture))
                        && x.Name.Substring(x.Name.Length - 10).Contains(rm.GetString("ModeType_ModeV", CultureManager.UICulture)));
                    DateTimeLineGraphViewModel lineE = LineGraphs.FirstOrDefault(x => x.Name.Contains(rm.GetString("MeasurementModeAnalysisText", CultureManager.UICulture))
                        && x.Name.Substring(x.Name.Length - 10).Contains(rm.GetString("ModeType_ModeE", CultureManager.UICulture)));
                    DateTimeLineGraphViewModel lineI = LineGraphs.FirstOrDefault(x => x.Name.Contains(rm.GetString("MeasurementModeAnalysisText", CultureManager.UICulture))
                        && x.Name.Substring(x.Name.Length - 10).Contains(rm.GetString("ModeType_ModeI", CultureManager.UICulture)));

                    // Update the graph lines on the crosshair dispatcher thread
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        if (lineF != null && modeFPlotPoints.Count() > 0)
                        { lineF.PointDataSource.AppendMany(modeFPlotPoints); }

                        if (lineV != null && modeVPlotPoints.Count() > 0)
                        { lineV.PointDataSource.AppendMany(modeVPlotPoints); }
                        
                        if (lineE != null && modeEPlotPoints.Count() > 0)
                        { lineE.PointDataSource.AppendMany(modeEPlotPoints); }
                        
                        if (UserAccessLevel >= AccessLevel.Developer)
                        {
                            if (lineA != null && modeAPlotPoints.Count() > 0)
                            { lineA.PointDataSource.AppendMany(modeAPlotPoints); }
                            
                            if (lineI != null && modeIPlotPoints.Count() > 0)
                            { lineI.PointDataSource.AppendMany(modeIPlotPoints); }
                        }

                    }), new object[] { });

                    // Buffered mode values go into the sensor's raw log whether or not logging is
                    // on; the preview trim at the end of the method drops the old ones.
                    rawLog.FirstOrDefault(x => x.Sensor.ID == item.Sensor.ID).AddRawTrendData(buffer);
                }
                else if (item.SensorDisplayItem.LogGroupToDisplay == LogGroup.Temperature
                   || item.SensorDisplayItem.LogGroupToDisplay == LogGroup.AutoTrackDeviation
                   || item.SensorDisplayItem.LogGroupToDisplay == LogGroup.AutoTrackValue
                    || item.SensorDisplayItem.LogGroupToDisplay == LogGroup.Brix)
                {
                    KeyValuePair<DateTime, CommonLiveParameters> data;
                    // If any trend item on the screen belongs to an auto-track or Brix group, the
                    // full live-parameter packet is requested for every item in this branch;
                    // otherwise the reduced packet is used.
                    if (TrendItems.FirstOrDefault(x => x.SensorDisplayItem.LogGroupToDisplay == LogGroup.AutoTrackDeviation
                        || x.SensorDisplayItem.LogGroupToDisplay == LogGroup.AutoTrackValue || x.SensorDisplayItem.LogGroupToDisplay == LogGroup.Brix) != null)
                    {
                        data = item.SensorNetworkProxy.GetCommonLiveParameters(item.Sensor.ID, true, true);
                    }
                    else
                    {
                        // Graph a reduced object with no autotracking info in it (smaller network packet)
                        data = item.SensorNetworkProxy.GetCommonLiveParameters(item.Sensor.ID, false, false);
                    }

                    double dataValue;
                    if (item.SensorDisplayItem.LogGroupToDisplay == LogGroup.Brix)
                    {
                        // The value is read by reflection from the returned object; the cast
                        // unboxes, so the property must be declared as double.
                        dataValue = (double)data.Value.GetType().GetProperty("FilteredBrix").GetValue(data.Value, null);
                    }
                    else
                    {
                        dataValue = (double)data.Value.GetType().GetProperty(item.SensorDisplayItem.ParameterToDisplay).GetValue(data.Value, null);
                    }

                   
                    DatePoint point = new DatePoint(data.Key, dataValue, "");


                    item.LineGraph.PointDataSource.AppendAsync(Application.Current.Dispatcher, point);
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        // After the append, points older than the display window are removed on
                        // the UI thread so the graph shows only the last GraphDisplayTimeSpan.
                        item.LineGraph.PointDataSource.Collection.Remove(p => p.X < DateTime.Now - GraphDisplayTimeSpan);
                    }), new object[] { });


                    if (LogTrend && FileType == LogFileType.xml)
                    {
                        TrendMarshal.XmlLogFile.WriteLogEntries(item.SensorDisplayItem.SensorToView, data, item.SensorDisplayItem.ParameterToDisplay);
                    }

                    CommonLiveParameterType CommonParameter = CommonLiveParameterType.None;
                    Dictionary<DateTime, double> buffer = new Dictionary<DateTime, double>();

                    // Builds 50 raw samples spaced 40 ms apart, all with the same value: i = 49
                    // gives now minus 1960 ms and i = 0 gives now, so one live reading fills about
                    // two seconds of raw log.
                    for (int i = 49; i >= 0; i--)
                    {
                        DateTime time = DateTime.Now - new TimeSpan(0, 0, 0, 0, i * 40);
                        buffer.Add(time, dataValue);
                    }

                    if (LogTrend && Enum.TryParse(item.SensorDisplayItem.ParameterName, out CommonParameter))
                    {
                        rawLog.FirstOrDefault(x => x.Sensor.ID == item.Sensor.ID).AddRawTrendData(buffer, CommonParameter);
                    }

                }
                else
                {
                    // ModeF and any display type that the switch does not list keep mode value 0.
                    SensorClass.Sensor.Mode modeToDisplay = 0;
                    switch (item.SensorDisplayItem.TypeOfDisplay)
                    {
                        case LiveParameterType.ModeF:
                            modeToDisplay = 0;
                            break;
                        case LiveParameterType.ModeA:
                            modeToDisplay = Sensor.Mode.ModeA;
                            break;
                        case LiveParameterType.ModeV:
                            modeToDisplay = Sensor.Mode.ModeV;
                            break;
                        case LiveParameterType.ModeE:
                            modeToDisplay = Sensor.Mode.ModeE;
                            break;
                        case LiveParameterType.ModeI:
                            modeToDisplay = Sensor.Mode.ModeI;
                            break;
                    }
                    // The log group is sent as its integer value together with the mode to request
                    // that sensor's buffered trend.
                    Dictionary<DateTime, double> buffer = item.SensorNetworkProxy.GetTrendData(item.Sensor.ID, (int)item.SensorDisplayItem.LogGroupToDisplay, modeToDisplay);

                    // Use a background worker to add the points to the graph as this makes graph drawing much faster.
                    // If this wasn't done, the graph would lag behind the real data

                    RawTrendGraphUpdateObject graphInfo = new RawTrendGraphUpdateObject();
                    graphInfo.ItemToUpdate = item;
                    graphInfo.TrendData = buffer;

                    // Get the graph to be updated on a separate thread when the worker is free, which will make this routine much faster
                    if (!updateGraphWorker.IsBusy)
                    {
                        updateGraphWorker.RunWorkerAsync(graphInfo);
                    }
                    else
                    {
                        // When the worker is still drawing the previous buffer, this one is drawn
                        // synchronously on the timer thread so no buffer is skipped.
                        updateGraphWorker_DoWork(updateGraphWorker, new DoWorkEventArgs(graphInfo));
                    }

                    
                    CommonLiveParameterType CommonParameter = CommonLiveParameterType.None;

                    if (LogTrend && Enum.TryParse(item.SensorDisplayItem.ParameterName, out CommonParameter))
                    {
                        rawLog.FirstOrDefault(x => x.Sensor.ID == item.Sensor.ID).AddRawTrendData(buffer, CommonParameter);
                    }
                }
            }

           

            // A pending marker is cleared first, then drawn, then written with the raw log to the
            // raw text writer, so each marker request is handled once.
            if(addMarker)
            {
                addMarker = false;
                AddMarkerLine();
                // Write to log, need a marker string and the date
                DateTimeMarker _marker = new DateTimeMarker();
                _marker.Text = MarkValue;
                _marker.YValue = MarkNumberValue;
                
                sensorLogFile.WriteLogEntries(ref rawLog, _marker);
            }
            else if (LogTrend && FileType == LogFileType.text)// Write to log
            {
                // The list goes by ref, so the writer may put a different list in rawLog.
                sensorLogFile.WriteLogEntries(ref rawLog, null);
            }

            if (!LogTrend) // If we're just previewing, remove data from data set
            {
                foreach (SensorLog log in rawLog)
                {
                    // ToList takes a copy of the old entries first so they can be removed from
                    // LogValues while the loop runs.
                    foreach (KeyValuePair<DateTime, CommonLiveParameters> data in log.LogValues.Where(x => x.Key < DateTime.Now - GraphDisplayTimeSpan).ToList())
                    {
                        log.LogValues.Remove(data.Key);
                    }
                }
            }
        }

        /// <summary>
        /// Takes one sample per sensor for non-raw rates, draws it, collects values per sensor for
        /// the text log and may produce a new logItem for the log worker.
        /// </summary>
        private void UpdateStandardLograte()
        {
            logTimer.Start();

            // Work out which items are master items - these are added to the graph and log.
            List<NavigationSensorDisplayTreeViewItem> MasterItems = new List<NavigationSensorDisplayTreeViewItem>();
            Dictionary<SensorConfiguration, List<double>> sensorLogsToUpdate = new Dictionary<SensorConfiguration, List<double>>();
            
            List<double> sensorValueList = new List<double>();

            // One master display per sensor ID; its SensorConfiguration becomes the key under
            // which all of that sensor's values are gathered.
            foreach (NavigationSensorDisplayTreeViewItem display in SensorDisplays)
            {
                if (!MasterItems.Exists(x => x.SensorToView.ID == display.SensorToView.ID))
                {
                    MasterItems.Add(display);
                    sensorLogsToUpdate.Add(display.SensorToView, new List<double>());
                }
            }

            List<string> columnsToLog = new List<string>();

            // Add any mode analysis as these need to be pulled from a different network call
            foreach (NavigationSensorDisplayTreeViewItem display in SensorDisplays.Where(x => x.LogGroupToDisplay == LogGroup.MeasurementModeAnalysis))
            {
                if (display.LogGroupToDisplay == LogGroup.MeasurementModeAnalysis)
                {
                    // Only the last point of each mode series is drawn and logged, one value per
                    // pass.
                    Dictionary<DateTime, ModeAnalysisParameters> modeValues = display.NetworkProxy.GetModeAnalysisParameters(display.SensorToView.ID, false);

                    List<DatePoint> modeFPlotPoints = new List<DatePoint>();
                    List<DatePoint> modeAPlotPoints = new List<DatePoint>();
                    List<DatePoint> modeVPlotPoints = new List<DatePoint>();
                    List<DatePoint> modeEPlotPoints = new List<DatePoint>();
                    List<DatePoint> modeIPlotPoints = new List<DatePoint>();

                    foreach (KeyValuePair<DateTime, ModeAnalysisParameters> valuePair in modeValues)
                    {
                        DatePoint pointF = new DatePoint(valuePair.Key, valuePair.Value.ModeF, "");
                        DatePoint pointA = new DatePoint(valuePair.Key, valuePair.Value.ModeA, "");
                        DatePoint pointV = new DatePoint(valuePair.Key, valuePair.Value.ModeV, "");
                        DatePoint pointE = new DatePoint(valuePair.Key, valuePair.Value.ModeE, "");
                        DatePoint pointI = new DatePoint(valuePair.Key, valuePair.Value.ModeI, "");
                        modeFPlotPoints.Add(pointF);
                        modeAPlotPoints.Add(pointA);
                        modeVPlotPoints.Add(pointV);
                        modeEPlotPoints.Add(pointE);
                        modeIPlotPoints.Add(pointI);
                    }

                    DateTimeLineGraphViewModel lineF = LineGraphs.FirstOrDefault(x => x.Name.Contains(rm.GetString("MeasurementModeAnalysisText", CultureManager.UICulture))
                        && x.Name.Substring(x.Name.Length - 10).Contains(rm.GetString("ModeType_ModeF", CultureManager.UICulture)));
                    DateTimeLineGraphViewModel lineA = LineGraphs.FirstOrDefault(x => x.Name.Contains(rm.GetString("MeasurementModeAnalysisText", CultureManager.UICulture))
                        && x.Name.Substring(x.Name.Length - 10).Contains(rm.GetString("ModeType_ModeA", CultureManager.UICulture)));
                    DateTimeLineGraphViewModel lineV = LineGraphs.FirstOrDefault(x => x.Name.Contains(rm.GetString("MeasurementModeAnalysisText", CultureManager.UICulture))
                        && x.Name.Substring(x.Name.Length - 10).Contains(rm.GetString("ModeType_ModeV", CultureManager.UICulture)));
                    DateTimeLineGraphViewModel lineE = LineGraphs.FirstOrDefault(x => x.Name.Contains(rm.GetString("MeasurementModeAnalysisText", CultureManager.UICulture))
                        && x.Name.Substring(x.Name.Length - 10).Contains(rm.GetString("ModeType_ModeE", CultureManager.UICulture)));
                    DateTimeLineGraphViewModel lineI = LineGraphs.FirstOrDefault(x => x.Name.Contains(rm.GetString("MeasurementModeAnalysisText", CultureManager.UICulture))
                        && x.Name.Substring(x.Name.Length - 10).Contains(rm.GetString("ModeType_ModeI", CultureManager.UICulture)));

                    // Update the graph lines on the main thread
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        if (lineF != null && modeFPlotPoints.Count() > 0)
                        { 
                            lineF.PointDataSource.AppendAsync(Application.Current.Dispatcher, modeFPlotPoints.Last());
                            sensorLogsToUpdate.TryGetValue(display.SensorToView, out sensorValueList);
                            sensorValueList.Add(modeFPlotPoints.Last().Y);
                        }

                        if (lineV != null && modeVPlotPoints.Count() > 0)
                        { 
                            lineV.PointDataSource.AppendAsync(Application.Current.Dispatcher,modeVPlotPoints.Last());
                            sensorLogsToUpdate.TryGetValue(display.SensorToView, out sensorValueList);
                            sensorValueList.Add(modeVPlotPoints.Last().Y);
                        }

                        if (lineE != null && modeEPlotPoints.Count() > 0)
                        { 
                            lineE.PointDataSource.AppendAsync(Application.Current.Dispatcher, modeEPlotPoints.Last());
                            sensorLogsToUpdate.TryGetValue(display.SensorToView, out sensorValueList);
                            sensorValueList.Add(modeEPlotPoints.Last().Y);
                        }

                        if (UserAccessLevel >= AccessLevel.Developer)
                        {
                            if (lineA != null && modeAPlotPoints.Count() > 0)
                            { 
                                lineA.PointDataSource.AppendAsync(Application.Current.Dispatcher, modeAPlotPoints.Last());
                                sensorLogsToUpdate.TryGetValue(display.SensorToView, out sensorValueList);
                                sensorValueList.Add(modeAPlotPoints.Last().Y);
                            }

                            if (lineI != null && modeIPlotPoints.Count() > 0)
                            { 
                                lineI.PointDataSource.AppendAsync(Application.Current.Dispatcher, modeIPlotPoints.Last());
                                 sensorLogsToUpdate.TryGetValue(display.SensorToView, out sensorValueList);
                                sensorValueList.Add(modeIPlotPoints.Last().Y);
                            }
                        }

                    }), new object[] { });
                }
            }

            // Updating the graphs
            foreach (NavigationSensorDisplayTreeViewItem display in MasterItems)
            {
                columnsToLog = new List<string>();
                // Get data values
                List<TrendItem> selectedSensorItems = TrendItems.Where(x => x.SensorDisplayItem.SensorToView.ID == display.SensorToView.ID).ToList();
                // Any auto-track item on the sensor makes the request ask for the slower full
                // packet.
                bool forceSlowMode = false;
                foreach (TrendItem item in selectedSensorItems)
                {
                    if (item.SensorDisplayItem.LogGroupToDisplay == LogGroup.AutoTrackDeviation || item.SensorDisplayItem.LogGroupToDisplay == LogGroup.AutoTrackValue)
                    {
                        forceSlowMode = true;
                        break;
                    }
                }

                KeyValuePair<DateTime, CommonLiveParameters> data;
                // Brix-only sensors and the three Brix custom configurations request Brix data;
                // all others get the smaller packet.
                if (display.SensorToView.IsBrixOnly() || display.SensorToView.CustomConfigs == Sensor.SensorConfig.Brix1 || display.SensorToView.CustomConfigs == Sensor.SensorConfig.Brix2 || display.SensorToView.CustomConfigs == Sensor.SensorConfig.Brix3)
                {
                    data = display.NetworkProxy.GetCommonLiveParameters(display.SensorToView.ID, true, forceSlowMode);
                }
                else
                {
                    // Graph a reduced object with no brix info in it (smaller network packet)
                    data = display.NetworkProxy.GetCommonLiveParameters(display.SensorToView.ID, false, forceSlowMode);
                }

                // Now that we have the values we can assign them
                foreach (TrendItem param in selectedSensorItems.Where(x => x.SensorDisplayItem.LogGroupToDisplay != LogGroup.MeasurementModeAnalysis))
                {
                    double dataValue;
                    if (param.SensorDisplayItem.LogGroupToDisplay == LogGroup.Brix)
                    {
                        dataValue = (double)data.Value.GetType().GetProperty("FilteredBrix").GetValue(data.Value, null);
                    }
                    else if (param.SensorDisplayItem.ParameterToDisplay.Contains("Mode") || param.SensorDisplayItem.ParameterToDisplay.Contains("Temperature"))
                    {
                        dataValue = (double)data.Value.GetType().GetProperty(param.SensorDisplayItem.ParameterToDisplay).GetValue(data.Value, null);
                    }
                    else if (param.SensorDisplayItem.ParameterToDisplay.Contains("Unscaled1") || param.SensorDisplayItem.ParameterToDisplay.Contains("Unscaled2"))
                    {

                        // For Unscaled1 or Unscaled2 the last character is removed and Mode plus
                        // the Sensor.Mode name of UnscaledType or UnscaledType2 is appended; for
                        // example Unscaled2 with mode ModeV reads property UnscaledModeModeV.
                        string name = param.SensorDisplayItem.ParameterToDisplay.Substring(0, param.SensorDisplayItem.ParameterToDisplay.Length - 1);
                        int unscaledType;
                        if (param.SensorDisplayItem.ParameterToDisplay.Contains("Unscaled1"))
                        {
                            unscaledType = display.SensorToView.UnscaledType;
                        }
                        else
                        {
                            unscaledType = display.SensorToView.UnscaledType2;
                        }
                        dataValue = (double)data.Value.GetType().GetProperty(name + "Mode" + ((Sensor.Mode)unscaledType).ToString()).GetValue(data.Value, null);
                    }
                    else
                    {
                        // Any other parameter is read as its name plus Mode plus the name of
                        // UnscaledType as a Sensor.Mode.
                        dataValue = (double)data.Value.GetType().GetProperty(param.SensorDisplayItem.ParameterToDisplay + "Mode" + ((Sensor.Mode)display.SensorToView.UnscaledType).ToString()).GetValue(data.Value, null);
                    }

                    // Add value to a list for writing to the log later
                    sensorLogsToUpdate.TryGetValue(param.Sensor, out sensorValueList);
                    sensorValueList.Add(dataValue);

                    // Add data point to graph
                    DatePoint point = new DatePoint(data.Key, dataValue, "");

                    param.LineGraph.PointDataSource.AppendAsync(Application.Current.Dispatcher, point);

                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        param.LineGraph.PointDataSource.Collection.Remove(p => p.X < DateTime.Now - GraphDisplayTimeSpan);

                    }), new object[] { });

                    // Get names of columns to log
                    if (LogTrend)
                    {
                        // Column names are collected only for the XML writer; the text writer's
                        // columns were fixed when the file was created.
                        if (param.SensorDisplayItem.ParameterToDisplay.Contains("Mode") || param.SensorDisplayItem.ParameterToDisplay.Contains("Temperature"))
                        {
                            columnsToLog.Add(param.SensorDisplayItem.ParameterToDisplay);
                        }
                        else
                        {
                            columnsToLog.Add(param.SensorDisplayItem.ParameterToDisplay + "Mode" + (Sensor.Mode)display.SensorToView.UnscaledType);
                        }
                    }
                }

                if (LogTrend && FileType == LogFileType.xml)
                {
                    TrendMarshal.XmlLogFile.WriteLogEntries(display.SensorToView, data, columnsToLog);
                }
            }

            // With no standard text writer the elapsed time is zero, which keeps the time-based
            // text write below from running.
            TimeSpan timeSinceLog = TrendMarshal.TextLogFile != null ? DateTime.Now - TrendMarshal.TextLogFile.LastLogged : new TimeSpan();

            // This code is to ensure that log data comes out correctly
            if ( LogTrend && FileType == LogFileType.text && timeSinceLog.TotalMilliseconds < (int)SelectedLogRate && (int)SelectedLogRate == 1000)
            {
                System.Threading.Thread.Sleep((int)SelectedLogRate - (int)timeSinceLog.TotalMilliseconds);
                timeSinceLog = DateTime.Now - TrendMarshal.TextLogFile.LastLogged;
            }

            // A marker always gives a new snapshot carrying the marker; without one, a snapshot is
            // made only when logging text and at least one rate interval has passed since the last
            // write.
            if (addMarker)
            {
                addMarker = false;
                AddMarkerLine();
                // Write to log
                DateTimeMarker marker = new DateTimeMarker();
                marker.Text = MarkValue;
                marker.YValue = MarkNumberValue;

                logItem = new StandardLogItem();
                logItem.LogValues = sensorLogsToUpdate;
                logItem.Marker = marker;
            }
            else if (LogTrend && FileType == LogFileType.text && timeSinceLog.TotalMilliseconds >= (int)SelectedLogRate)
            {
                logItem = new StandardLogItem();
                logItem.LogValues = sensorLogsToUpdate;
            }

            if(!LogTrend)
            {
                // Clearing the snapshot when not logging makes the log worker write nothing, so a
                // marker set while previewing is drawn but not written.
                logItem = null;
            }

            logTimer.Stop();
            logTimer.Reset();

            
        }

        /// <summary>
        /// Timer handler on a thread-pool thread; it starts the writer only when it is idle and
        /// then adjusts its own interval for drift.
        /// </summary>
        private void UpdateStandardLogFile(object sender, ElapsedEventArgs e)
        {
            if (!writeToLogWorker.IsBusy)
            {
                writeToLogWorker.RunWorkerAsync();
            }

            // The first tick after a restart only starts the stopwatch; later ticks compare the
            // measured gap with the rate.
            if(writeStopWatch.IsRunning)
            {
                updateLogTimer.Stop();
                writeStopWatch.Stop();

                double timeTaken = writeStopWatch.ElapsedMilliseconds;
                double difference = (int)SelectedLogRate - timeTaken;


                // Example: with a rate value of 5000 and a measured gap of 5040 ms the difference
                // is -40, so the next interval is 5000 - 40 - 10 = 4950 ms.
                if (((int)SelectedLogRate + difference) > 0)
                { 
                    updateLogTimer.Interval = ((int)SelectedLogRate + difference) - 10;
                }
                else
                {
                    updateLogTimer.Interval = (int)SelectedLogRate;
                }

                // Stopping and starting again makes the new interval count from now.
                updateLogTimer.Start();
            }

            writeStopWatch.Restart();
        }

        /// <summary>
        /// Disposing stops and releases only the graph timer.
        /// </summary>
        protected override void OnDispose()
        {
            updateGraphTimer.Stop();
            updateGraphTimer.Close();
        }

        /// <summary>
        /// Asks for a target file and builds the writer that its extension and the current rate
        /// call for; the rate and the checked items at this moment decide the file's layout.
        /// </summary>
        private void CreateLogFile()
        {

            // Configure save file dialog box
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.FileName = DateTime.Now.ToString("yyyyMMdd");
            dlg.DefaultExt = ".txt";
            dlg.Filter = rm.GetString("TextDocumentsText") + "(.txt)|*.txt|" + rm.GetString("XMLFilesText") + "(.xml)|*.xml";
            try
            {
                // Failure to create or reach the folder is ignored, leaving the dialog at its
                // default folder.
                if (!Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\FenveRia"))
                {
                    Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\FenveRia");
                }

                dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\FenveRia";
            }
            catch { }
            // Show save file dialog box
            bool? result = dlg.ShowDialog();

            // Process save file dialog box results
            if (result != false)
            {
                // Save document
                string ext = Path.GetExtension(dlg.FileName);
                // FileName is set before the extension is checked, so it also holds a path that
                // the default case rejects.
                FileName = dlg.FileName;

                switch (ext.ToLower())
                {
                    case ".txt":

                        FileType = LogFileType.text;

                        // In Raw Logging Mode: Create raw log file and create empty raw log object.
                        if (SelectedLogRate == LogRate.Raw)
                        {
                            // The raw writer receives the shared rawLog list, so it logs whatever
                            // sensors and parameters AddItem has put there.
                            sensorLogFile = new SensorLogToTextFile(dlg.FileName, rawLog, SelectedLogRate, "FenveRia: HS0099 v" + Assembly.GetExecutingAssembly().GetName().Version.ToString());
                        }
                        else // In Text logging mode: Create text log file and create empty text log item.
                        {
                            // Builds the text header as one list of column names per sensor,
                            // merged across that sensor's trend items in TrendItems order.
                            Dictionary<SensorConfiguration, List<string>> columns = new Dictionary<SensorConfiguration, List<string>>();

                            foreach (TrendItem item in TrendItems)
                            {
                                List<string> columnValues;
                                if (!columns.TryGetValue(item.Sensor, out columnValues))
                                {
                                    columnValues = new List<string>();
                                }

                                // This is a hack for LogGroup.MeasurementModeAnalysis because it uses a single logGroup for 3 sets of data
                                if (item.SensorDisplayItem.LogGroupToDisplay == LogGroup.MeasurementModeAnalysis)
                                {
                                    columnValues.Add(rm.GetString("RawUnscaledText", CultureManager.UICulture) + " " + rm.GetString("ModeType_ModeF", CultureManager.UICulture));
                                    columnValues.Add(rm.GetString("RawUnscaledText", CultureManager.UICulture) + " " + rm.GetString("ModeType_ModeV", CultureManager.UICulture));
                                    columnValues.Add(rm.GetString("RawUnscaledText", CultureManager.UICulture) + " " + rm.GetString("ModeType_ModeE", CultureManager.UICulture));

                                    if (UserAccessLevel >= AccessLevel.Developer)
                                    {
                                        columnValues.Add(rm.GetString("RawUnscaledText", CultureManager.UICulture) + " " + rm.GetString("ModeType_ModeA", CultureManager.UICulture));
                                        columnValues.Add(rm.GetString("RawUnscaledText", CultureManager.UICulture) + " " + rm.GetString("ModeType_ModeI", CultureManager.UICulture));
                                    }
                                }
                                else if (item.SensorDisplayItem.ParameterToDisplay.Contains("Temperature"))
                                {
                                    // Temperature columns use the trend parameter itself as the
                                    // label key.
                                    columnValues.Add(remoteRM.GetString(item.TrendParameter));
                                }
                                else if (item.SensorDisplayItem.ParameterToDisplay.Contains("Unscaled1") || item.SensorDisplayItem.ParameterToDisplay.Contains("Unscaled2"))
                                {
                                    string name = item.SensorDisplayItem.ParameterToDisplay.Substring(0, item.SensorDisplayItem.ParameterToDisplay.Length - 1);
                                    string unscaledType;
                                    if (item.SensorDisplayItem.ParameterToDisplay.Contains("Unscaled1"))
                                    {
                                        unscaledType = "Mode" + (Sensor.Mode)item.Sensor.UnscaledType;
                                    }
                                    else
                                    {
                                        unscaledType = "Mode" + (Sensor.Mode)item.Sensor.UnscaledType2;
                                    }

                                    // Unscaled columns use the log group plus Mode plus the mode
                                    // name of UnscaledType or UnscaledType2 as the key.
                                    columnValues.Add(remoteRM.GetString(item.SensorDisplayItem.LogGroupToDisplay + unscaledType));
                                }
                                else
                                {
                                    columnValues.Add(remoteRM.GetString(item.SensorDisplayItem.LogGroupToDisplay + item.TrendParameter));
                                }

                                // Swap rather than add to prevent exceptions
                                List<string> existingValues;
                                if (!columns.TryGetValue(item.Sensor, out existingValues))
                                {
                                    columns.Add(item.Sensor, columnValues);
                                }
                                else
                                {
                                    columns[item.Sensor] = columnValues;
                                }
                            }

                            // Copy the filter settings from the raw log

                            foreach (KeyValuePair<SensorConfiguration, List<string>> item in columns)
                            {
                                // Copies the filter settings that AddItem fetched into the raw log
                                // onto the header's configuration objects, so each sensor must
                                // already have a raw log entry.
                                SensorConfiguration lookupValues = rawLog.FirstOrDefault(x => x.Sensor.ID == item.Key.ID).Sensor;
                                item.Key.SmoothingTime = lookupValues.SmoothingTime;
                                item.Key.NegativeSlew = lookupValues.NegativeSlew;
                                item.Key.PositiveSlew = lookupValues.PositiveSlew;
                                item.Key.DSPType = lookupValues.DSPType;
                            }

                            TrendMarshal.TextLogFile = new SensorTrendToText(dlg.FileName, columns, SelectedLogRate, "FenveRia: HS0099 v" + Assembly.GetExecutingAssembly().GetName().Version.ToString());
                        }
                        break;

                    case ".xml":
                        FileType = LogFileType.xml;
                        List<SensorConfiguration> sensorList = new List<SensorConfiguration>();
                        foreach (TrendItem item in TrendItems)
                        {
                            // The XML writer gets each sensor once, taken from the first trend
                            // item with that ID.
                            if (sensorList.Where(x => x.ID == item.Sensor.ID).FirstOrDefault() == null)
                            {
                                sensorList.Add(item.Sensor);
                            }
                        }

                        TrendMarshal.XmlLogFile = new SensorTrendToXml(dlg.FileName, sensorList, (int)SelectedLogRate);
                        break;

                    default:
                        // The dialog filter offers only .txt and .xml, so a typed-in extension is
                        // the only way to reach this case. No log file is created.
                        return;
                }

                // Locks the screen into the open-file state, which enables logging and closing and
                // disables creating another file.
                IsEditable = false;
                OnPropertyChanged("FileName");
            }

            OnPropertyChanged("CanLog");


        }

        /// <summary>
        /// Makes sure Initialize moves the first line and creates the marker line only once.
        /// </summary>
        bool isInitialized = false;
        private void StartLogging()
        {
            LogTrend = true;
            OnPropertyChanged("CanLog");

            // At the Raw rate no log timer runs because UpdateRawLogRate writes during each poll.
            if (SelectedLogRate != LogRate.Raw)
            {
                updateLogTimer.Interval = (int)SelectedLogRate;
                updateLogTimer.Start();
            }
        }

        private void StopLogging()
        {
            // Only writing stops; graph polling continues.
            LogTrend = false;

            updateLogTimer.Stop();

            OnPropertyChanged("CanLog");
        }

        private void CloseLogFile()
        {
            // Logging is stopped before the writers are dropped, so no write is started with a
            // null writer afterwards.
            StopLogging();

            TrendMarshal.XmlLogFile = null;
            TrendMarshal.TextLogFile = null;
            sensorLogFile = null;

            IsEditable = true;
            // Shown in the file name field while no file is open.
            FileName = "---";
            OnPropertyChanged("CanLog");
        }



        #endregion

        private void updateGraphTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stops first so a slow pass can't overlap the next tick; UpdateTrend restarts the
            // timer when it finishes.
            updateGraphTimer.Stop();

            if (!StopCommsTimers)
            {
                UpdateTrend();
            }
        }

        #region Background Worker to update graphs off main thread

        private void updateGraphWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The argument carries the trend item and its time-keyed buffer, from
                // RunWorkerAsync or from the inline call in UpdateRawLogRate.
                RawTrendGraphUpdateObject graphInfo = (RawTrendGraphUpdateObject)e.Argument;

                List<DatePoint> points = new List<DatePoint>();

                foreach (KeyValuePair<DateTime, double> valuePair in graphInfo.TrendData)
                {
                    DatePoint point = new DatePoint(valuePair.Key, valuePair.Value, "");
                    points.Add(point);


                    // Add them to the Log File
                    CommonLiveParameters parameters = new CommonLiveParameters();
                    // Each value goes into a fresh parameter object with only the property named
                    // by ParameterName set, which is what the XML writer receives.
                    parameters.GetType().GetProperty(graphInfo.ItemToUpdate.SensorDisplayItem.ParameterName).SetValue(parameters, valuePair.Value, null);

                    KeyValuePair<DateTime, CommonLiveParameters> sensorValue = new KeyValuePair<DateTime, CommonLiveParameters>(valuePair.Key, parameters);

                    if (LogTrend && FileType == LogFileType.xml)
                    {
                        TrendMarshal.XmlLogFile.WriteLogEntries(graphInfo.ItemToUpdate.SensorDisplayItem.SensorToView, sensorValue, graphInfo.ItemToUpdate.SensorDisplayItem.ParameterName);
                    }

                }

                // Old points are trimmed before the new batch is appended, both in synchronous
                // dispatcher calls, so the graph is changed only on the UI thread.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    graphInfo.ItemToUpdate.LineGraph.PointDataSource.Collection.Remove(point => point.X < DateTime.Now - GraphDisplayTimeSpan);

                }), new object[] { });

                // Add the points to the graph on the Crosshair Dispatcher thread to prevent exceptions
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    graphInfo.ItemToUpdate.LineGraph.PointDataSource.AppendMany(points);

                }), new object[] { });
                
                // Forces a garbage collection after every drawn batch; any exception in the batch
                // is swallowed and the batch is lost.
                GC.Collect();
            }
            catch (Exception)
            {
            }
        }

        private void updateGraphWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            
        }
        #endregion

        #region Mediator Messages
        /// <summary>
        /// Mediator sink; removes every trace of the sensor with the given ID from displays, trend
        /// items, raw logs and lines.
        /// </summary>
        [MediatorMessageSink("DisconnectSensorRequest", ParameterType = typeof(SensorConfiguration))]
        public void DisconnectSensorRequest(SensorConfiguration nodeToRemove)
        {

            // Remove any data about this device
            TrendItems.RemoveAll(x=>x.SensorDisplayItem.SensorToView.ID == nodeToRemove.ID);
            SensorDisplays.RemoveAll(x => x.SensorToView.ID == nodeToRemove.ID);
            rawLog.RemoveAll(x => x.Sensor.ID == nodeToRemove.ID);
            // Lines are matched through the tracked displays that belong to this sensor.
            List<DateTimeLineGraphViewModel> linesToRemove = dataLines.Where(x => x.Value is NavigationSensorDisplayTreeViewItem && ((NavigationSensorDisplayTreeViewItem)x.Value).SensorToView.ID == nodeToRemove.ID).Select(x => x.Key).ToList();
            foreach (DateTimeLineGraphViewModel line in linesToRemove)
            {
                dataLines.Remove(line);
            }
            LineGraphs.Remove(x => linesToRemove.Contains(x));

            // Close the trending screen if there are no traces left on it.
            if (TrendItems.Count() == 0 && !LogTrend)
            {
                MediatorProperty.NotifyColleagues<WorkspaceViewModel>("ViewModelRequestClose", this);
            }
        }

        /// <summary>
        /// Reacts whenever any workspace of exactly this type closes, not only this instance.
        /// </summary>
        [MediatorMessageSink("ViewModelClosed", ParameterType = typeof(WorkspaceViewModel))]
        public virtual void ViewModelClosed(WorkspaceViewModel workspace)
        {
            if (workspace.GetType() == typeof(RemoteTrendingAndLoggingViewModel))
            {
                // Closing this screen so stop trending.
                StopCommsTimers = true;
                updateGraphTimer.Stop();
                updateLogTimer.Stop();

                System.Threading.Thread.Sleep(1000);
                updateGraphTimer.Stop();
                updateLogTimer.Stop();
            }
        }
        #endregion
    }
}
