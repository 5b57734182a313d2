using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using Dalvevio.Math;
using Infralution.Localization.Wpf;
using MVVMFramework;
using FenveRia.Contracts;
using SensorCommunication.Contracts;
using FenveRia.ViewModels.DatabasePersistenceService;
using FenveRia.ViewModels.SensorNetworkServiceProxy;

namespace FenveRia.ViewModels.SensorSetup
{
    /// <summary>
    /// The calibration tab of the sensor setup: the sensor's calibration (table 0) and its points,
    /// read from the sensor when online and from the database otherwise; a quadratic best fit per
    /// mode through the included points; the result written to the sensor and to the database.
    /// </summary>
    public class CalibrationViewModel : WorkspaceViewModel
    {
        private static readonly string[] modes = { "F", "A", "V", "E", "I" };
        private ResourceManager rm = new ResourceManager("FenveRia.ViewModels.Resources.LanguageStrings", Assembly.GetExecutingAssembly());
        private SensorConfiguration sensor;
        private DataPersistenceClient dataProxy;
        private SensorNetworkServiceClient sensorProxy;
        private bool isOnline;
        private bool isEditable;
        private bool isSelected;
        private Timer updateTimer;

        public CalibrationViewModel(Guid SiteID, SensorConfiguration Sensor, DataPersistenceClient DataProxy, SensorNetworkServiceClient SensorProxy, bool IsOnline, bool IsEditable, AccessLevel UserAccess)
            : base(UserAccess)
        {
            this.sensor = Sensor;
            this.dataProxy = DataProxy;
            this.sensorProxy = SensorProxy;
            this.isOnline = IsOnline;
            this.isEditable = IsEditable;
            this.DisplayName = rm.GetString("CalibrationViewModel_Title", CultureManager.UICulture);
            this.Calibration = new Calibration { ID = Guid.NewGuid(), LastModified = DateTime.Now };
            this.Points = new ObservableCollection<CalibrationPoint>();
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; OnPropertyChanged("IsSelected"); }
        }

        public Calibration Calibration { get; private set; }
        public ObservableCollection<CalibrationPoint> Points { get; private set; }
        public CommonLiveParameters LiveValues { get; private set; }
        /// <summary>The sensor's calibrations kept in the database, to choose from.</summary>
        public Calibration[] Calibrations { get; private set; }

        public ICommand CalculateCommand { get { return new RelayCommand(param => Calculate(), param => isEditable); } }
        public ICommand WriteToSensorCommand { get { return new RelayCommand(param => WriteToSensor(), param => isEditable && isOnline); } }
        public ICommand WriteToDatabaseCommand { get { return new RelayCommand(param => WriteToDatabase(), param => isEditable); } }
        public ICommand LoadCalibrationCommand { get { return new RelayCommand(param => LoadCalibration((Calibration)param), param => param is Calibration); } }
        public ICommand AddPointCommand { get { return new RelayCommand(param => Points.Add(new CalibrationPoint(Calibration.ID) { Include = true, Date = DateTime.Now }), param => isEditable); } }
        public ICommand DeletePointCommand { get { return new RelayCommand(param => Points.Remove((CalibrationPoint)param), param => isEditable && param is CalibrationPoint); } }
        public ICommand StartAveragingCommand { get { return new RelayCommand(param => sensorProxy.StartAveraging(sensor.ID), param => isOnline); } }
        public ICommand StopAveragingCommand { get { return new RelayCommand(param => StopAveraging(), param => isOnline); } }

        /// <summary>
        /// Reads the calibration: name, coefficients and points from the sensor when online, the
        /// newest stored calibration of the sensor and its points from the database otherwise.
        /// </summary>
        public void Initialize()
        {
            if (isOnline)
            {
                SensorConfiguration coefficients = sensorProxy.GetCalibrationCoefficients(sensor.ID);
                Calibration = new Calibration
                {
                    ID = sensorProxy.GetCurrentCalibrationInUseID(sensor.ID),
                    Name = sensorProxy.GetCalibrationName(sensor.ID),
                    CalibrationType = coefficients.ConfigCalibrationType,
                    RuleType = coefficients.ConfigCalibrationRules,
                    ACoeff = coefficients.CalibrationCoefficientA,
                    BCoeff = coefficients.CalibrationCoefficientB,
                    CCoeff = coefficients.CalibrationCoefficientC,
                    DCoeff = coefficients.CalibrationSSD,
                    LastModified = DateTime.Now
                };
                foreach (string mode in modes)
                    foreach (string coeff in new[] { "A", "B", "C" })
                        Set(Calibration, coeff + "CoeffMode" + mode, Get(coefficients, "CalibrationCoefficient" + coeff + "Mode" + mode));
                Points = new ObservableCollection<CalibrationPoint>(sensorProxy.GetAllCalibrationPoints(sensor.ID).Select(record => new CalibrationPoint(Calibration.ID)
                {
                    ModeF = record.ModeF, ModeA = record.ModeA, ModeV = record.ModeV, ModeE = record.ModeE, ModeI = record.ModeI,
                    Moisture = record.Moisture, Include = record.Include, Person = record.Note,
                    Date = new DateTime(2000, 1, 1).AddMinutes(record.SampleTime)
                }));
            }
            else
            {
                Calibration stored = dataProxy.GetSensorCalibrationForSensor(sensor.ID, 0).OrderByDescending(c => c.LastModified).FirstOrDefault();
                if (stored != null)
                {
                    Calibration = stored;
                    Points = new ObservableCollection<CalibrationPoint>(dataProxy.GetSensorCalibrationPoints(stored.ID, 0));
                }
            }
            Calibrations = dataProxy.GetCalibrationsForSensor(sensor.ID);
            OnPropertyChanged("Calibrations");
            OnPropertyChanged("Calibration");
            OnPropertyChanged("Points");
        }

        /// <summary>
        /// Takes a calibration kept in the database, with its points, into the editor.
        /// </summary>
        public void LoadCalibration(Calibration stored)
        {
            Calibration = stored;
            Points = new ObservableCollection<CalibrationPoint>(dataProxy.GetCalibrationPoints(stored.ID));
            OnPropertyChanged("Calibration");
            OnPropertyChanged("Points");
        }

        /// <summary>
        /// Ends the sensor's averaging and adds its averaged readings as a new point, whose
        /// moisture the user enters.
        /// </summary>
        public void StopAveraging()
        {
            sensorProxy.StopAveraging(sensor.ID);
            FullMeasurement average = sensorProxy.GetAverageUnscaledValues(sensor.ID);
            Points.Add(new CalibrationPoint(Calibration.ID) { ModeF = average.ModeF, ModeA = average.ModeA, ModeV = average.ModeV, ModeE = average.ModeE, ModeI = average.ModeI, Include = true, Date = DateTime.Now });
        }

        /// <summary>
        /// Fits, for each mode, moisture = A·u² + B·u + C through the included points that carry a
        /// reading in that mode, and keeps the coefficients and their R². A calibration with a
        /// rule set is fitted as a line under those rules, an exponential one (type 2) by the BRIX
        /// method. The mode-less coefficients follow the sensor's unscaled type.
        /// </summary>
        public void Calculate()
        {
            foreach (string mode in modes)
            {
                List<Point> points = Points.Where(p => p.Include).Select(p => new Point((double)Get(p, "Mode" + mode), p.Moisture)).Where(p => p.X != 0).ToList();
                if (points.Count < 2)
                    continue;
                RegressionCalculator fit = Calibration.RuleType != 0 ? new LinearRegressionCalculator() : Calibration.CalibrationType == 2 ? (RegressionCalculator)new BRIXRegressionCalculator() : new QuadraticRegressionCalculator();
                fit.CalculateBestFitCoefficients(points, (CalibrationRuleSet)Calibration.RuleType);
                Set(Calibration, "ACoeffMode" + mode, fit.CoeffA);
                Set(Calibration, "BCoeffMode" + mode, fit.CoeffB);
                Set(Calibration, "CCoeffMode" + mode, fit.CoeffC);
                Set(Calibration, "R2ErrorMode" + mode, fit.GetBestFitTotalError(points));
            }
            string unscaledMode = modes[Math.Max(0, Math.Min(4, sensor.UnscaledType))];
            Calibration.ACoeff = (double)Get(Calibration, "ACoeffMode" + unscaledMode);
            Calibration.BCoeff = (double)Get(Calibration, "BCoeffMode" + unscaledMode);
            Calibration.CCoeff = (double)Get(Calibration, "CCoeffMode" + unscaledMode);
            Calibration.R2Error = (double)Get(Calibration, "R2ErrorMode" + unscaledMode);
            Calibration.LastModified = DateTime.Now;
            OnPropertyChanged("Calibration");
        }

        /// <summary>
        /// Writes the coefficients, the calibration name and ID and the points to the sensor.
        /// </summary>
        public void WriteToSensor()
        {
            sensor.CalibrationCoefficientA = Calibration.ACoeff;
            sensor.CalibrationCoefficientB = Calibration.BCoeff;
            sensor.CalibrationCoefficientC = Calibration.CCoeff;
            foreach (string mode in modes)
                foreach (string coeff in new[] { "A", "B", "C" })
                    Set(sensor, "CalibrationCoefficient" + coeff + "Mode" + mode, Get(Calibration, coeff + "CoeffMode" + mode));
            sensorProxy.SetCalibrationCoefficients(sensor, false);
            sensorProxy.SetCalibrationName(sensor.ID, Calibration.Name ?? String.Empty);
            sensorProxy.SetCurrentCalibrationInUseID(sensor.ID, Calibration.ID);
            for (int i = 0; i < Points.Count; i++)
            {
                CalibrationPoint point = Points[i];
                sensorProxy.SetCalibrationPoint(sensor.ID, i, new CalibrationRecord
                {
                    ModeF = point.ModeF, ModeA = point.ModeA, ModeV = point.ModeV, ModeE = point.ModeE, ModeI = point.ModeI,
                    Moisture = point.Moisture, Include = point.Include, Note = point.Person ?? String.Empty,
                    SampleTime = Convert.ToInt32(point.Date.Subtract(new DateTime(2000, 1, 1)).TotalMinutes)
                });
            }
        }

        /// <summary>
        /// Stores the calibration and its points as the sensor's calibration in the database, and
        /// keeps them among the sensor's calibrations.
        /// </summary>
        public void WriteToDatabase()
        {
            Calibration.SensorIdentity = dataProxy.GetSensorEntityID(sensor.ID);
            dataProxy.UpdateOrAddSensorCalibration(Calibration);
            dataProxy.UpdateOrAddCalibration(Calibration);
            foreach (CalibrationPoint point in Points)
                point.CalibrationID = Calibration.ID;
            dataProxy.UpdateOrAddSensorCalibrationPoints(Points.ToArray());
            dataProxy.UpdateOrAddCalibrationPoints(Points.ToArray());
        }

        /// <summary>
        /// Hands the calibration and its points over, for a backup of the sensor.
        /// </summary>
        public void GetSensorCalibration(ref Calibration SensorCalibration, ref List<CalibrationPoint> CalibrationData)
        {
            SensorCalibration = Calibration;
            CalibrationData = Points.ToList();
        }

        /// <summary>
        /// Reads the sensor's live values every second while the tab has the focus, for taking a
        /// new calibration point.
        /// </summary>
        public void StartUpdate()
        {
            if (!isOnline || updateTimer != null)
                return;
            updateTimer = new Timer(1000);
            updateTimer.Elapsed += (s, e) =>
            {
                try
                {
                    LiveValues = sensorProxy.GetCommonLiveParameters(sensor.ID, false, false).Value;
                    OnPropertyChanged("LiveValues");
                }
                catch
                {
                }
            };
            updateTimer.Start();
        }

        public void StopUpdate()
        {
            if (updateTimer == null)
                return;
            updateTimer.Stop();
            updateTimer.Dispose();
            updateTimer = null;
        }

        protected override void OnDispose()
        {
            StopUpdate();
        }

        private static object Get(object source, string property)
        {
            return source.GetType().GetProperty(property).GetValue(source, null);
        }

        private static void Set(object target, string property, object value)
        {
            target.GetType().GetProperty(property).SetValue(target, value, null);
        }
    }
}
