namespace FenveRia.ViewModels.Helpers
{
	/// <summary>
	/// List of local connection endpoint types.
	/// </summary>
	public enum LocalConnectionEndpointType
	{
		/// <summary>
		/// BasicHttpConnection is 0, so it is the value of any unset field.
		/// </summary>
		BasicHttpConnection = 0,
		WSHttpConnection
	}
}
