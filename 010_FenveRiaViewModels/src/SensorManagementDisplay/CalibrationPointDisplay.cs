using System;
using System.Collections.Generic;
using System.Linq;
using FenveRia.Contracts;
using System.ComponentModel;
using System.Reflection;

namespace FenveRia.ViewModels.SensorManagementDisplay
{
    public class CalibrationPointDisplay : CalibrationPoint, INotifyPropertyChanged, IComparable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private State currentState;
        public State CurrentState
        {
            get { return currentState; }
            set
            {
                // Notifies on every assignment, even when the value is unchanged.
                currentState = value;
                this.OnPropertyChanged("CurrentState");
            }
        }


        /// <summary>
        /// A Calibration Point Display is a a calibration point with a state. 
        /// The creator is used to create a calibration point display from an existing calibration point
        /// </summary>
        /// <param name="CalibrationPointToAdd">the calibration point to add to the calibration point display</param>
        public CalibrationPointDisplay(CalibrationPoint CalibrationPointToAdd)
        {
            // Copies every public property of CalibrationPoint by name, so each one needs a public
            // setter or SetValue throws. New properties are picked up without changing this loop.
            foreach (PropertyInfo property in typeof(CalibrationPoint).GetProperties())
            {
                var valueToSet = CalibrationPointToAdd.GetType().GetProperty(property.Name).GetValue(CalibrationPointToAdd, null);
                this.GetType().GetProperty(property.Name).SetValue(this, valueToSet, null);
            }
            // Every new display starts as Matched. Nothing can be subscribed yet, so this event
            // reaches no one.
            CurrentState = State.Matched;
        }


        /// <summary>
        /// Converts this calibration point display to a calibration point, without its state info
        /// </summary>
        public CalibrationPoint ConvertToCalibrationPoint()
        {
            CalibrationPoint newCalibrationPoint = new CalibrationPoint();
            // Only CalibrationPoint's properties are walked, so CurrentState is left out of the
            // result.
            foreach (PropertyInfo property in typeof(CalibrationPoint).GetProperties())
            {
                var valueToSet = this.GetType().GetProperty(property.Name).GetValue(this, null);
                newCalibrationPoint.GetType().GetProperty(property.Name).SetValue(newCalibrationPoint, valueToSet, null);
            }
            return newCalibrationPoint;
        }


        /// <summary>
        /// Creates a list of calibration point displays from a list of calibration points
        /// </summary>
        /// <param name="calibrationPointList">the list to convert</param>
        public static List<CalibrationPointDisplay> ConvertFromCalibrationPointList(List<CalibrationPoint> calibrationPointList)
        {
            List<CalibrationPointDisplay> calibrationPointDisplayList = new List<CalibrationPointDisplay>();
            foreach(CalibrationPoint point in calibrationPointList)
            {
                // Output keeps the input order and count; an empty list gives an empty list.
                calibrationPointDisplayList.Add(new CalibrationPointDisplay(point));
            }
            return calibrationPointDisplayList;
        }

        /// <summary>
        /// Creates a list of calibration points from a list of calibration point displays
        /// </summary>
        /// <param name="calibrationPointDisplayList">the list to convert</param>
        public static List<CalibrationPoint> ConvertToCalibrationPointList(List<CalibrationPointDisplay> calibrationPointDisplayList)
        {
            List<CalibrationPoint> calibrationPointList = new List<CalibrationPoint>();
            foreach (CalibrationPointDisplay point in calibrationPointDisplayList)
            {
                calibrationPointList.Add(point.ConvertToCalibrationPoint());
            }
            return calibrationPointList;
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first keeps a handler removed on another thread from making it
            // null between the check and the call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }

        public override int CompareTo(object obj)
        {
            // Orders ascending by Moisture. obj must be a CalibrationPointDisplay: for null or any
            // other type the cast yields null and this throws.
            return this.Moisture.CompareTo((obj as CalibrationPointDisplay).Moisture);
        }
    }
}
