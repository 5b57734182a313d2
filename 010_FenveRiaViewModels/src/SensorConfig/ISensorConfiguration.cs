using MVVMFramework;
using SensorCommunication.Contracts;

namespace FenveRia.ViewModels.SensorConfig
{
    /// <summary>
    /// A sensor configuration protocol.
    /// </summary>
    public interface ISensorConfiguration
    {
        /// <summary>
        /// Gets or sets the initial sensor configuration.
        /// </summary>
        /// <value>
        /// The initial sensor configuration.
        /// </value>
        SensorConfiguration InitialSensorConfiguration { get; set; }

        /// <summary>
        /// Gets or sets the new configuration.
        /// </summary>
        /// <value>
        /// The new configuration.
        /// </value>
        SensorConfiguration NewConfiguration { get; set; }

        /// <summary>
        /// Saves the configuration.
        /// </summary>
        void SaveConfiguration();

        /// <summary>
        /// Resets the configuration.
        /// </summary>
        void ResetConfiguration();
    }
}
