namespace FenveRia.ViewModels.SensorManagementDisplay
{
    /// <summary>
    /// The different states of the sensor management display.
    /// </summary>
    public enum State
    {
        /// <summary>
        /// Matched is 0, so an uninitialised State reads as Matched.
        /// </summary>
        Matched = 0, 
        MisMatch,
        NotMatched
    }
}
