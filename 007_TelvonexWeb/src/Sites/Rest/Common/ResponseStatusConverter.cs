/*
 * Maps HTTP status codes onto the ResponseStatus values used by the REST clients, and treats the
 * whole 2xx range as success.
 */
namespace Telvonex.Web.Sites.Rest.Common;

using System.Net;

public static class ResponseStatusConverter
{
	/// <summary>
	/// The upper bound: 200 through 299 inclusive all count as Ok.
	/// </summary>
	private const int OkResponseCodeMaximum = 299;
	
	public static ResponseStatus Convert(HttpStatusCode statusCode)
	{
		if (IsOkResponse(statusCode))
		{
			return ResponseStatus.Ok;
		}

		// Only five error codes get their own status. For example, 403 or 500 falls through to
		// UnexpectedStatusCode.
		return statusCode switch
		{
			HttpStatusCode.BadRequest => ResponseStatus.BadRequest,
			HttpStatusCode.Unauthorized => ResponseStatus.Unauthorized,
			HttpStatusCode.NotFound => ResponseStatus.NotFound,
			HttpStatusCode.PreconditionFailed => ResponseStatus.PreconditionFailed,
			HttpStatusCode.Conflict => ResponseStatus.Conflict,
			_ => ResponseStatus.UnexpectedStatusCode
		};
	}

	private static bool IsOkResponse(HttpStatusCode statusCode)
	{
		// 204 NoContent also counts as Ok under this range check.
		return (int) statusCode is >= 200 and <= OkResponseCodeMaximum;
	}
}
