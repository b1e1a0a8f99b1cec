namespace Calnevan.Social.Ixdalor
{
	/// <summary>
	/// Outcome handed to CalneVanIxdalorAPI callbacks: SUCCESS or ERROR for the SDK's answer,
	/// DISMISS when a dialog was closed, UNKNOWN before any answer arrived.
	/// </summary>
	public enum CalneVanIxdalorAPIReturnCode
	{
		SUCCESS,
		ERROR,
		DISMISS,
		UNKNOWN
	}
}
