namespace IxtaLin.StreamProfiles.Private
{
	/// <summary>
	/// Error codes that comes from API methods calls.
	/// </summary>
	internal enum StreamProfileErrorCode
	{
		/// <summary>
		/// Device codes; keep the values.
		/// </summary>
		ApplicationError = 1000,
		UnsupportedVerion = 2000,
		InvalidFormat = 2001,
		IncoherentFormat = 2002,
		MissingParameter = 2003,
		InvalidParameter = 2004,
		NameAlreadyExists = 2005,
		ProfileDoesNotExist = 2006,
	}
}
