using System;
using System.Runtime.Serialization;

namespace FenveRia.Contracts
{
    /// <summary>
    /// Peers match this contract by its namespace and member names, so renaming either breaks
    /// exchange with existing clients.
    /// </summary>
    [DataContract(Namespace = "http://schemas.dalvevio.com/FenveRiaServiceLibrary")]
    public class Calibration
    {
        /// <summary>
        /// No constructor assigns it, unlike CalibrationPoint, so it stays Guid.Empty until a
        /// caller sets it.
        /// </summary>
        [DataMember]
        public Guid ID { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public Guid SensorIdentity { get; set; }
        [DataMember]
        public int CalibrationType { get; set; }
        /// <summary>
        /// Only this unsuffixed set has a D coefficient; each mode set stops at C.
        /// </summary>
        [DataMember]
        public double ACoeff { get; set; }
        [DataMember]
        public double BCoeff { get; set; }
        [DataMember]
        public double CCoeff { get; set; }
        [DataMember]
        public double DCoeff { get; set; }
        [DataMember]
        public double ACoeffModeF { get; set; }
        [DataMember]
        public double BCoeffModeF { get; set; }
        [DataMember]
        public double CCoeffModeF { get; set; }
        [DataMember]
        public double ACoeffModeA { get; set; }
        [DataMember]
        public double BCoeffModeA { get; set; }
        [DataMember]
        public double CCoeffModeA { get; set; }
        [DataMember]
        public double ACoeffModeV { get; set; }
        [DataMember]
        public double BCoeffModeV { get; set; }
        [DataMember]
        public double CCoeffModeV { get; set; }
        [DataMember]
        public double ACoeffModeE { get; set; }
        [DataMember]
        public double BCoeffModeE { get; set; }
        [DataMember]
        public double CCoeffModeE { get; set; }
        [DataMember]
        public double ACoeffModeI { get; set; }
        [DataMember]
        public double BCoeffModeI { get; set; }
        [DataMember]
        public double CCoeffModeI { get; set; }
        [DataMember]
        public int RuleType { get; set; }
        [DataMember]
        public DateTime LastModified { get; set; }
        /// <summary>
        /// Each R2Error pairs with the coefficient set carrying the same suffix.
        /// </summary>
        [DataMember]
        public double R2Error { get; set; }
        [DataMember]
        public double R2ErrorModeF { get; set; }
        [DataMember]
        public double R2ErrorModeA { get; set; }
        [DataMember]
        public double R2ErrorModeV { get; set; }
        [DataMember]
        public double R2ErrorModeE { get; set; }
        [DataMember]
        public double R2ErrorModeI { get; set; }
        [DataMember]
        public int TableNumber { get; set; }

        /// <summary>
        /// Returns null when Name has not been set.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
