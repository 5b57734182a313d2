/*
 * Runs the technician diagnostics screen for one sensor, talking to it through a sensor-network
 * service proxy. Two one-second timers drive polling. One starts a worker that fetches status,
 * diagnostics, runtime and min/max temperature into bindable properties and the resonator graph.
 * The other starts a keep-alive worker whose completion chains a hardware read of inputs, supply
 * voltage and VCO/RF state. Tab and focus commands start and stop the timers, and mediator
 * messages stop them on navigation. Further workers read the event log and run a configuration
 * check; its results are saved as XML, rendered to PDF and can be emailed.
 */
#region using
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Globalization;
using System.Timers;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using MVVMFramework;
using System.Reflection;
using System.Resources;
using System.Windows.Controls;

using MigraDocCore.Rendering;

using Dalvevio.WPF.Controls.ViewModels.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.PointMarkers;
using Dalvevio.WPF.Controls.Models;

using Infralution.Localization.Wpf;
using SensorCommunication.Contracts;
using System.Text.RegularExpressions;
using FenveRia.ViewModels.Helpers;
using System.Xml;
using System.IO;
using System.Security.Cryptography;
using System.Xml.Schema;
using System.ServiceModel;
using SensorClass;
#endregion

namespace FenveRia.ViewModels.Database
{
    // The MigraDocCore package also holds a namespace MigraDoc, so the alias is declared here.
    using MigraDoc = MigraDocCore;

    /// <summary>
    /// The base constructor receives AccessLevel.Technician, and IsDeveloper compares
    /// UserAccessLevel with Developer. Failed diagnostics and hardware-test completions both
    /// increment a shared errors counter, and only a successful diagnostics update resets it. Once
    /// the counter passes three, a SensorIsOffLine mediator message is sent.
    /// </summary>
    public class SensorDiagnosticsViewModel : WorkspaceViewModel
    {
        #region members
        private ObservableCollection<LineGraphViewModel> linegraphs;
        /// <summary>
        /// Service client used for every sensor call; the timer and event log paths do not start
        /// their workers while it is null.
        /// </summary>
        private readonly SensorNetworkServiceProxy.SensorNetworkServiceClient sensorNetworkProxy;
        /// <summary>
        /// Ticks every second while the diagnostics tab is active; each tick starts
        /// bgwUpdateDiagnosticsData if neither that worker nor the event log worker is running.
        /// </summary>
        private Timer updateTimer;
        /// <summary>
        /// Ticks every second on the hardware test tab; each tick starts the keep-alive worker, and
        /// that worker's completion starts bgwHardwareTest.
        /// </summary>
        private Timer hardwareTestTimer;
        private SensorConfiguration sensorToView;
        private SensorStatus status;
        /// <summary>
        /// Last diagnostics snapshot; UpdateResonatorGraph reads its ResonatorGraphData directly
        /// from this field.
        /// </summary>
        private DiagnosticsData diagData;
        private DiagResonatorGraphType graphType;
        private TimeSpan sensorRunTime;
        private bool showGridLines;
        private string digitalInput1Status;
        private string digitalIO2Status;
        private EventLogEventEntry selectedEventLogEntry;
        /// <summary>
        /// Reads event log entries 1 to 47 and reports a percentage as it goes.
        /// </summary>
        private BackgroundWorker bgwLoadEventLogData;
        /// <summary>
        /// Fetches the four live values for the diagnostics tab; callers check IsBusy, so only one
        /// run happens at a time.
        /// </summary>
        private BackgroundWorker bgwUpdateDiagnosticsData;
        /// <summary>
        /// Started only from the keep-alive worker's completion, so each hardware read follows a
        /// diagnostics-mode activation.
        /// </summary>
        private BackgroundWorker bgwHardwareTest;
        private BackgroundWorker bgwHardwareTestKeepAlive;
        /// <summary>
        /// Builds the configuration check result list and writes the sensor backup file before
        /// finishing.
        /// </summary>
        private BackgroundWorker bgwConfigurationCheck;
        /// <summary>
        /// Localized strings; most lookups pass the UI culture explicitly so they follow language
        /// switches.
        /// </summary>
        private readonly ResourceManager rm = new ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", Assembly.GetExecutingAssembly());
        /// <summary>
        /// Writes the configuration backup XML that the PDF report and the email attachment later
        /// read back; its progress event updates ConfigCheckInformation.
        /// </summary>
        private SensorConfigurationBackup sensorBackup;
        private int loadEventLogProgress;
        private double currentLoop1Value;
        private double sensorCurrentLoop1Value;
        private double currentLoop2Value;
        private double sensorCurrentLoop2Value;
        private DigitalIOType digitalIO2Type;
        private double sensorVCOControlValue;
        private Int32 sensorRFAttenuatorControlValue;
        private ObservableCollection<EventLogEventEntry> sensorEventEntries = new ObservableCollection<EventLogEventEntry>();
        private Int32 vcoControlValue;
        private Int32 rfAttenuatorControlValue;
        private double supplyVoltageADC;
        /// <summary>
        /// Backup file location chosen by the configuration check: the FenveRia folder under
        /// application data, named after the sensor ID with an .xml extension. The PDF and email
        /// code build the same path themselves.
        /// </summary>
        private string path;
        private RelayCommand setCurrentLoop1Command;
        private RelayCommand setCurrentLoop2Command;
        private RelayCommand setDigitalIO2Command;
        private RelayCommand setVCOControlCommand;
        private RelayCommand setRFAttenuatorCommand;
        /// <summary>
        /// Set after the first event log load completes, whether or not it returned data. After
        /// that, SensorEventLogGotFocus no longer loads, while LoadedCommand can still reload.
        /// </summary>
        private bool SensorEventLogInitialized;
        /// <summary>
        /// Results of the last configuration check; null until one has run, which keeps the PDF
        /// command disabled.
        /// </summary>
        private List<DiagnosticResult> Tests;
        private bool hardwareTestFocused;
        private int selectedTab;
        private bool viewEventLogOffline;
        private ObservableCollection<DiagnosticResult> configCheckTestResults;
        private double uncompensatedFrequency;
        private double uncompensatedAmplitude;
        private double uncompensatedReference;
        private double compensatedFrequency;
        private double compensatedAmplitude;
        private double electronicsTemperature;
        private double resonatorTemperature;
        private double materialTemperature;
        /// <summary>
        /// While true, each hardware-test cycle re-sends CurrentLoop1Value to the sensor; the loop
        /// 2 flag works the same way.
        /// </summary>
        private bool currentLoop1Set;
        private bool currentLoop2Set;
        private string statusString;
        private double minimumTemperature;
        private double maximumTemperature;
        private bool canSendConfigReport;
        private string replyEmail;
        private bool validEmailAddress;
        private string configCheckInformation;
        private bool diagnosticsVisible;
        /// <summary>
        /// Shared failure counter for the diagnostics and hardware-test completion handlers; above
        /// three it triggers the offline notification.
        /// </summary>
        private int errors;
        #endregion

        #region constructor
        /// <summary>
        /// Needs a non-null sensor, because its address, name and ID are read here and later. No
        /// timer starts here: polling begins only when a tab change or focus command starts one.
        /// </summary>
        public SensorDiagnosticsViewModel(SensorConfiguration sensor, SensorNetworkServiceProxy.SensorNetworkServiceClient sensorNetworkProxyClient, bool ViewEventLogOffline) : base(AccessLevel.Technician)
        {
            DisplayName = rm.GetString("SensorDiagnosticsView_Title");
            this.ViewEventLogOffline = ViewEventLogOffline;
            SelectedEventLogEntry = new EventLogEventEntry();
            sensorNetworkProxy = sensorNetworkProxyClient;
            sensorToView = sensor;
            SensorName = sensor.SensorAddress + ": " + sensor.SensorName;
            DigitalIO2Type = DigitalIOType.Input;
            // The backup helper shares the same proxy; its progress event is hooked next so the
            // configuration check can show percentages.
            sensorBackup = new SensorConfigurationBackup(sensorNetworkProxy, null);
            sensorBackup.BackupProgressUpdated += new EventHandler<BackupUpdateEventArgs>(sensorBackup_BackupProgressUpdated);
            LineGraphs = new ObservableCollection<LineGraphViewModel>();
            
            // Only this worker reports progress; it drives the event log percentage.
            bgwLoadEventLogData = new BackgroundWorker() { WorkerSupportsCancellation = true, WorkerReportsProgress = true };
            bgwLoadEventLogData.DoWork += new DoWorkEventHandler(bgwLoadEventLogData_DoWork);
            bgwLoadEventLogData.ProgressChanged += new ProgressChangedEventHandler(bgwLoadEventLogData_ProgressChanged);
            bgwLoadEventLogData.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgwLoadEventLogData_RunWorkerCompleted);

            bgwUpdateDiagnosticsData = new BackgroundWorker() { WorkerSupportsCancellation = true };
            bgwUpdateDiagnosticsData.DoWork += new DoWorkEventHandler(bgwUpdateDiagnosticsData_DoWork);
            bgwUpdateDiagnosticsData.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgwUpdateDiagnosticsData_RunWorkerCompleted);

            bgwHardwareTest = new BackgroundWorker() { WorkerSupportsCancellation = true };
            bgwHardwareTest.DoWork += new DoWorkEventHandler(bgwHardwareTest_DoWork);
            bgwHardwareTest.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgwHardwareTest_RunWorkerCompleted);

            bgwHardwareTestKeepAlive = new BackgroundWorker() { WorkerSupportsCancellation = true };
            bgwHardwareTestKeepAlive.DoWork += new DoWorkEventHandler(bgwHardwareTestKeepAlive_DoWork);
            bgwHardwareTestKeepAlive.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgwHardwareTestKeepAlive_RunWorkerCompleted);

            bgwConfigurationCheck = new BackgroundWorker() { WorkerSupportsCancellation = true };
            bgwConfigurationCheck.DoWork += new DoWorkEventHandler(bgwConfigurationCheck_DoWork);
            bgwConfigurationCheck.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgwConfigurationCheck_RunWorkerCompleted);
            
            // An empty status gives bindings an object before the first poll arrives.
            Status = new SensorStatus();
            // System.Timers.Timer raises Elapsed on a thread-pool thread. Workers started from
            // ticks therefore have no UI synchronization context for their completion, which is
            // why UpdateResonatorGraph marshals through the dispatcher.
            updateTimer = new Timer(1000);
            updateTimer.Elapsed += new ElapsedEventHandler(UpdateTimer_Elapsed);
            hardwareTestTimer = new Timer(1000);
            hardwareTestTimer.Elapsed += new ElapsedEventHandler(hardwareTestTimer_Elapsed);
            ConfigCheckTestResults = new ObservableCollection<DiagnosticResult>();
        }
        #endregion

        #region properties
        /// <summary>
        /// Stops both timers. If the hardware timer was running, it also clears the loop flags so
        /// no later cycle re-sends loop currents. A worker already running still finishes its
        /// current pass.
        /// </summary>
        public void StopAllUpdates()
        {
            if (hardwareTestTimer.Enabled)
            {
                hardwareTestTimer.Stop();
                CurrentLoop1Set = false;
                CurrentLoop2Set = false;
            }
            if (updateTimer.Enabled)
            {
                updateTimer.Stop();
            }
        }

        /// <summary>
        /// Refreshes text tied to the UI culture: the title and every event entry's ElapsedTime
        /// string. ToList takes a snapshot first, because UpdateEventLogEntries clears
        /// SensorEventEntries before iterating the list it is given. Passing the live collection
        /// would leave it empty.
        /// </summary>
        public override void UpdateLanguages()
        {
            DisplayName = rm.GetString("SensorDiagnosticsView_Title", Infralution.Localization.Wpf.CultureManager.UICulture);
            if (SensorEventEntries != null)
            {
                UpdateEventLogEntries(SensorEventEntries.ToList());
            }
        }

        /// <summary>
        /// Culture for number and date formatting, distinct from the UI culture used for resource
        /// strings; temperature parsing also checks its decimal separator.
        /// </summary>
        public CultureInfo NumberAndDateCultureInUse
        {
            get { return Infralution.Localization.Wpf.CultureManager.BaseCulture; }
        }

        public bool HardwareTestFocused
        {
            get { return hardwareTestFocused; }
            set
            {
                hardwareTestFocused = value;
                OnPropertyChanged("HardwareTestFocused");
            }
        }

        /// <summary>
        /// Tab 0 runs diagnostics polling and tab 1 the hardware test cycle; any other tab, or
        /// offline mode, stops both timers. Example: selecting tab 1 while online stops updateTimer
        /// and starts hardwareTestTimer.
        /// </summary>
        public int SelectedTab
        {
            get { return selectedTab; }
            set
            {
                selectedTab = value;

                if (value == 0 && !ViewEventLogOffline)
                {
                    updateTimer.Start();
                }
                else
                {
                    updateTimer.Stop();
                }

                if (value == 1 && !ViewEventLogOffline)
                {
                    hardwareTestTimer.Start();
                }
                else
                {
                    hardwareTestTimer.Stop();
                }

                OnPropertyChanged("SelectedTab");
            }
        }

        public bool ViewEventLogOffline
        {
            get { return viewEventLogOffline; }
            set
            {
                viewEventLogOffline = value;
                OnPropertyChanged("ViewEventLogOffline");
            }
        }

        /// <summary>
        /// Created on first read if null, so a null assigned through the setter becomes an empty
        /// collection at the next get.
        /// </summary>
        public ObservableCollection<LineGraphViewModel> LineGraphs
        {
            get
            {
                if (linegraphs == null)
                    linegraphs = new ObservableCollection<LineGraphViewModel>();

                return linegraphs;
            }
            set
            {
                linegraphs = value;
                OnPropertyChanged("LineGraphs");
            }
        }

        public ObservableCollection<DiagnosticResult> ConfigCheckTestResults
        {
            get { return configCheckTestResults; }
            set
            {
                configCheckTestResults = value;
                OnPropertyChanged("ConfigCheckTestResults");
            }
        }

        /// <summary>
        /// Builds a DynamicDataDisplay line whose TextPoint values are mapped by X and Y, with a
        /// Y/X tooltip, a fresh EntityId and thickness 2. UpdateResonatorGraph always writes into
        /// LineGraphs[0], so the first line added receives the polled data.
        /// </summary>
        public void AddLine(string Name, Color LineColor, LineType MarkersOnly, MarkerType MarkerShape)
        {
            var line1 = new LineGraphViewModel();
            line1.PointDataSource = new Microsoft.Research.DynamicDataDisplay.DataSources.
            ObservableDataSource<TextPoint>();

            // Adding mappings for coordinates.
            line1.PointDataSource.SetXMapping(p => p.X);
            line1.PointDataSource.SetYMapping(p => p.Y);

            // Adding mapping for tooltip.
            line1.PointDataSource.AddMapping(ShapeElementPointMarker.ToolTipTextProperty, s => String.Format("Y: {0}, X: {1}", s.Y, s.X));

            line1.Name = Name;
            line1.Color = LineColor;
            line1.EntityId = Guid.NewGuid();
            line1.LineType = MarkersOnly;
            line1.Thickness = 2;
            line1.MarkerShape = MarkerShape;
            
            LineGraphs.Add(line1);
            
        }        

        public string SensorName { get; private set; }

        /// <summary>
        /// Decides whether the event log is loaded at all, and also chooses the supply voltage
        /// scale.
        /// </summary>
        public bool IsHS0102
        {
            get { return sensorToView.IsHS0102(); }
        }

        /// <summary>
        /// True for Developer and for any level ordered above it in AccessLevel.
        /// </summary>
        public bool IsDeveloper
        {
            get
            {
                if (UserAccessLevel < AccessLevel.Developer)
                    return false;

                return true;
            }
        }

        public int LoadEventLogProgress
        {
            get { return loadEventLogProgress; }
            set
            {
                loadEventLogProgress = value;
                OnPropertyChanged("LoadEventLogProgress");
            }
        }

        public SensorStatus Status
        {
            get { return status; }
            set
            {
                status = value;
                OnPropertyChanged("Status");
            }
        }

        /// <summary>
        /// Fans the snapshot out into separate properties so each bound field gets its own change
        /// notification. Expects a non-null value, because its members are read right after the
        /// field is stored.
        /// </summary>
        public DiagnosticsData DiagnosticsData
        {
            get { return diagData; }
            set
            {
                diagData = value;

                UncompensatedFrequency = value.UncompensatedFrequency;
                UncompensatedAmplitude = value.UncompensatedAmplitude;
                UncompensatedReference = value.UncompensatedReference;
                CompensatedFrequency = value.CompensatedFrequency;
                CompensatedAmplitude = value.CompensatedAmplitude;
                ElectronicsTemperature = value.ElectronicsTemperature;
                ResonatorTemperature = value.ResonatorTemperature;
                MaterialTemperature = value.MaterialTemperature;
                OnPropertyChanged("DiagnosticsData");
            }
        }

        public double UncompensatedFrequency
        {
            get { return uncompensatedFrequency; }
            set
            {
                uncompensatedFrequency = value;
                OnPropertyChanged("UncompensatedFrequency");
            }
        }

        public double UncompensatedAmplitude
        {
            get { return uncompensatedAmplitude; }
            set
            {
                uncompensatedAmplitude = value;
                OnPropertyChanged("UncompensatedAmplitude");
            }
        }

        public double UncompensatedReference
        {
            get { return uncompensatedReference; }
            set
            {
                uncompensatedReference = value;
                OnPropertyChanged("UncompensatedReference");
            }
        }

        public double CompensatedFrequency
        {
            get { return compensatedFrequency; }
            set
            {
                compensatedFrequency = value;
                OnPropertyChanged("CompensatedFrequency");
            }
        }

        public double CompensatedAmplitude
        {
            get { return compensatedAmplitude; }
            set
            {
                compensatedAmplitude = value;
                OnPropertyChanged("CompensatedAmplitude");
            }
        }

        public double ElectronicsTemperature
        {
            get { return electronicsTemperature; }
            set
            {
                electronicsTemperature = value;
                OnPropertyChanged("ElectronicsTemperature");
            }
        }

        public double ResonatorTemperature
        {
            get { return resonatorTemperature; }
            set
            {
                resonatorTemperature = value;
                OnPropertyChanged("ResonatorTemperature");
            }
        }

        public double MaterialTemperature
        {
            get { return materialTemperature; }
            set
            {
                materialTemperature = value;
                OnPropertyChanged("MaterialTemperature");
            }
        }

        public DiagResonatorGraphType ResonatorGraphType
        {
            get { return graphType; }
            set
            {
                graphType = value;
                OnPropertyChanged("ResonatorGraphType");
            }
        }

        public bool ShowGridLines
        {
            get { return showGridLines; }
            set
            {
                showGridLines = value;
                OnPropertyChanged("ShowGridLines");
            }
        }

        public TimeSpan SensorRuntime
        {
            get { return sensorRunTime; }
            set
            {
                sensorRunTime = value;
                OnPropertyChanged("SensorRuntime");
            }
        }

        public ObservableCollection<EventLogEventEntry> SensorEventEntries
        {
            get { return sensorEventEntries; }
            set 
            {
                if (sensorEventEntries == null)
                    sensorEventEntries = new ObservableCollection<EventLogEventEntry>();

                sensorEventEntries = value;
                OnPropertyChanged("SensorEventEntries");
            }
        }

        public EventLogEventEntry SelectedEventLogEntry
        {
            get { return selectedEventLogEntry; }
            set
            {
                selectedEventLogEntry = value;
                OnPropertyChanged("SelectedEventLogEntry");
            }
        }

        /// <summary>
        /// Value typed by the user; it reaches the sensor only through SetCurrentLoop1 and the
        /// hardware-test cycle.
        /// </summary>
        public double CurrentLoop1Value
        {
            get { return currentLoop1Value; }
            set
            {
                currentLoop1Value = value;
                OnPropertyChanged("CurrentLoop1Value");
            }
        }

        /// <summary>
        /// Value last written by SetCurrentLoop1, shown as what the sensor is currently driving.
        /// </summary>
        public double SensorCurrentLoop1Value
        {
            get { return sensorCurrentLoop1Value; }
            set
            {
                sensorCurrentLoop1Value = value;
                OnPropertyChanged("SensorCurrentLoop1Value");
            }
        }

        public double CurrentLoop2Value
        {
            get { return currentLoop2Value; }
            set
            {
                currentLoop2Value = value;
                OnPropertyChanged("CurrentLoop2Value");
            }
        }

        /// <summary>
        /// Cleared by StopAllUpdates, GotFocus and both mediator handlers, which ends the per-cycle
        /// rewrite.
        /// </summary>
        public bool CurrentLoop1Set
        {
            get { return currentLoop1Set; }
            set
            {
                currentLoop1Set = value;
                OnPropertyChanged("CurrentLoop1Set");
            }
        }

        public bool CurrentLoop2Set
        {
            get { return currentLoop2Set; }
            set
            {
                currentLoop2Set = value;
                OnPropertyChanged("CurrentLoop2Set");
            }
        }

        public double SensorCurrentLoop2Value
        {
            get { return sensorCurrentLoop2Value; }
            set
            {
                sensorCurrentLoop2Value = value;
                OnPropertyChanged("SensorCurrentLoop2Value");
            }
        }

        /// <summary>
        /// Input by default from the constructor. It decides whether the hardware cycle reads DIO2
        /// and what SetDigitalIO2 writes.
        /// </summary>
        public DigitalIOType DigitalIO2Type
        {
            get { return digitalIO2Type; }
            set
            {
                digitalIO2Type = value;
                OnPropertyChanged("DigitalIO2Type");
            }
        }

        public string DigitalInput1Status
        {
            get { return digitalInput1Status; }
            set
            {
                digitalInput1Status = value;
                OnPropertyChanged("DigitalInput1Status");
            }
        }

        public string DigitalIO2Status
        {
            get { return digitalIO2Status; }
            set
            {
                digitalIO2Status = value;
                OnPropertyChanged("DigitalIO2Status");
            }
        }

        /// <summary>
        /// Entered by the user and sent by SetVCOControl; SensorVCOControlValue holds what the
        /// sensor reports back.
        /// </summary>
        public int VCOControlValue
        {
            get { return vcoControlValue; }
            set
            {
                vcoControlValue = value;
                OnPropertyChanged("VCOControlValue");
            }
        }

        public int RFAttenuatorControlValue
        {
            get { return rfAttenuatorControlValue; }
            set
            {
                rfAttenuatorControlValue = value;
                OnPropertyChanged("RFAttenuatorControlValue");
            }
        }

        /// <summary>
        /// Filled from the hardware status in Hz divided by 1E6; for example, 850000000 Hz shows as
        /// 850.
        /// </summary>
        public double SensorVCOControlValue
        {
            get { return sensorVCOControlValue; }
            set
            {
                sensorVCOControlValue = value;
                OnPropertyChanged("SensorVCOControlValue");
            }
        }

        public int SensorRFAttenuatorControlValue
        {
            get { return sensorRFAttenuatorControlValue; }
            set
            {
                sensorRFAttenuatorControlValue = value;
                OnPropertyChanged("SensorRFAttenuatorControlValue");
            }
        }

        /// <summary>
        /// Computed from the raw ADC reading with a sensor-dependent scale in the hardware-test
        /// completion handler.
        /// </summary>
        public double SupplyVoltageADC
        {
            get { return supplyVoltageADC; }
            set
            {
                supplyVoltageADC = value;
                OnPropertyChanged("SupplyVoltageADC");
            }
        }

        public string StatusString
        {
            get { return statusString; }
            set
            {
                statusString = value;
                OnPropertyChanged("StatusString");
            }
        }

        /// <summary>
        /// Set to -99 when temperatures are unavailable or after repeated update failures;
        /// MaximumTemperature follows the same rule.
        /// </summary>
        public double MinimumTemperature
        {
            get { return minimumTemperature; }
            set
            {
                minimumTemperature = value;
                OnPropertyChanged("MinimumTemperature");
            }
        }

        public double MaximumTemperature
        {
            get { return maximumTemperature; }
            set
            {
                maximumTemperature = value;
                OnPropertyChanged("MaximumTemperature");
            }
        }

        /// <summary>
        /// Turned on after a configuration check succeeds; SendConfigurationCheck turns it off
        /// after every attempt.
        /// </summary>
        public bool CanSendConfigReport
        {
            get { return canSendConfigReport; }
            set
            {
                canSendConfigReport = value;
                OnPropertyChanged("CanSendConfigReport");
            }
        }

        /// <summary>
        /// Only a value containing '@' changes ValidEmailAddress, setting it true; any other value
        /// leaves the flag as it was. A null value throws on Contains.
        /// </summary>
        public string ReplyEmail
        {
            get { return replyEmail; }
            set
            {
                replyEmail = value;
                if (replyEmail.Contains("@"))
                {
                    ValidEmailAddress = true;
                }
                OnPropertyChanged("ReplyEmail");
            }
        }

        public bool ValidEmailAddress
        {
            get { return validEmailAddress; }
            set
            {
                validEmailAddress = value;
                OnPropertyChanged("ValidEmailAddress");
            }
        }

        public string ConfigCheckInformation
        {
            get { return configCheckInformation; }
            set
            {
                configCheckInformation = value;
                OnPropertyChanged("ConfigCheckInformation");
            }
        }

        /// <summary>
        /// False in offline mode when there is no stored graph to show.
        /// </summary>
        public bool DiagnosticsVisible
        {
            get { return diagnosticsVisible; }
            set
            {
                diagnosticsVisible = value;
                OnPropertyChanged("DiagnosticsVisible");
            }
        }

        #endregion

        #region commands
        /// <summary>
        /// Command fields cached on first use so bindings keep the same instance.
        /// </summary>
        ICommand gotFocuCommand;
        ICommand gotFocusSensorEventLogCommand;
        ICommand lostFocusCommand;
        ICommand gotFocusHardwareTestCommand;
        ICommand lostFocusHardwareTestCommand;
        ICommand gotFocusDiagnosticsCommand;
        ICommand lostFocusDiagnosticsCommand;
        ICommand loadedCommand;

        /// <summary>
        /// Created anew on each read and always enabled; sending relies on Tests from a previous
        /// check.
        /// </summary>
        public ICommand SendConfigurationCheckCommand
        {
            get
            {
                return new RelayCommand(param => SendConfigurationCheck());
            }
        }

        /// <summary>
        /// Enabled only once a configuration check has assigned Tests.
        /// </summary>
        public ICommand CreateDiagnosticsPDFCommand
        {
            get
            {
                return new RelayCommand(param => CreateDiagnosticsReportPDF(), param => Tests != null);
            }
        }

        public ICommand SetCurrentLoop1Command
        {
            get
            {
                if (setCurrentLoop1Command == null)
                {
                    setCurrentLoop1Command = new RelayCommand(param => SetCurrentLoop1(), param => true);
                }
                return setCurrentLoop1Command;
            }
        }

        public ICommand SetCurrentLoop2Command
        {
            get
            {
                if (setCurrentLoop2Command == null)
                {
                    // Enabled only for sensor configurations that HasAnalogueOutput2 accepts.
                    setCurrentLoop2Command = new RelayCommand(param => SetCurrentLoop2(), param => HasAnalogueOutput2);
                }
                return setCurrentLoop2Command;
            }
        }

        public ICommand GotFocusCommand
        {
            get
            {
                if (gotFocuCommand == null)
                {
                    gotFocuCommand = new RelayCommand(param => GotFocus(), param => true);
                }
                return gotFocuCommand;
            }
        }

        public ICommand GotFocusSensorEventLogCommand
        {
            get
            {
                if (gotFocusSensorEventLogCommand == null)
                {
                    gotFocusSensorEventLogCommand = new RelayCommand(param => SensorEventLogGotFocus(), param => true);
                }
                return gotFocusSensorEventLogCommand;
            }
        }

        public ICommand LostFocusCommand
        {
            get
            {
                if (lostFocusCommand == null)
                {
                    lostFocusCommand = new RelayCommand(param => LostFocus(), param => true);
                }
                return lostFocusCommand;
            }
        }

        public ICommand GotFocusHardwareTestCommand
        {
            get
            {
                if (gotFocusHardwareTestCommand == null)
                {
                    gotFocusHardwareTestCommand = new RelayCommand(param => GotFocusHardwareTest(), param => true);
                }
                return gotFocusHardwareTestCommand;
            }
        }

        public ICommand LostFocusHardwareTestCommand
        {
            get
            {
                if (lostFocusHardwareTestCommand == null)
                {
                    lostFocusHardwareTestCommand = new RelayCommand(param => LostFocusHardwareTest(), param => true);
                }
                return lostFocusHardwareTestCommand;
            }
        }

        public ICommand GotFocusDiagnosticsCommand
        {
            get
            {
                if (gotFocusDiagnosticsCommand == null)
                {
                    gotFocusDiagnosticsCommand = new RelayCommand(param => GotFocusDiagnostics(), param => true);
                }
                return gotFocusDiagnosticsCommand;
            }
        }

        public ICommand LostFocusDiagnosticsCommand
        {
            get
            {
                if (lostFocusDiagnosticsCommand == null)
                {
                    lostFocusDiagnosticsCommand = new RelayCommand(param => LostFocusDiagnostics(), param => true);
                }
                return lostFocusDiagnosticsCommand;
            }
        }

        public ICommand LoadedCommand
        {
            get
            {
                if (loadedCommand == null)
                {
                    // Disabled while the event log worker runs, which also keeps RunWorkerAsync
                    // from being called on a busy worker.
                    loadedCommand = new RelayCommand(param => LoadSensorEventLog(), param => !bgwLoadEventLogData.IsBusy);
                }
                return loadedCommand;
            }
        }
        
        #endregion

        #region functions
        /// <summary>
        /// Builds the PDF report: a bold sensor ID heading, one shaded table row per test, the
        /// comment nodes of the saved configuration, and a line chart of the stored resonator
        /// graph. The comments and the chart both come from the backup XML written by
        /// bgwConfigurationCheck_DoWork. That file must already exist, because Load and the graph
        /// lookup throw otherwise.
        /// </summary>
        private void CreateDiagnosticsReportPDF()
        {
            MigraDoc.DocumentObjectModel.Document doc = new MigraDoc.DocumentObjectModel.Document();
            MigraDoc.DocumentObjectModel.Section section = doc.AddSection();
            MigraDoc.DocumentObjectModel.Paragraph para = section.AddParagraph();
            para.Format.Alignment = MigraDoc.DocumentObjectModel.ParagraphAlignment.Center;
            para.Format.Font.Color = MigraDoc.DocumentObjectModel.Color.FromCmyk(0, 0, 0, 100);
            para.AddFormattedText(sensorToView.ID, MigraDoc.DocumentObjectModel.TextFormat.Bold);
            doc.LastSection.AddParagraph();

            // Three columns: description 7 cm, result 2 cm, comment 8 cm.
            MigraDoc.DocumentObjectModel.Tables.Table table = new MigraDoc.DocumentObjectModel.Tables.Table();
            table.Borders.Width = 0.75;
            table.AddColumn(MigraDoc.DocumentObjectModel.Unit.FromCentimeter(7)).Format.Alignment = MigraDoc.DocumentObjectModel.ParagraphAlignment.Left;
            table.AddColumn(MigraDoc.DocumentObjectModel.Unit.FromCentimeter(2));
            table.AddColumn(MigraDoc.DocumentObjectModel.Unit.FromCentimeter(8));

            foreach (DiagnosticResult result in Tests)
            {
                MigraDoc.DocumentObjectModel.Tables.Row row = table.AddRow();
                // Maps the four WPF colours the check assigns to matching MigraDoc shades; any
                // other colour leaves the row unshaded.
                if (result.FaultColor == Colors.LightYellow)
                {
                    row.Shading.Color = MigraDoc.DocumentObjectModel.Colors.LightYellow;
                }
                else if (result.FaultColor == Colors.Coral)
                {
                    row.Shading.Color = MigraDoc.DocumentObjectModel.Colors.Coral;
                }
                else if (result.FaultColor == Colors.LightCoral)
                {
                    row.Shading.Color = MigraDoc.DocumentObjectModel.Colors.LightCoral;
                }
                else if (result.FaultColor == Colors.LightGreen)
                {
                    row.Shading.Color = MigraDoc.DocumentObjectModel.Colors.LightGreen;
                }
                row.Cells[0].AddParagraph(result.TestDescription); 
                row.Cells[1].AddParagraph(result.TestResult);
                row.Cells[2].AddParagraph(result.Comment);
            }

            // Set the borders of the specified cell range
            table.SetEdge(0, 0, 2, 3, MigraDoc.DocumentObjectModel.Tables.Edge.Box, MigraDoc.DocumentObjectModel.BorderStyle.Single, 1.5, MigraDoc.DocumentObjectModel.Colors.Black);
            doc.LastSection.Add(table);

            XmlDocument configXml = new XmlDocument();
            // A null XmlResolver stops the loader from fetching external DTDs or entities.
            configXml.XmlResolver = null;
            configXml.Load(System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\FenveRia\\" + sensorToView.ID + ".xml");
            // Only XML comment nodes directly under ConfigurationData are printed, all appended
            // into one paragraph in document order.
            XmlNode configNode = configXml.DocumentElement.SelectSingleNode("/DalvevioSensorBackup/ConfigurationData");
            if (configNode != null)
            {
                MigraDoc.DocumentObjectModel.Paragraph para2 = section.AddParagraph();
                para2.Format.Alignment = MigraDoc.DocumentObjectModel.ParagraphAlignment.Left;
                para2.Format.Font.Color = MigraDoc.DocumentObjectModel.Color.FromCmyk(0, 0, 0, 100);

                foreach (XmlNode comment in configNode.ChildNodes)
                {
                    if (comment.NodeType == XmlNodeType.Comment)
                    {
                        para2.AddFormattedText(comment.Value);
                    }
                }
            }

            // A 16 by 12 cm line chart holding a single series.
            MigraDoc.DocumentObjectModel.Shapes.Charts.Chart chart = new MigraDoc.DocumentObjectModel.Shapes.Charts.Chart();
            chart.Left = MigraDoc.DocumentObjectModel.Shapes.ShapePosition.Undefined;
            chart.Width = MigraDoc.DocumentObjectModel.Unit.FromCentimeter(16);
            chart.Height = MigraDoc.DocumentObjectModel.Unit.FromCentimeter(12);

            MigraDoc.DocumentObjectModel.Shapes.Charts.Series series1 = chart.SeriesCollection.AddSeries();
            series1.ChartType = MigraDoc.DocumentObjectModel.Shapes.Charts.ChartType.Line;

            MigraDoc.DocumentObjectModel.Shapes.Charts.XSeries xseries = chart.XValues.AddXSeries();

            foreach (XmlNode node in configXml.DocumentElement.SelectSingleNode("/DalvevioSensorBackup/DiagnosticsData/ResonatorGraphData").ChildNodes)
            {
                series1.Add(Convert.ToDouble(node["Y"].InnerText));
                xseries.Add("");
            }

            // Tick marks and point markers are switched off so only the curve and the plot area
            // outline are drawn.
            chart.XAxis.MajorTick = 300;
            chart.XAxis.MajorTickMark = MigraDoc.DocumentObjectModel.Shapes.Charts.TickMarkType.None;
            series1.MarkerSize = 0;
            series1.MarkerStyle = MigraDoc.DocumentObjectModel.Shapes.Charts.MarkerStyle.None;

            chart.YAxis.MajorTick = 300;
            chart.YAxis.MajorTickMark = MigraDoc.DocumentObjectModel.Shapes.Charts.TickMarkType.None;
            chart.PlotArea.LineFormat.Color = MigraDoc.DocumentObjectModel.Colors.DodgerBlue;
            chart.PlotArea.LineFormat.Width = 1;

            doc.LastSection.Add(chart);
            // Colours above were given in CMYK, and this flag makes the renderer output CMYK too.
            doc.UseCmykColor = true;

            // The renderer is built with its unicode flag set. Rendering happens before the save
            // dialog opens, so the PDF is ready when the user confirms.
            MigraDoc.Rendering.PdfDocumentRenderer renderer = new PdfDocumentRenderer(true);
            renderer.Document = doc;
            renderer.RenderDocument();

            var pdfSave = new Microsoft.Win32.SaveFileDialog();
            pdfSave.FileName = sensorToView.ID;
            pdfSave.DefaultExt = ".pdf";
            pdfSave.Filter = "PDF(.pdf)|*.pdf";
            // A null dialog result counts as accepted here.
            if (pdfSave.ShowDialog() ?? true)
            {
                try
                {
                    // Copy the sensor configuration backup file into the same place.
                    string fileName = Path.GetFileNameWithoutExtension(pdfSave.FileName);
                    string destPath = Path.Combine(Path.GetDirectoryName(pdfSave.FileName), fileName + ".xml");

                    System.IO.File.Copy(System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\FenveRia\\" + sensorToView.ID + ".xml", destPath, true);
                    renderer.PdfDocument.Save(pdfSave.FileName);
                    // Opens the saved PDF with the shell's default handler; any failure while
                    // copying, saving or opening is swallowed.
                    System.Diagnostics.Process.Start(pdfSave.FileName);
                }
                catch (Exception) { }
            }

        }
                
        #region event log functions
        /// <summary>
        /// Used by LoadedCommand; unlike SensorEventLogGotFocus, it reloads even after the first
        /// load has finished. Only HS0102 sensors have their event log read.
        /// </summary>
        private void LoadSensorEventLog()
        {
            if (!IsHS0102 || bgwLoadEventLogData.IsBusy || sensorNetworkProxy == null)
                return;

            StatusString = rm.GetString("LoadingEventLogText", Infralution.Localization.Wpf.CultureManager.UICulture);
            bgwLoadEventLogData.RunWorkerAsync();
        }
        #endregion

        #region hardware test functions
        /// <summary>
        /// Runs the proxy call on the calling thread, normally the UI thread for commands;
        /// SetVCOControl does the same.
        /// </summary>
        public void SetRFAttenuator()
        {
            sensorNetworkProxy.SetRFAttenuatorValue(sensorToView.ID, RFAttenuatorControlValue);
        }
        public void SetVCOControl()
        {
            sensorNetworkProxy.SetVCOControlValue(sensorToView.ID, VCOControlValue);
        }
        #endregion

        /// <summary>
        /// False for the three listed configurations, which disables SetDigitalIO2Command for them.
        /// </summary>
        public bool HasDigitalIO2
        {
            get
            {
                if (sensorToView.CustomConfigs == Sensor.SensorConfig.Length2_Digital1Warning || sensorToView.CustomConfigs == Sensor.SensorConfig.Length2_Analogue1 || sensorToView.CustomConfigs == Sensor.SensorConfig.Length2_Analogue2_Digital1Warning)
                {
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// False for the five listed configurations; this gates SetCurrentLoop2Command.
        /// </summary>
        public bool HasAnalogueOutput2
        {
            get
            {
                if (sensorToView.CustomConfigs == Sensor.SensorConfig.Length2_Analogue1 || sensorToView.CustomConfigs == Sensor.SensorConfig.Length2_Analogue2_Digital1Warning ||
                    sensorToView.CustomConfigs == Sensor.SensorConfig.Length3_Analogue1 || sensorToView.CustomConfigs == Sensor.SensorConfig.Length2_Digital1Warning || sensorToView.CustomConfigs == Sensor.SensorConfig.Length3_Digital1Warning)
                {
                    return false;
                }
                return true;
            }
        }

        public ICommand SetDigitalIO2Command
        {
            get
            {
                if (setDigitalIO2Command == null)
                {
                    setDigitalIO2Command = new RelayCommand(param => SetDigitalIO2(), param => HasDigitalIO2);
                }
                return setDigitalIO2Command;
            }
        }

        public ICommand SetVCOControlCommand
        {
            get
            {
                if (setVCOControlCommand == null)
                {
                    setVCOControlCommand = new RelayCommand(param => SetVCOControl(), param => true);
                }
                return setVCOControlCommand;
            }
        }

        public ICommand SetRFAttenuatorCommand
        {
            get
            {
                if (setRFAttenuatorCommand == null)
                {
                    setRFAttenuatorCommand = new RelayCommand(param => SetRFAttenuator(), param => true);
                }
                return setRFAttenuatorCommand;
            }
        }

        /// <summary>
        /// Rebuilt on each read; RunConfigurationCheck itself ignores calls while a check is
        /// running.
        /// </summary>
        public ICommand RunConfigurationCheckCommand
        {
            get
            {
                return new RelayCommand(param => RunConfigurationCheck());
            }
        }

        /// <summary>
        /// Output types write a fixed level and show a fixed label without reading back.
        /// Output_Active_High writes Low and shows the active text. Output_Active_Low writes High
        /// and shows the inactive text. Input, and any unlisted type, reads DIO2 once and maps Low
        /// to inactive and anything else to active.
        /// </summary>
        public void SetDigitalIO2()
        {
            switch (DigitalIO2Type)
            {
                case DigitalIOType.Output_Active_High:
                    sensorNetworkProxy.SetDigitalIO2Status(sensorToView.ID, (int)DigitalIOInputState.Low);
                    DigitalIO2Status = rm.GetString("OutputActiveText", Infralution.Localization.Wpf.CultureManager.UICulture);
                    break;
                case DigitalIOType.Output_Active_Low:
                    sensorNetworkProxy.SetDigitalIO2Status(sensorToView.ID, (int)DigitalIOInputState.High);
                    DigitalIO2Status = rm.GetString("OutputInactiveText", Infralution.Localization.Wpf.CultureManager.UICulture);
                    break;
                case DigitalIOType.Input:
                default:
                    if (sensorNetworkProxy.ReadDigitalIO2Status(sensorToView.ID) == (int)DigitalIOInputState.Low)
                    {
                        DigitalIO2Status = rm.GetString("InputInactiveText", Infralution.Localization.Wpf.CultureManager.UICulture);
                    }
                    else
                    {
                        DigitalIO2Status = rm.GetString("InputActiveText", Infralution.Localization.Wpf.CultureManager.UICulture);
                    }
                    break;
            }
        }

        /// <summary>
        /// Writes the loop current, records it as the sensor value and sets CurrentLoop1Set. From
        /// then on, every hardware-test cycle writes it again until a navigation or focus handler
        /// clears the flag. SetCurrentLoop2 works the same way for loop 2.
        /// </summary>
        public void SetCurrentLoop1()
        {
            sensorNetworkProxy.WriteDACLoop1mA(sensorToView.ID, CurrentLoop1Value);
            SensorCurrentLoop1Value = CurrentLoop1Value;
            CurrentLoop1Set = true;
        }

        public void SetCurrentLoop2()
        {
            sensorNetworkProxy.WriteDACLoop2mA(sensorToView.ID, CurrentLoop2Value);
            SensorCurrentLoop2Value = CurrentLoop2Value;
            CurrentLoop2Set = true;
        }

        /// <summary>
        /// Starts the hardware cycle if it is not running; the matching lost-focus handler leaves
        /// the timer running.
        /// </summary>
        private void GotFocusHardwareTest()
        {
            if (!hardwareTestTimer.Enabled)
            {
                hardwareTestTimer.Start();
            }
        }

        private void LostFocusHardwareTest()
        {
        }
                
        /// <summary>
        /// Online, it shows the graph, adds the resonator line if none exists and starts polling.
        /// Offline, it copies the existing points and rebuilds and refills the line, so the view
        /// binds to a fresh line with the same data. With no points loaded, it hides the view and
        /// selects tab 3, whose setter stops both timers.
        /// </summary>
        private void GotFocusDiagnostics()
        {
            if (!ViewEventLogOffline)
            {
                DiagnosticsVisible = true;
                if (LineGraphs.Count == 0)
                {
                    // The resonator line is created once, in blue, as a plain line without
                    // markers.
                    AddLine("Resonator", (Color)ColorConverter.ConvertFromString("#0000FF"), LineType.Line, MarkerType.None);
                }
                    updateTimer.Start();
            }
            else
            {
                // Preserve the loaded graph and go into offline mode.
                if (LineGraphs.Count > 0)
                {
                    // The copy must be taken before Clear, which drops the line that holds these
                    // points.
                    List<TextPoint> graphData = LineGraphs[0].PointDataSource.Collection.ToList(); 
                    LineGraphs.Clear();
                    AddLine("Resonator", (Color)ColorConverter.ConvertFromString("#0000FF"), LineType.Line, MarkerType.None);
                    LineGraphs[0].PointDataSource.AppendMany(graphData);
                    DiagnosticsVisible = true;
                }
                else 
                {
                    DiagnosticsVisible = false; 
                    //No data loaded, go back to version and revisions.
                    SelectedTab = 3;
                }

            }
        }

        /// <summary>
        /// Stops polling. Online, the graph lines are removed, so the next GotFocusDiagnostics adds
        /// a fresh empty line; offline, the loaded data is kept.
        /// </summary>
        private void LostFocusDiagnostics()
        {
            if (updateTimer.Enabled)
            {
                updateTimer.Stop();
            }
            if (!ViewEventLogOffline)
            {
                LineGraphs.Clear();
            }
        }


        /// <summary>
        /// Acts only when tab 1 is selected. It runs the diagnostics focus logic and clears both
        /// loop flags so no earlier loop value keeps being re-sent.
        /// </summary>
        private void GotFocus()
        {
            if (SelectedTab == 1)            
            {
                GotFocusDiagnostics();
                CurrentLoop1Set = false;  
                CurrentLoop2Set = false;
            }
        }

        /// <summary>
        /// Loads the event log at most once per view model. It returns early for non-HS0102
        /// sensors, while a load is running, or after a load has completed.
        /// </summary>
        private void SensorEventLogGotFocus()
        {
            if (!IsHS0102 || bgwLoadEventLogData.IsBusy || SensorEventLogInitialized || sensorNetworkProxy == null)
                return;

            StatusString = rm.GetString("LoadingEventLogText", Infralution.Localization.Wpf.CultureManager.UICulture);
            bgwLoadEventLogData.RunWorkerAsync();
        }

        /// <summary>
        /// Stopping updateTimer here is repeated inside LostFocusDiagnostics, which also clears the
        /// online graph.
        /// </summary>
        private void LostFocus()
        {
            updateTimer.Stop();
            LostFocusDiagnostics();
        }

        public void Initialize()
        {
        }

        /// <summary>
        /// Runs on a thread-pool thread each second. A tick is skipped while the event log loads or
        /// the previous update is still running, so runs never pile up. The catch absorbs an
        /// InvalidOperationException if the worker became busy between the check and
        /// RunWorkerAsync.
        /// </summary>
        private void UpdateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                if (!bgwLoadEventLogData.IsBusy && !bgwUpdateDiagnosticsData.IsBusy && sensorNetworkProxy != null)
                    bgwUpdateDiagnosticsData.RunWorkerAsync();
            }
            catch { }
        }
       
        /// <summary>
        /// Starts at most one keep-alive per tick. The keep-alive's completion then starts the
        /// hardware read, giving the order activate mode, then read.
        /// </summary>
        private void hardwareTestTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (bgwHardwareTestKeepAlive.IsBusy || sensorNetworkProxy == null)
                return;

            bgwHardwareTestKeepAlive.RunWorkerAsync();
        }

        #region exception handling
        /// <summary>
        /// Fetches the status, the diagnostics for the selected graph type, the runtime in minutes
        /// and the min/max temperature string. If any call throws, all four slots are replaced:
        /// empty status and diagnostics, runtime -99 and no temperatures. The completion handler
        /// then shows these as a normal result rather than counting an error.
        /// </summary>
        private void bgwUpdateDiagnosticsData_DoWork(object sender, DoWorkEventArgs e)
        {
            object[] results = new object[4];

            try
            {
                results[0] = sensorNetworkProxy.GetSensorStatus(sensorToView.ID);
                results[1] = sensorNetworkProxy.GetSensorDiagnostics(sensorToView.ID, (int)ResonatorGraphType);
                results[2] = sensorNetworkProxy.GetRunTimeInMinutes(sensorToView.ID);
                results[3] = sensorNetworkProxy.GetMinMaxTemp(sensorToView.ID);
            }
            catch
            {
                results[0] = new SensorStatus();
                results[1] = new DiagnosticsData();
                results[2] = -99;
                results[3] = null;
            }
            e.Result = results;

        }

        /// <summary>
        /// Applies the four results on the completion thread. The temperature string holds two
        /// whitespace-separated numbers; their decimal mark is switched to match BaseCulture before
        /// conversion, then rounded to two places. For example, '21,456 30,1' under a '.' culture
        /// becomes 21.46 and 30.1. Any exception, including a bad cast or fewer than two parts,
        /// increments errors; above three, the temperatures are cleared and SensorIsOffLine is
        /// broadcast.
        /// </summary>
        private void bgwUpdateDiagnosticsData_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                object[] results = e.Result as object[];

                Status = (SensorStatus)results[0];
                DiagnosticsData = (DiagnosticsData)results[1];
                // Runtime arrives in minutes; the -99 placeholder becomes a negative span.
                SensorRuntime = TimeSpan.FromMinutes((int)results[2]);

                if (results[3] != null)
                {
                    string[] tempSplit = Regex.Split(results[3].ToString(), @"\s+");

                    if (CultureManager.BaseCulture.NumberFormat.NumberDecimalSeparator == ",")
                    {
                        tempSplit[0] = tempSplit[0].Replace('.', ',');
                        tempSplit[1] = tempSplit[1].Replace('.', ',');
                    }
                    else
                    {
                        tempSplit[0] = tempSplit[0].Replace(',', '.');
                        tempSplit[1] = tempSplit[1].Replace(',', '.');
                    }

                    MinimumTemperature = Math.Round(Convert.ToDouble(tempSplit[0]), 2);
                    MaximumTemperature = Math.Round(Convert.ToDouble(tempSplit[1]), 2);
                }
                else
                {
                    MinimumTemperature = -99;
                    MaximumTemperature = -99;
                }
                UpdateResonatorGraph();
                // A successful pass resets the counter shared with the hardware-test path.
                errors = 0;
            }
            catch
            {
                errors++;

                if (errors > 3)
                {
                    MinimumTemperature = -99;
                    MaximumTemperature = -99;
                    MediatorProperty.NotifyColleagues<SensorConfiguration>("SensorIsOffLine", sensorToView);
                }
            }
        }

        /// <summary>
        /// Replaces the first line's points with the latest ResonatorGraphData on the UI thread,
        /// since the completion may run on a pool thread. With no line present, LineGraphs[0]
        /// throws and the swallowed exception leaves the graph untouched, as happens after
        /// LostFocusDiagnostics cleared it.
        /// </summary>
        private void UpdateResonatorGraph()
        {
            try
            {
                LineGraphViewModel line = LineGraphs[0];

                if (line != null)
                {
                    Application.Current.Dispatcher.Invoke(
                        (Action)(() =>
                        {
                            line.PointDataSource.Collection.Clear();

                            // A null graph leaves the line empty after the Clear above.
                            if (diagData.ResonatorGraphData != null)
                            {
                                line.PointDataSource.AppendMany(TextPoint.ToTextPointList(diagData.ResonatorGraphData));
                            }
                        }));
                }
            }
            catch
            { }
        }
        
        // This has to be done separately as the app has to be responsive after switching modes. I need another background worker, one for doing the diagnostics, one for doing the hardware test.

        private void bgwHardwareTest_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Turns the hardware read into display values. Reading e.Result throws when DoWork
            // failed, so a failed read lands in the catch and increments errors. Above three, it
            // sends SensorIsOffLine, but a success here does not reset the counter.
            try
            {
                object[] results = e.Result as object[];

                // Anything other than Low on digital input 1 shows as active.
                if ((int)results[0] == (int)DigitalInputState.Low)
                {
                    DigitalInput1Status = rm.GetString("InputInactiveText", Infralution.Localization.Wpf.CultureManager.UICulture);
                }
                else
                {
                    DigitalInput1Status = rm.GetString("InputActiveText", Infralution.Localization.Wpf.CultureManager.UICulture);
                }

                switch (DigitalIO2Type)
                {
                    case DigitalIOType.Input:
                        // results[1] is filled only when DIO2 is an input; for outputs, the text
                        // set by SetDigitalIO2 stays.
                        if (results[1] != null && (int)results[1] == (int)DigitalIOInputState.Low)
                        {
                            DigitalIO2Status = rm.GetString("InputInactiveText", Infralution.Localization.Wpf.CultureManager.UICulture);
                        }
                        else
                        {
                            DigitalIO2Status = rm.GetString("InputActiveText", Infralution.Localization.Wpf.CultureManager.UICulture);
                        }
                        break;
                    default:
                        break;
                }

                HardwareStatus hardwareStatus = (HardwareStatus)results[2];
                SensorVCOControlValue = Convert.ToDouble(hardwareStatus.CurrentVCOFrequencyHz) / 1E6;
                SensorRFAttenuatorControlValue = hardwareStatus.CurrentRFLevel;
                // Example: an ADC value of 512 gives 512 × 17.5 / 3072 ≈ 2.92 on HS0102 and 512 ×
                // 27.5 / 1024 = 13.75 on other sensors.
                SupplyVoltageADC = (IsHS0102) ?
                    Convert.ToDouble(hardwareStatus.SupplyVoltageADCValue) * 17.5 / 3072 :
                    Convert.ToDouble(hardwareStatus.SupplyVoltageADCValue) * 27.5 / 1024;
            }
            catch
            {
                errors ++;

                if (errors > 3)
                {
                    MediatorProperty.NotifyColleagues<SensorConfiguration>("SensorIsOffLine", sensorToView);
                }
            }
        }

        /// <summary>
        /// Re-enters hardware diagnostics mode on every tick. Nothing is caught here, and the
        /// completion handler starts the hardware read whatever the outcome.
        /// </summary>
        private void bgwHardwareTestKeepAlive_DoWork(object sender, DoWorkEventArgs e)
        {
            sensorNetworkProxy.ActivateHardwareDiagnosticsMode(sensorToView.ID);
        }

        private void bgwHardwareTestKeepAlive_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Chaining from here keeps the read after the mode activation, and skips it while a
            // previous read is still running.
            if (!bgwHardwareTest.IsBusy && sensorNetworkProxy != null)
                bgwHardwareTest.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on a worker thread. It re-sends any loop current marked as set, then collects
        /// digital input 1, DIO2 when it is an input, and the hardware status into a three-slot
        /// array. Exceptions are left to the BackgroundWorker and surface as e.Error.
        /// </summary>
        private void bgwHardwareTest_DoWork(object sender, DoWorkEventArgs e)
        {
            if (CurrentLoop1Set)
            {
                sensorNetworkProxy.WriteDACLoop1mA(sensorToView.ID, CurrentLoop1Value);
            }
            if (CurrentLoop2Set)
            {
                sensorNetworkProxy.WriteDACLoop2mA(sensorToView.ID, CurrentLoop2Value);
            }
            object[] results = new object[3];
            results[0] = sensorNetworkProxy.ReadDigitalInput1Status(sensorToView.ID);
            switch (DigitalIO2Type)
            {
                case DigitalIOType.Input:
                    results[1] = sensorNetworkProxy.ReadDigitalIO2Status(sensorToView.ID);
                    break;
                default:
                    break;
            }
            results[2] = sensorNetworkProxy.GetHardwareStatus(sensorToView.ID);
            e.Result = results;
        }

        /// <summary>
        /// Requests event numbers 1 to 47 one by one; a failed request is skipped, so the list can
        /// be shorter than 47. Progress is i × 2, reaching 94% at i = 47. The finally block reports
        /// 0 to reset the bar, even on failure.
        /// </summary>
        private void bgwLoadEventLogData_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                List<EventLogEventEntry> eventLogList = new List<EventLogEventEntry>();
                
                for (int i = 1; i <= 47; i++)
                {
                    try
                    {
                        var eventEntry = sensorNetworkProxy.GetEventLogEvent(sensorToView.ID, i);
                        eventLogList.Add(eventEntry);
                    }
                    catch {}
                  
                    bgwLoadEventLogData.ReportProgress(i * 2);
                }    
                e.Result = eventLogList;
            }
            catch
            {
                // Null tells the completion handler to keep the entries already shown.
                e.Result = null;
            }
            finally
            {
                bgwLoadEventLogData.ReportProgress(0);
            }
        }

        /// <summary>
        /// Runs on the thread that started the worker; the status line shows the loading text
        /// followed by '...' and the percentage, for example '...42%'.
        /// </summary>
        private void bgwLoadEventLogData_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            LoadEventLogProgress = e.ProgressPercentage;
            StatusString = rm.GetString("LoadingEventLogText", Infralution.Localization.Wpf.CultureManager.UICulture) + "..." + LoadEventLogProgress.ToString() + "%";
        }

        /// <summary>
        /// Rebuilds the visible list from entries, dropping any entry whose runtime, flash writes
        /// and corrupt count are all zero. Each kept entry gets a localized ElapsedTime, so the
        /// entries are changed in place. Example: MinutesRun 1500 gives 1 day 1 hour 0 minutes.
        /// entries must not be the same list object as SensorEventEntries, because that collection
        /// is cleared first.
        /// </summary>
        private void UpdateEventLogEntries(List<EventLogEventEntry> entries)
        {
            if (SensorEventEntries == null)
                SensorEventEntries = new ObservableCollection<EventLogEventEntry>();
            else
                SensorEventEntries.Clear();
        
            foreach (EventLogEventEntry eventEntry in entries)
            {
                if (eventEntry.MinutesRun != 0 || eventEntry.FlashWrites != 0 || eventEntry.CorruptCount != 0)
                {
                    // TotalDays is truncated for the day count, while Hours and Minutes are the
                    // remainders within that day.
                    TimeSpan timeSpan = new TimeSpan(1 * TimeSpan.TicksPerMinute * (long)eventEntry.MinutesRun);
                    eventEntry.ElapsedTime = Convert.ToInt32(Math.Truncate(timeSpan.TotalDays)).ToString() + " " + rm.GetString("DaysText", Infralution.Localization.Wpf.CultureManager.UICulture) + " " +
                        timeSpan.Hours + " " + rm.GetString("HoursText", Infralution.Localization.Wpf.CultureManager.UICulture) + " " + timeSpan.Minutes + " " + rm.GetString("MinutesText", Infralution.Localization.Wpf.CultureManager.UICulture);

                    SensorEventEntries.Add(eventEntry);
                }
            }
        }

        /// <summary>
        /// A null result leaves the existing entries in place. The flag is set either way, so
        /// SensorEventLogGotFocus will not try again.
        /// </summary>
        private void bgwLoadEventLogData_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Result != null)
            {
                var eventLogList = e.Result as List<EventLogEventEntry>;
                UpdateEventLogEntries(eventLogList);
            }
            StatusString = string.Empty;
            SensorEventLogInitialized = true;
        }
        #endregion

        #endregion

        #region diagnose
        #region causes
        #endregion
        #region locations
        #endregion
        #region fixes
        /// <summary>
        /// Clears previous results and starts the check unless one is already running; the list is
        /// refilled only when the check completes without error.
        /// </summary>
        private void RunConfigurationCheck()
        {
            if (!bgwConfigurationCheck.IsBusy)
            {
                ConfigCheckTestResults.Clear();
                ConfigCheckInformation = rm.GetString("ReadingConfigurationText", Infralution.Localization.Wpf.CultureManager.UICulture);
                bgwConfigurationCheck.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Runs off the UI thread. It reads diagnostics, min/max temperatures, calibration and
        /// filter settings and one set of live parameters. Each check then becomes a
        /// DiagnosticResult graded pass, warning, fail or information, with a row colour. The ref
        /// calls refresh sensorToView, whose calibration fields later tests read, so they must run
        /// first. Test numbers count only the tests actually added.
        /// </summary>
        private void bgwConfigurationCheck_DoWork(object sender, DoWorkEventArgs e)
        {
            int TestNo = 1;
            // Tests is replaced at the start, so the PDF and send commands see this list while it
            // is still being filled.
            Tests = new List<DiagnosticResult>();
            DiagnosticsData diagnosticData = sensorNetworkProxy.GetSensorDiagnostics(sensorToView.ID, (int)ResonatorGraphType);
            string sensorTemps = sensorNetworkProxy.GetMinMaxTemp(sensorToView.ID);
            sensorNetworkProxy.GetSensorSignalCalibrationSettings(ref sensorToView);
            sensorNetworkProxy.GetSensorFilterSettings(ref sensorToView);
            double max = 0;
            double min = 0;
            // This single set of live parameters feeds the electronics, resonator, material and
            // unscaled tests.
            KeyValuePair<DateTime, CommonLiveParameters> measurement = sensorNetworkProxy.GetCommonLiveParameters(sensorToView.ID, true, true);

            // Same parsing as the diagnostics update: two numbers, decimal mark matched to
            // BaseCulture, rounded to two places; a missing string gives -99 for both.
            if (sensorTemps != null)
            {
                string[] tempSplit = Regex.Split(sensorTemps.ToString(), @"\s+");
                if (CultureManager.BaseCulture.NumberFormat.NumberDecimalSeparator == ",")
                {
                    tempSplit[0] = tempSplit[0].Replace('.', ',');
                    tempSplit[1] = tempSplit[1].Replace('.', ',');
                }
                else
                {
                    tempSplit[0] = tempSplit[0].Replace(',', '.');
                    tempSplit[1] = tempSplit[1].Replace(',', '.');
                }
                min = Math.Round(Convert.ToDouble(tempSplit[0]), 2);
                max = Math.Round(Convert.ToDouble(tempSplit[1]), 2);
            }
            else
            {
                min = -99;
                max = -99;
            }

            DiagnosticResult test = new DiagnosticResult();
            test.TestNumber = TestNo;
            test.TestDescription = rm.GetString("ResonatorTestText", Infralution.Localization.Wpf.CultureManager.UICulture);
            // -99 on either value marks unavailable data and is checked before the limit of 100,
            // which it would otherwise fail.
            if (diagnosticData.UncompensatedAmplitude == -99 || diagnosticData.UncompensatedReference == -99)
            {
                test.TestResult = rm.GetString("InformationText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.Comment = rm.GetString("UnexpectedErrorText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.FaultColor = Colors.LightYellow;
            }
            else if (diagnosticData.UncompensatedAmplitude < 100 || diagnosticData.UncompensatedReference < 100)
            {
                test.TestResult = rm.GetString("FailText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.Comment = rm.GetString("GeneralFailureText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.FaultColor = Colors.LightCoral;
            }
            else
            {
                test.TestResult = rm.GetString("PassText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.Comment = rm.GetString("GeneralPassText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.FaultColor = Colors.LightGreen;
            }
            Tests.Add(test);
            TestNo++;
            test = new DiagnosticResult();
            test.TestNumber = TestNo;
            test.TestDescription = rm.GetString("TemperatureExtremesTest", Infralution.Localization.Wpf.CultureManager.UICulture);
            // Fail outside -10..80, warning outside 0..70. Example: min -5 and max 65 gives a
            // warning; a min of -99 from a missing string falls into the fail branch.
            if (min < -10 || max > 80)
            {
                test.TestResult = rm.GetString("FailText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.Comment = rm.GetString("GeneralFailureText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.FaultColor = System.Windows.Media.Colors.LightCoral;
            }
            else if (min < 0 || max > 70)
            {
                test.TestResult = rm.GetString("WarningText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.Comment = rm.GetString("GeneralWarningText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.FaultColor = System.Windows.Media.Colors.Coral;
            }
            else
            {
                test.TestResult = rm.GetString("PassText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.Comment = rm.GetString("GeneralPassText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.FaultColor = System.Windows.Media.Colors.LightGreen;
            }
            Tests.Add(test);

            TestNo++;
            test = new DiagnosticResult();
            test.TestNumber = TestNo;
            test.TestDescription = rm.GetString("ElectronicsTempTest", Infralution.Localization.Wpf.CultureManager.UICulture);
            // The same limits as the extremes test, applied to the live electronics temperature.
            if (measurement.Value.ElectronicsTemperature < -10 || measurement.Value.ElectronicsTemperature > 80)
            {
                test.TestResult = rm.GetString("FailText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.Comment = rm.GetString("GeneralFailureText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.FaultColor = System.Windows.Media.Colors.LightCoral;
            }
            else if (measurement.Value.ElectronicsTemperature < 0 || measurement.Value.ElectronicsTemperature > 70)
            {
                test.TestResult = rm.GetString("WarningText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.Comment = rm.GetString("GeneralWarningText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.FaultColor = System.Windows.Media.Colors.Coral;
            }
            else if (measurement.Value.ElectronicsTemperature == -99)
            {
                test.TestResult = rm.GetString("UnexpectedErrorText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.Comment = rm.GetString("InformationText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.FaultColor = Colors.LightYellow;
            }
            else
            {
                test.TestResult = rm.GetString("PassText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.Comment = rm.GetString("GeneralPassText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.FaultColor = System.Windows.Media.Colors.LightGreen;
            }
            Tests.Add(test);
            // Test 4 Resonator Temperature -10C - 80C
            TestNo++;
            test = new DiagnosticResult();
            test.TestNumber = TestNo;
            test.TestDescription = rm.GetString("ResonatorTempTest", Infralution.Localization.Wpf.CultureManager.UICulture);
            // The two listed resonator configurations get wider limits: fail outside -10..130 and
            // warning outside 0..120.
            if (sensorToView.CustomConfigs == Sensor.SensorConfig.HSH_Resonator || sensorToView.CustomConfigs == Sensor.SensorConfig.HSR_Resonator)
            {
                if (measurement.Value.ResonatorTemperature < -10 || measurement.Value.ResonatorTemperature > 130)
                {
                    test.TestResult = rm.GetString("FailText", Infralution.Localization.Wpf.CultureManager.UICulture);
                    test.Comment = rm.GetString("GeneralFailureText", Infralution.Localization.Wpf.CultureManager.UICulture);
                    test.FaultColor = System.Windows.Media.Colors.LightCoral;
                }
                else if (measurement.Value.ResonatorTemperature < 0 || measurement.Value.ResonatorTemperature > 120)
                {
                    test.TestResult = rm.GetString("WarningText", Infralution.Localization.Wpf.CultureManager.UICulture);
                    test.Comment = rm.GetString("GeneralWarningText", Infralution.Localization.Wpf.CultureManager.UICulture);
                    test.FaultColor = System.Windows.Media.Colors.Coral;
                }
                else if (measurement.Value.ResonatorTemperature == -99)
                {
                    test.TestResult = rm.GetString("UnexpectedErrorText", Infralution.Localization.Wpf.CultureManager.UICulture);
                    test.Comment = rm.GetString("InformationText", Infralution.Localization.Wpf.CultureManager.UICulture);
                    test.FaultColor = Colors.LightYellow;
                }
                else
                {
                    test.TestResult = rm.GetString("PassText", Infralution.Localization.Wpf.CultureManager.UICulture);
                    test.Comment = rm.GetString("GeneralPassText", Infralution.Localization.Wpf.CultureManager.UICulture);
                    test.FaultColor = System.Windows.Media.Colors.LightGreen;
                }

            }
            else
            {
                if (measurement.Value.ResonatorTemperature < -10 || measurement.Value.ResonatorTemperature > 80)
                {
                    test.TestResult = rm.GetString("FailText", Infralution.Localization.Wpf.CultureManager.UICulture);
                    test.Comment = rm.GetString("GeneralFailureText", Infralution.Localization.Wpf.CultureManager.UICulture);
                    test.FaultColor = System.Windows.Media.Colors.LightCoral;
                }
                else if (measurement.Value.ResonatorTemperature < 0 || measurement.Value.ResonatorTemperature > 70)
                {
                    test.TestResult = rm.GetString("WarningText", Infralution.Localization.Wpf.CultureManager.UICulture);
                    test.Comment = rm.GetString("GeneralWarningText", Infralution.Localization.Wpf.CultureManager.UICulture);
                    test.FaultColor = System.Windows.Media.Colors.Coral;
                }
                else if (measurement.Value.ResonatorTemperature == -99)
                {
                    test.TestResult = rm.GetString("UnexpectedErrorText", Infralution.Localization.Wpf.CultureManager.UICulture);
                    test.Comment = rm.GetString("InformationText", Infralution.Localization.Wpf.CultureManager.UICulture);
                    test.FaultColor = Colors.LightYellow;
                }
                else
                {
                    test.TestResult = rm.GetString("PassText", Infralution.Localization.Wpf.CultureManager.UICulture);
                    test.Comment = rm.GetString("GeneralPassText", Infralution.Localization.Wpf.CultureManager.UICulture);
                    test.FaultColor = System.Windows.Media.Colors.LightGreen;
                }
            }
            Tests.Add(test);
            // Test 5 Material Temperature -10C - 80C
            if ((sensorToView.CustomConfigs != Sensor.SensorConfig.Length2_Digital1Warning) && sensorToView.CustomConfigs != Sensor.SensorConfig.Length3_Digital1Warning &&
                    sensorToView.CustomConfigs != Sensor.SensorConfig.Length2_Analogue1 && sensorToView.CustomConfigs != Sensor.SensorConfig.Length2_Analogue2_Digital1Warning)
            {
                // Reached for all configurations except the four excluded above. Those get no
                // material test and TestNo is not advanced, so every later test number is one
                // lower.
                TestNo++;
                test = new DiagnosticResult();
                test.TestNumber = TestNo;
                test.TestDescription = rm.GetString("MaterialTempTest", Infralution.Localization.Wpf.CultureManager.UICulture);
                if (sensorToView.CustomConfigs == Sensor.SensorConfig.HSH_Resonator || sensorToView.CustomConfigs == Sensor.SensorConfig.HSR_Resonator)
                {
                    if (measurement.Value.MaterialTemperature < -10 || measurement.Value.MaterialTemperature > 130)
                    {
                        test.TestResult = rm.GetString("FailText", Infralution.Localization.Wpf.CultureManager.UICulture);
                        test.Comment = rm.GetString("GeneralFailureText", Infralution.Localization.Wpf.CultureManager.UICulture);
                        test.FaultColor = Colors.LightCoral;
                    }
                    else if (measurement.Value.MaterialTemperature < 0 || measurement.Value.MaterialTemperature > 120)
                    {
                        test.TestResult = rm.GetString("WarningText", Infralution.Localization.Wpf.CultureManager.UICulture);
                        test.Comment = rm.GetString("GeneralWarningText", Infralution.Localization.Wpf.CultureManager.UICulture);
                        test.FaultColor = Colors.Coral;
                    }
                    else if (measurement.Value.MaterialTemperature == -99)
                    {
                        test.TestResult = rm.GetString("UnexpectedErrorText", Infralution.Localization.Wpf.CultureManager.UICulture);
                        test.Comment = rm.GetString("InformationText", Infralution.Localization.Wpf.CultureManager.UICulture);
                        test.FaultColor = Colors.LightYellow;
                    }
                    else
                    {
                        test.TestResult = rm.GetString("PassText", Infralution.Localization.Wpf.CultureManager.UICulture);
                        test.Comment = rm.GetString("GeneralPassText", Infralution.Localization.Wpf.CultureManager.UICulture);
                        test.FaultColor = System.Windows.Media.Colors.LightGreen; 
                    }
                }

                else
                {
                    // -99 is checked first here: HS0089 and HS0102 report it as an error, and
                    // other sensors as not applicable.
                    if (measurement.Value.MaterialTemperature == -99)
                    {
                        if (sensorToView.IsHS0089() || sensorToView.IsHS0102())
                        {
                            test.TestResult = rm.GetString("UnexpectedErrorText", Infralution.Localization.Wpf.CultureManager.UICulture);
                            test.Comment = rm.GetString("InformationText", Infralution.Localization.Wpf.CultureManager.UICulture);
                            test.FaultColor = Colors.LightYellow;
                        }
                        else
                        {
                            test.TestResult = rm.GetString("TestNotApplicable", Infralution.Localization.Wpf.CultureManager.UICulture);
                            test.Comment = rm.GetString("InformationText", Infralution.Localization.Wpf.CultureManager.UICulture);
                            test.FaultColor = Colors.LightYellow;
                        }
                    }
                    else if (measurement.Value.MaterialTemperature < -10 || measurement.Value.MaterialTemperature > 80)
                    {
                        test.TestResult = rm.GetString("FailText", Infralution.Localization.Wpf.CultureManager.UICulture);
                        test.Comment = rm.GetString("GeneralFailureText", Infralution.Localization.Wpf.CultureManager.UICulture);
                        test.FaultColor = Colors.LightCoral;
                    }
                    else if (measurement.Value.MaterialTemperature < 0 || measurement.Value.MaterialTemperature > 70)
                    {
                        test.TestResult = rm.GetString("WarningText", Infralution.Localization.Wpf.CultureManager.UICulture);
                        test.Comment = rm.GetString("GeneralWarningText", Infralution.Localization.Wpf.CultureManager.UICulture);
                        test.FaultColor = Colors.Coral;
                    }
                    else
                    {
                        test.TestResult = rm.GetString("PassText", Infralution.Localization.Wpf.CultureManager.UICulture);
                        test.Comment = rm.GetString("GeneralPassText", Infralution.Localization.Wpf.CultureManager.UICulture);
                        test.FaultColor = System.Windows.Media.Colors.LightGreen;
                    }
                }

                Tests.Add(test);
            }
            // Test 6 Air /Water Frequency Calibration span too narrow <15kHz
            TestNo++;
            test = new DiagnosticResult();
            test.TestNumber = TestNo;
            test.TestDescription = rm.GetString("AirWaterSpanTest", Infralution.Localization.Wpf.CultureManager.UICulture);
            // The difference is air minus water. It fails below 10 or above 60 in size, and warns
            // below 15 or above 50. Example: 840 and 820 give 20 and pass; 830 and 818 give 12 and
            // warn; water above air gives a negative difference and fails.
            if ((sensorToView.FrequencyAirCalibration - sensorToView.FrequencyWaterCalibration) < 10 || Math.Abs(sensorToView.FrequencyAirCalibration - sensorToView.FrequencyWaterCalibration) > 60)
            {
                test.TestResult = rm.GetString("FailText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.Comment = rm.GetString("GeneralFailureText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.FaultColor = Colors.LightCoral;
            }
            else if ((sensorToView.FrequencyAirCalibration - sensorToView.FrequencyWaterCalibration) < 15 || Math.Abs(sensorToView.FrequencyAirCalibration - sensorToView.FrequencyWaterCalibration) > 50)
            {
                test.TestResult = rm.GetString("WarningText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.Comment = rm.GetString("GeneralWarningText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.FaultColor = Colors.Coral;
            }
            else
            {
                test.TestResult = rm.GetString("PassText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.Comment = rm.GetString("GeneralPassText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.FaultColor = System.Windows.Media.Colors.LightGreen;
            }
            Tests.Add(test);
            // Test 7 Air and Water Frequency not to low
            TestNo++;
            test = new DiagnosticResult();
            test.TestNumber = TestNo;
            test.TestDescription = rm.GetString("AirFrequencyTest", Infralution.Localization.Wpf.CultureManager.UICulture);
            // Passes from 780 to 880 inclusive.
            if (sensorToView.FrequencyAirCalibration < 780 || sensorToView.FrequencyAirCalibration > 880)
            {
                test.TestResult = rm.GetString("FailText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.Comment = rm.GetString("ResetOrContactDalvevio", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.FaultColor = Colors.LightCoral;
            }
            else
            {
                test.TestResult = rm.GetString("PassText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.Comment = rm.GetString("GeneralPassText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.FaultColor = System.Windows.Media.Colors.LightGreen;
            }
            Tests.Add(test);
            TestNo++;
            test = new DiagnosticResult();
            test.TestNumber = TestNo;
            test.TestDescription = rm.GetString("WaterFrequencyTest", Infralution.Localization.Wpf.CultureManager.UICulture);
            // Passes from 750 to 865 inclusive.
            if (sensorToView.FrequencyWaterCalibration < 750 || sensorToView.FrequencyWaterCalibration > 865)
            {
                test.TestResult = rm.GetString("FailText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.Comment = rm.GetString("ResetOrContactDalvevio", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.FaultColor = Colors.LightCoral;
            }
            else
            {
                test.TestResult = rm.GetString("PassText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.Comment = rm.GetString("GeneralPassText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.FaultColor = System.Windows.Media.Colors.LightGreen; ;
            }
            Tests.Add(test);

            // Amplitude Air
            TestNo++;
            test = new DiagnosticResult();
            test.TestNumber = TestNo;
            test.TestDescription = rm.GetString("AirAmplitudeTest", Infralution.Localization.Wpf.CultureManager.UICulture);
            // -99 means no calibration amplitude is available; otherwise the value passes from 460
            // to 3300 inclusive.
            if (sensorToView.AmplitudeAirCalibration == -99)
            {
                test.TestResult = rm.GetString("TestNotApplicable", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.Comment = rm.GetString("InformationText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.FaultColor = Colors.LightYellow;
            }
            else if (sensorToView.AmplitudeAirCalibration < 460 || sensorToView.AmplitudeAirCalibration > 3300)
            {
                test.TestResult = rm.GetString("FailText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.Comment = rm.GetString("ResetOrContactDalvevio", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.FaultColor = Colors.LightCoral;
            }
            else
            {
                test.TestResult = rm.GetString("PassText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.Comment = rm.GetString("GeneralPassText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.FaultColor = System.Windows.Media.Colors.LightGreen; ;
            }
            Tests.Add(test);
            // Amplitude Water
            TestNo++;
            test = new DiagnosticResult();
            test.TestNumber = TestNo;
            test.TestDescription = rm.GetString("WaterAmplitudeTest", Infralution.Localization.Wpf.CultureManager.UICulture);
            // Same pattern for water, passing from 40 to 3000 inclusive.
            if (sensorToView.AmplitudeWaterCalibration == -99)
            {
                test.TestResult = rm.GetString("TestNotApplicable", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.Comment = rm.GetString("InformationText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.FaultColor = Colors.LightYellow;
            }
            else if (sensorToView.AmplitudeWaterCalibration < 40 || sensorToView.AmplitudeWaterCalibration > 3000)
            {
                test.TestResult = rm.GetString("FailText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.Comment = rm.GetString("ResetOrContactDalvevio", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.FaultColor = Colors.LightCoral;
            }
            else
            {
                test.TestResult = rm.GetString("PassText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.Comment = rm.GetString("GeneralPassText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.FaultColor = System.Windows.Media.Colors.LightGreen; ;
            }
            Tests.Add(test);

            // Unscaled value test
            TestNo++;
            test = new DiagnosticResult();
            test.TestNumber = TestNo;
            test.TestDescription = rm.GetString("UnscaledAirValue", Infralution.Localization.Wpf.CultureManager.UICulture);

            double valid = 0;
             // Picks the raw unscaled live value for the sensor's unscaled mode; any unlisted mode
             // falls back to mode F.
             switch (sensorToView.UnscaledType)
             {
                 case (int)OpMode.F:
                     valid = measurement.Value.RawUnscaledModeF;
                     break;
                 case (int)OpMode.A:
                     valid = measurement.Value.RawUnscaledModeA;
                     break;
                 case (int)OpMode.V:
                     valid = measurement.Value.RawUnscaledModeV;
                     break;
                case (int)OpMode.E:
                     valid = measurement.Value.RawUnscaledModeE;
                     break;
                case (int)OpMode.I:
                     valid = measurement.Value.RawUnscaledModeI;
                    break;
                default:
                    valid = measurement.Value.RawUnscaledModeF;
                    break;
             }

            // Strictly inside ±1 passes, inside ±3 warns, exactly -99 reports an error, and
            // anything else fails. Example: 2.5 warns and 3 fails.
            if ( valid > -1 && valid < 1)
            {
                test.TestResult = rm.GetString("PassText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.Comment = rm.GetString("GeneralPassText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.FaultColor = System.Windows.Media.Colors.LightGreen; ;
            }

            else if (valid > -3 && valid < 3)
            {
                test.TestResult = rm.GetString("WarningText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.Comment = rm.GetString("GeneralWarningText", Infralution.Localization.Wpf.CultureManager.UICulture) + "\r"  + rm.GetString("SensorReadyText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.FaultColor = Colors.Coral;
            }
            else if (valid == -99)
            {
                test.TestResult = rm.GetString("UnexpectedErrorText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.Comment = rm.GetString("InformationText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.FaultColor = Colors.LightYellow; ;
            }
            else
            {
                test.TestResult = rm.GetString("FailText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.Comment = rm.GetString("SensorReadyText", Infralution.Localization.Wpf.CultureManager.UICulture) + ".\r" + rm.GetString("GeneralFailureText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.FaultColor = System.Windows.Media.Colors.LightCoral;
            }            

            Tests.Add(test);

            // Temperature amplitude compensation coefficients must be close to zero
            TestNo++;
            test = new DiagnosticResult();
            test.TestNumber = TestNo;   
            test.TestDescription = rm.GetString("TemperatureAmplitudeCoeffs", Infralution.Localization.Wpf.CultureManager.UICulture);
            // Only HS0089 and HS0102 are graded; any -99 coefficient, or any other sensor, gives
            // not applicable. A pass needs all three coefficients strictly inside ±1.
            if (sensorToView.IsHS0089() || sensorToView.IsHS0102())
            {
                if (sensorToView.ElectronicsAmplitudeCoefficient == -99 || sensorToView.ResonatorAmplitudeCoefficient == -99 || sensorToView.MaterialAmplitudeCoefficient == -99)
                {
                    test.TestResult = rm.GetString("TestNotApplicable", Infralution.Localization.Wpf.CultureManager.UICulture);
                    test.Comment = rm.GetString("InformationText", Infralution.Localization.Wpf.CultureManager.UICulture);
                    test.FaultColor = Colors.LightYellow;
                }
                else if (sensorToView.ElectronicsAmplitudeCoefficient > -1 && sensorToView.ElectronicsAmplitudeCoefficient < 1 &&
                    sensorToView.ResonatorAmplitudeCoefficient > -1 && sensorToView.ResonatorAmplitudeCoefficient < 1 &&
                    sensorToView.MaterialAmplitudeCoefficient > -1 && sensorToView.MaterialAmplitudeCoefficient < 1)
                {
                    test.TestResult = rm.GetString("PassText", Infralution.Localization.Wpf.CultureManager.UICulture);
                    test.Comment = rm.GetString("GeneralPassText", Infralution.Localization.Wpf.CultureManager.UICulture);
                    test.FaultColor = System.Windows.Media.Colors.LightGreen;
                }
                else
                {
                    test.TestResult = rm.GetString("FailText", Infralution.Localization.Wpf.CultureManager.UICulture);
                    test.Comment = rm.GetString("ResetOrContactDalvevio", Infralution.Localization.Wpf.CultureManager.UICulture);
                    test.FaultColor = Colors.LightCoral;
                }
            }
            else
            {
                test.TestResult = rm.GetString("TestNotApplicable", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.Comment = rm.GetString("InformationText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.FaultColor = Colors.LightYellow;
            }
            Tests.Add(test);
            // Temperature frequency compensation coefficients must be close to zero
            TestNo++;
            test = new DiagnosticResult();
            test.TestNumber = TestNo;
            test.TestDescription = rm.GetString("TemperatureFrequencyCoeffs", Infralution.Localization.Wpf.CultureManager.UICulture);
            // All three frequency coefficients must lie strictly inside ±1 to pass.
            if (sensorToView.ElectronicsFrequencyCoefficient > -1 && sensorToView.ElectronicsFrequencyCoefficient < 1 &&
                sensorToView.ResonatorFrequencyCoefficient > -1 && sensorToView.ResonatorFrequencyCoefficient < 1 &&
                sensorToView.MaterialFrequencyCoefficient > -1 && sensorToView.MaterialFrequencyCoefficient < 1 )
            {
                test.TestResult = rm.GetString("PassText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.Comment = rm.GetString("GeneralPassText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.FaultColor = System.Windows.Media.Colors.LightGreen;
            }
            else 
            {
                test.TestResult = rm.GetString("FailText", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.Comment = rm.GetString("ResetOrContactDalvevio", Infralution.Localization.Wpf.CultureManager.UICulture);
                test.FaultColor = Colors.LightCoral;
            }
            // If any coefficient is -99, the graded result is dropped entirely rather than shown
            // as not applicable.
            if (sensorToView.ElectronicsFrequencyCoefficient != -99 && sensorToView.ResonatorFrequencyCoefficient != -99 &&
                sensorToView.MaterialFrequencyCoefficient != -99)
            {
                Tests.Add(test);
                TestNo++;
            }

            // Creates the application-data folder so the backup write below has a target.
            if (!System.IO.Directory.Exists(System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\FenveRia"))
            {
                System.IO.Directory.CreateDirectory(System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\FenveRia");
            }
            path= System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\FenveRia\\" + sensorToView.ID + ".xml";

            // The status text is set on the UI thread because this method runs on the worker.
            Application.Current.Dispatcher.Invoke(
                (Action)(() => ConfigCheckInformation = rm.GetString("SavingTestDataText...")));
            // Writes the backup before the method returns, so the PDF built in the completion
            // handler finds the file.
            sensorBackup.WriteBackupToFile(path, sensorToView);
            // Returns the same list object that Tests holds.
            e.Result = Tests;
        }

        /// <summary>
        /// Shows the backup write's percentage in the status line.
        /// </summary>
        void sensorBackup_BackupProgressUpdated(object sender, BackupUpdateEventArgs e)
        {
            ConfigCheckInformation = rm.GetString("SavingTestDataText", Infralution.Localization.Wpf.CultureManager.UICulture) + "..." + e.BackupProgress + "%";
        }
        /// <summary>
        /// On error, only a message is shown: no results, no send permission and no PDF. Otherwise,
        /// results are copied into the bound collection, sending is enabled, and the PDF report
        /// with its save dialog follows at once.
        /// </summary>
        private void bgwConfigurationCheck_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
           if (e.Error != null)
           {
               ConfigCheckInformation = rm.GetString("UnexpectedErrorText", Infralution.Localization.Wpf.CultureManager.UICulture);
               return;
           }
           ((List<DiagnosticResult>)e.Result).ForEach(x => ConfigCheckTestResults.Add(x));
           CanSendConfigReport = true;
           ConfigCheckInformation = string.Empty;
           CreateDiagnosticsReportPDF();
        }
       
        /// <summary>
        /// Mails the test table with the backup XML attached. Each test becomes one tab-separated
        /// line of number, description, result and comment, and the body starts with the reply
        /// address the user entered. Any failure shows the error text. Sending is disabled
        /// afterwards either way, so a new check is needed before sending again.
        /// </summary>
        private void SendConfigurationCheck()
        {
            try
            {
                List<string> attachments = new List<string>();
                attachments.Add(System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\FenveRia\\" + sensorToView.ID + ".xml");
                HelperClasses.OutlookDotComMail mail = new HelperClasses.OutlookDotComMail();
                string testString = String.Empty;
                // Tests must have been set by an earlier check; otherwise this loop throws and the
                // catch reports the error.
                foreach (DiagnosticResult test in Tests)
                {
                    testString += test.TestNumber.ToString() + "\t" + test.TestDescription + "\t" + test.TestResult + "\t" + test.Comment + Environment.NewLine + "\r";
                }
                mail.SendMailFenveRia("support@vendor.example", "FenveRia Configuration Check Report " + DateTime.Now.ToShortDateString(), "Reply To: " + ReplyEmail + Environment.NewLine + "\r" + testString, attachments);
            }
            catch
            {
                ConfigCheckInformation = rm.GetString("UnexpectedErrorText", Infralution.Localization.Wpf.CultureManager.UICulture);
            }
            finally
            {
                CanSendConfigReport = false;
            }
        }
        #endregion
        #endregion
        #region measure causes
        #endregion
        #region measure locations
        #endregion
        #region measure fixes
        #endregion

        #region Event Handler Functions
        /// <summary>
        /// React to the active WorkspaceViewModel changing. Stop polling for data when not on the workspace.
        /// </summary>
        [MediatorMessageSink("ActiveWorkspaceChanged", ParameterType = typeof(WorkspaceViewModel))]
        private void WorkspaceChanged(WorkspaceViewModel workspace)
        {
            // The workspace argument is not examined, so any active-workspace change, to this view
            // or away from it, stops both timers. Clearing the loop flags stops later cycles from
            // re-sending loop currents.
            hardwareTestTimer.Stop();
            updateTimer.Stop();
            CurrentLoop1Set = false;  
            CurrentLoop2Set = false;
        }

        /// <summary>
        ///  React to the selected tree view item changing. Stop driving the current loops.
        /// </summary>
         [MediatorMessageSink("TreeViewItemViewModelChanged", ParameterType = typeof(TreeViewItemViewModel))]
         private void TreeViewItemViewModelChanged(WorkspaceViewModel workspace)
         {
                 // Timers keep running; only the per-cycle rewrite of loop currents ends, until a
                 // Set command is used again.
                 CurrentLoop1Set = false;  
                 CurrentLoop2Set = false;
         }
        #endregion


    }
}
