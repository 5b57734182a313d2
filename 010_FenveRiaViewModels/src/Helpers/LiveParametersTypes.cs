namespace FenveRia.ViewModels.Helpers
{
	/// <summary>
	/// List of parameters types.
	/// </summary>
	public enum LiveParameterType
	{
		/// <summary>
		/// Here ModeA is 1, but ModeType.ModeA is 3, so casting between these enums by number mixes
		/// up modes.
		/// </summary>
		ModeF = 0,
		ModeA,
		ModeV,
		ModeE,
		ModeI,
		Unscaled1,
		Unscaled2,
		ElectronicsTemperature,
		ResonatorTemperature,
		MaterialTemperature,
        Brix,
        MeasurementModeAnalysis
	}
    /// <summary>
    /// List of log channel types.
    /// </summary>
    public enum LogGroup
    {
        /// <summary>
        /// The explicit numbers restart the count: AutoTrackDeviation is 72 and nothing is 73.
        /// RawMoisture through MeasurementModeAnalysis run 101 to 107.
        /// </summary>
        AutoTrackValue = 71,
        AutoTrackDeviation,
        Brix = 74,
        RawUnscaled = 100, // only appears on the header of the column not the channel definition in sensor.
        RawMoisture,
        FilteredUnscaled,
        FilteredMoisture,
        AverageUnscaled,
        AverageMoisture,
        Temperature,
        MeasurementModeAnalysis
    }
}
