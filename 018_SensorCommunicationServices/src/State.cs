namespace SensorCommunication.Services
{
	/// <summary>
	/// The states in which the message decoding state machine can be in.
	/// The possible states in the HydroLink message processing state machine,
	/// these state transitions are forced in the response to character events
	/// on the incoming serial communications.
	/// </summary>
	public enum State
	{
		IDLE,
		STX,
		ADDRESS,
		NUMBER_HI,
		NUMBER_LO,
		TYPE,
		COMMAND,
		/// <summary>
		/// Parameter bytes alternate between UNSTUFFED and STUFFED, depending on whether an escape
		/// was just seen.
		/// </summary>
		UNSTUFFED,
		STUFFED,
		CHECKSUM_HI,
		CHECKSUM_LO,
		/// <summary>
		/// Reached after both checksum characters, before the frame is accepted.
		/// </summary>
		VALIDATE
	};
}
