using JetBrains.Annotations;

namespace IxtaLin.RemoteService
{
	/// <summary>
	/// Parsed error codes for remote service (one click cam app).
	/// </summary>
	[PublicAPI]
	public enum RemoteServiceErrorCode
	{
		/// <summary>Unknown error code.</summary>
		Unknown = 0,
		/// <summary>Invalid 'property' param was given.</summary>
		InvalidParameterError              = 1000,
		/// <summary>Syntax error or invalid JSON string.</summary>
		InvalidJsonError                   = 4000,
		/// <summary>Key not found.</summary>
		JsonKeyNotFoundError               = 4001,
		/// <summary>Json type was not what was expected.</summary>
		InvalidJsonType                    = 4002,
		/// <summary>Invalid json api version error code.</summary>
		UnsupportedApiVersion              = 7000,
		/// <summary>An unexpected error occurred on the device.</summary>
		InternalError                      = 8000,
		/// <summary>An unexpected error occurred on the device.</summary>
		UnexpectedError                    = 8001,
		/// <summary>Something went wrong while trying to execute the RPC.</summary>
		GenericError                       = 8002
	}
}
