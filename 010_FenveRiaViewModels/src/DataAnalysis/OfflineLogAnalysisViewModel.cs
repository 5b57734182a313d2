/*
 * Loads a tab-separated sensor log file chosen by the user and turns it into line graphs for a
 * chart. OpenFile resets the view and reads every line. It detects the log's language by matching
 * a "log created" cell against that string in every Language. That culture's column words then
 * locate the header row, the sensor IDs and each sensor's column range. Data rows become points
 * per logged column, and marker columns become black points with a vertical line each; header text
 * is shown as LogFileInformation, and failures are reported through ErrorInformation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using FenveRia.ViewModels.Database;
using Dalvevio.WPF.Controls.Models;
using Dalvevio.WPF.Controls.ViewModels.DynamicDataDisplay;
using Infralution.Localization.Wpf;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Research.DynamicDataDisplay.PointMarkers;
using MVVMFramework;
using MVVMFramework.Interfaces;
using SensorClass;
using SensorCommunication.SensorLogging;

namespace FenveRia.ViewModels.DataAnalysis
{
    /// <summary>
    /// Workspace opened with Operator access; all parsing state is rebuilt on each OpenFile call.
    /// </summary>
    public class OfflineLogAnalysisViewModel : WorkspaceViewModel
    {
        #region Variables

        /// <summary>
        /// Strings for this view model's own UI text and error messages, read from the executing
        /// assembly.
        /// </summary>
        private ResourceManager rm = new ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", Assembly.GetExecutingAssembly());
        /// <summary>
        /// Localized words written inside log files (created, ID, time, mark columns), used both to
        /// detect a file's language and to locate its columns.
        /// </summary>
        private ResourceManager sensorClassRM;
        private ResourceManager remoteRM;
        private IOpenFileDialog _openFileDialog;
        /// <summary>
        /// Sensors of the currently loaded file, in the order their IDs appear; the nth time column
        /// in the header is paired with the nth entry.
        /// </summary>
        private List<LogSensor> sensors = new List<LogSensor>();
        private ObservableCollection<LineGraphViewModel> lineGraphs;
        /// <summary>
        /// Supplies one colour per data line; it is recreated for each file so every load starts a
        /// fresh sequence.
        /// </summary>
        private RandomPastelColorGenerator colourGenerator = new RandomPastelColorGenerator();
        private String selectedPath;
        private String logFileInformation;
        #endregion

        #region Constructor

        /// <summary>
        /// The dialog service is injected so OpenFile can ask for a path. The SensorClass and
        /// SensorCommunication.Contracts assemblies are loaded by name, so construction throws if
        /// either cannot be found. As in OpenFile, the first colour is drawn and discarded.
        /// </summary>
        public OfflineLogAnalysisViewModel(IOpenFileDialog openFileDialog)
            : base(AccessLevel.Operator)
        {
            Assembly remoteEnums = Assembly.Load("SensorCommunication.Contracts");
            DisplayName = rm.GetString("LogAnalysisText", CultureManager.UICulture);
            MediatorProperty.Register(this);
            sensorClassRM = new ResourceManager("SensorClass.LanguageFolder.LanguageStrings", Assembly.Load("SensorClass"));
            remoteRM = new ResourceManager("SensorCommunication.Contracts.Resources.SensorEnums.SensorEnumStrings", remoteEnums);
            colourGenerator.GetNext();
            _openFileDialog = openFileDialog;
            UpdateLanguages();
        }

        #endregion

        #region Properties

        public ObservableCollection<LineGraphViewModel> LineGraphs
        {
            get
            {
                // Created lazily so bindings never see null.
                if (lineGraphs == null)
                    lineGraphs = new ObservableCollection<LineGraphViewModel>();
                return lineGraphs;
            }
            set
            {
                lineGraphs = value;
                OnPropertyChanged("LineGraphs");
            }
        }

        public String SelectedPath
        {
            get { return selectedPath; }
            set
            {
                selectedPath = value;
                OnPropertyChanged("SelectedPath");
            }
        }

        public String LogFileInformation
        {
            get { return logFileInformation; }
            set
            {
                logFileInformation = value;
                OnPropertyChanged("LogFileInformation");
            }
        }
        #endregion

        #region Commands

        public ICommand OpenFileCommand
        {
            get
            {
                // A new RelayCommand is built on every read; each one just runs OpenFile.
                return new RelayCommand(param => this.OpenFile());
            }
        }
        #endregion

        #region Functions

        /// <summary>
        /// Empty: the display name is set once in the constructor and is not refreshed here.
        /// </summary>
        public override void UpdateLanguages()
        {
        }

        /// <summary>
        /// Maps every name in the Language enum to the resource string in that culture, keyed by
        /// the enum name. Each name is passed to CultureInfo, so a name that is not a valid culture
        /// name throws and ends the whole lookup.
        /// </summary>
        private Dictionary<String, String> GetAllLanguageStrings(ResourceManager rm, String languageString)
        {
            //Create a new dictionary.
            Dictionary<String, String> langs = new Dictionary<String, String>();

            //Get all possible languages in this program.
            Enum.GetNames(typeof(Language)).ToList().ForEach(language =>
                {
                    //Add the language strings to the dictionary for this language.
                    langs.Add(language, rm.GetString(languageString, new CultureInfo(language)));
                });
            return langs;
        }

  
        /// <summary>
        /// Runs the whole load in order: pick a file, reset, detect the language and decimal
        /// separator, capture header text, map columns to sensors, parse rows, then build graphs.
        /// Layout problems report IncorrectFileFormatText; other errors report
        /// FailedToOpenFileText.
        /// </summary>
        private void OpenFile()
        {
            SelectedPath = _openFileDialog.OpenFileDialog(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\FenveRia");
            List<DateTimeMarker> markers = new List<DateTimeMarker>();
            // The chart, sensor list and colours are reset before the cancel check, so cancelling
            // the dialog also leaves an empty chart.
            LineGraphs.Clear();
            sensors.Clear();
            //Reset the colour generator.
            colourGenerator = new RandomPastelColorGenerator();
            colourGenerator.GetNext();
            // A null path means the dialog returned no file; the shown path becomes empty and
            // nothing is loaded.
            if (SelectedPath == null)
            {
                //Set the path to an empty string.
                SelectedPath = string.Empty;
                return;
            }
                
            CultureInfo language = null;
            try
            {
                List<String> file = File.ReadAllLines(SelectedPath).ToList();
                //Get all possible create file strings in all languages.
                Dictionary<String, String> creationStrings = GetAllLanguageStrings(sensorClassRM, "LogFileCreatedText");

                //Split every line in the file and find the line where the log file was created.
                foreach (String line in file)
                {
                    // Colons are trimmed from both ends of each cell, so a label written with a
                    // colon still equals the plain resource string.
                    String[] lineSplit = line.Split('\t');
                    //Remove the unnecessary characters.
                    for (int i = 0; i < lineSplit.Count(); i++)
                    {
                        lineSplit[i] = lineSplit[i].Trim(':');
                    }

                    var item = lineSplit.Intersect(creationStrings.Values).FirstOrDefault();
                    if (item != null)
                    {
                        // The matched cell's language is the dictionary key whose value it
                        // contains; that enum name becomes the culture used for all later column
                        // lookups. If no line matches, language stays null and the file is
                        // reported as incorrectly formatted further down.
                        language = new CultureInfo(creationStrings.FirstOrDefault(x => item.Contains(x.Value)).Key);
                        break;
                    }
                }

                // The separator is inferred from the filter time line alone: a comma there makes
                // every number in the file be read as comma-decimal. If no such line exists,
                // Contains is called on null and the outer catch reports a failed open.
                String filtTime = file.FirstOrDefault(x => x.Contains(sensorClassRM.GetString("FiltTimeText", language)));
                String decimalSeperator = string.Empty;

                if (filtTime.Contains(","))
                {
                    decimalSeperator = ",";
                }
                else
                {
                    decimalSeperator = ".";
                }

                //Get the first line which contains the name of all columns.
                String firstLine = file.FirstOrDefault(x => x.Contains(sensorClassRM.GetString("TimeText", language) + "(s)")); 

                // Every line above the column header is collected, separated by "\r", as
                // descriptive text; without a header line the whole file ends up here.
                LogFileInformation = string.Empty;

                foreach (String fileLine in file)
                {
                    if (fileLine == firstLine)
                        break;
                    LogFileInformation += fileLine + "\r";
                }

                // Every column lookup needs the detected culture, so an unrecognised language
                // skips parsing entirely.
                if (language != null)
                {
                    try
                    {
                        //Get the sensor id's in the log file.
                        file.FirstOrDefault(x => x.Contains(sensorClassRM.GetString("IDText", language))).Split(new char[] { '\t' }, StringSplitOptions.RemoveEmptyEntries).Where(x => !x.Contains(sensorClassRM.GetString("IDText", language))).ToList().ForEach(sensor =>
                            {
                                // Sensors are the non-empty tab cells of the first line containing
                                // the ID word, excluding that label cell, in order.
                                sensors.Add(new LogSensor() { SensorID = sensor });
                            });

                        int markersIndex = -1;
                        int markersValueIndex = -1;
                        //Check if the line containing the name of the columns is missing.
                        if (firstLine != null)
                        {

                            String[] columns = firstLine.Split('\t');
                            int sensorCounter = 0;
                            // Example: for header cells "Time", "Time(s)", "Temp", "", "Time",
                            // "Time(s)", "Hum", the first Time opens sensor 0 at column 0. The
                            // second, at index 4, opens sensor 1 at 4 and closes sensor 0 at 2 (4
                            // − 2). Temp (2) and Hum (6) become items of the sensor opened last,
                            // and "Time(s)" and empty cells are skipped. More time columns than
                            // IDs indexes past the list, throws, and is reported as a format
                            // error.
                            for (int i = 0; i < columns.Count(); i++)
                            {

                                //If the line in columns contains timing, indicate at which column in the log file a new sensor starts.
                                if (columns[i] == sensorClassRM.GetString("TimeText", language))
                                {
                                    sensors[sensorCounter].StartColumn = i;
                                    if (sensorCounter > 0)
                                        sensors[sensorCounter - 1].EndColumn = i - 2;
                                    sensorCounter++;
                                }
                                else if (columns[i] == sensorClassRM.GetString("MarkText", language))
                                {
                                    //Get the index of the column containing markers.
                                    markersIndex = i;
                                }
                                else if (columns[i] == sensorClassRM.GetString("MarkValueText", language))
                                {
                                    //Get the index of the column containing values for the markers.
                                    markersValueIndex = i;
                                }
                                else if (columns[i] != String.Empty && columns[i] != sensorClassRM.GetString("TimeText", language) + "(s)")
                                {
                                    //Create a line for every column in the sensor (because they normaly do have different y axis).
                                    sensors[sensorCounter - 1].LogItems.Add(new LogItem() { ColumnNumber = i, LineName = columns[i] + " " + sensors[sensorCounter - 1].SensorID });
                                }
                            }

                            //Set that the last column in the last sensor is the last on the line.
                            sensors[sensors.Count() - 1].EndColumn = columns.Count() - 1;

                            //Go through all log file lines containing data.
                            for (int i = file.IndexOf(firstLine) + 1; i < file.Count(); i++)
                            {
                                // Each data row is split the same way; one marker object is
                                // prepared per row and stored only if the row has marker text.
                                String[] lineValues = file[i].Split('\t');
                                DateTimeMarker mark = new DateTimeMarker();
                                //Go through all columns in one line.
                                for (int j = 0; j < lineValues.Count(); j++)
                                {
                                    // The marker value's separator is swapped when the file's
                                    // differs from the base culture's; for example "1,5" becomes
                                    // "1.5" when the base culture uses a point.
                                    if (j == markersValueIndex && !String.IsNullOrEmpty(lineValues[j]))
                                    {
                                        //If line contains marker value
                                        if (decimalSeperator != CultureManager.BaseCulture.NumberFormat.NumberDecimalSeparator)
                                            mark.YValue = Convert.ToDouble(lineValues[j].Replace(decimalSeperator, CultureManager.BaseCulture.NumberFormat.NumberDecimalSeparator));
                                        else
                                            mark.YValue = Convert.ToDouble(lineValues[j]);
                                    }
                                    else if(j == markersIndex && !String.IsNullOrEmpty(lineValues[j]))
                                    {
                                        //If line contains the markers.
                                        mark.Text = lineValues[j];
                                        // The marker is stored by reference, so XValue written by
                                        // later columns of the same row still reaches it; it ends
                                        // as the time of the last data column parsed in that row.
                                        markers.Add(mark);
                                    }
                                    else
                                    {
                                        // Other columns go to the first sensor with StartColumn ≤
                                        // j ≤ EndColumn; columns without a matching LogItem, such
                                        // as time or gap cells, are ignored.
                                        LogSensor sensor = sensors.FirstOrDefault(x => x.StartColumn <= j && !(x.EndColumn < j));
                                        if (sensor != null)
                                        {
                                            LogItem logItem = sensor.LogItems.FirstOrDefault(x => x.ColumnNumber == j);
                                            if (logItem != null)
                                            {
                                                if (decimalSeperator != CultureManager.BaseCulture.NumberFormat.NumberDecimalSeparator)
                                                {
                                                    // The time is the cell right after the sensor's
                                                    // start column, so each point pairs that sensor's
                                                    // time with the column value. An unparsable cell
                                                    // throws before any graph is added, so the chart
                                                    // stays empty and a format error is shown.
                                                    String time = lineValues[sensor.StartColumn + 1].Replace(decimalSeperator, CultureManager.BaseCulture.NumberFormat.NumberDecimalSeparator);
                                                    String value = lineValues[j].Replace(decimalSeperator, CultureManager.BaseCulture.NumberFormat.NumberDecimalSeparator);

                                                    logItem.LogData.Add(new TextPoint(Convert.ToDouble(time),Convert.ToDouble(value),""));
                                                    mark.XValue = Convert.ToDouble(time);
                                                }
                                                else
                                                {
                                                    String time = lineValues[sensor.StartColumn + 1];
                                                    String value = lineValues[j];

                                                    logItem.LogData.Add(new TextPoint(Convert.ToDouble(time), Convert.ToDouble(value), ""));

                                                    mark.XValue = Convert.ToDouble(time);
                                                }
                                            }                                               
                                        }
                                    }
                                }
                            }

                            //Create all graphs for all the sensors and all their items.
                            foreach (LogSensor sensor in sensors)
                            {
                                foreach (LogItem item in sensor.LogItems)
                                {
                                    // One solid line graph per logged column, each with the next
                                    // colour and a fresh id, filled with all its points at once.
                                    LineGraphViewModel graph = new LineGraphViewModel();
                                    graph.PointDataSource = new ObservableDataSource<TextPoint>();
                                    graph.PointDataSource.SetXMapping(p => p.X);
                                    graph.PointDataSource.SetYMapping(p => p.Y);
                                    graph.Name = item.LineName;
                                    graph.Color = colourGenerator.GetNext();
                                    graph.EntityId = Guid.NewGuid();
                                    graph.LineType = LineType.SolidLine;
                                    graph.Thickness = 2;
                                    graph.IsVisibleInLegend = true;
                                    graph.PointDataSource.AppendMany(item.LogData);
                                    LineGraphs.Add(graph);
                                }
                            }

                            int markCount = 0;

                            // A single point-only graph holds every marker as an ellipse whose
                            // tooltip is the marker text, hidden from the legend.
                            LineGraphViewModel markGraph = new LineGraphViewModel();
                            markGraph.PointDataSource = new ObservableDataSource<TextPoint>();
                            markGraph.PointDataSource.SetXMapping(p => p.X);
                            markGraph.PointDataSource.SetYMapping(p => p.Y);
                            markGraph.PointDataSource.AddMapping(ShapeElementPointMarker.ToolTipTextProperty, p => p.Text);
                            markGraph.Name = rm.GetString("MarkersText", CultureManager.UICulture) + 0;
                            markGraph.LineType = LineType.NoLine;
                            markGraph.Color = Colors.Black;
                            markGraph.EntityId = Guid.NewGuid();
                            markGraph.IsVisibleInLegend = false;
                            markGraph.MarkerShape = MarkerType.Ellipse;
                            markGraph.Thickness = 2;
                            LineGraphs.Add(markGraph);

                            //Go through every mark.
                            foreach (DateTimeMarker mark in markers)
                            {
                                //Add the actual marker.
                                markGraph.PointDataSource.AppendAsync(Application.Current.Dispatcher, new TextPoint(mark.XValue, mark.YValue, mark.Text));

                                //Add a line under the marker through the graph.
                                LineGraphViewModel markLine = new LineGraphViewModel();
                                // Each marker also gets its own two-point line graph, a vertical
                                // segment at the marker's time from y −10 to 150.
                                markLine.PointDataSource = new ObservableDataSource<TextPoint>();
                                markLine.PointDataSource.SetXMapping(p => p.X);
                                markLine.PointDataSource.SetYMapping(p => p.Y);
                                markLine.PointDataSource.AddMapping(ShapeElementPointMarker.ToolTipTextProperty, s => s.Text);
                                markLine.Name = rm.GetString("MarkersText", CultureManager.UICulture) + markCount;

                                markLine.LineType = LineType.SolidLine;
                                markLine.Color = Colors.Black;
                                markLine.EntityId = Guid.NewGuid();
                                markLine.IsVisibleInLegend = false;
                                markLine.MarkerShape = MarkerType.None;
                                markLine.Thickness = 2;

                                LineGraphs.Add(markLine);
                                // Marker points are appended through the application dispatcher
                                // instead of directly.
                                markLine.PointDataSource.AppendAsync(Application.Current.Dispatcher, new TextPoint(mark.XValue, -10, ""));
                                markLine.PointDataSource.AppendAsync(Application.Current.Dispatcher, new TextPoint(mark.XValue, 150, ""));
                                markCount++;
                            }

                        }
                        else
                        {
                            // The column header line is missing, so no sensor ranges can be built.
                            ErrorInformation = rm.GetString("IncorrectFileFormatText", language);
                        }
                    }
                    catch 
                    {
                        ErrorInformation = rm.GetString("IncorrectFileFormatText", language);
                    }
                }
                else
                {
                    ErrorInformation = rm.GetString("IncorrectFileFormatText", language);
                }
            }

            catch
            {
                // Anything thrown outside the inner block lands here, such as reading the file or
                // finding the separator; a null language makes the resource lookup use the current
                // UI culture.
                ErrorInformation = rm.GetString("FailedToOpenFileText", language);
            }

        }
        #endregion

        
    }
}
