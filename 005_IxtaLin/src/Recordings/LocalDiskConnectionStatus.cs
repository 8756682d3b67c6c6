namespace IxtaLin.Recordings
{
	/// <summary>
	/// Values are persisted or compared numerically; never renumber them.
	/// </summary>
	public enum LocalDiskConnectionStatus
	{
		//Do not change values
		Unknown      = 0,
		Ok           = 1,
		Connected    = 2,
		Disconnected = 3,
		Failed       = 4
	}
}
