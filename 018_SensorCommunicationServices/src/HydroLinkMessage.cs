using System;

namespace SensorCommunication.Services
{
	/**
	 * Represents a fully decoded HydroLink message frame and containing ready for
	 * use data.
	 */
	public struct HydroLinkMessage 
	{
		public int Address;
		public int Number;
		public char Type;
		public int Command;
		public string Parameters;
		public int Checksum;
		/// <summary>
		/// Computed while decoding, for comparison against Checksum.
		/// </summary>
		public int CalcChecksum;		
		/// <summary>
		/// Counts the characters received into Parameters.
		/// </summary>
		public int ParameterCharCount;		
	}
}
