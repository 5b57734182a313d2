namespace FenveRia.ViewModels.Database
{
	/// <summary>
	/// Enums that defines different measurement types the sensor supports
	/// </summary>
	public enum ModeType: int
	{
		/// <summary>
		/// Values run 0 to 5 in order, so inserting a member shifts later values.
		/// </summary>
		ModeF = 0,
		ModeV,
        ModeE,
        ModeA,
        ModeI,
        ModeCustom
	}
}
