/*
 * Represents one live display offered for a sensor as a node in the navigation tree, built from a
 * log group and a live parameter type. It builds a localized display name from these two values
 * and derives the parameter strings that describe the display. The sensor configuration and the
 * network proxy are not stored; they are looked up from the nearest sensor and endpoint ancestors
 * each time they are read. For the two unscaled types, construction also starts a background
 * worker that fetches filter settings through the proxy and copies the unscaled types onto the
 * shared sensor configuration.
 */
using System;
using System.Linq;
using System.Text;

using MVVMFramework;
using System.ComponentModel;
using Dalvevio.WPF.Controls.Models;
using Infralution.Localization.Wpf;
using System.Windows.Input;

using FenveRia.ViewModels.Helpers;
using SensorCommunication.Contracts;

using FenveRia.ViewModels.Properties;


namespace FenveRia.ViewModels.NavigationTreeView
{
    /// <summary>
    /// Represents a tree view item which contains a type of live display which is to be made available for this sensor.
    /// </summary>
    public class NavigationSensorDisplayTreeViewItem : CheckBoxTreeViewItemViewModel
    {
        #region Fields

        /// <summary>
        /// Started only for Unscaled1 and Unscaled2 displays; no RunWorkerCompleted handler is
        /// attached, so nothing runs on the calling thread after the copy finishes.
        /// </summary>
        BackgroundWorker bgwAddSensorConfigs;
        #endregion
        #region Properties
        /// <summary>
        /// Reads the localized strings used for DisplayName from the LanguageStrings resources
        /// embedded in this assembly.
        /// </summary>
        private System.Resources.ResourceManager rm = new System.Resources.ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", System.Reflection.Assembly.GetExecutingAssembly());

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the NavigationSensorDisplayTreeViewItem class.
        /// </summary>
        /// <param name="logGroupToDisplay">The log group to display.</param>
        /// <param name="TypeToDisplay">The type of display to make available.</param>
        /// <param name="parent">The parent tree node for this new item.</param>
        public NavigationSensorDisplayTreeViewItem(LogGroup logGroupToDisplay,LiveParameterType TypeToDisplay, NavigationTreeViewItem parent, AccessLevel RequiredAccessLevel)
            : base(string.Empty, parent, RequiredAccessLevel)
        {
            // Name keeps the raw enum text, for example "Unscaled2", because UpdateLanguages only
            // sets DisplayName; ParameterToDisplay later searches Name for "Temperature" or "Brix"
            // and takes its last character.
            this.Name = TypeToDisplay.ToString();

            this.TypeOfDisplay = TypeToDisplay;
            this.LogGroupToDisplay = logGroupToDisplay;

            // True only when the PersistLiveDisplay setting is on and this is not the
            // MeasurementModeAnalysis display.
            this.AddToXML = Settings.Default.PersistLiveDisplay && TypeToDisplay != LiveParameterType.MeasurementModeAnalysis;
            // UpdateLanguages reads SensorToView through the parent chain, so parent must already
            // sit below a NavigationSensorTreeViewItem. It may also replace TypeOfDisplay with a
            // Mode value.
            this.UpdateLanguages();

            bgwAddSensorConfigs = new BackgroundWorker() { WorkerReportsProgress = false };
            bgwAddSensorConfigs.DoWork += new DoWorkEventHandler(bgwAddSensorConfigs_DoWork);
            // UpdateLanguages never rewrites Unscaled1 or Unscaled2 (see its inner guard), so this
            // check still sees the type passed to the constructor.
            if (TypeOfDisplay == LiveParameterType.Unscaled1 || TypeOfDisplay == LiveParameterType.Unscaled2)
            {
                bgwAddSensorConfigs.RunWorkerAsync();
            }



        }
        #endregion

        /// <summary>
        /// Runs on a thread pool thread. The proxy call takes the configuration by ref and may hand
        /// back a different object, so the two unscaled type values are copied onto the
        /// configuration held by the sensor ancestor. Every display under that sensor shares this
        /// configuration.
        /// </summary>
        void bgwAddSensorConfigs_DoWork(object sender, DoWorkEventArgs e)
        {
            SensorConfiguration s = this.SensorToView;
            this.NetworkProxy.GetSensorFilterSettings(ref s);
            this.SensorToView.UnscaledType = s.UnscaledType;
            this.SensorToView.UnscaledType2 = s.UnscaledType2;


        }
        /// <summary>
        /// Updates the language strings to represent the current user's selected language.
        /// </summary>
        public override void UpdateLanguages()
        {

            //Add the specific items like the exts, or the switches
            if (SensorToView.CustomConfigs == SensorClass.Sensor.SensorConfig.MeasureModeAutomatic ||
                SensorToView.CustomConfigs == SensorClass.Sensor.SensorConfig.BrileviaMa100 ||
                SensorToView.CustomConfigs == SensorClass.Sensor.SensorConfig.BrileviaMa101 ||
                SensorToView.CustomConfigs == SensorClass.Sensor.SensorConfig.ZalrinorAutomatic ||
                SensorToView.CustomConfigs == SensorClass.Sensor.SensorConfig.TalnorioMa101)
            {
                if (TypeOfDisplay != LiveParameterType.Unscaled1 && TypeOfDisplay != LiveParameterType.Unscaled2 && LogGroupToDisplay != LogGroup.Temperature)
                {
                    // Maps UnscaledType 0 to 4 onto ModeF, ModeA, ModeV, ModeE and ModeI. For
                    // example, UnscaledType 2 turns the display into ModeV. Any other value leaves
                    // TypeOfDisplay unchanged.
                    switch (SensorToView.UnscaledType)
                    {
                        case 0:
                            TypeOfDisplay = LiveParameterType.ModeF;
                            break;
                        case 1:
                            TypeOfDisplay = LiveParameterType.ModeA;
                            break;
                        case 2:
                            TypeOfDisplay = LiveParameterType.ModeV;
                            break;
                        case 3:
                            TypeOfDisplay = LiveParameterType.ModeE;
                            break;
                        case 4:
                            TypeOfDisplay = LiveParameterType.ModeI;
                            break;

                    }

                }

                // The log group sets DisplayName first, and the type switch below overwrites it
                // only for the types it lists. For example, AverageMoisture with ModeV keeps the
                // AverageMoistureText string, but a MaterialTemperature type replaces it.
                switch (LogGroupToDisplay)
                {
                    case LogGroup.AverageUnscaled:
                        this.DisplayName = rm.GetString("AverageUnscaledText", CultureManager.UICulture);
                        break;
                    case LogGroup.AverageMoisture:
                        this.DisplayName = rm.GetString("AverageMoistureText", CultureManager.UICulture);
                        break;
                    case LogGroup.FilteredMoisture:
                        this.DisplayName = rm.GetString("FilteredMoistureText", CultureManager.UICulture);
                        break;
                    case LogGroup.RawMoisture:
                        this.DisplayName = rm.GetString("RawMoistureText", CultureManager.UICulture);
                        break;
                    case LogGroup.Brix:
                        this.DisplayName = rm.GetString("BrixText", CultureManager.UICulture);
                        break;
                    case LogGroup.MeasurementModeAnalysis:
                        this.DisplayName = rm.GetString("MeasurementModeAnalysisText", CultureManager.UICulture);
                        break;
                }

                switch (TypeOfDisplay)
                {
                    case LiveParameterType.Unscaled1:
                        this.DisplayName = rm.GetString("Unscaled1Text", CultureManager.UICulture);
                        break;
                    case LiveParameterType.Unscaled2:
                        this.DisplayName = rm.GetString("Unscaled2Text", CultureManager.UICulture);
                        break;

                    case LiveParameterType.ElectronicsTemperature:
                        this.DisplayName = rm.GetString("ElectronicsTemperatureText", CultureManager.UICulture);
                        break;
                    case LiveParameterType.ResonatorTemperature:
                        this.DisplayName = rm.GetString("ResonatorTemperatureText", CultureManager.UICulture);
                        break;
                    case LiveParameterType.MaterialTemperature:
                        this.DisplayName = rm.GetString("MaterialTemperatureText", CultureManager.UICulture);
                        break;
                    case LiveParameterType.MeasurementModeAnalysis:
                        this.DisplayName = rm.GetString("MeasurementModeAnalysisText", CultureManager.UICulture);
                        break;
                }
            }
            else
            {
                // For configurations outside the automatic set, the Brix log group takes
                // precedence over the display type.
                if (LogGroupToDisplay == LogGroup.Brix)
                {
                    this.DisplayName = rm.GetString("BrixText", CultureManager.UICulture);
                }
                else
                {
                    switch (TypeOfDisplay)
                    {
                        case LiveParameterType.ModeF:
                            this.DisplayName = rm.GetString("ModeType_ModeF", CultureManager.UICulture);
                            break;
                        case LiveParameterType.ModeA:
                            this.DisplayName = rm.GetString("ModeType_ModeA", CultureManager.UICulture);
                            break;
                        case LiveParameterType.ModeV:
                            this.DisplayName = rm.GetString("ModeType_ModeV", CultureManager.UICulture);

                            break;
                        case LiveParameterType.ModeE:
                            this.DisplayName = rm.GetString("ModeType_ModeE", CultureManager.UICulture);
                            break;
                        case LiveParameterType.ModeI:
                            this.DisplayName = rm.GetString("ModeType_ModeI", CultureManager.UICulture);
                            break;
                        case LiveParameterType.ElectronicsTemperature:
                            this.DisplayName = rm.GetString("ElectronicsTemperatureText", CultureManager.UICulture);
                            break;
                        case LiveParameterType.ResonatorTemperature:
                            this.DisplayName = rm.GetString("ResonatorTemperatureText", CultureManager.UICulture);
                            break;
                        case LiveParameterType.MaterialTemperature:
                            this.DisplayName = rm.GetString("MaterialTemperatureText", CultureManager.UICulture);
                            break;
                        case LiveParameterType.Unscaled1:
                            this.DisplayName = rm.GetString("Unscaled1Text", CultureManager.UICulture);
                            break;
                        case LiveParameterType.Unscaled2:
                            this.DisplayName = rm.GetString("Unscaled2Text", CultureManager.UICulture);
                            break;
                        case LiveParameterType.MeasurementModeAnalysis:
                            this.DisplayName = rm.GetString("MeasurementModeAnalysisText", CultureManager.UICulture);
                            break;
                        // Brix and any type not listed above fall back to the enum name, with no
                        // localization.
                        case LiveParameterType.Brix:
                        default:
                            this.DisplayName = this.TypeOfDisplay.ToString();
                            break;

                    }

                }
            }
        }

        #region Public Properties

        /// <summary>
        /// Gets or sets a value indicating whether [add to XML].
        /// </summary>
        /// <value><c>true</c> if [add to XML]; otherwise, <c>false</c>.</value>
        public bool AddToXML
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the type of the log group to display.
        /// </summary>
        /// <value>The paramater to display.</value>
        public String ParameterToDisplay
        {
            get
            {

                // Name is the enum text set in the constructor, so temperature and Brix displays
                // return it unchanged.
                if (
                    this.Name.Contains("Temperature") ||
                    this.Name.Contains("Brix"))
                {
                    return this.Name;
                }
                else
                {

                    if (SensorToView.CustomConfigs == SensorClass.Sensor.SensorConfig.MeasureModeAutomatic ||
                        SensorToView.CustomConfigs == SensorClass.Sensor.SensorConfig.BrileviaMa100 ||
                        SensorToView.CustomConfigs == SensorClass.Sensor.SensorConfig.BrileviaMa101 ||
                        SensorToView.CustomConfigs == SensorClass.Sensor.SensorConfig.ZalrinorAutomatic ||
                        SensorToView.CustomConfigs == SensorClass.Sensor.SensorConfig.TalnorioMa101)
                    {
                        // For the raw and filtered unscaled groups, the result is the parent's
                        // Name plus the last character of this Name. For example, a parent named
                        // "S" and a Name of "Unscaled2" give "S2".
                        if (LogGroupToDisplay == LogGroup.RawUnscaled || LogGroupToDisplay == LogGroup.FilteredUnscaled)
                        {
                            return ((NavigationTreeViewItem)(this.Parent)).Name + this.Name[Name.Count() - 1].ToString();

                        }
                        else
                        {
                            // For every other log group, the result is just the group's enum name,
                            // for example "AverageMoisture".
                            return LogGroupToDisplay.ToString();
                        }




                    }
                    else
                    {
                        // Outside the automatic configurations, the result is the parent's Name
                        // followed by the type text. For example, a parent "S" with ModeV gives
                        // "SModeV".
                        return ((NavigationTreeViewItem)(this.Parent)).Name + this.TypeOfDisplay;

                    }
                }
            }

        }


        /// <summary>
        /// Builds a parameter name from ParameterToDisplay, which is recomputed from the tree on
        /// every read inside this getter.
        /// </summary>
        public string ParameterName
        {
            get
            {
                string paramName = string.Empty;

                // The order of these checks matters. A string that contains "Mode" or
                // "Temperature" is returned as is, before the Brix and unscaled checks run.
                if (this.ParameterToDisplay.Contains("Mode") || this.ParameterToDisplay.Contains("Temperature"))
                {
                    paramName = this.ParameterToDisplay;
                }
                else if (this.ParameterToDisplay.Contains("Brix"))
                {

                    // Any string containing "Brix" maps to the fixed name "FilteredBrix".
                    paramName = "FilteredBrix";
                }
                else if (this.ParameterToDisplay.Contains("Unscaled1") || this.ParameterToDisplay.Contains("Unscaled2"))
                {
                    // Drops the trailing digit. For example, "SUnscaled1" becomes "SUnscaled",
                    // which is then followed by "Mode" and the Mode enum name of UnscaledType.
                    string UnscaledName = this.ParameterToDisplay.Substring(0, ParameterToDisplay.Length - 1);  //UnscaledX, remove last digit to be Unscaled

                    int unscaledTypenum;
                    if (ParameterToDisplay.Contains("Unscaled1"))
                    {
                        // Unscaled1 uses the first unscaled type; any other match here, which can
                        // only be Unscaled2, uses UnscaledType2.
                        unscaledTypenum = SensorToView.UnscaledType;
                    }
                    else
                    {
                        unscaledTypenum = SensorToView.UnscaledType2;
                    }


                    paramName = UnscaledName + "Mode" + ((SensorClass.Sensor.Mode)unscaledTypenum).ToString();



                }
                else
                {

                    // In all other cases, such as "AverageMoisture", the name is followed by
                    // "Mode" and the Mode enum name of the first unscaled type.
                    paramName = this.ParameterToDisplay + "Mode" + ((SensorClass.Sensor.Mode)SensorToView.UnscaledType).ToString();

                }


                return paramName;

            }
        }

        /// <summary>
        ///  Returns the sensor communication proxy that is being used for this sensor
        /// </summary>
        public FenveRia.ViewModels.SensorNetworkServiceProxy.SensorNetworkServiceClient NetworkProxy
        {
            get
            {
                // Resolved from the nearest endpoint ancestor on each access rather than cached,
                // so the value follows any proxy the endpoint node holds at that moment.
                return this.GetParentOfType<NavigationEndpointTreeViewItem>().SensorProxy;
            }
        }

        public SensorConfiguration SensorToView
        {

            get
            {
                // Returns the configuration owned by the sensor ancestor. Changes made by the
                // background worker are therefore seen by every display below that sensor.
                return this.GetParentOfType<NavigationSensorTreeViewItem>().SensorToView;
            }
        }

        /// <summary>
        /// Gets or sets the type of the display.
        /// </summary>
        /// <value>The type of the display.</value>
        public LiveParameterType TypeOfDisplay
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the log group to display.
        /// </summary>
        /// <value>The log group to display.</value>
        public LogGroup LogGroupToDisplay
        {
            get;
            set;
        }

        #endregion
        #region Commands

        /// <summary>
        /// Gets a command which requests that this display be edited.
        /// </summary>
        public ICommand EditDisplayCommand
        {
            get
            {
                // A new command is created on each read. It has no CanExecute predicate, so it is
                // always enabled.
                return new RelayCommand(p => this.EditDisplay());

            }

        }
        #endregion

        #region Commands

        private void EditDisplay()
        {
            // Sends this node to the mediator colleagues registered for the "EditDisplay" message;
            // this node does no editing itself.
            this.MediatorProperty.NotifyColleagues<NavigationSensorDisplayTreeViewItem>("EditDisplay", this);

        }

        #endregion
    }

}
