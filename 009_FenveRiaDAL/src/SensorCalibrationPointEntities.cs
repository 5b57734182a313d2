/*
 * Entity for one point of a sensor calibration. It holds an Unscaled reading, a Moisture value, a
 * nullable Include flag, who recorded it and when, and a reading for each mode suffix. The point
 * belongs to the SensorCalibrationEntities given by CalibrationID.
 */
using System;

namespace FenveRia.DAL
{
    public partial class SensorCalibrationPointEntities
    {
        public System.Guid ID { get; set; }
        public System.Guid CalibrationID { get; set; }
        public Nullable<double> Unscaled { get; set; }
        public Nullable<double> Moisture { get; set; }
        public Nullable<bool> Include { get; set; }
        public string Person { get; set; }
        public Nullable<System.DateTime> Date { get; set; }
        public Nullable<double> ModeF { get; set; }
        public Nullable<double> ModeA { get; set; }
        public Nullable<double> ModeV { get; set; }
        public Nullable<double> ModeE { get; set; }
        public Nullable<double> ModeI { get; set; }
        /// <summary>
        /// Unlike CalibrationPointEntities, each point here carries its own nullable TableNumber.
        /// </summary>
        public Nullable<int> TableNumber { get; set; }
    
        public virtual SensorCalibrationEntities SensorCalibrationEntities { get; set; }
    }
}
