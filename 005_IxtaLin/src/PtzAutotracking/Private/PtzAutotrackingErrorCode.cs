namespace IxtaLin.PtzAutotracking.Private
{
	/// <summary>
	/// Error codes that come p.ex. from API methods calls.
	/// </summary>
	internal enum PtzAutotrackingErrorCode
	{
		/// <summary>
		/// Numeric code returned by the device; it must match the device's value exactly.
		/// </summary>
		InvalidObjectId = 1101
	}
}
