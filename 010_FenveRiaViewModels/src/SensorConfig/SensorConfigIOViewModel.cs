/*
 * Lets a user view and edit one sensor's analogue output, digital input, IO2 and material
 * temperature alarm settings, and write them to the sensor and the database.
 * InitialSensorConfiguration holds the last loaded or saved settings, and the Config* properties
 * hold the edited copies. UpdateLanguages rebuilds the option dictionaries for the sensor type,
 * firmware and access level, then calls DiscardConfiguration to copy the stored values into the
 * edited properties. CanSave and CanDiscard compare the two sets. SaveConfiguration copies the
 * edits back and, when online, runs the save worker, which writes to the sensor and database and
 * then starts the load worker to read the sensor back. Each save or load ends by broadcasting
 * "UpdateSensorConfigIORequest", whose sink reloads any view model showing the same sensor ID.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Authentication;
using System.ServiceModel;
using System.ComponentModel;
using System.Resources;
using System.Reflection;
using FenveRia.ViewModels.DatabasePersistenceService;
using FenveRia.ViewModels.SensorNetworkServiceProxy;
using System.Security.Cryptography;
using DrWPF.Windows.Data;
using Infralution.Localization.Wpf;
using SensorCommunication.Contracts;
using SensorCommunication.SensorLogging;
using SensorClass;
using MVVMFramework;

namespace FenveRia.ViewModels.SensorConfig
{
   /// <summary>
   /// Extends SensorConfigViewModelBase and overrides its save, discard, language, access level and
   /// background worker hooks for the IO settings.
   /// </summary>
   public class SensorConfigIOViewModel : SensorConfigViewModelBase
   {
      #region Member variables
      #region Current sensor configuration members

      /// <summary>
      /// Edited values bound to the view. They are loaded from InitialSensorConfiguration by
      /// DiscardConfiguration, compared with it by CanSave and CanDiscard, and written back by
      /// SaveConfiguration and GetCurrentParameters.
      /// </summary>
      int configOPType;
      int configOutputVariable;
      int configOutputVariable1Mode;
      int configOutput2Variable;
      int configOutputVariable2Mode;
      double configOutputHighMoisture;
      double configOutputLowMoisture;
      int configInputUse;
      int configIO2Use;
      string alarmMode;
      double configMaterialTempHighAlarm;
      double configMaterialTempLowAlarm;
      #endregion

      #region Collections

      /// <summary>
      /// Option lists for the view's selectors. Keys are the codes stored in the configuration
      /// (numbers, or letters for alarm modes), and values are localized display text;
      /// UpdateLanguages clears and refills all eight.
      /// </summary>
      ObservableDictionary<int, string> outputType;
      ObservableDictionary<int, string> outputVariable1;
      ObservableDictionary<int, string> outputVariable1Mode;
      ObservableDictionary<int, string> outputVariable2;
      ObservableDictionary<int, string> outputVariable2Mode;
      ObservableDictionary<int, string> inputUse;
      ObservableDictionary<int, string> io2Useage;
      ObservableDictionary<string, string> alarmModes;
      #endregion

      /// <summary>
      /// Computed only by the ConfigOutputVariable and ConfigOutput2Variable setters, from the
      /// chosen code and IsMultiMode.
      /// </summary>
      bool isValidOutput1Selection;
      bool isValidOutput2Selection;
      /// <summary>
      /// Labels for the high and low output limits, switched between Brix and moisture text
      /// according to the stored output variable.
      /// </summary>
      string outputHighText;
      string outputLowText;

      /// <summary>
      /// Shared by every instance; it reads the LanguageStrings resources embedded in this
      /// assembly.
      /// </summary>
      static ResourceManager rm = new ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", Assembly.GetExecutingAssembly());
      #endregion

      #region Constructor

      /// <summary>
      /// The order matters here: the dictionaries and InitialSensorConfiguration must both exist
      /// before UpdateLanguages runs, because it clears every list and reads the configuration
      /// throughout.
      /// </summary>
      public SensorConfigIOViewModel(Guid SiteID, string EndpointAddress, SensorConfiguration Sensor,
      DataPersistenceClient DatabaseProxy, SensorNetworkServiceClient SensorNetworkProxy,
       bool IsOfflineConnection, bool isEdittable)
       : base(SiteID, EndpointAddress, Sensor, DatabaseProxy, SensorNetworkProxy, IsOfflineConnection, isEdittable)
      {
         // This call passes no culture, so the title uses the thread's current UI culture rather
         // than CultureManager.UICulture, which the option texts use.
         DisplayName = rm.GetString("SensorConfigIOView_Title") + ": " + Sensor.ID;

         // These must be created before UpdateLanguages, which calls Clear on each and would fail
         // on null.
         AlarmModes = new ObservableDictionary<string, string>();
         OutputType = new ObservableDictionary<int, string>();
         OutputVariable1 = new ObservableDictionary<int, string>();
         OutputVariable1Mode = new ObservableDictionary<int, string>();
         OutputVariable2 = new ObservableDictionary<int, string>();
         OutputVariable2Mode = new ObservableDictionary<int, string>();
         InputUse = new ObservableDictionary<int, string>();
         IO2Useage = new ObservableDictionary<int, string>();


         // An editable offline session starts from the configuration passed in, unless the sensor
         // ID is "DEMO"; every other case asks the database proxy for its stored copy.
         if (IsOfflineConnection && IsEdittable && Sensor.ID != "DEMO")
         {
             InitialSensorConfiguration = Sensor;
         }
         else
         {
             InitialSensorConfiguration = dataProxy.GetSensorConfig(Sensor.ID);
         }
			// If the database has no record, the passed-in configuration is used, so
			// InitialSensorConfiguration is not left null here.
			if (InitialSensorConfiguration == null)
			{
				 InitialSensorConfiguration = Sensor;
			}
         
         // Besides filling the option lists, this ends with DiscardConfiguration, so the edited
         // properties start equal to InitialSensorConfiguration.
         UpdateLanguages();
      }
      #endregion

      #region Poorly named properties

      public string OutputHighText
      {
         get { return outputHighText; }
         set
         {
            outputHighText = value;
            OnPropertyChanged("OutputHighText");
         }
      }

      public string OutputLowText
      {
         get { return outputLowText; }
         set
         {
            outputLowText = value;
            OnPropertyChanged("OutputLowText");
         }
      }
      #endregion

      #region Dictionaries

      public ObservableDictionary<int, string> OutputType
      {
			get { return outputType; }
			set
			{
				outputType = value;
				OnPropertyChanged("OutputType");
			}
      }

      public ObservableDictionary<int, string> OutputVariable1
      {
         get { return outputVariable1; }
         set
         {
            outputVariable1 = value;
            OnPropertyChanged("OutputVariable1");
         }
      }

      /// <summary>
      /// The getter creates an empty dictionary if the field is null, for example after the setter
      /// was given null, so UpdateLanguages and UpdateAccessLevel can still add to it.
      /// </summary>
      public ObservableDictionary<int, string> OutputVariable1Mode
      {
         get
         {
            if(outputVariable1Mode == null)
            {
               outputVariable1Mode = new ObservableDictionary<int, string>();
            }
            return outputVariable1Mode;
         }

         set
         {
            outputVariable1Mode = value;
            OnPropertyChanged("OutputVariable1Mode");
         }
      }

      public ObservableDictionary<int, string> OutputVariable2
      {
         get { return outputVariable2; }
         set
         {
            outputVariable2 = value;
            OnPropertyChanged("OutputVariable2");
         }
      }

      public ObservableDictionary<int, string> OutputVariable2Mode
      {
         get
         {
            if(outputVariable2Mode == null)
            {
               outputVariable2Mode = new ObservableDictionary<int, string>();
            }
            return outputVariable2Mode;
         }

         set
         {
            outputVariable2Mode = value;
            OnPropertyChanged("OutputVariable2Mode");
         }
      }

      public ObservableDictionary<int, string> InputUse
      {
         get { return inputUse; }
         set
         {
            inputUse = value;
            OnPropertyChanged("InputUse");
         }
      }

      public ObservableDictionary<int, string> IO2Useage
      {
         get { return io2Useage; }
         set
         {
            io2Useage = value;
            OnPropertyChanged("IO2Useage");
         }
      }

      public ObservableDictionary<string, string> AlarmModes
      {
         get { return alarmModes; }
         set
         {
            alarmModes = value;
            OnPropertyChanged("AlarmModes");
         }
      }

      #endregion

      #region Bound properties

      public int ConfigOPType
      {
         get { return configOPType; }
         set
         {
            configOPType = value;
            OnPropertyChanged("ConfigOPType");
         }
      }

      public int ConfigOutputVariable1Mode
      {
         get { return configOutputVariable1Mode; }
         set
         {
            configOutputVariable1Mode = value;
            OnPropertyChanged("ConfigOutputVariable1Mode");
         }
      }

      public int ConfigOutputVariable
      {
         get { return configOutputVariable; }
         set
         {
            configOutputVariable = value;

            // When IsMultiMode is false the flag is always false. When it is true, the flag is
            // false for codes 6 to 11 and for 14, and true otherwise. For example, code 3 gives
            // true, code 9 gives false, code 12 gives true and code 14 gives false.
            IsValidOutput1Selection = ((value >= 6 || !IsMultiMode) &&
                                       (value <= 11 || !IsMultiMode || value == 14)) ? false : true;
            OnPropertyChanged("ConfigOutputVariable");
         }
      }

      public int ConfigOutput2Variable
      {
         get { return configOutput2Variable; }
         set
         {
            configOutput2Variable = value;

            // Applies the same rule as output 1 to the second output variable.
            IsValidOutput2Selection = ((value >= 6 || !IsMultiMode) &&
                                       (value <= 11 || !IsMultiMode || value == 14)) ? false : true;
            OnPropertyChanged("ConfigOutput2Variable");
         }
      }
      
      public int ConfigOutputVariable2Mode
      {
         get { return configOutputVariable2Mode; }
         set
         {
            configOutputVariable2Mode = value;
            OnPropertyChanged("ConfigOutputVariable2Mode");
         }
      }

      public bool IsValidOutput1Selection
      {
         get
         {
            return isValidOutput1Selection;
         }

         set
         {
            isValidOutput1Selection = value;
            OnPropertyChanged("IsValidOutput1Selection");
         }
      }

      public bool IsValidOutput2Selection
      {
         get
         {
            return isValidOutput2Selection;
         }

         set
         {
            isValidOutput2Selection = value;
            OnPropertyChanged("IsValidOutput2Selection");
         }
      }

      /// <summary>
      /// False for the listed custom configurations, and for VS25ADBRIX only when its firmware
      /// string contains "HS0048". UpdateLanguages uses it to decide whether code 9 (material
      /// temperature) is offered for output 1.
      /// </summary>
      public bool HasAnalogueOutput2
      {
            get
            {
                if(InitialSensorConfiguration.CustomConfigs == Sensor.SensorConfig.HI0063 || InitialSensorConfiguration.CustomConfigs == Sensor.SensorConfig.HI0065
                    || InitialSensorConfiguration.CustomConfigs == Sensor.SensorConfig.HI0067 || InitialSensorConfiguration.CustomConfigs == Sensor.SensorConfig.HS0061
                    || InitialSensorConfiguration.CustomConfigs == Sensor.SensorConfig.HI0091
                    || (InitialSensorConfiguration.CustomConfigs == Sensor.SensorConfig.VS25ADBRIX && InitialSensorConfiguration.FirmwareVersion.Contains("HS0048")))
                {
                    return false;
                }

                return true;
            }
      }

		 /// <summary>
		 /// False only for the three listed custom configurations; true for every other sensor.
		 /// </summary>
		 public bool HasIO2
		 {
			 get
			 {
				 if (InitialSensorConfiguration.CustomConfigs == Sensor.SensorConfig.HI0063 || InitialSensorConfiguration.CustomConfigs == Sensor.SensorConfig.HI0065
					  || InitialSensorConfiguration.CustomConfigs == Sensor.SensorConfig.HS0061)
				 {
					 return false;
				 }

				 return true;
			 }
		 }

      public double ConfigOutputHighMoisture
      {
         get { return configOutputHighMoisture; }
         set
         {
            // Stored rounded to one decimal place, so 12.34 becomes 12.3. CanSave and CanDiscard
            // compare this rounded value with exact == against the initial configuration.
            configOutputHighMoisture = Math.Round(value, 1);
            OnPropertyChanged("ConfigOutputHighMoisture");
         }
      }

      public double ConfigOutputLowMoisture
      {
         get { return configOutputLowMoisture; }
         set
         {
            configOutputLowMoisture = Math.Round(value, 1);
            OnPropertyChanged("ConfigOutputLowMoisture");
         }
      }

      public int ConfigInputUse
      {
         get { return configInputUse; }
         set
         {
            configInputUse = value;
            OnPropertyChanged("ConfigInputUse");
         }
      }

      public int ConfigIO2Use
      {
         get { return configIO2Use; }
         set
         {
            configIO2Use = value;
            OnPropertyChanged("ConfigIO2Use");
         }
      }

      public string AlarmMode
      {
         get { return alarmMode; }
         set
         {
            // Null is stored as an empty string, so AlarmMode is never null after assignment.
            alarmMode = value ?? "";
            OnPropertyChanged("AlarmMode");
         }
      }

      public double ConfigMaterialTempHighAlarm
      {
         get { return configMaterialTempHighAlarm; }
         set
         {
            configMaterialTempHighAlarm = Math.Round(value, 1);
            OnPropertyChanged("ConfigMaterialTempHighAlarm");
         }
      }

      public double ConfigMaterialTempLowAlarm
      {
         get { return configMaterialTempLowAlarm; }
         set
         {
            configMaterialTempLowAlarm = Math.Round(value, 1);
            OnPropertyChanged("ConfigMaterialTempLowAlarm");
         }
      }

      #endregion

      #region Relay commands

      /// <summary>
      /// An offline connection can never save. Online, saving is allowed only when at least one
      /// edited value differs from InitialSensorConfiguration and the load worker is idle.
      /// </summary>
      public override bool CanSave
      {
         get
         {
            if (isOfflineConnection)
            {
               return false;
            }

            // && binds tighter than ||, so this reads as "all twelve values equal" or "load worker
            // busy". For example, if only ConfigInputUse changed from 0 to 1 and the worker is
            // idle, the condition is false and CanSave returns true.
            if (ConfigOPType == initialSensorConfiguration.ConfigOutputType &&
                ConfigOutputVariable == initialSensorConfiguration.ConfigOutputVariable &&
                ConfigOutputVariable1Mode == initialSensorConfiguration.ConfigOutput1VariableMode &&
                ConfigOutput2Variable == initialSensorConfiguration.ConfigOutput2Variable &&
                ConfigOutputVariable2Mode == initialSensorConfiguration.ConfigOutput2VariableMode &&
                ConfigOutputHighMoisture == initialSensorConfiguration.ConfigOutputHighMoisture &&
                ConfigOutputLowMoisture == initialSensorConfiguration.ConfigOutputLowMoisture &&
                ConfigInputUse == initialSensorConfiguration.ConfigInputUse &&
                ConfigIO2Use == initialSensorConfiguration.ConfigIO2Use &&
                ConfigMaterialTempHighAlarm == initialSensorConfiguration.ConfigMaterialTempHighAlarm &&
                AlarmMode == initialSensorConfiguration.AlarmMode &&
                ConfigMaterialTempLowAlarm == initialSensorConfiguration.ConfigMaterialTempLowAlarm ||
                loadSensorWorker.IsBusy)
            {
               return false;
            }

            return true;
         }
      }

      /// <summary>
      /// Uses exactly the same test as CanSave: discarding is possible only online, with at least
      /// one changed value and an idle load worker.
      /// </summary>
      public override bool CanDiscard
      {
         get
         {
            if (isOfflineConnection)
            {
               return false;
            }

            if (ConfigOPType == initialSensorConfiguration.ConfigOutputType &&
                ConfigOutputVariable == initialSensorConfiguration.ConfigOutputVariable &&
                ConfigOutputVariable1Mode == initialSensorConfiguration.ConfigOutput1VariableMode &&
                ConfigOutput2Variable == initialSensorConfiguration.ConfigOutput2Variable &&
                ConfigOutputVariable2Mode == initialSensorConfiguration.ConfigOutput2VariableMode &&
                ConfigOutputHighMoisture == initialSensorConfiguration.ConfigOutputHighMoisture &&
                ConfigOutputLowMoisture == initialSensorConfiguration.ConfigOutputLowMoisture &&
                ConfigInputUse == initialSensorConfiguration.ConfigInputUse &&
                ConfigIO2Use == initialSensorConfiguration.ConfigIO2Use &&
                ConfigMaterialTempHighAlarm == initialSensorConfiguration.ConfigMaterialTempHighAlarm &&
                AlarmMode == initialSensorConfiguration.AlarmMode &&
                ConfigMaterialTempLowAlarm == initialSensorConfiguration.ConfigMaterialTempLowAlarm ||
                loadSensorWorker.IsBusy)
            {
               return false;
            }

            return true;
         }
      }
      #endregion

      #region Helper methods

      /// <summary>
      /// Writes the twelve edited values into the caller's configuration. It changes neither
      /// InitialSensorConfiguration nor the sensor, and it starts no save.
      /// </summary>
      public void GetCurrentParameters(ref SensorConfiguration configToUpdate)
      {
         configToUpdate.ConfigOutputType = ConfigOPType;
         configToUpdate.ConfigOutputVariable = ConfigOutputVariable;
         configToUpdate.ConfigOutput1VariableMode = ConfigOutputVariable1Mode;
         configToUpdate.ConfigOutput2Variable = ConfigOutput2Variable;
         configToUpdate.ConfigOutput2VariableMode = ConfigOutputVariable2Mode;
         configToUpdate.ConfigOutputHighMoisture = ConfigOutputHighMoisture;
         configToUpdate.ConfigOutputLowMoisture = ConfigOutputLowMoisture;
         configToUpdate.ConfigInputUse = ConfigInputUse;
         configToUpdate.ConfigIO2Use = ConfigIO2Use;
         configToUpdate.ConfigMaterialTempHighAlarm = ConfigMaterialTempHighAlarm;
         configToUpdate.ConfigMaterialTempLowAlarm = ConfigMaterialTempLowAlarm;
         configToUpdate.AlarmMode = AlarmMode;
      }

		/// <summary>
		/// Rebuilds every option list in CultureManager.UICulture. Which codes appear depends on
		/// several checks: whether the sensor is Brix-only or multi-mode, HasAnalogueOutput2, the
		/// HS0102 firmware version, the custom configuration, and the access level. Because it ends
		/// with DiscardConfiguration, any unsaved edits are replaced by the stored values.
		/// </summary>
		public override void UpdateLanguages()
		{
			OutputType.Clear();
			OutputVariable1.Clear();
			OutputVariable1Mode.Clear();
			OutputVariable2.Clear();
			OutputVariable2Mode.Clear();
			InputUse.Clear();
			IO2Useage.Clear();
			AlarmModes.Clear();
			OutputType.Add(0, rm.GetString("ConfigOutputType_FourToTwentymA", CultureManager.UICulture));
			OutputType.Add(1, rm.GetString("ConfigOutputType_ZeroToTwenty", CultureManager.UICulture));

			// Brix-only sensors are not offered the moisture codes 0 to 2, for either output.
			if (!InitialSensorConfiguration.IsBrixOnly())
			{
				 OutputVariable1.Add(0, rm.GetString("ConfigOutputVariable_RawMoisture", CultureManager.UICulture));
				 OutputVariable1.Add(1, rm.GetString("ConfigOutputVariable_FilteredMoisture", CultureManager.UICulture));
				 OutputVariable1.Add(2, rm.GetString("ConfigOutputVariable_AverageMoisture", CultureManager.UICulture));
			}
			OutputVariable1.Add(3, rm.GetString("ConfigOutputVariable_RawUnscaled", CultureManager.UICulture));
			OutputVariable1.Add(4, rm.GetString("ConfigOutputVariable_FilteredUnscaled", CultureManager.UICulture));
			OutputVariable1.Add(5, rm.GetString("ConfigOutputVariable_AverageUnscaled", CultureManager.UICulture));

			AlarmModes.Add("F", rm.GetString("ConfigMeasurementMode_ModeF", CultureManager.UICulture));

			// The V and E alarm modes are offered only to multi-mode sensors; F and the legacy
			// entry are always present.
			if (InitialSensorConfiguration.IsMultiMode())
			{
				 AlarmModes.Add("V", rm.GetString("ConfigMeasurementMode_ModeV", CultureManager.UICulture));
				 AlarmModes.Add("E", rm.GetString("ConfigMeasurementMode_ModeE", CultureManager.UICulture));
			}

			AlarmModes.Add("", rm.GetString("LegacyText", CultureManager.UICulture));

			if (HasAnalogueOutput2)
			{
				 OutputVariable1.Add(9, rm.GetString("ConfigOutputVariable_MaterialTemperature", CultureManager.UICulture));
			}

			// The single & evaluates both sides, so the firmware number is read even when the
			// sensor is not an HS0102. Code 14 needs firmware above 1.07, so 1.08 qualifies and
			// 1.07 does not.
			if ((InitialSensorConfiguration.IsHS0102() & InitialSensorConfiguration.GetFirmwareVersionNumber() > 1.07))
			{
				 OutputVariable1.Add(14, rm.GetString("ElectronicsTemperatureText", CultureManager.UICulture));
			}

			OutputVariable1Mode.Add(0, rm.GetString("ConfigMeasurementMode_ModeF", CultureManager.UICulture));

			if (IsMultiMode)
			{
				 OutputVariable1Mode.Add(2, rm.GetString("ConfigMeasurementMode_ModeV", CultureManager.UICulture));
				 OutputVariable1Mode.Add(3, rm.GetString("ConfigMeasurementMode_ModeE", CultureManager.UICulture));
			}

			// Mode code -1 (legacy) is added after the F, V and E modes, in both mode lists.
			OutputVariable1Mode.Add(-1, rm.GetString("ConfigMeasurementMode_Legacy", CultureManager.UICulture));

			if (!InitialSensorConfiguration.IsBrixOnly())
			{
				 OutputVariable2.Add(0, rm.GetString("ConfigOutputVariable_RawMoisture", CultureManager.UICulture));
				 OutputVariable2.Add(1, rm.GetString("ConfigOutputVariable_FilteredMoisture", CultureManager.UICulture));
				 OutputVariable2.Add(2, rm.GetString("ConfigOutputVariable_AverageMoisture", CultureManager.UICulture));
			}
			OutputVariable2.Add(3, rm.GetString("ConfigOutputVariable_RawUnscaled", CultureManager.UICulture));
			OutputVariable2.Add(4, rm.GetString("ConfigOutputVariable_FilteredUnscaled", CultureManager.UICulture));
			OutputVariable2.Add(5, rm.GetString("ConfigOutputVariable_AverageUnscaled", CultureManager.UICulture));
			// Unlike output 1, output 2 always offers code 9, whatever HasAnalogueOutput2 returns.
			OutputVariable2.Add(9, rm.GetString("ConfigOutputVariable_MaterialTemperature", CultureManager.UICulture));

			if ((InitialSensorConfiguration.IsHS0102() & InitialSensorConfiguration.GetFirmwareVersionNumber() > 1.07))
			{
				 OutputVariable2.Add(14, rm.GetString("ElectronicsTemperatureText", CultureManager.UICulture));
			}

			OutputVariable2Mode.Add(0, rm.GetString("ConfigMeasurementMode_ModeF", CultureManager.UICulture));

			if (IsMultiMode)
			{
				 OutputVariable2Mode.Add(2, rm.GetString("ConfigMeasurementMode_ModeV", CultureManager.UICulture));
				 OutputVariable2Mode.Add(3, rm.GetString("ConfigMeasurementMode_ModeE", CultureManager.UICulture));
			}

			OutputVariable2Mode.Add(-1, rm.GetString("ConfigMeasurementMode_Legacy", CultureManager.UICulture));

			InputUse.Add(0, rm.GetString("DigitalInputUsage_Unused", CultureManager.UICulture));
			InputUse.Add(1, rm.GetString("DigitalInputUsage_AverageHold", CultureManager.UICulture));
			InputUse.Add(2, rm.GetString("DigitalInputUsage_MoistureTemperature", CultureManager.UICulture));

			// The filter include input use (code 5) needs HS0102 firmware strictly above 1.11, a
			// higher threshold than the 1.07 used for code 14.
			if (InitialSensorConfiguration.IsHS0102() & InitialSensorConfiguration.GetFirmwareVersionNumber() > 1.11)
			{
				 InputUse.Add(5, rm.GetString("DigitalInputUsage_FilterInclude", CultureManager.UICulture));
			}

			IO2Useage.Add(0, rm.GetString("IO2Usage_Unused", CultureManager.UICulture));
			IO2Useage.Add(1, rm.GetString("IO2Usage_MoistureTemperature", CultureManager.UICulture));
			IO2Useage.Add(2, rm.GetString("IO2Usage_BinEmpty", CultureManager.UICulture));
			IO2Useage.Add(3, rm.GetString("IO2Usage_DataInvalid", CultureManager.UICulture));
			IO2Useage.Add(4, rm.GetString("IO2Usage_ProbeOK", CultureManager.UICulture));

			// Developer access or higher adds modes A and I. This must run after the Clear calls
			// above, because UpdateAccessLevel adds entries without clearing.
			if (UserAccessLevel >= AccessLevel.DEVELOPER)
			{
				 UpdateAccessLevel();
			}

			// The Brix output code 7 is offered on both outputs for the listed Brix custom
			// configurations.
			if (InitialSensorConfiguration.CustomConfigs == Sensor.SensorConfig.VS25ADBRIX || InitialSensorConfiguration.CustomConfigs == Sensor.SensorConfig.VS25ADBRIXRB ||
				 InitialSensorConfiguration.CustomConfigs == Sensor.SensorConfig.VS30RF_BRIX || InitialSensorConfiguration.CustomConfigs == Sensor.SensorConfig.VS30RF_BRIX_RB ||
				 InitialSensorConfiguration.CustomConfigs == Sensor.SensorConfig.VR9025BRIX || InitialSensorConfiguration.CustomConfigs == Sensor.SensorConfig.VR9025BRIXRB ||
				 InitialSensorConfiguration.CustomConfigs == Sensor.SensorConfig.VS30RF_BRIX_RB)
			{
				 OutputVariable1.Add(7, rm.GetString("ConfigOutputVariable_Brix", CultureManager.UICulture));
				 OutputVariable2.Add(7, rm.GetString("ConfigOutputVariable_Brix", CultureManager.UICulture));
			}

			if (InitialSensorConfiguration.CustomConfigs == Sensor.SensorConfig.VR25NDRGBDPLUS || InitialSensorConfiguration.CustomConfigs == Sensor.SensorConfig.VR25NDRGBDPLUSBS)
			{
				 InputUse.Add(4, rm.GetString("DigitalInputUsage_MeasureStart", CultureManager.UICulture));
				 IO2Useage.Add(5, rm.GetString("IO2Usage_VibratorControl", CultureManager.UICulture));
			}

			// HS0102 sensors get the mixer sync input and IO2 codes 6 to 8, plus code 9 on
			// firmware above 1.11. Any other sensor instead gets output type 2 (compatibility
			// mode).
			if (IsHS0102)
			{
				 InputUse.Add(3, rm.GetString("DigitalInputUsage_MixerSync", CultureManager.UICulture));
				 IO2Useage.Add(6, rm.GetString("IO2Usage_MaterialTemperatureAlarm", CultureManager.UICulture));
				 IO2Useage.Add(7, rm.GetString("IO2Usage_AutoTrackStable", CultureManager.UICulture));
				 IO2Useage.Add(8, rm.GetString("IO2Usage_CalibrationOutOfRange", CultureManager.UICulture));

				 if (InitialSensorConfiguration.IsHS0102() & InitialSensorConfiguration.GetFirmwareVersionNumber() > 1.11)
				 {
						IO2Useage.Add(9, rm.GetString("DigitalInputUsage_AverageHold", CultureManager.UICulture));
				 }
			}
			else
			{
				 OutputType.Add(2, rm.GetString("ConfigOutputType_CompatibilityMode", CultureManager.UICulture));
			}

			// Codes 10 and 11 go to both outputs for the listed custom configurations and for
			// multi-mode sensors. Codes 12 and 13 are added in either branch for HS0102 sensors
			// that are not Brix-only, and only once in each case.
			if (InitialSensorConfiguration.CustomConfigs == Sensor.SensorConfig.VR25RFA
				|| InitialSensorConfiguration.CustomConfigs == Sensor.SensorConfig.VR25NDRGBD
				|| InitialSensorConfiguration.CustomConfigs == Sensor.SensorConfig.VR25NDRGBDBS
				 || InitialSensorConfiguration.CustomConfigs == Sensor.SensorConfig.VR9025BRIX
				 || IsMultiMode)
			{
				 OutputVariable1.Add(10, rm.GetString("ConfigOutputVariable_RawUnscaled2", CultureManager.UICulture));
				 OutputVariable1.Add(11, rm.GetString("ConfigOutputVariable_FilteredUnscaled2", CultureManager.UICulture));

				 OutputVariable2.Add(10, rm.GetString("ConfigOutputVariable_RawUnscaled2", CultureManager.UICulture));
				 OutputVariable2.Add(11, rm.GetString("ConfigOutputVariable_FilteredUnscaled2", CultureManager.UICulture));

				 if (IsHS0102 && !InitialSensorConfiguration.IsBrixOnly())
				 {
						OutputVariable1.Add(12, rm.GetString("ConfigOutputVariable_AutoTrackValue", CultureManager.UICulture));
						OutputVariable1.Add(13, rm.GetString("ConfigOutputVariable_AutoTrackDeviation", CultureManager.UICulture));

						OutputVariable2.Add(12, rm.GetString("ConfigOutputVariable_AutoTrackValue", CultureManager.UICulture));
						OutputVariable2.Add(13, rm.GetString("ConfigOutputVariable_AutoTrackDeviation", CultureManager.UICulture));
				 }
			}
			else if (IsHS0102 && !InitialSensorConfiguration.IsBrixOnly())
			{
				 OutputVariable1.Add(12, rm.GetString("ConfigOutputVariable_AutoTrackValue", CultureManager.UICulture));
				 OutputVariable1.Add(13, rm.GetString("ConfigOutputVariable_AutoTrackDeviation", CultureManager.UICulture));

				 OutputVariable2.Add(12, rm.GetString("ConfigOutputVariable_AutoTrackValue", CultureManager.UICulture));
				 OutputVariable2.Add(13, rm.GetString("ConfigOutputVariable_AutoTrackDeviation", CultureManager.UICulture));
			}

			// The labels follow the stored output variable, not the edited ConfigOutputVariable,
			// so picking Brix in the view does not change them until the configuration is saved
			// and reloaded.
			if (InitialSensorConfiguration.ConfigOutputVariable == 7)
			{
				OutputHighText = rm.GetString("BrixHighText", CultureManager.UICulture);
				OutputLowText = rm.GetString("BrixLowText", CultureManager.UICulture);
			}
			else
			{
				OutputHighText = rm.GetString("MoistureHighText", CultureManager.UICulture);
				OutputLowText = rm.GetString("MoistureLowText", CultureManager.UICulture);
			}

			// Reloading the edited values after the lists are rebuilt lets the selectors match the
			// stored codes against the new entries. It also drops any pending edits.
			DiscardConfiguration();
		}

		/// <summary>
		/// Adds the developer modes A (1) and I (4) to both output mode lists. It relies on
		/// UpdateLanguages having just cleared those lists.
		/// </summary>
		public override void UpdateAccessLevel()
		{
			OutputVariable1Mode.Add(1, rm.GetString("ConfigMeasurementMode_ModeA", CultureManager.UICulture));
			OutputVariable1Mode.Add(4, rm.GetString("ConfigMeasurementMode_ModeI", CultureManager.UICulture));

			OutputVariable2Mode.Add(1, rm.GetString("ConfigMeasurementMode_ModeA", CultureManager.UICulture));
			OutputVariable2Mode.Add(4, rm.GetString("ConfigMeasurementMode_ModeI", CultureManager.UICulture));
		}


		/// <summary>
		/// The base save runs first. The edits are then copied into InitialSensorConfiguration,
		/// which makes CanSave and CanDiscard return false until the user changes something again.
		/// </summary>
		public override void SaveConfiguration()
		{
			base.SaveConfiguration();

			InitialSensorConfiguration.ConfigOutputType = ConfigOPType;
			InitialSensorConfiguration.ConfigOutputVariable = ConfigOutputVariable;

			InitialSensorConfiguration.ConfigOutput1VariableMode = ConfigOutputVariable1Mode;

			InitialSensorConfiguration.ConfigOutput2Variable = ConfigOutput2Variable;

			InitialSensorConfiguration.ConfigOutput2VariableMode = ConfigOutputVariable2Mode;

			InitialSensorConfiguration.ConfigOutputHighMoisture = ConfigOutputHighMoisture;
			InitialSensorConfiguration.ConfigOutputLowMoisture = ConfigOutputLowMoisture;
			InitialSensorConfiguration.ConfigInputUse = ConfigInputUse;
			InitialSensorConfiguration.ConfigIO2Use = ConfigIO2Use;
			InitialSensorConfiguration.ConfigMaterialTempHighAlarm = ConfigMaterialTempHighAlarm;
			InitialSensorConfiguration.ConfigMaterialTempLowAlarm = ConfigMaterialTempLowAlarm;
			InitialSensorConfiguration.AlarmMode = AlarmMode;

			// Online, the save worker writes to the sensor and the database. If it is already
			// running, no new run starts, even though the edited values are already in
			// InitialSensorConfiguration. Offline, the new configuration is only broadcast to the
			// mediator.
			if (!isOfflineConnection)
			{
				if (!saveSensorWorker.IsBusy)
				{
					saveSensorWorker.RunWorkerAsync();
				}
			}
			else
			{
				MediatorProperty.NotifyColleagues("UpdateSensorConfigIORequest", initialSensorConfiguration);
			}
		}

		/// <summary>
		/// Unless the session is offline and read-only, the stored configuration is first written
		/// to the database through UpdateIO. Each assignment below then goes through its property
		/// setter, which raises change notifications, rounds the doubles and recomputes the two
		/// validity flags.
		/// </summary>
		public override void DiscardConfiguration()
		{
			if (!IsOffline || IsEdittable)
			{
				dataProxy.UpdateIO(InitialSensorConfiguration);
			}

			ConfigOPType = InitialSensorConfiguration.ConfigOutputType;
			ConfigOutputVariable = InitialSensorConfiguration.ConfigOutputVariable;
			ConfigOutput2Variable = InitialSensorConfiguration.ConfigOutput2Variable;
			ConfigOutputVariable1Mode = InitialSensorConfiguration.ConfigOutput1VariableMode;
			ConfigOutputVariable2Mode = InitialSensorConfiguration.ConfigOutput2VariableMode;
			ConfigOutputHighMoisture = InitialSensorConfiguration.ConfigOutputHighMoisture;
			ConfigOutputLowMoisture = InitialSensorConfiguration.ConfigOutputLowMoisture;
			ConfigInputUse = InitialSensorConfiguration.ConfigInputUse;
			ConfigIO2Use = InitialSensorConfiguration.ConfigIO2Use;
			ConfigMaterialTempHighAlarm = InitialSensorConfiguration.ConfigMaterialTempHighAlarm;
			ConfigMaterialTempLowAlarm = InitialSensorConfiguration.ConfigMaterialTempLowAlarm;
			AlarmMode = InitialSensorConfiguration.AlarmMode;
		}
      #endregion

      #region Event handlers

      /// <summary>
      /// Runs on the worker's background thread. Online, the proxy fills initialSensorConfiguration
      /// by reference from the sensor. Offline, the configuration is left as it is. The argument is
      /// passed through as the result.
      /// </summary>
      public override void loadSensorWorker_DoWork(object sender, DoWorkEventArgs e)
      {
         if (!isOfflineConnection)
         {
            sensorProxy.GetSensorIOConfiguration(ref initialSensorConfiguration);
         }

         e.Result = e.Argument;
      }

		/// <summary>
		/// Runs after the load finishes. It sets the limit labels from the freshly read output
		/// variable (7 means Brix) before the base completion runs. It then broadcasts the
		/// configuration so that matching view models reload it.
		/// </summary>
		public override void loadSensorWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (InitialSensorConfiguration.ConfigOutputVariable == 7)
			{
				OutputHighText = rm.GetString("BrixHighText", CultureManager.UICulture);
				OutputLowText = rm.GetString("BrixLowText", CultureManager.UICulture);
			}
			else
			{
				OutputHighText = rm.GetString("MoistureHighText", CultureManager.UICulture);
				OutputLowText = rm.GetString("MoistureLowText", CultureManager.UICulture);
			}

			base.loadSensorWorker_RunWorkerCompleted(sender, e);
            MediatorProperty.NotifyColleagues("UpdateSensorConfigIORequest", initialSensorConfiguration);
		}

      /// <summary>
      /// Receives the message name that SaveConfiguration and both worker completion handlers send,
      /// with a SensorConfiguration as its parameter.
      /// </summary>
      [MediatorMessageSink("UpdateSensorConfigIORequest", ParameterType = typeof(SensorConfiguration))]
      public void UpdateSensorConfigIORequest(SensorConfiguration nodeToUpdate)
      {
         // Messages about other sensors are ignored. A matching one replaces the loaded
         // configuration with the database copy, or with the message's configuration if the
         // database has no record, and then discards the edits.
         if (InitialSensorConfiguration.ID == nodeToUpdate.ID)
         {
            InitialSensorConfiguration = dataProxy.GetSensorConfig(nodeToUpdate.ID) ?? nodeToUpdate;
            // Besides refreshing the edited values, this writes the configuration back to the
            // database through UpdateIO whenever the session is online or editable.
            DiscardConfiguration();
         }
      }

      /// <summary>
      /// The sensor is written before the database. If the sensor call throws, the database update
      /// does not run, and the worker reports the exception to its completion handler.
      /// </summary>
      public override void saveSensorWorker_DoWork(object sender, DoWorkEventArgs e)
      {
         sensorProxy.SetSensorIOConfiguration(InitialSensorConfiguration);
         dataProxy.UpdateIO(initialSensorConfiguration);
      }

		/// <summary>
		/// After the base completion, the load worker reads the configuration back from the sensor,
		/// so the view shows what the device accepted. The broadcast then tells matching view
		/// models to reload.
		/// </summary>
		public override void saveSensorWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			base.saveSensorWorker_RunWorkerCompleted(sender, e);

			loadSensorWorker.RunWorkerAsync();
            MediatorProperty.NotifyColleagues("UpdateSensorConfigIORequest", initialSensorConfiguration);
		}
      #endregion
   }
}
