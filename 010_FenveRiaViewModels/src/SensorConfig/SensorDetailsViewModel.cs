/*
 * Backs one sensor's details panel: it copies the name, address, firmware, secondary protocol
 * (modbus) settings and owning company and site out of the initial sensor configuration into
 * bindable properties, compares them with that configuration to enable Save and Discard, and
 * writes changes to the sensor proxy and the database. Three BackgroundWorkers run the firmware
 * upgrade, backup to an XML file and restore from an XML file off the UI thread, and send dialogs
 * and property changes back through the application dispatcher. Progress from the workers and from
 * the backup helper feeds the progress properties, and BackupOrRestoreInProgress gates most
 * command CanExecute predicates. Mediator messages keep the company and site lists in step with
 * the navigation tree. Local-machine and local-connection names are matched against every
 * supported language so they can be redisplayed in the current UI language.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;

using MVVMFramework;
using SensorClass;
using Dalvevio.Math;
using FenveRia.ViewModels.SensorNetworkServiceProxy;
using FenveRia.ViewModels.DatabasePersistenceService;
using SensorCommunication.Contracts;
using FenveRia.Contracts;
using System.Reflection;
using System.Security.Permissions;
using System.ComponentModel;
using DrWPF.Windows.Data;
using FenveRia.ViewModels.Database;
using FenveRia.ViewModels.Helpers;
using FenveRia.ViewModels.NavigationTreeView;
using System.Resources;
using System.Threading;
using HydroLinkProtocol;
using Microsoft.Win32;
using System.IO;
using System.Xml;
using System.Diagnostics;

using System.Globalization;
using System.Windows.Threading;
using System.Xml.Linq;
using Ionic.Zip;
using System.Collections.ObjectModel;
using SensorCommunication.Contracts.Resources;
using Infralution.Localization.Wpf;
using SensorCommunication.Contracts.Resources.SensorEnums;

namespace FenveRia.ViewModels.SensorConfig
{
    #region Provides a view model for the Sensors Configuration 
    /// <summary>
    /// Provides a view model for the Sensors Configuration 
    /// </summary>
    public class SensorDetailsViewModel : SensorConfigViewModelBase, IDataErrorInfo
    {
        #region Declarations

        private string sensorName;
        private Int32 sensorAddress;
        private string networkAddress;
        private string firmwareVersion;

        private RelayCommand upgradeFirmwareCommand;
        private RelayCommand backupCommand;
        private RelayCommand restoreCommand;

        private ObservableCollection<Site> sites;
        private ObservableCollection<Company> companies;
        private Company selectedCompany;
        /// <summary>
        /// Baseline company, set after construction, after each save and on offline reloads;
        /// CanSave and CanDiscard compare SelectedCompany.ID against it, and DiscardConfiguration
        /// reselects it.
        /// </summary>
        private Company initialCompany;
        private Site selectedSite;
        /// <summary>
        /// Baseline site paired with initialCompany; DiscardConfiguration matches it by ID in the
        /// reloaded Sites list.
        /// </summary>
        private Site initialSite;

        private BackgroundWorker bgwUpgradeSensor;
        private BackgroundWorker bgwBackupSensor;
        private BackgroundWorker bgwRestoreSensor;

        /// <summary>
        /// Static, so every constructor call replaces the one manager that all instances share.
        /// </summary>
        private static ResourceManager sensorClassRM;

        /// <summary>
        /// Localized strings for this view model; the static BackupFileDialog and the local-name
        /// checks read it as well.
        /// </summary>
        private static ResourceManager rm = new ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", Assembly.GetExecutingAssembly());
        /// <summary>
        /// Backup helper built in the constructor with either the database proxy (offline) or the
        /// sensor network proxy (online) and null for the other.
        /// </summary>
        SensorConfigurationBackup backup;

        //modbus-tcp
        private bool hasModbus;
        private Int32 modbusAddress;
        /// <summary>
        /// Keys are the values stored in ConfigSecondaryProtocol and values are the labels shown;
        /// only keys 0 and 2 are offered.
        /// </summary>
        private ObservableDictionary<int, string> modbusEnableOptions;
        private ObservableDictionary<int, string> modbusBaudOptions;
        private ObservableDictionary<int, string> modbusSetupOptions;

        private bool hasFlashBackupRestore;
        private string sensorProductType;
        private string sensorID;

        //iHub configuration
        private Int32 configSecondaryProtocol;
        private Int32 configSecondaryProtocolBaudRate;
        private Int32 configSecondaryProtocolParity;

        //upgrading
        private Int32 upgradeSensorProgress;
        private bool backupInProgress;
        private Int32 backupSensorProgress;
        private bool restoreInprogress;
        /// <summary>
        /// Combined flag that the command predicates read; it is cleared only when neither the
        /// backup nor the restore worker is still running.
        /// </summary>
        private bool backupOrResotoreInProgress;
        private Int32 restoreSensorProgress;
        private string upgradeMessage;
        /// <summary>
        /// Set when an upgrade worker starts and cleared by its completion handler.
        /// </summary>
        private bool isUpgrading;

        //UI
        private bool hasProductType;

        #endregion
        
        #region Constructor


        /// <summary>
        /// Initializes an instance of the SensorDetailsViewModel
        /// </summary>
        /// <param name="Sensor">The SensorConfigurationBase to edit</param>
        public SensorDetailsViewModel(Guid SiteID, string EndpointAddress, SensorConfiguration Sensor, DataPersistenceClient DatabaseProxy, SensorNetworkServiceClient SensorNetworkProxy, bool IsOfflineConnection, bool isEdittable)
            : base(SiteID, EndpointAddress, Sensor, DatabaseProxy, SensorNetworkProxy, IsOfflineConnection, isEdittable)
        {
            // Loaded from the SensorClass assembly by name; because the field is static, the most
            // recently constructed instance decides which manager all instances use.
            sensorClassRM = new System.Resources.ResourceManager("SensorClass.LanguageFolder.LanguageStrings", Assembly.Load("SensorClass"));

            // Without an endpoint NetworkAddress stays null, and the later GetSensorInfo calls
            // pass it on unchanged.
            if (EndpointAddress != null)
            {
                NetworkAddress = EndpointAddress;
 
            }

            // Values come from the base's initial configuration; the SensorAddress setter also
            // moves the old address into LastSensorAddress, which the constructor overwrites again
            // near its end.
            SensorName = initialSensorConfiguration.SensorName;
            SensorAddress = initialSensorConfiguration.SensorAddress;
            FirmwareVersion = initialSensorConfiguration.FirmwareVersion;

            //determine whether this sensor needs modbus fields
          

            try
            {
                // Modbus fields are shown only when IsHS0102 is true and the parsed firmware
                // version number is at least 1.11; for example 1.10 leaves HasModbus false. Any
                // exception while parsing the version also gives false.
                if ((InitialSensorConfiguration.IsHS0102() & InitialSensorConfiguration.GetFirmwareVersionNumber() >= 1.11))
                {
                    HasModbus = true;
                }
                else
                {
                    HasModbus = false;
                }

            }
            catch
            {
                HasModbus = false;
            }

            //generate enables for combobox
            ModbusEnableOptions = new ObservableDictionary<int, string>();
            // Labels are looked up once here in the UI culture current at construction;
            // UpdateLanguages does not rebuild these dictionaries.
            ModbusEnableOptions.Add(0, rm.GetString("SecondaryProtocolAText", CultureManager.UICulture));
            ModbusEnableOptions.Add(2, rm.GetString("SecondaryProtocolBText", CultureManager.UICulture));

            ModbusBaudOptions = new ObservableDictionary<int, string>();
            // Index-to-label map for the baud rate choice; for example index 3 shows 19200 and
            // index 6 shows 115200.
            ModbusBaudOptions.Add(0, "2400");
            ModbusBaudOptions.Add(1, "4800");
            ModbusBaudOptions.Add(2, "9600");
            ModbusBaudOptions.Add(3, "19200");
            ModbusBaudOptions.Add(4, "38400");
            ModbusBaudOptions.Add(5, "57600");
            ModbusBaudOptions.Add(6, "115200");

            ModbusSetupOptions = new ObservableDictionary<int, string>();
            // Four localized setup choices keyed 0 to 3, resolved once like the enable options.
            ModbusSetupOptions.Add(0, rm.GetString("ModbusSetupAText", CultureManager.UICulture));
            ModbusSetupOptions.Add(1, rm.GetString("ModbusSetupBText", CultureManager.UICulture));
            ModbusSetupOptions.Add(2, rm.GetString("ModbusSetupCText", CultureManager.UICulture));
            ModbusSetupOptions.Add(3, rm.GetString("ModbusSetupDText", CultureManager.UICulture));

            SensorID = initialSensorConfiguration.ID;

            // Companies come straight from the database; Sites starts empty and is filled once the
            // sensor's site is known further down.
            Companies = new ObservableCollection<Company>(dataProxy.GetAllCompanies());
            Sites = new ObservableCollection<Site>();

            // These go through the setters, so the SelectedCompany setter's site reload runs for
            // this empty company before the real company is looked up below.
            SelectedCompany = new Company();
            SelectedSite = new Site();

            // Offline the helper is given only the database proxy and online only the sensor
            // network proxy; BackupSensorToFile's worker assigns SensorProxy again before writing.
            if (IsOfflineConnection)
            {
                backup = new SensorConfigurationBackup(null, DatabaseProxy);
            }
            else
            {
                backup = new SensorConfigurationBackup(SensorNetworkProxy, null);
            }

            // Progress reported by the helper is forwarded to BackupSensorProgress through the
            // dispatcher by backup_BackupProgressUpdated.
            backup.BackupProgressUpdated += new EventHandler<BackupUpdateEventArgs>(backup_BackupProgressUpdated);

            //upgrade sensor firmware
            UpgradeMessage = string.Empty;
            // Each of the three workers reports progress and accepts cancellation; each start
            // method checks only its own worker's IsBusy, so an upgrade, a backup and a restore
            // are guarded independently.
            bgwUpgradeSensor = new BackgroundWorker();
            bgwUpgradeSensor.WorkerSupportsCancellation = true;
            bgwUpgradeSensor.WorkerReportsProgress = true;
            bgwUpgradeSensor.DoWork += new DoWorkEventHandler(bgwUpgradeSensor_DoWork);
            bgwUpgradeSensor.ProgressChanged += new ProgressChangedEventHandler(bgwUpgradeSensor_ProgressChanged);
            bgwUpgradeSensor.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgwUpgradeSensor_RunWorkerCompleted);

            RestoreSensorProgress = 0;
            bgwRestoreSensor = new BackgroundWorker();
            bgwRestoreSensor.WorkerSupportsCancellation = true;
            bgwRestoreSensor.WorkerReportsProgress = true;
            bgwRestoreSensor.DoWork += new DoWorkEventHandler(bgwRestoreSensor_DoWork);
            bgwRestoreSensor.ProgressChanged += new ProgressChangedEventHandler(bgwRestoreSensor_ProgressChanged);
            bgwRestoreSensor.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgwRestoreSensor_RunWorkerCompleted);

            BackupSensorProgress = 0;
            bgwBackupSensor = new BackgroundWorker();
            bgwBackupSensor.WorkerSupportsCancellation = true;
            bgwBackupSensor.WorkerReportsProgress = true;
            bgwBackupSensor.DoWork += new DoWorkEventHandler(bgwBackupSensor_DoWork);
            bgwBackupSensor.ProgressChanged += new ProgressChangedEventHandler(bgwBackupSensor_ProgressChanged);
            bgwBackupSensor.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgwBackupSensor_RunWorkerCompleted);

            //get site details
            Guid siteForSensor;

            // A failed lookup is treated the same as a sensor with no site, represented by the
            // empty Guid.
            try
            {
                siteForSensor = dataProxy.GetSiteIDForSensor(Sensor.ID);
            }
            catch
            {
                siteForSensor = new Guid();
            }

            Site sensorSite;
            // With no stored site for the sensor, the site the panel was opened for is used
            // instead.
            if (siteForSensor == new Guid())
            {
                sensorSite = dataProxy.GetSiteByID(SiteID);
            }
            else
            {
                sensorSite = dataProxy.GetSiteByID(siteForSensor);
            }

            // The resolved site goes into the base's siteID, which can differ from the SiteID
            // argument when the database knows another site for this sensor.
            siteID = sensorSite.ID;

            // Setting SelectedCompany reloads Sites through its setter; Sites is then replaced
            // with a fresh query for that company and the sensor's site is matched by ID.
            SelectedCompany = Companies.Where(x => x.ID == sensorSite.CompanyID).FirstOrDefault();
            Sites = new ObservableCollection<Site>(dataProxy.GetCompanySites(SelectedCompany.CompanyName));
            SelectedSite = Sites.Where(x => x.ID == siteID).FirstOrDefault();

            // These become the baseline for CanSave and CanDiscard and what DiscardConfiguration
            // restores.
            initialCompany = SelectedCompany;
            initialSite = SelectedSite;
            // Resets LastSensorAddress to the stored address, replacing the value the
            // SensorAddress setter left above.
            LastSensorAddress = initialSensorConfiguration.SensorAddress;

            // UpdateLanguages localizes local-machine and local-connection names first;
            // DiscardConfiguration then reselects the initial company and site and loads product
            // type and secondary protocol fields.
            UpdateLanguages();
            DiscardConfiguration();
        }

        #endregion

        #region Update Language
        public override void UpdateLanguages()
        {
            // Runs synchronously on the UI thread because it edits bound collections and
            // properties; Invoke blocks the caller until the body finishes.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                // Flash backup and restore are offered only for these custom configurations or for
                // mode-restricted or multi-mode sensors, and then only when the firmware string is
                // present and does not contain the excluded tag tested below.
                if (initialSensorConfiguration.CustomConfigs == SensorClass.Sensor.SensorConfig.SEN_CF_MODE_RSTRCT
                    || initialSensorConfiguration.CustomConfigs == SensorClass.Sensor.SensorConfig.SEN_CF_HTW_MODE
                    || initialSensorConfiguration.CustomConfigs == SensorClass.Sensor.SensorConfig.SEN_CF_MODEL_6
                    || initialSensorConfiguration.CustomConfigs == SensorClass.Sensor.SensorConfig.SEN_MODEL_54
                    || initialSensorConfiguration.CustomConfigs == SensorClass.Sensor.SensorConfig.SEN_CF_MODE_MLF
                    || initialSensorConfiguration.CustomConfigs == SensorClass.Sensor.SensorConfig.SEN_IHUB_MODEL
                    || initialSensorConfiguration.IsModeRestricted()
                    || initialSensorConfiguration.IsMultiMode())
                {
                    if (initialSensorConfiguration.FirmwareVersion != null)
                    {
                        HasFlashBackupRestore = !initialSensorConfiguration.FirmwareVersion.Contains("HS0077");
                    }
                    else
                    {
                        HasFlashBackupRestore = false;
                    }
                }
                else
                {
                    HasFlashBackupRestore = false;
                }

                //language changes
                foreach (Company company in Companies)
                {
                    // A company whose name equals the local-machine text in any supported language
                    // is renamed to the text in the current UI language, so it stays recognisable
                    // after a language switch.
                    if (IsLocalMachineText(company.CompanyName))
                    {
                        company.CompanyName = rm.GetString("LocalMachineText", CultureManager.UICulture);
                    }
                }

                foreach (Site site in Sites)
                {
                    // Same rewrite for sites named with the local-connection text in any supported
                    // language.
                    if (IsLocalConnectionText(site.SiteName))
                    {
                        site.SiteName = rm.GetString("LocalConnectionText", CultureManager.UICulture);
                    }
                }


                // When the selected company is the local-machine entry, it is set to null and then
                // to the company matching initialCompany by ID, which reloads Sites with localized
                // names, and the first site is selected.
                if (IsLocalMachineText(SelectedCompany.CompanyName))
                {
                    SelectedCompany = null;
                    SelectedCompany = Companies.Where(x => x.ID == initialCompany.ID).FirstOrDefault();    
                    SelectedSite = Sites[0];
                }

            }));
        }

        private bool IsLocalConnectionText(string textToCheck)
        {
            // Returns true when the text equals the LocalConnectionText resource in any language
            // of the Language enum, each enum name being used as a culture name; a name written in
            // a language other than the current one still matches.
            foreach (FenveRia.ViewModels.Database.Language lang in Enum.GetValues(typeof(FenveRia.ViewModels.Database.Language)))
            {
                if (rm.GetString("LocalConnectionText", new CultureInfo(lang.ToString())) == textToCheck)
                {
                    return true;
                }
            }
            return false;
        }


        private bool IsLocalMachineText(string textToCheck)
        {
            // Same check as IsLocalConnectionText, against the LocalMachineText resource.
            foreach (FenveRia.ViewModels.Database.Language lang in Enum.GetValues(typeof(FenveRia.ViewModels.Database.Language)))
            {
                if (rm.GetString("LocalMachineText", new CultureInfo(lang.ToString())) == textToCheck)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region Public Methods
        //return true if this config panel is for our local demo sensor configuration
        public bool IsDemo
        {
            get
            {
                // The commands and CanSave/CanDiscard repeat this "DEMO" ID test inline rather
                // than reading this property.
                if (InitialSensorConfiguration.ID == "DEMO")
                {
                    return true;
                }
                return false;

            }
        }

        public ICommand UpgradeFirmwareCommand 
        {
            get 
            {
                // Created once and cached; the upgrade stays available during a backup or restore,
                // and only bgwUpgradeSensor's IsBusy check stops a second upgrade from starting.
                return
                    upgradeFirmwareCommand ??
                    (upgradeFirmwareCommand = new RelayCommand(
                        param => UpgradeFirmware(),
                        param => !IsOffline && initialSensorConfiguration.ID != "DEMO"));
            }
        }

        public ICommand BackupCommand
        {
            get
            {
                // Backup to file is allowed offline too, where the worker hands the job to a
                // mediator colleague; it is blocked while either a backup or a restore runs.
                return
                    backupCommand ??
                    (backupCommand = new RelayCommand(
                        param => BackupSensorToFile(),
                        param => !BackupOrRestoreInProgress && initialSensorConfiguration.ID != "DEMO"));
            }
        }

        public ICommand RestoreCommand
        {
            get
            {
                // Cached like the other two; restoring needs an online connection and no backup or
                // restore in progress.
                return
                    restoreCommand ??
                    (restoreCommand = new RelayCommand(
                        param => RestoreSensorFromFile(),
                        param => !IsOffline && !BackupOrRestoreInProgress && initialSensorConfiguration.ID != "DEMO"));
            }
        }

        public ICommand BackupToSensorCommand
        {
            get
            {
                // Unlike the three cached commands, this getter builds a new RelayCommand on every
                // read; it also requires HasFlashBackupRestore.
                return  new RelayCommand(
                        param => BackupSensorToFlash(),
                        param => !IsOffline && !BackupOrRestoreInProgress && initialSensorConfiguration.ID != "DEMO" && HasFlashBackupRestore);                  
            }
        }

        public ICommand RestoreFromSensorCommand
        {
            get
            {
                // Built anew on each read, with the same conditions as BackupToSensorCommand.
                return
                    new RelayCommand(
                        param => RestoreSensorFromFlash(),
                        param => !IsOffline && !BackupOrRestoreInProgress && initialSensorConfiguration.ID != "DEMO" && HasFlashBackupRestore);
            }
        }

        public ICommand RefreshSensorCommand
        {
            get
            {
                // Built anew on each read; it does not depend on HasFlashBackupRestore.
                return
                    new RelayCommand(
                        param => RefreshSensor(),
                        param => !IsOffline && !BackupOrRestoreInProgress && initialSensorConfiguration.ID != "DEMO");
            }
        }

        public ICommand RestoreFactoryDefaultsCommand
        {
            get
            {
                // Built anew on each read, with the same conditions as the flash commands.
                return
                    new RelayCommand(
                        param => RestoreSensorFromFactory(),
                        param => !IsOffline && !BackupOrRestoreInProgress && initialSensorConfiguration.ID != "DEMO" && HasFlashBackupRestore);
            }
        }

        public bool HasModbus
        {
            get
            {
                return hasModbus;
            }
            set
            {
                hasModbus = value;
                OnPropertyChanged("HasModbus");
            }
        }

        public Int32 ModbusAddress
        {
            get
            {
                return modbusAddress;
            }
            set
            {
                modbusAddress = value;
                OnPropertyChanged("ModbusAddress");
            }
        }

        public ObservableDictionary<int, string> ModbusEnableOptions
        {
            get
            {
                return modbusEnableOptions;
            }
            set
            {
                modbusEnableOptions = value;
                OnPropertyChanged("ModbusEnableOptions");
            }
        }

        public ObservableDictionary<int, string> ModbusBaudOptions
        {
            get
            {
                return modbusBaudOptions;
            }
            set
            {
                modbusBaudOptions = value;
                OnPropertyChanged("ModbusBaudOptions");
            }
        }

        public ObservableDictionary<int, string> ModbusSetupOptions
        {
            get
            {
                return modbusSetupOptions;
            }
            set
            {
                modbusSetupOptions = value;
                OnPropertyChanged("ModbusSetupOptions");
            }
        }

        public bool HasFlashBackupRestore
        {
            get
            {
                return hasFlashBackupRestore;
            }
            set
            {
                hasFlashBackupRestore = value;
                OnPropertyChanged("HasFlashBackupRestore");
            }
        }

        public ObservableCollection<Company> Companies
        {
            get
            {
                return companies ;
            }
            set
            {
                companies = value;
                OnPropertyChanged("Companies");
            }
        }

        public string SensorProductType
        {
            get
            {
                return sensorProductType;
            }
            set
            {
                sensorProductType = value;
                OnPropertyChanged("SensorProductType");
            }
        }

        public Company SelectedCompany
        {
            get { return selectedCompany; }
            set 
            {
                // The whole change runs on the UI thread because Sites is a bound collection; a
                // company clears the site selection, reloads that company's sites and selects the
                // first, while null only empties the list.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    selectedCompany = value;
                    if (selectedCompany != null)
                    {
                        SelectedSite = null;
                        Sites.Clear();

                        Site[] companySites;
                        // Check if Local Machine was selected
                        if (IsLocalMachineText(SelectedCompany.CompanyName))
                        {
                            // A local-machine name shown in any language is queried under the
                            // fixed name "Local Machine", since the displayed text may be a
                            // translation.
                            companySites = dataProxy.GetCompanySites("Local Machine");
                        }
                        else
                        {
                            companySites = dataProxy.GetCompanySites(selectedCompany.CompanyName);
                        }

                        foreach (Site getallsites in companySites)
                        {
                            // Site names are localized as they are added, matching the rewriting
                            // that UpdateLanguages does.
                            if (IsLocalConnectionText(getallsites.SiteName))
                            {
                                getallsites.SiteName =
                                    rm.GetString("LocalConnectionText", CultureManager.UICulture);
                            }
                            Sites.Add(getallsites);
                        }
                        // When the company has no sites, SelectedSite stays null, which makes
                        // CanSave false and CanDiscard true.
                        if (Sites.Count > 0)
                        {
                            SelectedSite = Sites[0];
                        }
                    }
                    else
                    {
                        Sites.Clear();
                    }
                    // Raised after the site list is rebuilt, so bindings see the new company
                    // together with its sites.
                    OnPropertyChanged("SelectedCompany");
                }));
            }
        }

        public ObservableCollection<Site> Sites
        {
            get { return sites; }
            set 
            { 
                sites = value;
                OnPropertyChanged("Sites");
            }
        }

        public Site SelectedSite
        {
            get { return selectedSite; }
            set
            {
                selectedSite = value;
                OnPropertyChanged("SelectedSite");
            }
        }       

        /// <summary>
        /// Gets or sets the name of the sensor
        /// </summary>
        public string SensorName
        {
            get { return sensorName; }
            set 
            {
                sensorName = value;

                OnPropertyChanged("SensorName");
            }
        }

        /// <summary>
        /// Address held before the latest SensorAddress assignment; the constructor resets it to
        /// the stored address.
        /// </summary>
        public Int32 LastSensorAddress
        { get; set; }

        /// <summary>
        /// Gets or sets the address of the sensor
        /// </summary>
        public Int32 SensorAddress
        {
            get { return sensorAddress; }
            set 
            {
                // Keeps the value being replaced; for example changing the address from 5 to 7
                // leaves LastSensorAddress at 5.
                LastSensorAddress = sensorAddress;

                sensorAddress = value;

                OnPropertyChanged("SensorAddress");
            }
        }

        public string NetworkAddress
        {
            get { return networkAddress; }
            set 
            {
                networkAddress = value;
                OnPropertyChanged("NetworkAddress"); 
            }
        }

        public string FirmwareVersion
        {
            get { return firmwareVersion; }
            set 
            {
                firmwareVersion = value;
                OnPropertyChanged("FirmwareVersion"); 
            }
        }

        public string SensorID
        { 
            get { return sensorID; }
            set
            {
                sensorID = value;
                OnPropertyChanged("SensorID");
            }
        }

        public Int32 ConfigSecondaryProtocol
        {
            get
            {
                return configSecondaryProtocol;
            }
            set
            {
                configSecondaryProtocol = value;
                OnPropertyChanged("ConfigSecondaryProtocol");
            }
        }

        public Int32 ConfigSecondaryProtocolBaudRate
        {
            get
            {
                return configSecondaryProtocolBaudRate;
            }
            set
            {
                configSecondaryProtocolBaudRate = value;
                OnPropertyChanged("ConfigSecondaryProtocolBaudRate");
            }
        }

        public Int32 ConfigSecondaryProtocolParity
        {
            get
            {
                return configSecondaryProtocolParity;
            }
            set
            {
                configSecondaryProtocolParity = value;
                OnPropertyChanged("ConfigSecondaryProtocolParity");
            }
        }

        #endregion

        #region Override Methods

        public override bool CanSave
        {
            get
            {
                // Saving needs a non-demo sensor, no validation error, both a company and a site,
                // and at least one field that differs from the initial configuration; for example
                // changing only the baud rate index from 2 to 3 enables Save.
                if (initialSensorConfiguration.ID == "DEMO")
                {
                    return false;
                }

                // IsValid reads ErrorText, which holds the result of the most recent indexer
                // lookup.
                if (!IsValid)
                {
                    return false;
                }
                if (SelectedSite == null || SelectedCompany == null)
                {
                    return false;
                }
                // The compared fields are the ones SaveConfiguration writes: name, address, site,
                // company and the four secondary protocol values.
                if (SensorName == initialSensorConfiguration.SensorName && 
                 SensorAddress == initialSensorConfiguration.SensorAddress && 
                 SelectedSite.ID == initialSite.ID &&
                 SelectedCompany.ID == initialCompany.ID &&
                 ModbusAddress == initialSensorConfiguration.ConfigSecondaryProtocolAddress &&
                 ConfigSecondaryProtocol == initialSensorConfiguration.ConfigSecondaryProtocol &&
                 ConfigSecondaryProtocolBaudRate == initialSensorConfiguration.ConfigSecondaryProtocolBaudRate &&
                 ConfigSecondaryProtocolParity == initialSensorConfiguration.ConfigSecondaryProtocolParity)
                {
                    return false;                        
                }
           
                return true;
            }
        }

        public override bool CanDiscard
        {
            get
            {
                if (initialSensorConfiguration.ID == "DEMO")
                {
                    return false;
                }

                // Opposite of CanSave here: an invalid entry enables Discard so the stored values
                // can be brought back.
                if (!IsValid)
                {
                    return true;
                }
                // A missing company or site likewise enables Discard.
                if (SelectedSite == null || SelectedCompany == null)
                {
                    return true;
                }
                // With every field unchanged there is nothing to discard.
                if (SensorName == initialSensorConfiguration.SensorName &&
                 SensorAddress == initialSensorConfiguration.SensorAddress &&
                 SelectedSite.ID == initialSite.ID &&
                 SelectedCompany.ID == initialCompany.ID &&
                 ModbusAddress == initialSensorConfiguration.ConfigSecondaryProtocolAddress &&
                 ConfigSecondaryProtocol == initialSensorConfiguration.ConfigSecondaryProtocol &&
                 ConfigSecondaryProtocolBaudRate == initialSensorConfiguration.ConfigSecondaryProtocolBaudRate &&
                 ConfigSecondaryProtocolParity == initialSensorConfiguration.ConfigSecondaryProtocolParity)
                {
                    return false;
                }

                return true;
            }
        }

        #endregion

        #region Sensor commands

        public Int32 UpgradeSensorProgress
        {
            get 
            {
                return upgradeSensorProgress;
            }
            set
            {
                upgradeSensorProgress = value;
                OnPropertyChanged("UpgradeSensorProgress");
            }
        }

        public bool BackupInProgress
        {
            get
            {
                return backupInProgress;
            }
            set
            {
                backupInProgress = value;
                OnPropertyChanged("BackupInProgress");
            }
        }

        public Int32 BackupSensorProgress
        {
            get
            {
                return backupSensorProgress;
            }
            set
            {
                backupSensorProgress = value;
                OnPropertyChanged("BackupSensorProgress");
            }
        }

        public bool RestoreInProgress
        {
            get
            {
                return restoreInprogress;
            }
            set
            {
                restoreInprogress = value;
                OnPropertyChanged("RestoreInProgress");
            }
        }

        public bool BackupOrRestoreInProgress
        {
            get
            {
                return backupOrResotoreInProgress;
            }
            set
            {
                backupOrResotoreInProgress = value;
                OnPropertyChanged("BackupOrRestoreInProgress");
            }
        }

        public Int32 RestoreSensorProgress
        {
            get
            {
                return restoreSensorProgress;
            }
            set
            {
                restoreSensorProgress = value;
                OnPropertyChanged("RestoreSensorProgress");
            }
        }
        #endregion

        #region UI
        
        public string UpgradeMessage
        {
            get
            {
                return upgradeMessage;
            }
            set
            {
                upgradeMessage = value;
                OnPropertyChanged("UpgradeMessage");
            }
        }

        public bool IsUpgrading
        {
            get
            {
                return isUpgrading;
            }
            set
            {
                isUpgrading = value;
                OnPropertyChanged("IsUpgrading");
            }
        }

        public bool HasProductType
        {
            get
            {
                return hasProductType;
            }
            set
            {
                hasProductType = value;
                OnPropertyChanged("HasProductType");
            }
        }

        #endregion

        #region Sensor Functions

        /// <summary>
        /// Display an OpenFileDialog allowing the user to select a firmware file to upgrade their sensor with
        /// </summary>
        public void UpgradeFirmware()
        {
            //temorarily disable HS0074 support
            OpenFileDialog openFileDialog = new OpenFileDialog();
            // Cleared each time so the dialog opens without a preselected name or extension.
            openFileDialog.FileName = string.Empty;
            openFileDialog.DefaultExt = string.Empty;

            if (UserAccessLevel != AccessLevel.RootUser) // Check if root user logged in. Based on this, file types will be determined
            {
                // Non-root users may pick only zip packages; root users get no filter, and the
                // worker treats any chosen file not ending in ".zip" as a legacy firmware file.
                openFileDialog.Filter = "ZIP Folder (.zip)|*.zip";
            }
            
            // Starts in the application's folder under Documents, the same folder the zip upgrade
            // extracts into.
            openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\FenveRia";

            bool? result = openFileDialog.ShowDialog();

            // A cancelled dialog returns false; null counts as accepted. An upgrade already
            // running is not restarted.
            if (result != false && (bgwUpgradeSensor.IsBusy != true))
            {
                // Cleared again by bgwUpgradeSensor_RunWorkerCompleted.
                IsUpgrading = true;
                bgwUpgradeSensor.RunWorkerAsync(openFileDialog.FileName);
            }
        }

        /// <summary>
        /// Create a new background worker to complete the sensor backup using file dialog
        /// </summary>
        public void BackupSensorToFile()
        {
            // Both flags are set before the worker starts so the command predicates turn off at
            // once; the completion handler clears them.
            if (bgwBackupSensor.IsBusy != true)
            {
                BackupInProgress = true;
                BackupOrRestoreInProgress = true;
                bgwBackupSensor.RunWorkerAsync();
            }
        }

        public void BackupSensorToFlash()
        {
            // Runs synchronously on the caller's thread, with no progress reporting and no result
            // check.
            sensorProxy.BackupFlash(initialSensorConfiguration.ID);
        }

        public void RefreshSensor()
        {
            // Colleagues subscribed to SensorRestored reload the sensor; nothing is written to the
            // sensor here.
            MediatorProperty.NotifyColleagues("SensorRestored", initialSensorConfiguration);
        }

        /// <summary>
        /// Create a new background worker to complete the sensor restore using file dialog
        /// </summary>
        public void RestoreSensorFromFile()
        {
            // Same pattern as BackupSensorToFile, with the restore flag and worker.
            if (bgwRestoreSensor.IsBusy != true)
            {
                RestoreInProgress = true;
                BackupOrRestoreInProgress = true;
                bgwRestoreSensor.RunWorkerAsync();
            }
        }

        public void RestoreSensorFromFlash()
        {
            // Restores the sensor's flash copy and commits it before colleagues are told to
            // reload; InvalidateRequerySuggested then re-evaluates the command predicates.
            sensorProxy.RestoreFlash(initialSensorConfiguration.ID);
            sensorProxy.CommitToFlash(initialSensorConfiguration.ID);

            MediatorProperty.NotifyColleagues("SensorRestored", initialSensorConfiguration);
            CommandManager.InvalidateRequerySuggested();
        }

        public void RestoreSensorFromFactory()
        {
            // Same restore, commit and notify sequence as RestoreSensorFromFlash, starting from
            // factory values instead.
            sensorProxy.RestoreFactory(initialSensorConfiguration.ID);
            sensorProxy.CommitToFlash(initialSensorConfiguration.ID);

            MediatorProperty.NotifyColleagues("SensorRestored", initialSensorConfiguration);
            CommandManager.InvalidateRequerySuggested();
        }
        
        
        public void GetCurrentParameters(ref SensorConfiguration configToUpdate)
        {
            // Copies only name and address into the caller's configuration; the reference itself
            // is not replaced.
            configToUpdate.SensorName = SensorName;
            configToUpdate.SensorAddress = SensorAddress;
        }


        #endregion

        #region Set/Discard config

        /// <summary>
        /// Save the configuration to the networked sensor and update the database
        /// </summary>
        override public void SaveConfiguration()
        {
            // Online, the secondary protocol values are copied into the initial configuration and
            // sent before the name/address step; offline nothing is sent to the sensor and the
            // save counts as successful.
            if (!isOfflineConnection)
            {
                initialSensorConfiguration.ConfigSecondaryProtocol = ConfigSecondaryProtocol;
                initialSensorConfiguration.ConfigSecondaryProtocolAddress = ModbusAddress;
                initialSensorConfiguration.ConfigSecondaryProtocolBaudRate = ConfigSecondaryProtocolBaudRate;
                initialSensorConfiguration.ConfigSecondaryProtocolParity = ConfigSecondaryProtocolParity;

                // Its result is not read, so saveSuccessful depends only on the name/address step
                // below.
                sensorProxy.SetSensorModbusSettings(initialSensorConfiguration);

                // Compared with the values still in the initial configuration, which are updated
                // only after a successful save.
                if (SensorAddress != initialSensorConfiguration.SensorAddress || SensorName != initialSensorConfiguration.SensorName)
                {
                    // If the sensor address or name have been changed, save them now 
                    saveSuccessful = sensorProxy.SetSensorNameAndAddress(initialSensorConfiguration.ID, SensorAddress, SensorName);
                }
                else
                {
                    saveSuccessful = true;
                }
            }
            else
            {
                saveSuccessful = true;
            }

            // The company and site baseline moves to the current selection whether or not the
            // sensor write succeeded.
            initialCompany = SelectedCompany;
            initialSite = SelectedSite;

            // If the save was successful in the sensor, save the details in the database
            if (saveSuccessful)
            {
                // Firmware version and ID are also taken from the view model, which matters after
                // an upgrade, where the completion handler reads them from the sensor before
                // calling this method.
                initialSensorConfiguration.SensorAddress = SensorAddress;
                initialSensorConfiguration.SensorName = SensorName;
                initialSensorConfiguration.FirmwareVersion = FirmwareVersion;
                initialSensorConfiguration.ID = SensorID;

                // Storing the configuration under the selected site is what persists a change of
                // site or company.
                dataProxy.UpdateOrAddSensorDetails(SelectedSite.ID, initialSensorConfiguration);
            }
            // Otherwise, discard the changes
            else
            {
                // On failure only name and address are rolled back, set through the dispatcher on
                // the UI thread.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    SensorAddress = initialSensorConfiguration.SensorAddress;
                    SensorName = initialSensorConfiguration.SensorName;
                }));
            }

            CommandManager.InvalidateRequerySuggested();
            // DiscardConfiguration reloads every field from the now-updated configuration, so the
            // panel shows what was stored.
            DiscardConfiguration();

            // Broadcast to colleagues; this view model receives it too, and reloads from the
            // database only when offline.
            MediatorProperty.NotifyColleagues("UpdateSensorDetailsRequest", initialSensorConfiguration);
        }

        /// <summary>
        /// Update the properties from the SensorConfigPanelViewModel version
        /// </summary>
        override public void DiscardConfiguration()
        {
            // The SensorAddress setter runs here as well, so LastSensorAddress takes the address
            // being discarded.
            SensorName = initialSensorConfiguration.SensorName;
            SensorAddress = initialSensorConfiguration.SensorAddress;
            // The resource key is "ProductType_" plus the enum name, for example
            // ProductType_Undefined; a key with no resource gives null.
            SensorProductType = rm.GetString("ProductType_" + ((ProductType)initialSensorConfiguration.ProductType).ToString());

            if ((ProductType)initialSensorConfiguration.ProductType == ProductType.Undefined)
            {
                HasProductType = false;
            }
            else
            {
                HasProductType = true;
            }
            // Skipped while initialCompany is null; otherwise setting SelectedCompany reloads
            // Sites before the initial site is matched by ID.
            if (initialCompany != null)
            {
                SelectedCompany = Companies.Where(x => x.ID == initialCompany.ID).FirstOrDefault();
                SelectedSite = Sites.Where(x => x.ID == initialSite.ID).FirstOrDefault();
            }

            // Secondary protocol fields come straight from the configuration, without checking
            // HasModbus.
            ConfigSecondaryProtocol = initialSensorConfiguration.ConfigSecondaryProtocol;
            ModbusAddress = initialSensorConfiguration.ConfigSecondaryProtocolAddress;
            ConfigSecondaryProtocolBaudRate = initialSensorConfiguration.ConfigSecondaryProtocolBaudRate;
            ConfigSecondaryProtocolParity = initialSensorConfiguration.ConfigSecondaryProtocolParity;
        }

        #endregion

        #region UpgradeFirmware

        /// <summary>
        /// Upgrades the Sensor using a legacy firmware file, writing the image for the sensor's firmware version to its flash 
        /// </summary>
        private bool UpgradeUsingHS0074FirmwareFile(string ThisFileName)
        {
            bool Success = false;

            byte[] TmpByte = new byte[1];
            // The header lines and the firmware bytes are read through two separate readers on the
            // same file: this text reader first, then a FileStream.
            UTF8Encoding PgmEncode = new UTF8Encoding(true);
            StreamReader PgmStreamReader;
            PgmStreamReader = new StreamReader(ThisFileName, PgmEncode);

            string tempString = "";
            int Version = 0;

            try
            {
                // Reads lines until one is "@" or a match is found: a line longer than six
                // characters whose first six characters equal the first six of FirmwareVersion
                // gives the image number after its last '#'. For example a matching line ending
                // "#2" gives Version 2. At end of file ReadLine returns null, the Length access
                // throws, and the outer catch returns false.
                while (Version == 0 && tempString != "@")
                {
                    tempString = PgmStreamReader.ReadLine();

                    if (tempString.Length > 6)
                    {
                        if (tempString.Substring(0, 6) == FirmwareVersion.Substring(0, 6))
                        {
                            Version = Convert.ToInt32(tempString.Substring(tempString.LastIndexOf("#") + 1));
                        }
                    }

                }
                PgmStreamReader.Close();


                // Seek to the start of the firmware so we can extract the data and send it to the sensor
                FileStream fs = new FileStream(ThisFileName, FileMode.Open, FileAccess.Read);// get the file to upload into the flash 

                // Skips the header by reading single bytes until the value 64, then discards two
                // more bytes so the next read starts at the first image.
                if (Version > 0)
                {
                    while (TmpByte[0] != 64) // wait for prog code
                    {
                        fs.Read(TmpByte, 0, 1);
                    }
                    
                    fs.ReadByte();
            
                    fs.ReadByte();
                }
                
                // Each earlier image takes 65538 bytes, so image n starts after (n - 1) * 65538
                // bytes; Version 3 skips 131076 bytes.
                if (Version > 1)
                {
                    byte[] TmpBytes = new byte[65538 * (Version - 1)];
                    fs.Read(TmpBytes, 0, TmpBytes.Length);
                }

                byte[] FBuffer;
                FBuffer = new byte[128];
                string FBufferString;
                int Addr;


                int RWCounter;
                Addr = 0;
                RWCounter = 0;

                // Sends 512 blocks of 128 bytes, 65536 bytes in all, with the block index Addr as
                // the flash address.
                while (Addr < 512)
                {
                    FBufferString = string.Empty;
                    fs.Read(FBuffer, 0, 128);
                    int counter = 0;

                    // Each byte becomes the char with the same numeric value, so every byte 0 to
                    // 255 passes through without text decoding.
                    while (counter < FBuffer.Length)
                    {
                        FBufferString = FBufferString + Convert.ToChar(FBuffer[counter++]);
                    }

                    RWCounter = 0;

                    // Each block is tried up to three times with no delay; a third failure stops
                    // the loop and UpdateFlash is skipped.
                    do
                    {
                        if (sensorProxy.WriteFlash(initialSensorConfiguration.ID, Addr, FBufferString))
                        {
                            break;
                        }
                        RWCounter++;
                    }
                    while (RWCounter < 3);

                    if (RWCounter >= 3)
                    {
                        Success = false;
                        break;
                    }
                    Addr++;

                    try
                    {
                        // Integer percentage Addr * 100 / 512; for example block 256 reports 50.
                        // Errors from reporting are ignored.
                        bgwUpgradeSensor.ReportProgress(Convert.ToInt32((Addr * 100) / 512));
                    }
                    catch { }
                }

                // Success needs every block written and UpdateFlash returning true; a two-second
                // pause follows before success is reported.
                if (RWCounter < 3)
                {
                    if (sensorProxy.UpdateFlash(initialSensorConfiguration.ID))
                    {
                        System.Threading.Thread.Sleep(2000);
                        Success = true;
                    }
                }

            }
            catch
            {
                Success = false;
            }

            return Success;
        }

        private bool UpgradeUsingHS0104FirmwareFile(FileInfo FirmwareFile)
        {
            bool Success = false;

            try
            {   
                // A failure creating the folder is only traced; the method carries on to the
                // extraction.
                if (!Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\FenveRia"))
                {
                    Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\FenveRia");
                }
            }
            catch(Exception ex)
            {
                Trace.WriteLine("Failed to create fenveria directory");
                Trace.WriteLine(ex.Message);
                Trace.Flush();
            }
    
            // Holds a read handle on the package for the whole upgrade.
            using (FirmwareFile.OpenRead())
            {
                try
                {
                    // Removes an earlier extraction named after the package name up to its first
                    // dot; for example "pkg.v2.zip" clears the folder "pkg".
                    string forDeleteDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\FenveRia", FirmwareFile.Name.Substring(0,FirmwareFile.Name.IndexOf('.')));

                    if (Directory.Exists(forDeleteDirectory))
                    {
                        Directory.Delete(forDeleteDirectory, true);
                    }

                    // Each entry is checked with IsEntryInsideFolder before extracting, and
                    // existing files are overwritten.
                    using (var zip = Ionic.Zip.ZipFile.Read(FirmwareFile.FullName))
                    {
                        string extractFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\FenveRia";
                        foreach (var entry in zip)
                        {
                            if (!IsEntryInsideFolder(extractFolder, entry.FileName))
                            {
                                Trace.WriteLine("Skipped zip entry outside extraction folder: " + entry.FileName);
                                continue;
                            }
                            entry.Extract(extractFolder,
                                Ionic.Zip.ExtractExistingFileAction.OverwriteSilently);
                        }
                    }

                    // The image is chosen by the first space-separated word of the sensor's
                    // firmware string: for firmware "ABC 1.2" the first extracted directory whose
                    // path contains "Firmware" is searched for files starting with "ABC" that also
                    // contain "Firmware".
                    string currentSensorFirmwareVersion = initialSensorConfiguration.FirmwareVersion.Split(' ')[0];
                    string[] dirs = Directory.GetDirectories(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\FenveRia");

                    string directiory = dirs.Where(x => x.Contains("Firmware")).FirstOrDefault();
                    string fileToStream = System.IO.Directory.GetFiles(directiory, currentSensorFirmwareVersion + "*").Where(x => x.Contains("Firmware")).FirstOrDefault();
                    // The sensor's channel is switched to the Baud38000 rate for the transfer if
                    // needed and switched back after it, even when the transfer throws, because
                    // that exception is caught by the inner try.
                    string fullChannelAddress = sensorProxy.GetNetworkChannelAddressForSensor(InitialSensorConfiguration.ID);
                    HydroLink.BaudRate originalBaudRate = sensorProxy.GetBaudRate(fullChannelAddress);
                    HydroLink.BaudRate needed = HydroLink.BaudRate.Baud38000;

                    if (originalBaudRate != needed)
                    {
                        sensorProxy.SetBaudRate(fullChannelAddress, HydroLink.BaudRate.Baud38000);
                    }

                    try
                    {
                        using (FileStream fs = new FileStream(fileToStream, FileMode.Open, FileAccess.Read))
                        {
                            int fileSise = (int)fs.Length;
                            int count = 0;
                            int RWCounter = 0;

                            // Blocks are numbered by count while i walks the file in 128-byte
                            // steps, so a 1000-byte file sends 8 blocks; a fresh buffer each pass
                            // leaves the tail of a short last block as zeros.
                            for (int i = 0; i < fileSise; i += 128)
                            {
                                byte[] FBuffer = new byte[128];
                                fs.Read(FBuffer, 0, 128);

                                string FBufferString = string.Empty;
                                int counter = 0;
                                while (counter < FBuffer.Length)
                                {
                                    FBufferString = FBufferString + Convert.ToChar(FBuffer[counter++]);
                                }

                                // Up to three tries per block with a three-second wait after each
                                // failure; RWCounter is reset after a success so every block gets
                                // its own three tries.
                                do
                                {
                                    if (sensorProxy.WriteFlash(initialSensorConfiguration.ID, count, FBufferString))
                                    {
                                        break;
                                    }
                                    RWCounter++;
                                    Thread.Sleep(3000);
                                } while (RWCounter < 3);

                                if (RWCounter >= 3)
                                {
                                    Success = false;
                                    break;
                                }
                                else
                                {
                                    RWCounter = 0;
                                }
                                try
                                {
                                    // Integer percentage count * 100 / (fileSize / 128); a
                                    // 12800-byte file has 100 blocks, so block 50 reports 50. A
                                    // file under 128 bytes makes the divisor zero, and that
                                    // exception is swallowed here.
                                    bgwUpgradeSensor.ReportProgress(Convert.ToInt32((count * 100) / (fileSise / 128)));
                                }
                                catch
                                { }

                                count++;
                            }

                            // Success needs all blocks written and UpdateFlash returning true,
                            // followed by a two-second pause.
                            if (RWCounter < 3)
                            {
                                if (sensorProxy.UpdateFlash(initialSensorConfiguration.ID))
                                {
                                    System.Threading.Thread.Sleep(2000);
                                    Success = true;
                                }
                            }
                            else
                            {
                                Success = false;
                            }
                        }
                    }
                    catch(Exception ex)
                    {
                        Success = false;
                        Trace.WriteLine(ex.Message);
                        Trace.WriteLine(ex.StackTrace);
                    }

                    // Compares with a fresh read of the rate, so the original is written back only
                    // when the channel is not already at it.
                    if (originalBaudRate != sensorProxy.GetBaudRate(fullChannelAddress))
                    {
                        sensorProxy.SetBaudRate(fullChannelAddress, originalBaudRate);
                    }

                    try
                    {
                        // Deletes the extracted firmware directory; other extracted files stay in
                        // the folder.
                        Directory.Delete(directiory, true);
                    }
                    catch(Exception ex)
                    {
                        Trace.WriteLine(ex.Message);
                        Trace.WriteLine(ex.StackTrace);
                    }
                   
                }
                catch(Exception ex)
                {
                    Success = false;
                    Trace.WriteLine(ex.Message);
                    Trace.WriteLine(ex.StackTrace);
                }
            }
            

            return Success;
        }

        private static bool IsEntryInsideFolder(string baseFolder, string entryName)
        {
            // Both paths are made absolute before comparing, so an entry name containing ".." or a
            // rooted path resolves outside the base and fails the prefix test. The trailing
            // separator keeps a sibling folder such as "Hydro-ComX" from matching the base
            // "FenveRia".
            string fullBase = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // Path.Combine returns the entry name unchanged when it is rooted, which is how rooted
            // names resolve outside the base.
            string fullTarget = Path.GetFullPath(Path.Combine(fullBase, entryName));
            return fullTarget.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }
        #endregion

        #region Background Workers

        private void bgwUpgradeSensor_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // e.Argument is the file name from UpgradeFirmware's dialog; the extension test is
                // case-sensitive, so ".ZIP" goes to the legacy path.
                FileInfo firmwareFile = new FileInfo((string)e.Argument);

                if (firmwareFile.Extension == ".zip")
                {
                    e.Result = UpgradeUsingHS0104FirmwareFile(firmwareFile);
                }
                else
                {
                    e.Result = UpgradeUsingHS0074FirmwareFile(firmwareFile.FullName);
                }
            }
            catch(Exception ex)
            {
                // An exception leaves e.Result unset.
                Trace.WriteLine(ex.Message);
                Trace.WriteLine(ex.StackTrace);
            }
        }

        private void bgwUpgradeSensor_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            UpgradeSensorProgress = e.ProgressPercentage;
        }

        private void bgwUpgradeSensor_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Runs on the thread that started the worker, normally the UI thread, so bound
                // properties can be set directly.
                UpgradeSensorProgress = 0;
                IsUpgrading = false;

                // A false result tells colleagues the sensor is offline; the sensor is still
                // polled afterwards.
                if (e != null && (bool)e.Result == false)
                {
                    MediatorProperty.NotifyColleagues("SensorIsOffLine", initialSensorConfiguration);
                }

                // Polls up to four times in all, a second apart, while the returned address is 0,
                // the address of an empty default result; if it stays 0 the method returns without
                // saving.
                HydroLink.SensorInfo sensorInfo = sensorProxy.GetSensorInfo(NetworkAddress, initialSensorConfiguration.SensorAddress, 1000).GetValueOrDefault();
                for (int x = 0; sensorInfo.Address == 0 && x < 3; x++)
                {
                    System.Threading.Thread.Sleep(1000);
                    sensorInfo = sensorProxy.GetSensorInfo(NetworkAddress, initialSensorConfiguration.SensorAddress, 1000).GetValueOrDefault();
                }

                if (sensorInfo.Address == 0)
                {
                    return;
                }

                // Name, address, ID and firmware are taken from the sensor so that
                // SaveConfiguration stores the post-upgrade firmware version.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    SensorAddress = sensorInfo.Address;
                    SensorName = sensorInfo.Name;
                    SensorID = sensorInfo.SensorID;
                    FirmwareVersion = sensorInfo.FirmwareVersion;

                }));

                // Online, SaveConfiguration also resends the secondary protocol settings and
                // writes name and address if they differ from the stored configuration.
                SaveConfiguration();
            }
            catch(Exception ex)
            {
                Trace.WriteLine(ex.Message);
                Trace.WriteLine(ex.StackTrace);
                Trace.Flush();
            }
        }
        #endregion

        #region Helpers

        public string GetOPConfigStringExtention(int OPConfigValue)
        {
            string _OPConfigSring;
            #region ResourceManager
            // A new resource manager is built on every call rather than reusing sensorClassRM.
            System.Resources.ResourceManager LocalRM = new System.Resources.ResourceManager("SensorClass.LanguageFolder.LanguageStrings", System.Reflection.Assembly.Load("SensorClass"));
            #endregion

            // Maps an output configuration value 0 to 11 to a localized label; for example 4 gives
            // the filtered text plus " US". Other values give an empty string.
            switch (OPConfigValue)
            {
                case 0://Sensor.OP_CF_RAW:
                    _OPConfigSring = LocalRM.GetString("RawText",CultureManager.UICulture) + " " + LocalRM.GetString("MoistureText", CultureManager.UICulture);
                    break;

                case 1://Sensor.OP_CF_FILT:
                    _OPConfigSring = LocalRM.GetString("FilteredText", CultureManager.UICulture) + " " + LocalRM.GetString("MoistureText", CultureManager.UICulture);
                    break;

                case 2://Sensor.OP_CF_AV:
                    _OPConfigSring = LocalRM.GetString("AverageText", CultureManager.UICulture) + " " + LocalRM.GetString("MoistureText", CultureManager.UICulture);
                    break;

                case 3://Sensor.OP_CF_RAWUS:
                    _OPConfigSring = LocalRM.GetString("RawText", CultureManager.UICulture) + " US";
                    break;

                case 4://Sensor.OP_CF_FILTUS:
                    _OPConfigSring = LocalRM.GetString("FilteredText", CultureManager.UICulture) + " US";
                    break;

                case 5://Sensor.OP_CF_AVUS:
                    _OPConfigSring = LocalRM.GetString("AverageText", CultureManager.UICulture) + " US";
                    break;

                case 6://Sensor.OP_CF_REMUS:
                    _OPConfigSring = LocalRM.GetString("RemValueText", CultureManager.UICulture) + " US";
                    break;

                case 7://Sensor.OP_CF_BRIX:
                    _OPConfigSring = "Brix";
                    break;

                case 8://Sensor.OP_CF_STRAIN:
                    _OPConfigSring = LocalRM.GetString("StrainText", CultureManager.UICulture);
                    break;

                case 9://Sensor.OP_CF_TEMP:
                    _OPConfigSring = LocalRM.GetString("MaterialText", CultureManager.UICulture) + " " + LocalRM.GetString("TemperatureText");
                    break;
                case 10: //Sensor.OP_CF_RAWUS_2:
                    _OPConfigSring = LocalRM.GetString("RawText", CultureManager.UICulture) + " US 2";
                    break;
                case 11: //Sensor.OP_CF_FILTUS_2:
                    _OPConfigSring = LocalRM.GetString("FilteredText", CultureManager.UICulture) + " US 2";
                    break;
                default:
                    _OPConfigSring = "";
                    break;
            }
            return _OPConfigSring;
        }

        public static string GetResetCause(int ResetCause)
        {
            // Builds its own local manager for the enum strings, separate from the rm field.
            System.Resources.ResourceManager rm = new System.Resources.ResourceManager("SensorCommunication.Contracts.Resources.SensorEnums.SensorEnumStrings", Assembly.Load("SensorCommunication.Contracts"));

            // Each value is a single cause; for example 16 gives the watchdog timeout text, while
            // combined or unlisted values such as 3 give an empty string.
            switch (ResetCause)
            {
                case 0:
                    return rm.GetString("ResetCauseNormalStartUp", CultureManager.UICulture);

                case 1:
                    return rm.GetString("ResetCauseLowSupplyVoltage", CultureManager.UICulture);

                case 2:
                    return rm.GetString("ResetCauseIllegalMemoryAccess", CultureManager.UICulture);

                case 4:
                    return rm.GetString("ResetCauseRamParityError", CultureManager.UICulture);

                case 16:
                    return rm.GetString("ResetCauseWatchDogTimeout", CultureManager.UICulture);

                case 128:
                    return rm.GetString("ResetCauseIllegalInstructionEncountered", CultureManager.UICulture);

                default:
                    return string.Empty;
            }
        }

        public string GetModeString(Sensor.Mode ModeToConvert)
        {
            // Adding one to both the switch value and every case keeps the same pairing; for
            // example mode_AMP returns " A" and mode_INVALID returns the localized legacy text.
            switch((int)ModeToConvert + 1)
            {
                case ((int)Sensor.Mode.mode_INVALID + 1): 
                    return rm.GetString("ConfigMeasurementMode_Legacy", CultureManager.UICulture);

                case (int)Sensor.Mode.mode_FREQ + 1:
                    return  " F"; 

                case (int) Sensor.Mode.mode_AMP + 1:
                    return  " A";

                case (int)Sensor.Mode.mode_VOLTAGE + 1:
                    return  " V";

                case (int) Sensor.Mode.mode_EXC + 1: 
                    return " E";

                case (int)Sensor.Mode.mode_INDUCTANCE + 1: 
                    return " I";
                
                default:
                    return string.Empty;
            }
        }
        #endregion

        #region Background workers

        private void bgwBackupSensor_DoWork(object sender, DoWorkEventArgs e)
        {
            // The dialog is created and shown on the UI thread, because the worker's thread can't
            // own a modal window.
            bgwBackupSensor.ReportProgress(0);

            // configure save file dialog box
            Microsoft.Win32.SaveFileDialog dlg = Application.Current.Dispatcher.Invoke(new Func<Microsoft.Win32.SaveFileDialog>(() => new Microsoft.Win32.SaveFileDialog()));
            // Defaults the file name to the sensor ID with an ".xml" extension.
            dlg.FileName = initialSensorConfiguration.ID;
            dlg.DefaultExt = ".xml";
            dlg.Filter = rm.GetString("XMLFilesText") + "(.xml)|*.xml";

            try
            {
                // Any failure here is ignored and leaves InitialDirectory unset.
                if (!Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\FenveRia"))
                {
                    Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\FenveRia");
                }

                dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\FenveRia";
            }
            catch
            { }

            // Offline, no dialog is shown here; a BackupSensorToFile message carrying this view
            // model is sent on the UI thread for a colleague to handle.
            if (IsOfflineConnection)
            {
                //reload view model from database and get the sensorconfiguration
                Application.Current.Dispatcher.Invoke(new Action(() => MediatorProperty.NotifyColleagues("BackupSensorToFile", this)));
            }
            else
            {


                // Show save file dialog box
                Nullable<bool> result = Application.Current.Dispatcher.Invoke(new Func<Nullable<bool>>(dlg.ShowDialog));

                // Null, meaning no answer, counts as accepted like true.
                if (result != false)
                {
                    // The helper is pointed at this view model's sensor proxy before writing; its
                    // progress reaches BackupSensorProgress through BackupProgressUpdated.
                    backup.SensorProxy = sensorProxy;
                    backup.WriteBackupToFile(dlg.FileName, InitialSensorConfiguration);
                }

            }

        }

        private void backup_BackupProgressUpdated(object sender, BackupUpdateEventArgs e)
        {
             // Forwarded through the dispatcher so the bound property is always set on the UI
             // thread.
             Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        BackupSensorProgress = e.BackupProgress;
                    }));
        }

        private void bgwBackupSensor_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            BackupSensorProgress = e.ProgressPercentage;
        }

        private void bgwBackupSensor_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The combined flag clears only if no restore is running; the restore handler mirrors
            // this, so whichever finishes last clears it.
            BackupInProgress = false;
            if (!RestoreInProgress)
            {
                BackupOrRestoreInProgress = false;
            }

            // Forces CanExecute to be re-evaluated so the buttons enable again without further
            // input.
            CommandManager.InvalidateRequerySuggested();
        }

        #region restore
        private void bgwRestoreSensor_DoWork(object sender, DoWorkEventArgs e)
        {
            // The dialog is built and shown through the dispatcher, so it belongs to the UI thread
            // while this method runs on the worker.
            Microsoft.Win32.OpenFileDialog dlg = Application.Current.Dispatcher.Invoke(new Func<Microsoft.Win32.OpenFileDialog>(BackupFileDialog));

            // Show load file dialog box on the UI thread
            Nullable<bool> result = Application.Current.Dispatcher.Invoke(new Func<Nullable<bool>>(dlg.ShowDialog));

            // Process load file dialog box results
            string decimalSeparator;

            // A cancelled dialog restores nothing, but the completion handler still sends
            // SensorRestored.
            if (result != false)
            {
                bgwRestoreSensor.ReportProgress(0);

                // Open document
                XmlDocument doc = new XmlDocument();
                // A null XmlResolver stops the document from fetching external DTDs or entities
                // while loading.
                doc.XmlResolver = null;
                doc.Load(dlg.FileName);

                int progressCounter = 0;

                decimalSeparator = BackupDecimalSeparator(doc);

                //get the sensor configuration
                XmlNode sensorConfigNode = doc.DocumentElement.SelectSingleNode("/DalvevioSensorBackup/ConfigurationData");

                //get sensor id
                string id = doc.DocumentElement.SelectSingleNode("/DalvevioSensorBackup/ConfigurationData/ID").InnerText;

                // The configuration is rebuilt on a fresh object that keeps this sensor's ID and
                // CustomConfigs, so a backup taken from another sensor can be applied here.
                if (sensorConfigNode != null)
                {
                    SensorConfiguration configToRestore = new SensorConfiguration();
                    configToRestore.ID = InitialSensorConfiguration.ID;
                    configToRestore.CustomConfigs = InitialSensorConfiguration.CustomConfigs;

                    #region sensor config restore before 0.3.6.3

                    foreach (XmlNode node in sensorConfigNode.ChildNodes)
                    {
                        // A node that names no property or fails to convert throws and is skipped
                        // by the empty catch, without advancing progress.
                        try
                        {
                            // ID, CustomConfigs, ProductType and comments are never restored;
                            // every other element is matched to a SensorConfiguration property of
                            // the same name.
                            if ((node.NodeType != XmlNodeType.Comment) && (node.Name != "ID") && (node.Name != "CustomConfigs") && (node.Name != "ProductType"))
                            {
                                // Calibration and coefficient values are copied only when the
                                // backup's ID equals this sensor's ID; other settings are copied
                                // from any sensor's backup.
                                if (((node.Name == "FrequencyWaterCalibration") ||
                                    (node.Name == "FrequencyAirCalibration") ||
                                    (node.Name == "AmplitudeWaterCalibration") ||
                                    (node.Name == "AmplitudeAirCalibration") ||
                                    (node.Name == "ElectronicsFrequencyCoefficient") ||
                                    (node.Name == "ElectronicsAmplitudeCoefficient") ||
                                    (node.Name == "ResonatorFrequencyCoefficient") ||
                                    (node.Name == "ResonatorAmplitudeCoefficient") ||
                                    (node.Name == "MaterialFrequencyCoefficient") ||
                                    (node.Name == "MaterialAmplitudeCoefficient")) && id != configToRestore.ID)
                                {
                                    //Do nothing
                                }
                                else
                                {
                                    SetBackupValue(configToRestore, node, decimalSeparator);
                                }

                                // Progress counts elements rather than a percentage, rising by one
                                // per restored element.
                                bgwRestoreSensor.ReportProgress(progressCounter);
                                progressCounter = progressCounter + 1;
                            }
                        }
                        catch
                        { }
                    }
                    // Calibration records are restored only when IsHS0102 is true, one per
                    // CalibrationData child, written as points 0, 1, 2 and so on in file order.
                    if (IsHS0102)
                    {

                        XmlNode calibractionConfigNode = doc.DocumentElement.SelectSingleNode("/DalvevioSensorBackup/CalibrationData");
                        int nodeCount = 0;

                        foreach (XmlNode node in calibractionConfigNode.ChildNodes)
                        {
                            CalibrationRecord cr = new CalibrationRecord();

                            foreach (XmlNode subNode in node.ChildNodes)
                            {
                                if (subNode.NodeType != XmlNodeType.Comment)
                                {
                                    // Each child element names a CalibrationRecord property and
                                    // its text is converted by the property's type name; types not
                                    // listed leave the property unset. Doubles here are converted
                                    // without the decimal separator adjustment that SetBackupValue
                                    // makes.
                                    switch (typeof(CalibrationRecord).GetProperty(subNode.Name).PropertyType.Name)
                                    {
                                        case "Double":
                                            typeof(CalibrationRecord).GetProperty(subNode.Name).SetValue(cr, Convert.ToDouble(subNode.InnerText), null);
                                            break;

                                        case "Int16":
                                            typeof(CalibrationRecord).GetProperty(subNode.Name).SetValue(cr, Convert.ToInt16(subNode.InnerText), null);
                                            break;

                                        case "Int32":
                                            typeof(CalibrationRecord).GetProperty(subNode.Name).SetValue(cr, Convert.ToInt32(subNode.InnerText), null);
                                            break;

                                        case "String":
                                            typeof(CalibrationRecord).GetProperty(subNode.Name).SetValue(cr, subNode.InnerText, null);
                                            break;

                                        case "Boolean":
                                            typeof(CalibrationRecord).GetProperty(subNode.Name).SetValue(cr, Convert.ToBoolean(subNode.InnerText), null);
                                            break;

                                    }
                                }
                            }

                            // Each record is written as calibration point nodeCount, with 0 as the
                            // last argument for every point.
                            sensorProxy.SetCalibrationPoint(configToRestore.ID, nodeCount, cr, 0);
                            nodeCount++;

                            bgwRestoreSensor.ReportProgress(progressCounter);
                            progressCounter = progressCounter + 1;
                        }
                    }

                    // Once every element is applied, the settings go to the sensor in this order:
                    // name and address, modbus, coefficients, calibration name, calibration in
                    // use, IO, then averaging, filter and calibration settings.
                    sensorProxy.SetSensorNameAndAddress(configToRestore.ID, configToRestore.SensorAddress, configToRestore.SensorName);
                    // Only the address is copied back into the initial configuration, so later
                    // sensor polls use the restored address.
                    InitialSensorConfiguration.SensorAddress = configToRestore.SensorAddress;
                    sensorProxy.SetSensorModbusSettings(configToRestore);
                    sensorProxy.SetCalibrationCoefficients(configToRestore, true);
                    bgwRestoreSensor.ReportProgress(progressCounter);
          
                    sensorProxy.SetCalibrationName(configToRestore.ID, configToRestore.ConfigCalibrationName);
                    bgwRestoreSensor.ReportProgress(progressCounter);
                    progressCounter = progressCounter + 1;
                 
                    sensorProxy.SetCurrentCalibrationInUseID(configToRestore.ID, configToRestore.CurrentCalibrationInUse);
                    bgwRestoreSensor.ReportProgress(progressCounter);
                    progressCounter = progressCounter + 1;
                
                    sensorProxy.SetSensorIOConfiguration(configToRestore);
                    bgwRestoreSensor.ReportProgress(progressCounter);
                   progressCounter = progressCounter + 1;
 
                    sensorProxy.SetSensorAveragingAndAutotrackSettings(configToRestore);
                    sensorProxy.SetSensorFilterSettings(configToRestore);
                    sensorProxy.SetSensorCalibrationSettings(configToRestore);
                    bgwRestoreSensor.ReportProgress(progressCounter);
                    progressCounter = progressCounter + 1;
                }
                #endregion
            }
        }

        /// <summary>
        /// The open-file dialog for a sensor backup file: XML files in the FenveRia folder under
        /// Documents.
        /// </summary>
        internal static Microsoft.Win32.OpenFileDialog BackupFileDialog()
        {
            // configure load file dialog box
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.FileName = string.Empty;
            dlg.DefaultExt = string.Empty;
            // Same folder under Documents that backups are saved to.
            dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\FenveRia";
            // No culture is passed, so the filter label uses the thread's current UI culture
            // rather than CultureManager.UICulture.
            dlg.Filter = rm.GetString("XMLFilesText") + "(.xml)|*.xml";
            return dlg;
        }

        /// <summary>
        /// The decimal separator that a sensor backup file's values were written with.
        /// </summary>
        internal static string BackupDecimalSeparator(XmlDocument doc)
        {
            string decimalSeparator;
            try
            {
                // Uses the separator recorded in FileInformation when present; a missing node
                // throws on InnerText and falls into the catch.
                XmlNode decSeperatorNode = doc.DocumentElement.SelectSingleNode("/DalvevioSensorBackup/FileInformation/DecimalSeperator");

                decimalSeparator = decSeperatorNode.InnerText;

            }
            catch
            {
                // Guesses for files without the node: "," if any ConfigurationData child's text
                // contains a comma, otherwise "."; for example a value "0,25" gives ",". A string
                // value containing a comma has the same effect.
                XmlNode config = doc.DocumentElement.SelectSingleNode("/DalvevioSensorBackup/ConfigurationData");
                decimalSeparator = ".";
                foreach (XmlNode node in config.ChildNodes)
                {
                    if (node.InnerText.Contains(","))
                    {
                        decimalSeparator = ",";
                        break;
                    }
                }
            }
            return decimalSeparator;
        }

        /// <summary>
        /// Sets the SensorConfiguration property that an element of a sensor backup file's
        /// ConfigurationData names, from the element's text.
        /// </summary>
        internal static void SetBackupValue(SensorConfiguration config, XmlNode node, string decimalSeparator)
        {
            // The element name selects the property by reflection; an unknown name makes
            // GetProperty return null and throws here, which the restore loop's catch absorbs.
            switch (typeof(SensorConfiguration).GetProperty(node.Name).PropertyType.Name)
            {
                case "Double":
                    string nodeInner = node.InnerText;

                    if (decimalSeparator != CultureManager.BaseCulture.NumberFormat.NumberDecimalSeparator)
                    {
                        nodeInner = node.InnerText.Replace(decimalSeparator, CultureManager.BaseCulture.NumberFormat.NumberDecimalSeparator);
                    }

                    // -99 marks a value as not set; such elements leave the property at its
                    // current value.
                    if (Convert.ToDouble(nodeInner) != -99)
                    {
                        typeof(SensorConfiguration).GetProperty(node.Name).SetValue(config, Convert.ToDouble(nodeInner), null);
                    }
                    break;
                case "Int16":

                    // Same -99 marker check for 16-bit integers.
                    if (Convert.ToInt16(node.InnerText) != -99)
                    {
                        typeof(SensorConfiguration).GetProperty(node.Name).SetValue(config, Convert.ToInt16(node.InnerText), null);
                    }
                    break;

                case "Int32":
                    if (Convert.ToInt16(node.InnerText) != -99)
                    {
                        typeof(SensorConfiguration).GetProperty(node.Name).SetValue(config, Convert.ToInt32(node.InnerText), null);
                    }
                    break;

                case "String":
                    typeof(SensorConfiguration).GetProperty(node.Name).SetValue(config, node.InnerText, null);
                    break;

                // Enum properties are parsed by member name; property types not listed are left
                // unchanged.
                case "SensorConfig":
                    typeof(SensorConfiguration).GetProperty(node.Name).SetValue(config, Enum.Parse(typeof(SensorClass.Sensor.SensorConfig), node.InnerText), null);
                    break;
            }
        }

        private void bgwRestoreSensor_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            RestoreSensorProgress = e.ProgressPercentage;
        }

        private void bgwRestoreSensor_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Mirrors the backup completion handler, then asks colleagues to reload the sensor
            // even when the dialog was cancelled or the restore threw.
            RestoreInProgress = false;
            if (!BackupInProgress)
            {
                BackupOrRestoreInProgress = false;
            }
            MediatorProperty.NotifyColleagues("SensorRestored", initialSensorConfiguration);

            CommandManager.InvalidateRequerySuggested();
        }

        #endregion

        #endregion

        public override void loadSensorWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Offline, e.Result stays unset and the completion handler only calls the base and
            // broadcasts.
            if (!isOfflineConnection)
            {
                try
                {
                    // GetValueOrDefault turns a missing reply into a default SensorInfo; the loop
                    // retries up to three more times while the result's string form contains "0:".
                    e.Result = sensorProxy.GetSensorInfo(NetworkAddress, initialSensorConfiguration.SensorAddress, 1000).GetValueOrDefault();
                    int counter = 0;
                    while (e.Result.ToString().Contains("0:") == true && counter < 3)
                    {
                        e.Result = sensorProxy.GetSensorInfo(NetworkAddress, initialSensorConfiguration.SensorAddress, 1000).GetValueOrDefault();
                        counter++;
                    }

                    if (counter < 4)
                    {
                        // Reads the secondary protocol settings straight into
                        // initialSensorConfiguration by reference.
                        sensorProxy.GetSensorModbusSettings(ref initialSensorConfiguration);
                    }
                }
                catch
                {
                    // Any failure sets Result to null, which makes the completion handler skip its
                    // update.
                    e.Result = null;
                }
            }
        }

        public override void loadSensorWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            //update the sensor address
            if (e.Result != null)
            {
                // A non-null Result is a SensorInfo, as set by loadSensorWorker_DoWork.
                HydroLink.SensorInfo result = (HydroLink.SensorInfo)e.Result;

                // Overide the configuration settings with the values we just got
                if (result.Address != 0)
                {
                    // A non-zero address means the sensor answered; its address, name and product
                    // type replace the stored ones and are saved under the sensor's current site.
                    initialSensorConfiguration.SensorAddress = result.Address;
                    initialSensorConfiguration.SensorName = result.Name;
                    initialSensorConfiguration.ProductType = result.ProductType;

                    dataProxy.UpdateOrAddSensorDetails(dataProxy.GetSiteIDForSensor(initialSensorConfiguration.ID),
                                                        initialSensorConfiguration);

                }

                // Refreshed even when the sensor did not answer, from whatever
                // GetSensorModbusSettings left in the configuration.
                ConfigSecondaryProtocol = initialSensorConfiguration.ConfigSecondaryProtocol; 
                ModbusAddress = initialSensorConfiguration.ConfigSecondaryProtocolAddress;
                ConfigSecondaryProtocolBaudRate = initialSensorConfiguration.ConfigSecondaryProtocolBaudRate;
                ConfigSecondaryProtocolParity = initialSensorConfiguration.ConfigSecondaryProtocolParity;
            }

            // The base handler runs before this view model broadcasts the update.
            base.loadSensorWorker_RunWorkerCompleted(sender, e);

            MediatorProperty.NotifyColleagues("UpdateSensorDetailsRequest", initialSensorConfiguration);
        }

        #region SensorConfigViewModel mediator responses
        void LocalizeInitialCompanyAndSiteNameStringsForDisplay()
        {
            // For the local-machine company, both the company name and the site name are set to
            // the current UI language texts, matching how Companies and Sites show them; the site
            // is renamed without checking its own name.
            if(IsLocalMachineText(initialCompany.CompanyName))
            {                
                    initialCompany.CompanyName = rm.GetString("LocalMachineText", CultureManager.UICulture);
                    initialSite.SiteName = rm.GetString("LocalConnectionText", CultureManager.UICulture);
            }
        }

        [MediatorMessageSink("UpdateSensorDetailsRequest", ParameterType = typeof(SensorConfiguration))]
        public override void UpdateSensorDetailsRequest(SensorConfiguration nodeToUpdate)
        {
                // Reacts only to messages for this sensor and only offline; online panels ignore
                // it, including the message this view model sends from SaveConfiguration.
                if (InitialSensorConfiguration.ID == nodeToUpdate.ID)
                {
                    if (IsOfflineConnection)
                    {
                        //update all cached views
                        //get site and company info
                        initialSite = dataProxy.GetSiteByID(dataProxy.GetSiteIDForSensor(InitialSensorConfiguration.ID));
                        // The company is looked up through the site so the baseline follows a site
                        // move made elsewhere.
                        initialCompany = dataProxy.GetCompanyByID(initialSite.CompanyID);

                        LocalizeInitialCompanyAndSiteNameStringsForDisplay();

                        // Reloaded from the database before DiscardConfiguration copies it into
                        // the fields.
                        InitialSensorConfiguration = dataProxy.GetSensorConfig(nodeToUpdate.ID);
                        DiscardConfiguration();
                    }
                }
        }

        [MediatorMessageSink("AddCompanyToTreeRequest", ParameterType = typeof(NavigationTreeViewItem))]
        public void AddCompanyTreeViewItem(NavigationTreeViewItem nodeToAdd)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                // The message's item is cast to the company tree item type and appended without
                // localizing its name.
                Companies.Add(((NavigationCompanyTreeViewItem)nodeToAdd).CompanyItem);
            }));
        }

        [MediatorMessageSink("DeleteCompanyRequest", ParameterType = typeof(NavigationTreeViewItem))]
        public void DeleteCompanyRequest(NavigationTreeViewItem nodeToDelete)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                Company toremove = ((NavigationCompanyTreeViewItem)nodeToDelete).CompanyItem;

                // If the deleted company is the selected one, the sensor is moved to the first
                // company's first site and saved before the company leaves the list.
                if (toremove.ID == SelectedCompany.ID)
                {
                    SelectedCompany = Companies[0];
                    SelectedSite = Sites[0];
                    SaveConfiguration();
                }

                // SingleOrDefault gives null when the company is absent, and removing null from
                // the collection changes nothing.
                Companies.Remove(Companies.Where(x => x.ID == toremove.ID).SingleOrDefault());
            }));
        }

        [MediatorMessageSink("AddSiteToTreeRequest", ParameterType = typeof(NavigationTreeViewItem))]
        public void AddSiteToTreeRequest(NavigationTreeViewItem nodeToAdd)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                // Appended to Sites whichever company the new site belongs to.
                Sites.Add(((NavigationSiteTreeViewItem)nodeToAdd).SiteItem);
            }));
        }

        [MediatorMessageSink("DeleteSiteRequest", ParameterType = typeof(NavigationTreeViewItem))]
        public void DeleteSiteRequest(NavigationTreeViewItem nodeToDelete)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                Site toremove = ((NavigationSiteTreeViewItem)nodeToDelete).SiteItem;

                // If the selected site is deleted, the first other site of its company in the
                // database is selected and saved; First throws when the company has no other site.
                if (SelectedSite.ID == toremove.ID)
                {
                    Company parent = dataProxy.GetCompanyByID(toremove.CompanyID);
                    SelectedSite = dataProxy.GetCompanySites(parent.CompanyName).First(x => x.ID != toremove.ID);
                    SaveConfiguration();
                }
                // Removes the deleted site from the list by ID; a missing site gives null and
                // nothing is removed.
                Sites.Remove(Sites.Where(x => x.ID == toremove.ID).SingleOrDefault());
            }));
        }

        [MediatorMessageSink("UpdateSiteRequest", ParameterType = typeof(Site))]
        public void UpdateSiteRequest(Site nodeToUpdate)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                Site site;
                // Renames the matching site in place; if it is the selected site, Sites is
                // reloaded from the database and the selection restored by ID so the displayed
                // name refreshes.
                site = Sites.Where(x => x.ID == nodeToUpdate.ID).FirstOrDefault();

                if (site != null)
                {
                    site.SiteName = nodeToUpdate.SiteName;
                }

                if (SelectedSite.ID == nodeToUpdate.ID)
                {
                    Sites.Clear();
                    foreach (Site getallsites in dataProxy.GetCompanySites(selectedCompany.CompanyName))
                    {
                        Sites.Add(getallsites);
                    }
                    SelectedSite = Sites.Where(x => x.ID == nodeToUpdate.ID).FirstOrDefault();
                }

            }));
        }

        [MediatorMessageSink("RefreshCompanyRequest", ParameterType = typeof(Company))]
        public void UpdateCompanyRequest(Company nodeToUpdate)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                Company company;
                // Renames the matching company in place; if it is the selected company, Companies
                // is reloaded with localized local-machine names.
                company = Companies.Where(x => x.ID == nodeToUpdate.ID).FirstOrDefault();

                if (company != null)
                {
                    company.CompanyName = nodeToUpdate.CompanyName;
                }

                if (SelectedCompany.ID == nodeToUpdate.ID)
                {
                    Site oldSite = SelectedSite;

                    Companies.Clear();
                    foreach (Company getallcompanies in dataProxy.GetAllCompanies())
                    {
                        if (IsLocalMachineText(getallcompanies.CompanyName))
                        {
                            getallcompanies.CompanyName =
                                rm.GetString("LocalMachineText", CultureManager.UICulture);
                        }                        
                        Companies.Add(getallcompanies);
                    }

                    // Setting SelectedCompany reloads Sites and selects the first; the earlier
                    // site is then reselected by ID, giving null if it is gone.
                    SelectedCompany = Companies.Where(x => x.ID == nodeToUpdate.ID).FirstOrDefault();

                    SelectedSite = Sites.Where(x => x.ID == oldSite.ID).FirstOrDefault();
                }

            }));
        }


        #endregion

        #region IDataErrorInfo Members

        /// <summary>
        /// Property validation for the IDataErrorInfo interface
        /// </summary>
        public string Error
        {
            // No object-level error is reported; validation is per property through the indexer.
            get { return null; }
        }

        public string this[string propertyName]
        {
            get
            {
                // Only SensorName and SensorAddress are validated; any other property name returns
                // null.
                string databaseErrorString = null;
                switch (propertyName)
                {
                    case "SensorName":
                        if (string.IsNullOrEmpty(SensorName))
                        {
                            databaseErrorString = rm.GetString("FieldCannotBeEmptyText");
                        }
                        break;

                    case "SensorAddress": 
                        Int32 SensorAddressToVerify;
                        // Parses the Int32 back from its own string form, which always succeeds.
                        if (!Int32.TryParse(SensorAddress.ToString(), out SensorAddressToVerify))
                        {
                            databaseErrorString = rm.GetString("InvalidDataEnteredText");
                        }
                        break;
                }

                // ErrorText takes the result of the most recent lookup, whichever property it was
                // for, and IsValid reads it.
                ErrorText = databaseErrorString;

                return databaseErrorString;
            }
        }

        public Boolean IsValid
        {
            get
            {
                // Valid means the last validated property produced no error text.
                if (ErrorText != null)
                {
                    return false;
                }
                return true;
            }
        }

        public String ErrorText
        { get; set; }
        #endregion
    }
    #endregion
}
