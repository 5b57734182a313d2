using Dalvevio.WPF.Controls.ViewModels.DynamicDataDisplay;
using System;


namespace FenveRia.ViewModels.Helpers
{
    /// <summary>
    /// Class to hold all connected data about a line on the trend graph.
    /// Used to bind to a list shown on the graph
    /// </summary>
    public class TrendLine
    {
        /// <summary>
        /// A line on the trend graph together with its sensor, log group and live parameter mode.
        /// </summary>
        public DateTimeLineGraphViewModel Line;
        public Guid SensorID;

        public LogGroup LogGroupToDisplay;

        public LiveParameterType Mode;



    }
}
