/*
 * Presents one sensor reading on a front-page display: a localized parameter label, the current
 * value and units, text and background brushes, and a time-based line graph. The constructor fills
 * the label from a resource key, copies the sensor's address and name, and sets the colors.
 * Setting LineColor rebuilds LineGraphs, so the graph is built during construction, again on each
 * color change, and whenever LoadedCommand runs. IsConnected and ReadAttempts hold a simple
 * connection state that ReconnectCommand resets. UpdateLanguages re-reads the label for the
 * current UI culture.
 */
namespace Dalvevio.WPF.Controls.ViewModels.FrontPageDisplay
{
    using System;
    using System.Text;
    using MVVMFramework;
    using System.Collections.ObjectModel;
    using System.Windows.Media;
    using Dalvevio.WPF.Controls.ViewModels.DynamicDataDisplay;
    using System.Windows.Input;
    using System.Resources;
    using System.Reflection;
    using Infralution.Localization.Wpf;
    using SensorCommunication.Contracts;


    public class SensorParameterViewModel : WorkspaceViewModel
    {
        private double displayValue;
        private string displayParameter;
        private string units;
        private ObservableCollection<DateTimeLineGraphViewModel> lineGraphs;
        private string endpointAddress;
        private int sensorAddress;
        private string sensorName;
        private string displayNameString;
        /// <summary>
        /// Looks up localized labels by the key passed as DisplayNameString, both at construction
        /// and in UpdateLanguages.
        /// </summary>
        private ResourceManager rm = new ResourceManager("Dalvevio.WPF.Controls.Resources.LanguageStrings", Assembly.GetExecutingAssembly());
        private SensorConfiguration sensor;
        private bool isConnected;
        private RelayCommand reconnectCommand;

        /// <summary>
        /// Leaves the sensor, label key and colors unset; LineGraphs is then created empty on first
        /// read.
        /// </summary>
        public SensorParameterViewModel() : base(AccessLevel.Operator)
        {

        }

        public SensorParameterViewModel(SensorConfiguration sensorToAdd, string DisplayNameString, string EndpointAddress)
            : base(AccessLevel.Operator)
        {
            // Created before LineColor is set below, because the LineColor setter calls
            // AddLineGraphs, which clears and refills this collection.
            this.LineGraphs = new ObservableCollection<DateTimeLineGraphViewModel>();
            this.displayNameString = DisplayNameString;
            BaseParameter = DisplayNameString;
            // Uses the current UI culture; if the key is not in the resources the label is null.
            DisplayParameter = rm.GetString(DisplayNameString);
            // sensorToAdd must not be null, because its address and name are read on the next two
            // lines.
            this.Sensor = sensorToAdd;
            SensorAddress = Sensor.SensorAddress;
            SensorName = Sensor.SensorName;
            this.endpointAddress = EndpointAddress;
            this.DisplayTextColour = new SolidColorBrush(Colors.Black);
            this.DescriptionTextColour = new SolidColorBrush(Colors.Black);
            // Set after DisplayParameter so that the graph built by the LineColor setter takes the
            // localized label as its name; this is where the first graph is built.
            this.LineColor = Color.FromRgb(0, 0, 255);
            this.BackgroundColor = new SolidColorBrush(Colors.Blue);
            this.WorkspaceID = Guid.NewGuid();
            // A new display starts connected, with ReadAttempts at its default of zero.
            IsConnected = true;

        }

        public bool IsConnected
        {
            get { return this.isConnected; }
            set
            {
                this.isConnected = value;
                OnPropertyChanged("IsConnected");
            }
        }

        /// <summary>
        /// Raises no change notification; ReconnectSensor sets it back to zero.
        /// </summary>
        public int ReadAttempts { get; set; }

        /// <summary>
        /// Created once on first read and reused after that.
        /// </summary>
        public ICommand ReconnectCommand
        {
            get
            {
                if (reconnectCommand == null)
                {
                    reconnectCommand = new RelayCommand(param => this.ReconnectSensor());
                }

                return reconnectCommand;
            }

        }

        /// <summary>
        /// Run by ReconnectCommand: marks the sensor connected again and restarts ReadAttempts from
        /// zero.
        /// </summary>
        private void ReconnectSensor()
        {
            IsConnected = true;
            ReadAttempts = 0;
        }


        /// <summary>
        /// Returns CultureManager.BaseCulture, read fresh on every get rather than stored.
        /// </summary>
        public System.Globalization.CultureInfo NumberAndDateCultureInUse
        {
            get
            {
                return CultureManager.BaseCulture;
            }
        }

        /// <summary>
        /// Holds the untranslated resource key given to the constructor.
        /// </summary>
        public string BaseParameter { get; set; }

        /// <summary>
        /// Read-only; only the constructor sets it.
        /// </summary>
        public string EndpointAddress
        {
            get
            {
                return this.endpointAddress;
            }
        }

        public int SensorAddress
        {
            get { return this.sensorAddress; }
            set
            {
                sensorAddress = value;
                OnPropertyChanged("SensorAddress");
            }
        }

        public string SensorName
        {
            get { return this.sensorName; }
            set
            {
                sensorName = value;
                OnPropertyChanged("SensorName");
            }
        }

        public string DisplayParameter
        {
            get { return this.displayParameter; }
            set
            {
                this.displayParameter = value;
                OnPropertyChanged("DisplayParameter");
            }
        }

        public double DisplayValue
        {
            get { return this.displayValue; }
            set
            {
                this.displayValue = value;
                OnPropertyChanged("DisplayValue");
            }
        }

        public string Units
        {
            get { return this.units; }
            set
            {
                this.units = value;
                OnPropertyChanged("Units");
            }
        }

        public SensorConfiguration Sensor
        {
            get { return this.sensor; }
            set
            {
                this.sensor = value;
                OnPropertyChanged("Sensor");
            }
        }

        private SolidColorBrush displayTextColour;

        public SolidColorBrush DisplayTextColour
        {
            get { return displayTextColour; }
            set
            {
                displayTextColour = value;
                OnPropertyChanged("DisplayTextColour");
            }
        }

        private SolidColorBrush descriptionTextColour;

        public SolidColorBrush DescriptionTextColour
        {
            get { return descriptionTextColour; }
            set
            {
                descriptionTextColour = value;
                OnPropertyChanged("DescriptionTextColour");
            }
        }

        private Color lineColor;

        public Color LineColor
        {
            get { return lineColor; }
            set
            {
                lineColor = value;
                // Rebuilds the graph so the line takes the new color; the previous graph object is
                // dropped from LineGraphs.
                this.AddLineGraphs();
                OnPropertyChanged("LineColor");
            }
        }

        private SolidColorBrush backgroundColor;

        public SolidColorBrush BackgroundColor
        {
            get { return backgroundColor; }
            set
            {
                backgroundColor = value;
                OnPropertyChanged("BackgroundColor");
            }
        }

        /// <summary>
        /// Created on demand so that the parameterless constructor, which never assigns it, still
        /// yields an empty collection.
        /// </summary>
        public ObservableCollection<DateTimeLineGraphViewModel> LineGraphs
        {
            get
            {
                if (this.lineGraphs == null)
                {
                    this.lineGraphs = new ObservableCollection<DateTimeLineGraphViewModel>();
                }
                return this.lineGraphs;
            }
            set
            {
                this.lineGraphs = value;
                OnPropertyChanged("LineGraphs");
            }

        }

        private DateTimeLineGraphViewModel singleLine;

        /// <summary>
        /// Built on first read with the same settings as the graph made in AddLineGraphs, but as a
        /// separate object; its name and color are fixed at that moment and do not follow later
        /// LineColor or language changes.
        /// </summary>
        public DateTimeLineGraphViewModel SingleLine
        {
            get
            {
                if (this.singleLine == null)
                {
                    this.singleLine = new DateTimeLineGraphViewModel();
                    HorizontalDateTimeAxis dateAxis = new HorizontalDateTimeAxis();

                    // X values are DateTimes converted to doubles through the date axis; Y values
                    // are plotted as they are.
                    this.singleLine.PointDataSource = new Microsoft.Research.DynamicDataDisplay.DataSources.ObservableDataSource<DatePoint>();
                    this.singleLine.PointDataSource.SetXMapping(p => dateAxis.ConvertToDouble(p.X));

                    this.singleLine.PointDataSource.SetYMapping(p => p.Y);
                    this.singleLine.Name = DisplayParameter;
                    this.singleLine.Color = this.LineColor;
                    this.singleLine.EntityId = Guid.NewGuid();
                    this.singleLine.LineType = LineType.Line;
                    this.singleLine.Thickness = 1;
                }

                return this.singleLine;
            }
            set
            {
                this.singleLine = value;
                OnPropertyChanged("SingleLine");
            }
        }

        private ICommand loadedCommand;

        public ICommand LoadedCommand
        {
            get
            {
                if (loadedCommand == null)
                {
                    // The can-execute check always returns true, so the command is always enabled.
                    loadedCommand = new RelayCommand(param => this.AddLineGraphs(), param => this.CanLoad_Execute);
                }

                return loadedCommand;
            }
        }

        private bool CanLoad_Execute
        {
            get
            {
                return true;
            }
        }

        public override void UpdateLanguages()
        {
            // Skipped when the parameterless constructor was used, since it sets no key; only the
            // label changes, and existing graph names keep the old text.
            if (displayNameString != null)
            {
                DisplayParameter = rm.GetString(displayNameString, CultureManager.UICulture);
            }
        }

        public void AddLineGraphs()
        {
            // Cleared first so the collection holds at most one graph after each call.
            LineGraphs.Clear();
            try
            {
                // Each call builds a new graph with its own empty data source, so points held by
                // the previous graph are not carried over.
                DateTimeLineGraphViewModel dateTimeLine = new DateTimeLineGraphViewModel();
                HorizontalDateTimeAxis dateAxis = new HorizontalDateTimeAxis();

                dateTimeLine.PointDataSource = new Microsoft.Research.DynamicDataDisplay.DataSources.ObservableDataSource<DatePoint>();
                dateTimeLine.PointDataSource.SetXMapping(p => dateAxis.ConvertToDouble(p.X));

                dateTimeLine.PointDataSource.SetYMapping(p => p.Y);
                dateTimeLine.Name = DisplayParameter;
                dateTimeLine.Color = this.LineColor;
                dateTimeLine.EntityId = Guid.NewGuid();
                dateTimeLine.LineType = LineType.Line;
                dateTimeLine.Thickness = 1;
                LineGraphs.Add(dateTimeLine);
            }
            catch (Exception)
            {
            }


        }
    }


}
