using System;

namespace Dalvevio.WPF.Controls.ViewModels.DynamicDataDisplay
{
    public class DatePoint
    {
        public DatePoint()
        {
            // DateTime has no NaN, so an unset point gets this fixed placeholder date, while Y
            // stays NaN to mark that no value is present.
            X = new DateTime(1900, 1, 1);
            Y = Double.NaN;
            Text = String.Empty;
        }

        /// <summary>
        /// Creates a new instance of datapoint with the same values as this one.
        /// </summary>
        /// <returns>A copied instance of this datapoint.</returns>
        public DatePoint Clone()
        {
            // X and Y are value types and the caption string is immutable, so changing the clone
            // never affects this point.
            return new DatePoint(X, Y, Text);
        }

        public DatePoint(DateTime x, double y, string caption = "")
        {
            X = x;
            Y = y;
            Text = caption;
        }

        public DateTime X { get; set; }
        public double Y { get; set; }
        public string Text { get; set; }
    }
}
