namespace FenveRia.ViewModels.Helpers
{
	/// <summary>
	/// A message channel that will be used to reset the sensor and read back the sensor configuration from the sensor.
	/// </summary>
	/// <param name="sender">Who sent the message.</param>
	/// <param name="sensor">Sensor configuration being reset.</param>
	/// <param name="IsConnected">True if connection, false otherwise.</param>
	public delegate void ConfigOrCalibDelegate(object sender, SensorCommunication.Contracts.SensorConfiguration sensor, bool IsConnected);
}
