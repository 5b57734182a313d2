namespace FenveRia.ViewModels.XML
{
    /// <summary>
    /// Serial baud rates.
    /// </summary>
    public enum BaudRate
    {
        /// <summary>
        /// Automatically determine baud rate.
        /// </summary>
        AutoDetect = 0,

        /// <summary>
        /// Baud rate of 19200 bits per second.
        /// </summary>
        Baud19200 = 1,

        /// <summary>
        /// Baud rate of 9600 bits per second.
        /// </summary>
        Baud9600 = 2,

        /// <summary>
        /// Baud rate of 4800 bits per second.
        /// </summary>
        Baud4800 = 3,
    }
}
