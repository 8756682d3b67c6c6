/*
 * Stream profile error codes. Every member has an explicit number, so declaration order does not
 * set any value, and no two members share a number.
 */
namespace IxtaLin.StreamProfiles.Private
{
	/// <summary>
	/// Error codes that comes from API methods calls.
	/// </summary>
	internal enum StreamProfileErrorCode
	{
		ApplicationError = 1000,
		UnsupportedVerion = 2000,
		InvalidFormat = 2001,
		IncoherentFormat = 2002,
		MissingParameter = 2003,
		InvalidParameter = 2004,
		NameAlreadyExists = 2005,
		ProfileDoesNotExist = 2006,
		InternalError = 1100,
		ServiceIsNotInitialized = 1200,
		StreamProfileIsInvalid = 1202,
		TheApiVersionIsNotSupported = 2100,
		InvalidJson = 2101,
		MethodNotSupported = 2102,
		RequiredParameterMissing = 2103,
		InvalidParameterValueSpecified = 2104,
	}
}
