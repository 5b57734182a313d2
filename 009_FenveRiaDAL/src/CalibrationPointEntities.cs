/*
 * Entity for one recorded point of a calibration. It pairs an Unscaled reading with a Moisture
 * value and has a nullable Include flag, the recording person and date, and one reading for each
 * mode suffix. CalibrationID links the point to the CalibrationEntities reached through the
 * navigation property.
 */
using System;
using DatabaseOperationsLinq;
namespace FenveRia.DAL
{
    public partial class CalibrationPointEntities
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
    
        public virtual CalibrationEntities CalibrationEntities { get; set; }
    
    }
}
