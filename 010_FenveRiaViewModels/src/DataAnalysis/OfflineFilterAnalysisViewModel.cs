/*
 * Loads a tab-separated sensor log, rebuilds per-sensor raw trends from its columns and plots
 * them. It can then re-run the recorded raw values through a configurable filter on a background
 * worker, so the filtered curves can be compared with the raw ones. OpenFile first works out the
 * log's language by matching a localized marker. It then uses that language's resource strings to
 * find the ID, product type, separator and raw-data header rows, filling SensorTrends and creating
 * one raw and one filtered line graph per sensor and mode. applyFilterWorker's DoWork reads the
 * current slew, DSP and smoothing selections, filters each trend and replaces the points of the
 * filtered line it finds by name. Option dictionaries are keyed by fixed integers that the setters
 * and the worker compare against, and UpdateLanguages refills only their labels.
 */
namespace FenveRia.ViewModels.DataAnalysis
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Resources;
    using System.Windows;
    using System.Windows.Input;

    using DrWPF.Windows.Data;

    using FenveRia.ViewModels.Database;

    using Dalvevio.WPF.Controls.Models;
    using Dalvevio.WPF.Controls.ViewModels.DynamicDataDisplay;

    using Infralution.Localization.Wpf;

    using Microsoft.Research.DynamicDataDisplay.DataSources;

    using MVVMFramework;
    using MVVMFramework.Interfaces;

    using SensorCommunication.Contracts;

    using SensorFiltering;

    using Mode = SensorClass.Sensor.Mode;

    /// <summary>
    /// The offline filter analysis view model.
    /// </summary>
    public class OfflineFilterAnalysisViewModel : WorkspaceViewModel
    {
        #region Fields

        /// <summary>
        /// The rm.
        /// </summary>
        private readonly ResourceManager rm = new ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", Assembly.GetExecutingAssembly());

        /// <summary>
        /// The sensor class r m.
        /// </summary>
        private readonly ResourceManager sensorClassRM;

        /// <summary>
        /// The remote r m.
        /// </summary>
        private readonly ResourceManager remoteRM;

        /// <summary>
        /// The smoothing time options.
        /// </summary>
        private ObservableDictionary<int, string> smoothingTimeOptions;

        /// <summary>
        /// The positive slew options.
        /// </summary>
        private ObservableDictionary<int, string> positiveSlewOptions;

        /// <summary>
        /// The negative slew options.
        /// </summary>
        private ObservableDictionary<int, string> negativeSlewOptions;

        /// <summary>
        /// The dsp options.
        /// </summary>
        private ObservableDictionary<int, string> dspOptions;

        /// <summary>
        /// The smoothing time.
        /// </summary>
        private int smoothingTime;

        /// <summary>
        /// The custom smoothing time.
        /// </summary>
        private int customSmoothingTime;

        /// <summary>
        /// The positive slew.
        /// </summary>
        private int positiveSlew;

        /// <summary>
        /// The custom positive slew.
        /// </summary>
        private int customPositiveSlew;

        /// <summary>
        /// The negative slew.
        /// </summary>
        private int negativeSlew;

        /// <summary>
        /// The custom negative slew.
        /// </summary>
        private int customNegativeSlew;

        /// <summary>
        /// The dsp type.
        /// </summary>
        private int dspType;

        /// <summary>
        /// The filter.
        /// </summary>
        private FilterRawValues filter = new FilterRawValues(SensorCommunication.Contracts.DSPType.Unused);

        /// <summary>
        /// The _open file dialog.
        /// </summary>
        private IOpenFileDialog _openFileDialog;

        /// <summary>
        /// The is custom smoothing time.
        /// </summary>
        private bool isCustomSmoothingTime;

        /// <summary>
        /// The is custom positive slew.
        /// </summary>
        private bool isCustomPositiveSlew;

        /// <summary>
        /// The is custom negative slew.
        /// </summary>
        private bool isCustomNegativeSlew;

        /// <summary>
        /// The selected path.
        /// </summary>
        private string selectedPath;

        /// <summary>
        /// The filter progress.
        /// </summary>
        private string filterProgress;

        /// <summary>
        /// The initial sensor configuration.
        /// </summary>
        private SensorConfiguration InitialSensorConfiguration = new SensorConfiguration();

        /// <summary>
        /// The line graphs.
        /// </summary>
        private ObservableCollection<LineGraphViewModel> lineGraphs;

        /// <summary>
        /// The colour generator.
        /// </summary>
        private RandomPastelColorGenerator colourGenerator = new RandomPastelColorGenerator();

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OfflineFilterAnalysisViewModel"/> class.
        /// </summary>
        /// <param name="openFileDialog">
        /// The open file dialog.
        /// </param>
        public OfflineFilterAnalysisViewModel(IOpenFileDialog openFileDialog)
            : base(AccessLevel.Operator)
        {
            // Loads the contracts assembly by name for the enum-string resource manager below; if
            // it cannot be loaded, construction fails at this first step.
            var SensorCommunicationContractsAssembly = Assembly.Load("SensorCommunication.Contracts");

            // The display name is read once in the current UI culture; UpdateLanguages does not
            // refresh it, so it keeps the language active at construction.
            this.DisplayName = this.rm.GetString("FilterAnalysisText", CultureManager.UICulture);
            // Registers this instance with the mediator held by the base class.
            this.MediatorProperty.Register(this);

            // sensorClassRM supplies the labels written inside log files, which OpenFile searches
            // for to find rows and columns; remoteRM supplies the slew and DSP option labels.
            this.sensorClassRM = new ResourceManager("SensorClass.LanguageFolder.LanguageStrings", Assembly.Load("SensorClass"));
            this.remoteRM = new ResourceManager("SensorCommunication.Contracts.Resources.SensorEnums.SensorEnumStrings", SensorCommunicationContractsAssembly);

            // The first colour from the generator is drawn and discarded; OpenFile repeats this
            // whenever it builds a fresh generator.
            this.colourGenerator.GetNext();

            // Kept for OpenFile, which asks it for a path each time the open command runs.
            this._openFileDialog = openFileDialog;

            // The four option dictionaries must exist before UpdateLanguages runs, because it
            // clears and refills them rather than creating them; calling it first would fail on a
            // null dictionary.
            this.PositiveSlewOptions = new ObservableDictionary<int, string>();
            this.NegativeSlewOptions = new ObservableDictionary<int, string>();
            this.DSPOptions = new ObservableDictionary<int, string>();
            this.SmoothingTimeOptions = new ObservableDictionary<int, string>();

            // Starts empty, so running the filter before any file is opened walks no trends and
            // touches no graphs.
            this.SensorTrends = new List<OfflineTrend>();

            this.UpdateLanguages();

            // Custom smoothing starts at 11; the worker reads it only while SmoothingTime is 6,
            // the "Any" entry.
            this.CustomSmoothingTime = 11;

            // Handlers are attached once here, and the same worker is reused for every run;
            // attaching them again elsewhere would make each handler fire twice per event.
            this.applyFilterWorker.DoWork += this.applyFilterWorker_DoWork;
            this.applyFilterWorker.ProgressChanged += this.applyFilterWorker_ProgressChanged;
            this.applyFilterWorker.RunWorkerCompleted += this.applyFilterWorker_RunWorkerCompleted;

            // An empty string means no filter run is in progress; the progress handler fills it
            // and the completion handler empties it again.
            this.FilterProgress = string.Empty;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the positive slew options.
        /// </summary>
        public ObservableDictionary<int, string> PositiveSlewOptions
        {
            get
            {
                return this.positiveSlewOptions;
            }

            set
            {
                // Replacing the dictionary raises a change notification; UpdateLanguages instead
                // changes the contents of the existing instance.
                this.positiveSlewOptions = value;
                this.OnPropertyChanged("PositiveSlewOptions");
            }
        }

        /// <summary>
        /// Gets or sets the negative slew options.
        /// </summary>
        public ObservableDictionary<int, string> NegativeSlewOptions
        {
            get
            {
                return this.negativeSlewOptions;
            }

            set
            {
                this.negativeSlewOptions = value;
                this.OnPropertyChanged("NegativeSlewOptions");
            }
        }

        /// <summary>
        /// Gets or sets the dsp options.
        /// </summary>
        public ObservableDictionary<int, string> DSPOptions
        {
            get
            {
                return this.dspOptions;
            }

            set
            {
                this.dspOptions = value;
                this.OnPropertyChanged("DSPOptions");
            }
        }

        /// <summary>
        /// Gets or sets the smoothing time options.
        /// </summary>
        public ObservableDictionary<int, string> SmoothingTimeOptions
        {
            get
            {
                return this.smoothingTimeOptions;
            }

            set
            {
                this.smoothingTimeOptions = value;
                this.OnPropertyChanged("SmoothingTimeOptions");
            }
        }

        /// <summary>
        /// Gets or sets the smoothing time.
        /// </summary>
        public int SmoothingTime
        {
            get
            {
                return this.smoothingTime;
            }

            set
            {
                // Key 6 is the "Any" entry that UpdateLanguages adds only for some configurations.
                // Choosing it turns IsCustomSmoothingTime on, and any other key turns it off. For
                // example, choosing key 3 switches the flag off and leaves CustomSmoothingTime
                // stored but unused by the worker.
                this.smoothingTime = value;
                if (this.smoothingTime == 6)
                {
                    this.IsCustomSmoothingTime = true;
                }
                else
                {
                    this.IsCustomSmoothingTime = false;
                }

                // The flag's own notification is raised before this one, so listeners reacting to
                // SmoothingTime already see the updated IsCustomSmoothingTime.
                this.OnPropertyChanged("SmoothingTime");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is custom smoothing time.
        /// </summary>
        public bool IsCustomSmoothingTime
        {
            get
            {
                return this.isCustomSmoothingTime;
            }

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
                return this.customSmoothingTime;
            }

            set
            {
                // No range check is made; whatever integer arrives here is passed to the filter as
                // the smoothing time whenever SmoothingTime is 6.
                this.customSmoothingTime = value;
                this.OnPropertyChanged("CustomSmoothingTime");
            }
        }

        /// <summary>
        /// Gets or sets the positive slew.
        /// </summary>
        public int PositiveSlew
        {
            get
            {
                return this.positiveSlew;
            }

            set
            {
                // Key 4 is the "Any" slew entry, which UpdateLanguages adds only when the initial
                // configuration reports IsHS0102; the flag follows the chosen key in the same way
                // as for smoothing time.
                this.positiveSlew = value;

                // Custom Positive Slew
                if (value == 4)
                {
                    this.IsCustomPositiveSlew = true;
                }
                else
                {
                    this.IsCustomPositiveSlew = false;
                }

                this.OnPropertyChanged("PositiveSlew");
            }
        }

        /// <summary>
        /// Gets or sets the custom positive slew.
        /// </summary>
        public int CustomPositiveSlew
        {
            get
            {
                return this.customPositiveSlew;
            }

            set
            {
                // No range check is made here; the value reaches the worker unchanged when
                // PositiveSlew is 4.
                this.customPositiveSlew = value;
                this.OnPropertyChanged("CustomPositiveSlew");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is custom positive slew.
        /// </summary>
        public bool IsCustomPositiveSlew
        {
            get
            {
                return this.isCustomPositiveSlew;
            }

            set
            {
                this.isCustomPositiveSlew = value;
                this.OnPropertyChanged("IsCustomPositiveSlew");
            }
        }

        /// <summary>
        /// Gets or sets the negative slew.
        /// </summary>
        public int NegativeSlew
        {
            get
            {
                return this.negativeSlew;
            }

            set
            {
                // Mirrors PositiveSlew: key 4 switches IsCustomNegativeSlew on, and every other
                // key switches it off.
                this.negativeSlew = value;

                // Custom Negative Slew
                if (value == 4)
                {
                    this.IsCustomNegativeSlew = true;
                }
                else
                {
                    this.IsCustomNegativeSlew = false;
                }

                this.OnPropertyChanged("NegativeSlew");
            }
        }

        /// <summary>
        /// Gets or sets the custom negative slew.
        /// </summary>
        public int CustomNegativeSlew
        {
            get
            {
                return this.customNegativeSlew;
            }

            set
            {
                // Like the positive custom slew, it is read by the worker only while NegativeSlew
                // is 4.
                this.customNegativeSlew = value;
                this.OnPropertyChanged("CustomNegativeSlew");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is custom negative slew.
        /// </summary>
        public bool IsCustomNegativeSlew
        {
            get
            {
                return this.isCustomNegativeSlew;
            }

            set
            {
                this.isCustomNegativeSlew = value;
                this.OnPropertyChanged("IsCustomNegativeSlew");
            }
        }

        /// <summary>
        /// Gets or sets the dsp type.
        /// </summary>
        public int DSPType
        {
            get
            {
                return this.dspType;
            }

            set
            {
                // The integer is cast straight to DSPType, so the keys listed in DSPOptions are
                // taken as DSPType values.
                this.dspType = value;

                // The held filter is updated at once. The worker still builds a new filter from
                // this value for every mode it processes, so this update only affects the instance
                // held at that moment.
                if (this.filter != null)
                {
                    this.filter.SetDSPFilter((DSPType)value);
                }

                this.OnPropertyChanged("DSPType");
            }
        }

        /// <summary>
        /// Gets or sets the selected path.
        /// </summary>
        public string SelectedPath
        {
            get
            {
                return this.selectedPath;
            }

            set
            {
                // OpenFile stores the dialog result here, replacing a null result with an empty
                // string.
                this.selectedPath = value;
                this.OnPropertyChanged("SelectedPath");
            }
        }

        /// <summary>
        /// Gets or sets the filter progress.
        /// </summary>
        public string FilterProgress
        {
            get
            {
                return this.filterProgress;
            }

            set
            {
                // Bound text that the worker's progress and completion handlers set on the UI
                // side.
                this.filterProgress = value;
                this.OnPropertyChanged("FilterProgress");
            }
        }

        /// <summary>
        /// Gets or sets the sensor trends.
        /// </summary>
        private List<OfflineTrend> SensorTrends { get; set; }

        #endregion

        #region Public Member Functions

        /// <summary>
        /// The apply filters.
        /// </summary>
        public readonly BackgroundWorker applyFilterWorker = new BackgroundWorker() { WorkerReportsProgress = true };

        /// <summary>
        /// Gets or sets the line graphs.
        /// </summary>
        public ObservableCollection<LineGraphViewModel> LineGraphs
        {
            get
            {
                // Created lazily on first read, so OpenFile and the worker can clear and add lines
                // without a constructor having set it; assigning null through the setter is undone
                // at the next read.
                if (this.lineGraphs == null)
                {
                    this.lineGraphs = new ObservableCollection<LineGraphViewModel>();
                }

                return this.lineGraphs;
            }

            set
            {
                // OpenFile and the worker never replace the collection; they clear it and add
                // lines, so this notification fires only for outside assignments.
                this.lineGraphs = value;
                this.OnPropertyChanged("LineGraphs");
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// The open file command.
        /// </summary>
        public ICommand OpenFileCommand
        {
            get
            {
                // A new command object is returned on each read; executing it runs OpenFile on the
                // calling thread, which reads the file and builds all graphs synchronously.
                return new RelayCommand(param => this.OpenFile());
            }
        }

        /// <summary>
        /// The apply filters command.
        /// </summary>
        public ICommand ApplyFiltersCommand
        {
            get
            {
                // Executing it runs ApplyFilters, which starts the background worker only when it
                // is idle.
                return new RelayCommand(param => this.ApplyFilters());
            }
        }

        /// <summary>
        /// The update languages.
        /// </summary>
        public override void UpdateLanguages()
        {
            // Contents are cleared and refilled instead of new dictionaries being assigned. The
            // integer keys are the same in every language, so SmoothingTime, the slew values and
            // DSPType stay valid after a language switch; only the labels change.
            this.PositiveSlewOptions.Clear();
            this.NegativeSlewOptions.Clear();
            this.DSPOptions.Clear();
            this.SmoothingTimeOptions.Clear();

            // Slew keys 0 to 3 are fixed; the worker casts the chosen key straight to the filter's
            // slew enum.
            this.PositiveSlewOptions.Add(0, this.remoteRM.GetString("ConfigSlew_None", CultureManager.UICulture));
            this.PositiveSlewOptions.Add(1, this.remoteRM.GetString("ConfigSlew_Light", CultureManager.UICulture));
            this.PositiveSlewOptions.Add(2, this.remoteRM.GetString("ConfigSlew_Medium", CultureManager.UICulture));
            this.PositiveSlewOptions.Add(3, this.remoteRM.GetString("ConfigSlew_Heavy", CultureManager.UICulture));

            this.NegativeSlewOptions.Add(0, this.remoteRM.GetString("ConfigSlew_None", CultureManager.UICulture));
            this.NegativeSlewOptions.Add(1, this.remoteRM.GetString("ConfigSlew_Light", CultureManager.UICulture));
            this.NegativeSlewOptions.Add(2, this.remoteRM.GetString("ConfigSlew_Medium", CultureManager.UICulture));
            this.NegativeSlewOptions.Add(3, this.remoteRM.GetString("ConfigSlew_Heavy", CultureManager.UICulture));

            // DSP keys 0 to 5 are the values the DSPType setter and the worker cast to DSPType.
            this.DSPOptions.Add(0, this.remoteRM.GetString("DSPType_Unused", CultureManager.UICulture));
            this.DSPOptions.Add(1, this.remoteRM.GetString("DSPType_VeryLight", CultureManager.UICulture));
            this.DSPOptions.Add(2, this.remoteRM.GetString("DSPType_Light", CultureManager.UICulture));
            this.DSPOptions.Add(3, this.remoteRM.GetString("DSPType_Medium", CultureManager.UICulture));
            this.DSPOptions.Add(4, this.remoteRM.GetString("DSPType_Heavy", CultureManager.UICulture));
            this.DSPOptions.Add(5, this.remoteRM.GetString("DSPType_VeryHeavy", CultureManager.UICulture));

            // Smoothing labels are literal numbers and are not localized. Only the key is stored
            // in SmoothingTime, so the worker receives the key (for example 4 for the "7.5"
            // entry), not the number shown.
            this.SmoothingTimeOptions.Add(0, "0");
            this.SmoothingTimeOptions.Add(1, "1");
            this.SmoothingTimeOptions.Add(2, "2.5");
            this.SmoothingTimeOptions.Add(3, "5");
            this.SmoothingTimeOptions.Add(4, "7.5");
            this.SmoothingTimeOptions.Add(5, "10");
            // The "Any" smoothing entry (key 6) is left out when CustomConfigs is Forrced0x28 or
            // FilterOf10. In this class InitialSensorConfiguration is set only by its field
            // initializer, so the result depends on what a new SensorConfiguration holds.
            if (this.InitialSensorConfiguration.CustomConfigs != SensorClass.Sensor.SensorConfig.Forrced0x28 && this.InitialSensorConfiguration.CustomConfigs != SensorClass.Sensor.SensorConfig.FilterOf10)
            {
                this.SmoothingTimeOptions.Add(6, this.rm.GetString("AnyText", CultureManager.UICulture));
            }

            // "Any" slew (key 4) is offered in both directions only when the configuration reports
            // IsHS0102; otherwise both slew lists stop at key 3.
            if (this.InitialSensorConfiguration.IsHS0102())
            {
                this.PositiveSlewOptions.Add(4, this.rm.GetString("AnyText", CultureManager.UICulture));
                this.NegativeSlewOptions.Add(4, this.rm.GetString("AnyText", CultureManager.UICulture));
            }
        }

        /// <summary>
        /// The get all language strings.
        /// </summary>
        /// <param name="rm">The resource manager</param>
        /// <param name="languageString">The language strings</param>
        /// <returns>The dictionary of strings</returns>
        private Dictionary<string, string> GetAllLanguageStrings(ResourceManager rm, string languageString)
        {
            // Builds one entry per name in the Language enum, keyed by that name. Each value is
            // the resource string looked up in the culture of the same name, so every enum name
            // must be a valid culture name or the CultureInfo constructor throws.
            var langs = new Dictionary<string, string>();
            Enum.GetNames(typeof(Language)).ToList().ForEach(language =>
            {
                langs.Add(language, rm.GetString(languageString, new System.Globalization.CultureInfo(language)));
            });

            // Missing translations fall back through the ResourceManager's usual culture chain, so
            // two languages can hold the same text; OpenFile then picks the first entry whose
            // value the matched field contains.
            return langs;
        }

        /// <summary>
        /// The open file.
        /// </summary>
        private void OpenFile()
        {
            // The dialog starts in a FenveRia folder under the user's documents.
            var documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\FenveRia";
            // The dialog abstraction returns the chosen path, starting in the folder built above;
            // a null result is handled below as no selection.
            this.SelectedPath = this._openFileDialog.OpenFileDialog(documentsPath);
            // Graphs are cleared and the colour sequence restarted before the null check, so
            // cancelling the dialog still leaves an empty plot.
            this.LineGraphs.Clear();
            this.colourGenerator = new RandomPastelColorGenerator();
            this.colourGenerator.GetNext();

            // On cancel, an empty path is stored and the method returns without touching
            // SensorTrends or ErrorInformation.
            if (this.SelectedPath == null)
            {
                this.SelectedPath = string.Empty;
                return;
            }

            // Find the language the file was saved in
            System.Globalization.CultureInfo language = null;

            // Failures outside the inner try, such as reading the file or detecting its language,
            // report FailedToOpenFileText. language may still be null then, and
            // ResourceManager.GetString with a null culture uses the current UI culture.
            try
            {
                // The whole file is read into memory at once; the row lookups below search the
                // same list repeatedly, and IndexOf later locates the header within it.
                var logfileStrings = File.ReadAllLines(this.SelectedPath).ToList();
                // Trends are reset only after the read succeeds, so a file that cannot be read
                // leaves the previous trends in place.
                this.SensorTrends = new List<OfflineTrend>();

                // The creation-marker text in every supported language, used to recognise which
                // language wrote the file.
                var languageCheck = this.GetAllLanguageStrings(this.sensorClassRM, "LogFileCreatedText");

                // Remove any trailing : to the language strings
                foreach (var logfileString in logfileStrings)
                {
                    // Colons are trimmed from both ends of each tab-separated field, so a field
                    // written as "Marker:" still matches the plain marker text.
                    var split = logfileString.Split('\t');
                    for (int i = 0; i < split.Count(); i++)
                    {
                        split[i] = split[i].Trim(':');
                    }

                    // Intersect compares whole fields exactly, so a marker inside a longer field
                    // does not match. The first line with a matching field decides the language,
                    // and later lines are not checked.
                    var foundLanguage = split.Intersect(languageCheck.Values).FirstOrDefault();

                    if (foundLanguage != null)
                    {
                        // The matched text is mapped back to its enum name, which becomes the
                        // culture for every later label lookup on this file.
                        language = new System.Globalization.CultureInfo(languageCheck.FirstOrDefault(x => foundLanguage.Contains(x.Value)).Key);
                        break;
                    }
                }

                // Without a recognised marker, the file is reported as being in an incorrect
                // format.
                if (language != null)
                {
                    // Every parsing failure from here on, including missing rows (null lookups)
                    // and out-of-range indexes, is caught below and reported as
                    // IncorrectFileFormatText in the detected language.
                    try
                    {
                        // Takes the first line containing the localized interval label. Only the
                        // first space-separated token of its second tab field is checked.
                        var timeInterval = logfileStrings.FirstOrDefault(x => x.Contains(this.sensorClassRM.GetString("LogFileIntervalText", language)));
                        // The token must contain "0.04" or "0,04", so either separator is
                        // accepted; other intervals get IncorrectLogRateText. For example,
                        // "label\t0,04 more" gives the token "0,04" and passes. If no interval
                        // line exists, timeInterval is null and this line throws into the catch
                        // below.
                        if (timeInterval.Split('\t')[1].Split(' ')[0].Contains("0.04") || timeInterval.Split('\t')[1].Split(' ')[0].Contains("0,04")) // note this is CultureDependent
                        {
                            // The ID row is split on tabs with empty fields dropped, and any field
                            // containing the ID label is removed. This leaves one entry per
                            // sensor, in column order.
                            var idRow =
                                logfileStrings.FirstOrDefault(x => x.Contains(this.sensorClassRM.GetString("IDText", language)))
                                    .Split(new char[] { '\t' }, StringSplitOptions.RemoveEmptyEntries).Where(x => !x.Contains(this.sensorClassRM.GetString("IDText", language))).ToList();

                            // Product types are read the same way, and field i belongs to the
                            // sensor in ID field i.
                            var productTypeRow =
                                logfileStrings.FirstOrDefault(x => x.Contains(this.sensorClassRM.GetString("ProductTypeText", language)))
                                    .Split(new char[] { '\t' }, StringSplitOptions.RemoveEmptyEntries).Where(x => !x.Contains(this.sensorClassRM.GetString("ProductTypeText", language))).ToList();

                            // One trend is created per ID field. The product type is parsed as
                            // hexadecimal, so "1A" becomes 26 before the cast to Product. A
                            // product row with fewer fields than the ID row throws and lands in
                            // the format-error catch.
                            for (int i = 0; i < idRow.Count; i++)
                            {
                                var productType = (SensorClass.Sensor.Product)Convert.ToInt32(productTypeRow[i], 16);
                                this.SensorTrends.Add(new OfflineTrend() { SensorID = idRow[i].ToString(), ProductType = productType });
                            }

                            // The decimal separator is taken from the filter-time row: any comma
                            // in that line selects ",", otherwise ".". If the row is missing,
                            // filterRow is null and Contains throws into the format-error catch.
                            var filterRow = logfileStrings.FirstOrDefault(x => x.Contains(this.sensorClassRM.GetString("FiltTimeText", language)));
                            string cultureDependentsplit = string.Empty;

                            if (filterRow.Contains(","))
                            {
                                cultureDependentsplit = ",";
                            }
                            else
                            {
                                cultureDependentsplit = ".";
                            }

                            // The first line containing the raw-unscaled label is the column
                            // header, and every line after it is read as data.
                            var rawHeader = logfileStrings.FirstOrDefault(x => x.Contains(this.sensorClassRM.GetString("RawUnscaledText", language)));

                            if (rawHeader != null)
                            {
                                var headerSplit = rawHeader.Split('\t');

                                // Find the row with correct mode
                                var indexTimerow = new List<int>();
                                var indexModeFrow = new List<int>();
                                var indexModeArow = new List<int>();
                                var indexModeVrow = new List<int>();
                                var indexModeErow = new List<int>();
                                var indexModeIrow = new List<int>();
                                // Each header column is sorted by its labels. A time column
                                // contains the time label followed by "(s)", and a mode column
                                // contains both the raw-unscaled label and that mode's label. The
                                // lists keep column order, so the n-th time column and the n-th
                                // column of each mode go to the n-th sensor from the ID row.
                                for (int i = 0; i < headerSplit.Count(); i++)
                                {
                                    if (headerSplit[i].Contains(this.sensorClassRM.GetString("TimeText", language) + "(s)"))
                                    {
                                        indexTimerow.Add(i);
                                    }

                                    if (headerSplit[i].Contains(this.sensorClassRM.GetString("RawUnscaledText", language)) && headerSplit[i].Contains(this.sensorClassRM.GetString("ModeFText", language)))
                                    {
                                        indexModeFrow.Add(i);
                                    }

                                    if ((headerSplit[i].Contains(this.sensorClassRM.GetString("RawUnscaledText", language)) && headerSplit[i].Contains(this.sensorClassRM.GetString("ModeAText", language))))
                                    {
                                        indexModeArow.Add(i);
                                    }

                                    if ((headerSplit[i].Contains(this.sensorClassRM.GetString("RawUnscaledText", language)) && headerSplit[i].Contains(this.sensorClassRM.GetString("ModeVText", language))))
                                    {
                                        indexModeVrow.Add(i);
                                    }

                                    if ((headerSplit[i].Contains(this.sensorClassRM.GetString("RawUnscaledText", language)) && headerSplit[i].Contains(this.sensorClassRM.GetString("ModeEText", language))))
                                    {
                                        indexModeErow.Add(i);
                                    }

                                    if (headerSplit[i].Contains(this.sensorClassRM.GetString("RawUnscaledText", language)) && headerSplit[i].Contains(this.sensorClassRM.GetString("ModeIText", language)))
                                    {
                                        indexModeIrow.Add(i);
                                    }
                                }

                                // Find Values
                                for (int i = logfileStrings.IndexOf(rawHeader) + 1; i < logfileStrings.Count(); i++)
                                {
                                    // Find raw unscaled and split (Mode F, A, V, E, I)
                                    var rowSplit = logfileStrings[i].Split('\t');

                                    // Each data row yields one RawTrendItem per sensor; every
                                    // sensor needs its own time column, otherwise indexTimerow[j]
                                    // throws.
                                    for (int j = 0; j < this.SensorTrends.Count(); j++)
                                    {
                                        var rawTrend = new RawTrendItem();

                                        rawTrend.Logtime = Convert.ToDouble(rowSplit[indexTimerow[j]].Replace(cultureDependentsplit, CultureManager.BaseCulture.NumberFormat.NumberDecimalSeparator));
                                        // A mode is recorded for sensor j only if there are more
                                        // than j columns of it. With two sensors but one Mode F
                                        // column, sensor 0 gets Mode F, while sensor 1 keeps the
                                        // default RawUnscaledModeF and gets no Mode F entry or
                                        // line.
                                        if (indexModeFrow.Count() > j)
                                        {
                                            rawTrend.RawUnscaledModeF = Convert.ToDouble(rowSplit[indexModeFrow[j]].Replace(cultureDependentsplit, CultureManager.BaseCulture.NumberFormat.NumberDecimalSeparator));

                                            // The mode is registered on the first data row only.
                                            // The pair of raw and filtered descriptions, each
                                            // followed by the sensor ID, later becomes the names
                                            // used to find this sensor's graphs.
                                            if (!this.SensorTrends[j].ModesLogged.ContainsKey(Mode.Finish))
                                            {
                                                this.SensorTrends[j].ModesLogged.Add(Mode.Finish, new ModeInformation(this.sensorClassRM.GetString("RawUnscaledText", language) + " " + this.sensorClassRM.GetString("ModeFText", language), this.sensorClassRM.GetString("FilteredUnscaledText", language) + " " + this.sensorClassRM.GetString("ModeFText", language)));
                                            }
                                        }

                                        if (indexModeArow.Count() > j)
                                        {
                                            rawTrend.RawUnscaledModeA = Convert.ToDouble(rowSplit[indexModeArow[j]].Replace(cultureDependentsplit, CultureManager.BaseCulture.NumberFormat.NumberDecimalSeparator));
                                            if (!this.SensorTrends[j].ModesLogged.ContainsKey(Mode.Aggregate))
                                            {
                                                this.SensorTrends[j].ModesLogged.Add(Mode.Aggregate, new ModeInformation(this.sensorClassRM.GetString("RawUnscaledText", language) + " " + this.sensorClassRM.GetString("ModeAText", language), this.sensorClassRM.GetString("FilteredUnscaledText", language) + " " + this.sensorClassRM.GetString("ModeAText", language)));
                                            }
                                        }

                                        if (indexModeVrow.Count() > j)
                                        {
                                            rawTrend.RawUnscaledModeV = Convert.ToDouble(rowSplit[indexModeVrow[j]].Replace(cultureDependentsplit, CultureManager.BaseCulture.NumberFormat.NumberDecimalSeparator));

                                            if (!this.SensorTrends[j].ModesLogged.ContainsKey(Mode.Volumetric))
                                            {
                                                this.SensorTrends[j].ModesLogged.Add(Mode.Volumetric, new ModeInformation(this.sensorClassRM.GetString("RawUnscaledText", language) + " " + this.sensorClassRM.GetString("ModeVText", language), this.sensorClassRM.GetString("FilteredUnscaledText", language) + " " + this.sensorClassRM.GetString("ModeVText", language)));
                                            }
                                        }

                                        if (indexModeErow.Count() > j)
                                        {
                                            rawTrend.RawUnscaledModeE = Convert.ToDouble(rowSplit[indexModeErow[j]].Replace(cultureDependentsplit, CultureManager.BaseCulture.NumberFormat.NumberDecimalSeparator));

                                            if (!this.SensorTrends[j].ModesLogged.ContainsKey(Mode.Empty))
                                            {
                                                this.SensorTrends[j].ModesLogged.Add(Mode.Empty, new ModeInformation(this.sensorClassRM.GetString("RawUnscaledText", language) + " " + this.sensorClassRM.GetString("ModeEText", language), this.sensorClassRM.GetString("FilteredUnscaledText", language) + " " + this.sensorClassRM.GetString("ModeEText", language)));
                                            }
                                        }

                                        if (indexModeIrow.Count() > j)
                                        {
                                            rawTrend.RawUnscaledModeI = Convert.ToDouble(rowSplit[indexModeIrow[j]].Replace(cultureDependentsplit, CultureManager.BaseCulture.NumberFormat.NumberDecimalSeparator));

                                            if (!this.SensorTrends[j].ModesLogged.ContainsKey(Mode.Interrogation))
                                            {
                                                this.SensorTrends[j].ModesLogged.Add(Mode.Interrogation, new ModeInformation(this.sensorClassRM.GetString("RawUnscaledText", language) + " " + this.sensorClassRM.GetString("ModeIText", language), this.sensorClassRM.GetString("FilteredUnscaledText", language) + " " + this.sensorClassRM.GetString("ModeIText", language)));
                                            }
                                        }

                                        // Rows are appended in file order, so LogData keeps the
                                        // log's time order for plotting and for the filter input.
                                        this.SensorTrends[j].LogData.Add(rawTrend);
                                    }
                                }

                                // A load that reaches this point clears any earlier error message.
                                this.ErrorInformation = string.Empty;

                                // Plot These back to the graph
                                this.LineGraphs.Clear();
                                // Two more colours are skipped before the lines take theirs, on
                                // top of the one skipped when the generator was recreated.
                                this.colourGenerator.GetNext();
                                this.colourGenerator.GetNext();

                                // For each sensor, all raw lines are added first and then all
                                // filtered lines, one of each per logged mode.
                                foreach (var sensorTrend in this.SensorTrends)
                                {
                                    foreach (var mode in sensorTrend.ModesLogged)
                                    {
                                        // Setup Graph
                                        var line = new LineGraphViewModel();
                                        line.PointDataSource = new ObservableDataSource<TextPoint>();
                                        line.PointDataSource.SetXMapping(p => p.X);
                                        line.PointDataSource.SetYMapping(p => p.Y);
                                        // The line name is the raw description plus the sensor ID;
                                        // if two sensors share an ID, name lookups resolve to the
                                        // first line with that name.
                                        line.Name = mode.Value.RawUnscaledDescription + " " + sensorTrend.SensorID;
                                        line.Color = this.colourGenerator.GetNext();
                                        line.EntityId = Guid.NewGuid();
                                        line.LineType = LineType.Solid;
                                        line.Thickness = 2;
                                        line.IsVisibleInLegend = true;
                                        this.LineGraphs.Add(line);

                                        // Populate Graph with values
                                        var points = new List<TextPoint>();

                                        // The mode key selects which raw field of each item goes
                                        // on this line; the X value is the logged time in seconds.
                                        foreach (var logTrendItem in sensorTrend.LogData)
                                        {
                                            switch (mode.Key)
                                            {
                                                case Mode.Finish:
                                                    points.Add(new TextPoint(logTrendItem.Logtime, logTrendItem.RawUnscaledModeF, string.Empty));
                                                    break;
                                                case Mode.Aggregate:
                                                    points.Add(new TextPoint(logTrendItem.Logtime, logTrendItem.RawUnscaledModeA, string.Empty));
                                                    break;
                                                case Mode.Volumetric:
                                                    points.Add(new TextPoint(logTrendItem.Logtime, logTrendItem.RawUnscaledModeV, string.Empty));
                                                    break;
                                                case Mode.Empty:
                                                    points.Add(new TextPoint(logTrendItem.Logtime, logTrendItem.RawUnscaledModeE, string.Empty));
                                                    break;
                                                case Mode.Interrogation:
                                                    points.Add(new TextPoint(logTrendItem.Logtime, logTrendItem.RawUnscaledModeI, string.Empty));
                                                    break;
                                            }
                                        }

                                        // The points are appended through a name lookup, which
                                        // finds the line just added unless an earlier line has the
                                        // same name.
                                        this.LineGraphs.FirstOrDefault(x => x.Name == line.Name).PointDataSource.AppendMany(points);
                                    }

                                    // Filtered Unscaled Stuff
                                    foreach (var mode in sensorTrend.ModesLogged)
                                    {
                                        // Setup Graph
                                        var line = new LineGraphViewModel();
                                        // Filtered lines start out holding the same raw values as
                                        // the raw lines; the worker later clears each one and
                                        // fills it with the filter output.
                                        line.PointDataSource = new ObservableDataSource<TextPoint>();
                                        line.PointDataSource.SetXMapping(p => p.X);
                                        line.PointDataSource.SetYMapping(p => p.Y);
                                        // The filtered description plus sensor ID is the exact
                                        // name DoWork rebuilds to find this line, so both places
                                        // must compose it the same way.
                                        line.Name = mode.Value.FilteredUnscaledDescription + " " + sensorTrend.SensorID;
                                        line.IsVisibleInLegend = true;
                                        line.Color = this.colourGenerator.GetNext();
                                        line.EntityId = Guid.NewGuid();
                                        line.LineType = LineType.Solid;
                                        line.Thickness = 2;
                                        this.LineGraphs.Add(line);

                                        // Populate Graph with values
                                        var points = new List<TextPoint>();

                                        foreach (var logTrendItem in sensorTrend.LogData)
                                        {
                                            switch (mode.Key)
                                            {
                                                case Mode.Finish:
                                                    points.Add(new TextPoint(logTrendItem.Logtime, logTrendItem.RawUnscaledModeF, string.Empty));
                                                    break;
                                                case Mode.Aggregate:
                                                    points.Add(new TextPoint(logTrendItem.Logtime, logTrendItem.RawUnscaledModeA, string.Empty));
                                                    break;
                                                case Mode.Volumetric:
                                                    points.Add(new TextPoint(logTrendItem.Logtime, logTrendItem.RawUnscaledModeV, string.Empty));
                                                    break;
                                                case Mode.Empty:
                                                    points.Add(new TextPoint(logTrendItem.Logtime, logTrendItem.RawUnscaledModeE, string.Empty));
                                                    break;
                                                case Mode.Interrogation:
                                                    points.Add(new TextPoint(logTrendItem.Logtime, logTrendItem.RawUnscaledModeI, string.Empty));
                                                    break;
                                            }
                                        }

                                        this.LineGraphs.FirstOrDefault(x => x.Name == line.Name).PointDataSource.AppendMany(points);
                                    }
                                }
                            }
                            else
                            {
                                // A file with a recognised language and an accepted interval but
                                // no raw-unscaled header gets this message and no graphs.
                                this.ErrorInformation = this.rm.GetString("NoRawDataFoundText", language);
                            }
                        }
                        else
                        {
                            // Any interval token without "0.04" or "0,04" ends here, before IDs or
                            // data are read.
                            this.ErrorInformation = this.rm.GetString("IncorrectLogRateText", language);
                        }
                    }
                    catch (Exception)
                    {
                        // Partially built trends stay in SensorTrends, but no graphs have been
                        // added, because plotting happens only after all rows are parsed.
                        this.ErrorInformation = this.rm.GetString("IncorrectFileFormatText", language);
                    }
                }
                else
                {
                    // language is null on this path, so the message comes from the current UI
                    // culture.
                    this.ErrorInformation = this.rm.GetString("IncorrectFileFormatText", language);
                }
            }
            catch
            {
                this.ErrorInformation = this.rm.GetString("FailedToOpenFileText", language);
            }
        }

        /// <summary>
        /// The apply filters.
        /// </summary>
        private void ApplyFilters()
        {
            // BackgroundWorker throws if RunWorkerAsync is called while it is busy, so starts
            // during a run are ignored. DoWork reads the selections current when it runs.
            if (!this.applyFilterWorker.IsBusy)
            {
                this.applyFilterWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// The apply filter worker_ do work.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void applyFilterWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // SmoothingTime 6 means "Any" and passes the custom value; any other selection passes
            // the key itself, so key 2 (shown as "2.5") passes 2.
            var selectedSmoothingTime = this.SmoothingTime == 6 ? this.customSmoothingTime : this.SmoothingTime;

            // Progress grows once per sensor: with three sensors each adds 33.33, reported as 33,
            // 67 and 100 after rounding. With no sensors the division gives infinity, but the loop
            // never runs, so nothing is reported.
            var percentDivision = 100.00 / this.SensorTrends.Count();
            var progress = 0.00;
            foreach (var sensor in this.SensorTrends)
            {
                foreach (var mode in sensor.ModesLogged)
                {
                    // The filter takes a DateTime-keyed dictionary, so this sensor's log times are
                    // turned into offsets from DateTime's zero value.
                    var modeValues = new Dictionary<DateTime, ModeAnalysisParameters>();

                    // Each mode gets a new filter built with the selected DSP type, so nothing
                    // from the previous mode's pass is carried in. This also replaces the field
                    // the DSPType setter updates.
                    this.filter = new FilterRawValues((DSPType)this.DSPType);

                    // Build Dictionary to be filtered
                    foreach (var rawData in sensor.LogData)
                    {
                        // A Logtime of 0.08 seconds becomes the zero DateTime plus 80
                        // milliseconds.
                        var thisTimeSpan = TimeSpan.FromSeconds(rawData.Logtime);

                        // Rows with a repeated time stamp keep only the first row's values; later
                        // duplicates are skipped.
                        if (!modeValues.ContainsKey(new DateTime() + thisTimeSpan))
                        {
                            modeValues.Add(new DateTime() + thisTimeSpan, new ModeAnalysisParameters() { ModeF = rawData.RawUnscaledModeF, ModeA = rawData.RawUnscaledModeA, ModeV = rawData.RawUnscaledModeV, ModeE = rawData.RawUnscaledModeE, ModeI = rawData.RawUnscaledModeI });
                        }
                    }

                    // All five modes are filtered together, and only the one for this line is used
                    // below. The slew indexes are cast straight to the filter's SlewRate enum, so
                    // combo-box keys must match its values; "Any" slew (4) passes the custom slew
                    // value instead, as the smoothing time does.
                    var filteredModeValues = this.filter.ApplyAllFiltersMultiMode(modeValues, (SensorFiltering.EnumsFilter.SlewRate)(this.PositiveSlew == 4 ? this.customPositiveSlew : this.PositiveSlew), (SensorFiltering.EnumsFilter.SlewRate)(this.NegativeSlew == 4 ? this.customNegativeSlew : this.NegativeSlew), (DSPType)this.DSPType, selectedSmoothingTime, FilterRawValues.GetProductTypeSensorProductType(sensor.ProductType), new ModeAnalysisParameters());

                    // The filtered line is looked up by the name OpenFile gave it, made from the
                    // mode's filtered description and the sensor ID.
                    var line = this.LineGraphs.FirstOrDefault(x => x.Name == mode.Value.FilteredUnscaledDescription + " " + sensor.SensorID);

                    // Uses Invoke because this is executing on a different thread to the UI
                    Application.Current.Dispatcher.Invoke(new Action(() => line.PointDataSource.Collection.Clear()), null);

                    // Points are collected on the worker thread and handed to the UI in one
                    // blocking Invoke, which runs only after the clear above has finished.
                    var points = new List<TextPoint>();
                    foreach (var filteredData in filteredModeValues)
                    {
                        // Subtracting the zero DateTime turns each key back into elapsed seconds,
                        // so the X values line up with the raw lines; a key of zero plus 80 ms
                        // gives 0.08.
                        var timeSeconds = filteredData.Key - new DateTime();

                        // Only this line's mode is plotted, although the filter output holds
                        // values for all five modes.
                        switch (mode.Key)
                        {
                            case Mode.Finish:
                                points.Add(new TextPoint(timeSeconds.TotalSeconds, filteredData.Value.ModeF, string.Empty));
                                break;
                            case Mode.Aggregate:
                                points.Add(new TextPoint(timeSeconds.TotalSeconds, filteredData.Value.ModeA, string.Empty));
                                break;
                            case Mode.Volumetric:
                                points.Add(new TextPoint(timeSeconds.TotalSeconds, filteredData.Value.ModeV, string.Empty));
                                break;
                            case Mode.Empty:
                                points.Add(new TextPoint(timeSeconds.TotalSeconds, filteredData.Value.ModeE, string.Empty));
                                break;
                            case Mode.Interrogation:
                                points.Add(new TextPoint(timeSeconds.TotalSeconds, filteredData.Value.ModeI, string.Empty));
                                break;
                        }
                    }

                    // Runs on the UI thread and waits for it, so all points for this mode are in
                    // place before the next mode's line is cleared.
                    Application.Current.Dispatcher.Invoke(new Action(() => this.LineGraphs.FirstOrDefault(x => x.Name == line.Name).PointDataSource.AppendMany(points)), null);
                }

                // Report Progress
                progress += percentDivision;
                // ReportProgress raises ProgressChanged through the worker's synchronization
                // context, which belongs to the UI when the run was started from the UI thread.
                this.applyFilterWorker.ReportProgress(Convert.ToInt32(progress));
            }
        }

        /// <summary>
        /// The apply filter worker_ progress changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void applyFilterWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // At 67 percent, the text is the localized calculating label followed by "...67%".
            this.FilterProgress = this.rm.GetString("CalculatingText", CultureManager.UICulture) + "..." + e.ProgressPercentage + "%";
        }

        /// <summary>
        /// The apply filter worker_ run worker completed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void applyFilterWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs whether DoWork finished or threw; in both cases the progress text is reset to
            // empty, which marks the run as over.
            this.FilterProgress = string.Empty;
        }

        #endregion
    }
}
