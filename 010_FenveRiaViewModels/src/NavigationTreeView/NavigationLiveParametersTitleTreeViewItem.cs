/*
 * Groups the live parameters of one LogGroup beneath a sensor node. It decides which parameter
 * child nodes to create from that group, the sensor's CustomConfigs value, its multi-mode state
 * and the user's access level. The sensor is always taken from the parent sensor node. The node's
 * Name is the LogGroup text, and its shown label is the localized string stored under that name
 * plus Text.
 */
using System.Text;
using FenveRia.ViewModels.Helpers;
using MVVMFramework;
using System.Resources;
using System.Reflection;
using SensorCommunication.Contracts;
using Infralution.Localization.Wpf;



namespace FenveRia.ViewModels.NavigationTreeView
{
    public class NavigationLiveParametersTitleTreeViewItem : NavigationTreeViewItem
    {
        ResourceManager rm = new ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", Assembly.GetExecutingAssembly());

        public NavigationLiveParametersTitleTreeViewItem(LogGroup GroupRequired, NavigationSensorTreeViewItem parent, bool isOfflineConnection, AccessLevel RequiredAccessLevel)
            : base(parent, true, isOfflineConnection, RequiredAccessLevel)
        {
            // Name must be set before UpdateLanguages, which builds the resource key from it:
            // LogGroup.Temperature gives the key TemperatureText.
            Name = GroupRequired.ToString();
            UpdateLanguages();
            LogGroupToDisplay = GroupRequired;
        }

        public LogGroup LogGroupToDisplay { get; set; }

        public bool IsMultiMode
        {
            get
            {
                return SensorToView.IsMultiMode();
            }
        }

        public SensorConfiguration SensorToView
        {
            get
            {
                // Reads the sensor from the parent on every access, so the parent must be a
                // NavigationSensorTreeViewItem; the constructor's parameter type ensures it.
                return ((NavigationSensorTreeViewItem)this.Parent).SensorToView;
            }
        }

        public override void UpdateLanguages()
        {
            // ResourceManager.GetString returns null for a missing key, which leaves DisplayName
            // null.
            DisplayName = rm.GetString(Name + "Text", CultureManager.UICulture);
        }

        public override void LoadChildren()
        {
            Children.Clear();
            // Temperature always shows electronics and resonator temperature; material temperature
            // is added for every config value not excluded below.
            if (LogGroupToDisplay == LogGroup.Temperature)
            {
                Children.Add(new NavigationSensorDisplayTreeViewItem(LogGroupToDisplay, LiveParameterType.ElectronicsTemperature, this, UserAccessLevel));
                Children.Add(new NavigationSensorDisplayTreeViewItem(LogGroupToDisplay, LiveParameterType.ResonatorTemperature, this, UserAccessLevel));
                //Material Temperatures are not available for these custom configurations
                if (SensorToView.CustomConfigs != SensorClass.Sensor.SensorConfig.BRIXVALUES10BIT &&
                    SensorToView.CustomConfigs != SensorClass.Sensor.SensorConfig.STANDARD10BIT &&
                    SensorToView.CustomConfigs != SensorClass.Sensor.SensorConfig.NONE &&
                    SensorToView.CustomConfigs != SensorClass.Sensor.SensorConfig.SINGLEMAT &&
                    SensorToView.CustomConfigs != SensorClass.Sensor.SensorConfig.TEMPCNFG2)
                    Children.Add(new NavigationSensorDisplayTreeViewItem(LogGroupToDisplay, LiveParameterType.MaterialTemperature, this, UserAccessLevel));
            }
            else
            {
                // Multi-mode takes precedence over CustomConfigs for every non-temperature group.
                if (IsMultiMode)
                {
                    //These values are available if we are in multimode
                    Children.Add(new NavigationSensorDisplayTreeViewItem(LogGroupToDisplay, LiveParameterType.ModeF, this, UserAccessLevel));
                    Children.Add(new NavigationSensorDisplayTreeViewItem(LogGroupToDisplay, LiveParameterType.ModeV, this, UserAccessLevel));
                    Children.Add(new NavigationSensorDisplayTreeViewItem(LogGroupToDisplay, LiveParameterType.ModeE, this, UserAccessLevel));
                    // Relies on AccessLevel ordering: Admin and any higher level also see ModeA
                    // and ModeI.
                    if (UserAccessLevel >= AccessLevel.Admin)
                    {
                        Children.Add(new NavigationSensorDisplayTreeViewItem(LogGroupToDisplay, LiveParameterType.ModeA, this, UserAccessLevel));
                        Children.Add(new NavigationSensorDisplayTreeViewItem(LogGroupToDisplay, LiveParameterType.ModeI, this, UserAccessLevel));
                    }
                }
                else
                {
                    // For these five configs, unscaled groups get Unscaled1 and Unscaled2, Brix
                    // gets ModeF, and any other group is left with no children.
                    if (SensorToView.CustomConfigs == SensorClass.Sensor.SensorConfig.SOFBIXVALUES8TO24BIT ||
                        SensorToView.CustomConfigs == SensorClass.Sensor.SensorConfig.SOFBIXVALUESOUTPUT0TO10V ||
                        SensorToView.CustomConfigs == SensorClass.Sensor.SensorConfig.SOFBIXVALUESOUTPUT4TO20ma ||
                        SensorToView.CustomConfigs == SensorClass.Sensor.SensorConfig.NEW_SOFBIXVALUES8BIT ||
                        SensorToView.CustomConfigs == SensorClass.Sensor.SensorConfig.DROPVALUES10BIT)
                    {
                        if (LogGroupToDisplay == LogGroup.FilteredUnscaled || LogGroupToDisplay == LogGroup.RawUnscaled)
                        {
                            NavigationSensorDisplayTreeViewItem modeA = new NavigationSensorDisplayTreeViewItem(LogGroupToDisplay, LiveParameterType.Unscaled1, this, UserAccessLevel);

                            Children.Add(modeA);
                            NavigationSensorDisplayTreeViewItem ModeB = new NavigationSensorDisplayTreeViewItem(LogGroupToDisplay, LiveParameterType.Unscaled2, this, UserAccessLevel);

                            Children.Add(ModeB);

                        }
                        if (LogGroupToDisplay == LogGroup.Brix)
                        {
                            NavigationSensorDisplayTreeViewItem modeF = new NavigationSensorDisplayTreeViewItem(LogGroupToDisplay, LiveParameterType.ModeF, this, UserAccessLevel);

                            Children.Add(modeF);

                            SensorConfiguration config = modeF.SensorToView;
                            // Asks the sensor over the network proxy for its filter settings and
                            // copies only UnscaledType back onto the ModeF node's sensor.
                            modeF.NetworkProxy.GetSensorFilterSettings(ref config);
                            modeF.SensorToView.UnscaledType = config.UnscaledType;
                        }
                    }
                    else
                    {

                        // Any other config outside multi-mode shows a single ModeF node for the
                        // group.
                        NavigationSensorDisplayTreeViewItem modeF = new NavigationSensorDisplayTreeViewItem(LogGroupToDisplay, LiveParameterType.ModeF, this, UserAccessLevel);

                        Children.Add(modeF);
                    }
                }

            }
        }
    }
}
