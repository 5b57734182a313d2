namespace SensorCommunication.SensorLogging
{
    /// <summary>
    /// Only YValue and Text reach the log file, written on the last row of a write batch; XValue is
    /// never read by the logger.
    /// </summary>
    public class DateTimeMarker
    {
        /// <summary>
        /// Gets or sets the x value.
        /// </summary>
        /// <value>The x value.</value>
        public double XValue { get; set; }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>The text.</value>
        public string Text { get; set; }

        /// <summary>
        /// Gets or sets the y value.
        /// </summary>
        /// <value>The y value.</value>
        public double YValue { get; set; }
    }
}
