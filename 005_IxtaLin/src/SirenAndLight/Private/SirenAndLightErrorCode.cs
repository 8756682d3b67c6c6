/*
 * Error codes returned by siren and light calls. 1100 and the 12xx codes are service errors; the
 * 21xx codes cover request problems such as an unsupported version, bad JSON or missing
 * parameters.
 */
using JetBrains.Annotations;

namespace IxtaLin.SirenAndLight.Private
{
	/// <summary>
	/// Error codes that comes from API methods calls.
	/// </summary>
	[PublicAPI]
	internal enum SirenAndLightErrorCode
	{
		InternalError                     = 1100,
		ServiceIsNotInitialized           = 1200,
		RequestedProﬁleIsInvalid          = 1202,
		TheApiVersionIsNotSupported       = 2100,
		InvalidJson                       = 2101,
		MethodNotSupported                = 2102,
		RequiredParameterMissing          = 2103,
		InvalidParameterValueSpeciﬁed     = 2104,
	}
}
