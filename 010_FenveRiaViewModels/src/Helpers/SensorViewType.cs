namespace FenveRia.ViewModels.Helpers
{
	/// <summary>
	/// List of sensor view type to load.
	/// </summary>
	public enum SensorViewType
	{
		/// <summary>
		/// Configuration is 0, so an unset field loads the configuration view.
		/// </summary>
		Configuration = 0,
		Diagnostics,
		Calibration
	}
}
