/*
 * Entity class for a named calibration held against a sensor. It has the same coefficient,
 * per-mode and type columns as CalibrationEntities, but its points are
 * SensorCalibrationPointEntities. SensorCalibrationRepository stamps LastModified on insert and on
 * non-null update. The class is partial, so more members can be declared in another part.
 */
using System;
using System.Collections.Generic;

namespace FenveRia.DAL
{
    public partial class SensorCalibrationEntities
    {
        /// <summary>
        /// Starts the point collection as an empty HashSet, so points can be added to a new
        /// calibration without a null check; each point object is held at most once.
        /// </summary>
        public SensorCalibrationEntities()
        {
            this.SensorCalibrationPointEntities = new HashSet<SensorCalibrationPointEntities>();
        }
    
        public System.Guid ID { get; set; }
        public string Name { get; set; }
        public System.Guid SensorIdentity { get; set; }
        /// <summary>
        /// All coefficients are nullable, so an absent value is null and never confused with zero.
        /// </summary>
        public Nullable<double> ACoeff { get; set; }
        public Nullable<double> BCoeff { get; set; }
        public Nullable<double> CCoeff { get; set; }
        public Nullable<double> DCoeff { get; set; }
        /// <summary>
        /// Overwritten with DateTime.Now, which is local time, by SensorCalibrationRepository on
        /// Insert and on non-null Update.
        /// </summary>
        public Nullable<System.DateTime> LastModified { get; set; }
        public Nullable<double> R2Error { get; set; }
        /// <summary>
        /// There are five parallel sets, one for each suffix F, A, V, E and I, each with A, B and C
        /// coefficients and an error value that may independently be null.
        /// </summary>
        public Nullable<double> ACoeffModeF { get; set; }
        public Nullable<double> ACoeffModeA { get; set; }
        public Nullable<double> ACoeffModeV { get; set; }
        public Nullable<double> ACoeffModeE { get; set; }
        public Nullable<double> ACoeffModeI { get; set; }
        public Nullable<double> BCoeffModeF { get; set; }
        public Nullable<double> BCoeffModeA { get; set; }
        public Nullable<double> BCoeffModeV { get; set; }
        public Nullable<double> BCoeffModeE { get; set; }
        public Nullable<double> BCoeffModeI { get; set; }
        public Nullable<double> CCoeffModeF { get; set; }
        public Nullable<double> CCoeffModeA { get; set; }
        public Nullable<double> CCoeffModeV { get; set; }
        public Nullable<double> CCoeffModeE { get; set; }
        public Nullable<double> CCoeffModeI { get; set; }
        public Nullable<double> R2ErrorModeF { get; set; }
        public Nullable<double> R2ErrorModeA { get; set; }
        public Nullable<double> R2ErrorModeV { get; set; }
        public Nullable<double> R2ErrorModeE { get; set; }
        public Nullable<double> R2ErrorModeI { get; set; }
        public Nullable<int> CalibrationType { get; set; }
        public Nullable<int> TableNumber { get; set; }
        public Nullable<int> RuleType { get; set; }
    
        /// <summary>
        /// The virtual navigation properties allow Entity Framework lazy-loading proxies.
        /// </summary>
        public virtual SensorEntities SensorEntities { get; set; }
        public virtual ICollection<SensorCalibrationPointEntities> SensorCalibrationPointEntities { get; set; }
    }
}
