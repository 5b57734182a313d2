/*
 * Judges one sensor's calibration for a management list. The constructor copies the sensor,
 * connection and site details, then immediately calls Initialize. Initialize reads the sensor's
 * coefficients and included calibration points through the sensor proxy, and the newest recent
 * customer calibration through the database proxy. For each of the five modes it sets one flag
 * from the sensor data and one from the stored record. The ten CheckDatabase and CheckSensor
 * properties read those flags, and CalibrationStatus becomes the pass or fail text, or the offline
 * text if any call throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows;
using Dalvevio.Math;
using Infralution.Localization.Wpf;
using MVVMFramework;
using FenveRia.Contracts;
using HydroLinkProtocol;
using SensorCommunication.Contracts;
using FenveRia.ViewModels.DatabasePersistenceService;
using FenveRia.ViewModels.SensorNetworkServiceProxy;

namespace FenveRia.ViewModels.SensorManagementDisplay
{
    /// <summary>
    /// One sensor row of a sensor management display: the sensor's calibration checked against
    /// the database's for each mode.
    /// </summary>
    public class SensorManagementDisplayItemViewModel : WorkspaceViewModel
    {
        /// <summary>
        /// Static, so one resource manager is shared by every row; each string is looked up in the
        /// current UI culture when it is used.
        /// </summary>
        private static ResourceManager rm = new ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", Assembly.GetExecutingAssembly());
        /// <summary>
        /// The mode letters serve both as dictionary keys and as property-name suffixes for
        /// reflection, so each must match properties such as CalibrationCoefficientAModeF, ModeF,
        /// ACoeffModeF and R2ErrorModeF.
        /// </summary>
        private static readonly string[] modes = { "F", "A", "V", "E", "I" };
        private SensorNetworkServiceClient sensorProxy;
        private DataPersistenceClient dataProxy;

        public SensorManagementDisplayItemViewModel(string DisplayName, SensorNetworkServiceClient SensorProxy, DataPersistenceClient DataProxy, SensorConfiguration Sensor, string EndPoint, Site ThisSite, Company ThisCompany, HydroLink ThisConnection, AccessLevel UserAccess, int LastSynced, double MeanSquareErrorAcceptance)
            : base(UserAccess)
        {
            this.DisplayName = DisplayName;
            this.sensorProxy = SensorProxy;
            this.dataProxy = DataProxy;
            this.SensorToView = Sensor;
            this.Connection = ThisConnection;
            this.CompanyName = ThisCompany.CompanyName;
            this.SiteName = ThisSite.SiteName;
            this.SiteContactName = ThisSite.SiteContactName;
            this.SiteContactPhone = ThisSite.TelephoneNumber;
            this.SiteContactEmail = ThisSite.EmailAddress;
            // Must be assigned before Initialize below, which compares every mode's error against
            // it.
            this.MeanSquareErrorAcceptance = MeanSquareErrorAcceptance;
            this.WorkspaceID = Guid.NewGuid();
            // LastSynced counts days back from now: with 7, only database calibrations modified
            // within the last seven days are considered. Both proxies are therefore called during
            // construction.
            Initialize(DateTime.Now.AddDays(-LastSynced));
        }

        public SensorConfiguration SensorToView { get; private set; }
        public HydroLink Connection { get; private set; }
        public string CompanyName { get; private set; }
        public string SiteName { get; private set; }
        public string SiteContactName { get; private set; }
        public string SiteContactPhone { get; private set; }
        public string SiteContactEmail { get; private set; }
        public double MeanSquareErrorAcceptance { get; set; }
        /// <summary>
        /// Set when Initialize finishes, whether it passed, failed or went offline; clearing it
        /// lets Initialize run again.
        /// </summary>
        public bool IsInitialized { get; set; }
        public string CalibrationStatus { get; private set; }

        /// <summary>
        /// These read the flag dictionaries, which hold all five keys from their initializers, so
        /// no lookup here can miss a key.
        /// </summary>
        public bool CheckDatabaseR2ErrorModeF { get { return databaseR2Error["F"]; } }
        public bool CheckDatabaseR2ErrorModeA { get { return databaseR2Error["A"]; } }
        public bool CheckDatabaseR2ErrorModeV { get { return databaseR2Error["V"]; } }
        public bool CheckDatabaseR2ErrorModeE { get { return databaseR2Error["E"]; } }
        public bool CheckDatabaseR2ErrorModeI { get { return databaseR2Error["I"]; } }
        public bool CheckSensorR2ErrorModeF { get { return sensorR2Error["F"]; } }
        public bool CheckSensorR2ErrorModeA { get { return sensorR2Error["A"]; } }
        public bool CheckSensorR2ErrorModeV { get { return sensorR2Error["V"]; } }
        public bool CheckSensorR2ErrorModeE { get { return sensorR2Error["E"]; } }
        public bool CheckSensorR2ErrorModeI { get { return sensorR2Error["I"]; } }

        /// <summary>
        /// Field initializers run before the constructor body, so both dictionaries exist with
        /// every flag false when the constructor calls Initialize.
        /// </summary>
        private Dictionary<string, bool> databaseR2Error = modes.ToDictionary(m => m, m => false);
        private Dictionary<string, bool> sensorR2Error = modes.ToDictionary(m => m, m => false);

        /// <summary>
        /// Checks, for each mode that holds a calibration, the R² of the calibration in the sensor
        /// (its coefficients over its included calibration points) and the R² stored with the newest
        /// database calibration changed since SyncedSince, against MeanSquareErrorAcceptance. Runs
        /// once until IsInitialized is cleared.
        /// </summary>
        public void Initialize(DateTime SyncedSince)
        {
            if (IsInitialized)
                return;
            // Any exception from a proxy call, or from Value on a property name that does not
            // exist, is caught below and reported as offline.
            try
            {
                SensorConfiguration coefficients = sensorProxy.GetCalibrationCoefficients(SensorToView.ID);
                // Only points marked Include take part; no table number is passed, so the proxy's
                // default table 0 is read.
                List<CalibrationRecord> points = sensorProxy.GetAllCalibrationPoints(SensorToView.ID).Where(p => p.Include).ToList();
                // Picks the newest customer calibration modified on or after SyncedSince, or null
                // when there is none.
                Calibration stored = dataProxy.GetSensorCalibrationForSensor(SensorToView.ID, (int)SensorCalibrationType.CustomerCalibration)
                    .Where(c => c.LastModified >= SyncedSince).OrderByDescending(c => c.LastModified).FirstOrDefault();
                foreach (string mode in modes)
                {
                    QuadraticRegressionCalculator fit = new QuadraticRegressionCalculator(Value(coefficients, "CalibrationCoefficientAMode" + mode), Value(coefficients, "CalibrationCoefficientBMode" + mode), Value(coefficients, "CalibrationCoefficientCMode" + mode));
                    // One point per included record, with the mode's reading as X and the moisture
                    // as Y.
                    List<Point> modePoints = points.Select(p => new Point(Value(p, "Mode" + mode), p.Moisture)).ToList();
                    // The flag needs at least two points with a non-zero reading (readings 0, 120
                    // and 135 give two). The total error is then computed over all of the mode's
                    // points, zero readings included, and compared with MeanSquareErrorAcceptance.
                    sensorR2Error[mode] = modePoints.Count(p => p.X != 0) > 1 && fit.GetBestFitTotalError(modePoints) < MeanSquareErrorAcceptance;
                    // Stays false when no stored calibration was found, or when its A and B
                    // coefficients for the mode are both zero; otherwise the stored R2 error of
                    // that mode is compared with the acceptance.
                    databaseR2Error[mode] = stored != null && (Value(stored, "ACoeffMode" + mode) != 0 || Value(stored, "BCoeffMode" + mode) != 0) && Value(stored, "R2ErrorMode" + mode) < MeanSquareErrorAcceptance;
                }
                // One set flag in either dictionary is enough to select the fail text.
                bool error = sensorR2Error.Values.Any(e => e) || databaseR2Error.Values.Any(e => e);
                CalibrationStatus = rm.GetString(error ? "FailText" : "PassText", CultureManager.UICulture);
            }
            catch
            {
                CalibrationStatus = rm.GetString("OfflineText", CultureManager.UICulture);
            }
            // Reached on both the success and the offline path, so a later call returns at once.
            IsInitialized = true;
            OnPropertyChanged("CalibrationStatus");
        }

        private static double Value(object source, string property)
        {
            // Reads a public property by name and converts its value to double; a missing name
            // makes GetProperty return null, and the call then throws.
            return Convert.ToDouble(source.GetType().GetProperty(property).GetValue(source, null));
        }
    }
}
