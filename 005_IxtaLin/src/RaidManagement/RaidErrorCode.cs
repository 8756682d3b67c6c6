using JetBrains.Annotations;

namespace IxtaLin.RaidManagement
{
	/// <summary>
	/// Error codes that come p.ex. from API methods calls.
	/// </summary>
	[PublicAPI]
	public enum RaidErrorCode
	{
		/// <summary>
		/// No error.
		/// </summary>
		None,
		/// <summary>
		/// Internal Server Error
		/// </summary>
		InternalError                    = 1100,
		/// <summary>
		/// The raid command request was not successful.
		/// </summary>
		GenericRaidError                 = 1200,
		/// <summary>
		/// The specified RAID level is not supported.
		/// </summary>
		RaidLevelNotSupported            = 1201,
		/// <summary>
		/// There is something wrong with one of the devices (can be missing or broken)
		/// </summary>
		ComponentDeviceError             = 1202,
		RaidIsNotRunning                 = 1203,
		RaidIsRunning                    = 1204,
		RaidIsSyncing                    = 1205,
		/// <summary>
		/// Malformed Request.
		/// </summary>
		InvalidJson                      = 2101,
		/// <summary>
		/// The raid command specified is not supported.
		/// </summary>
		MethodNotSupported               = 2102,
		/// <summary>
		/// One or more required parameters are missing from the request.
		/// </summary>
		RequiredParameterMissing         = 2103,
		/// <summary>
		/// One or more of the parameter value does not validate.
		/// </summary>
		InvalidParameterValueSpecified   = 2104,
		/// <summary>
		/// Both are device codes; keep the numbers, since parsing maps responses onto them.
		/// </summary>
		AuthorizationFailed              = 2105,
		AuthenticationFailed             = 2106,
		/// <summary>
		/// Request could not be processed.
		/// </summary>
		TransportLevelError              = 2107
	}
}
