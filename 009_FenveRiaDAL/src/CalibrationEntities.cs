/*
 * Entity class for one named calibration of a sensor, mapped through the CalibrationEntities set
 * of FenveRiaDBEntities. It holds a set of general coefficients, a repeated set of coefficients
 * and error values for each mode suffix, and links to its points and its owning sensor.
 * CalibrationRepository overwrites LastModified whenever it inserts or updates one of these. The
 * class is partial, so more members can be declared in another part.
 */
using System;
using System.Collections.Generic;

namespace FenveRia.DAL
{
    public partial class CalibrationEntities
    {
        /// <summary>
        /// Starts the points collection as an empty HashSet, so points can be added to a new
        /// calibration without a null check; a HashSet holds each point object at most once.
        /// </summary>
        public CalibrationEntities()
        {
            this.CalibrationPointEntities = new HashSet<CalibrationPointEntities>();
        }
    
        public System.Guid ID { get; set; }
        public string Name { get; set; }
        public System.Guid SensorIdentity { get; set; }
        /// <summary>
        /// Every coefficient is nullable, so a missing value is stored as null and stays distinct
        /// from zero.
        /// </summary>
        public Nullable<double> ACoeff { get; set; }
        public Nullable<double> BCoeff { get; set; }
        public Nullable<double> CCoeff { get; set; }
        public Nullable<double> DCoeff { get; set; }
        /// <summary>
        /// CalibrationRepository sets this to DateTime.Now, which is local time, on every Insert
        /// and on every non-null Update, so any value a caller assigns is replaced.
        /// </summary>
        public Nullable<System.DateTime> LastModified { get; set; }
        public Nullable<double> R2Error { get; set; }
        /// <summary>
        /// The A, B and C coefficients and the error value repeat for each of the suffixes F, A, V,
        /// E and I, which gives five independent sets that may each be null.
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
        /// These navigation properties are virtual, so Entity Framework can replace them with
        /// lazy-loading proxies.
        /// </summary>
        public virtual ICollection<CalibrationPointEntities> CalibrationPointEntities { get; set; }
        public virtual SensorEntities SensorEntities { get; set; }
    }
}
