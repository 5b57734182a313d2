using System;
using System.Runtime.Serialization;

namespace FenveRia.Contracts
{
    /// <summary>
    /// information about a calibration point collected through the calibration tool, intended for sensor calibration
    /// </summary>
    [DataContract(Namespace = "http://schemas.dalvevio.com/FenveRiaServiceLibrary")]
    public class CalibrationPoint : IComparable
    {
        /// <summary>
        /// Unique identifier for this object
        /// </summary>
        [DataMember]
        public Guid ID { get; set; }
        /// <summary>
        /// The calibration ID that this calibration point belongs to
        /// </summary>
        [DataMember]
        public Guid CalibrationID { get; set; }
        /// <summary>
        /// Unscaled radar value (RU) at time of measurement
        /// </summary>
        [DataMember]
        public double Unscaled { get; set; }
        /// <summary>
        /// Unscaled value recorded
        /// </summary>
        [DataMember]
        public double ModeF { get; set; }
        /// <summary>
        /// Computed moisture content (WC) based on setup commands received
        /// </summary>
        [DataMember]
        public double ModeA { get; set; }
        /// <summary>
        /// Volume at time of measurement
        /// </summary>
        [DataMember]
        public double ModeV { get; set; }
        /// <summary>
        /// Electrical conductivity
        /// </summary>
        [DataMember]
        public double ModeE { get; set; }
        /// <summary>
        /// Intensity
        /// </summary>
        [DataMember]
        public double ModeI { get; set; }

        /// <summary>
        /// The variable moisture value entered by user using the calibration tool
        /// </summary>
        [DataMember]
        public double Moisture { get; set; }
        /// <summary>
        /// Computed error based on a/b values, as well as the accuracy of the editable outputs
        /// </summary>
        [DataMember]
        public double Error { get; set; }
        /// <summary>
        /// True/False value indicating whether the calibration point should be included in calibration calculations (ABC)
        /// </summary>  
        [DataMember]
        public bool Include { get; set; }
        /// <summary>
        /// The name of the person who took the point
        /// </summary>
        [DataMember]
        public string Person { get; set; }
        /// <summary>
        /// The datetime that the point was recorded
        /// </summary>
        [DataMember]
        public DateTime Date { get; set; }
        /// <summary>
        /// The table number that the point is recorded on
        /// </summary>
        [DataMember]
        public int TableNumber { get; set; }

        /// <summary>
        /// Constructor.  Assigns ID and default value for Date.
        /// </summary>
        public CalibrationPoint()
        {
            // A fresh Guid is assigned on every construction, so two points built separately never
            // share an ID unless one is overwritten.
            ID = Guid.NewGuid();
            // A fixed placeholder date rather than the current time, so a point made with this
            // constructor can be told apart from one made by the calibration tool.
            Date = new DateTime(2000, 1, 1);
            TableNumber = 0;
        }

        /// <summary>
        /// Constructor.  Assigns ID, CalibrationID and the current time for Date.
        /// </summary>
        /// <param name="CalID">The Guid of the calibration that this point belongs to</param>
        public CalibrationPoint(Guid CalID)
        {
            // Keeping the CalibrationID set here ties the point to its parent calibration from the
            // moment it is created.
            CalibrationID = CalID;
            ID = Guid.NewGuid();
            // Local time, not UTC, so points recorded on machines in different time zones are not
            // directly comparable.
            Date = System.DateTime.Now;
            TableNumber = 0;
        }

        /// <summary>
        /// CompareTo function for sorting objects in generic lists
        /// </summary>
        /// <param name="obj">the object to compare against</param>
        /// <returns>-1, 0 or 1 depending on the result</returns>
        public virtual int CompareTo(Object obj)
        {
            // Sorting orders points by the moisture value entered by the user, lowest first.
            // Passing null or an object that is not a CalibrationPoint throws a
            // NullReferenceException, because the as cast yields null; two points with equal
            // Moisture compare as 0, so their relative order after a sort is not guaranteed.
            return Moisture.CompareTo((obj as CalibrationPoint).Moisture);
        }      
    }
}
