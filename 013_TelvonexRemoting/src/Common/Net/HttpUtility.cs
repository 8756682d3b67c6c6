/*
 * Extracts a status code, a status description and the body text from a WebException, and falls
 * back to fixed values when the exception carries no HTTP response.
 */
using System.IO;
using System.Net;
using System.Text;

namespace Telvonex.Remoting.Common.Net
{
	internal static class HttpUtility
	{
		public static HttpStatusCode GetStatusCode(WebException e)
		{
			var response = e.Response as HttpWebResponse;

			if (response != null)
			{
				return response.StatusCode;
			}

			// Conflict is returned whenever the exception holds no HttpWebResponse, for example
			// when the request got no response at all.
			return HttpStatusCode.Conflict;
		}

		public static string GetStatusDescription(WebException e)
		{
			// Starts as the WebExceptionStatus name, such as ConnectFailure. This value is kept
			// when there is no response or the response's description is null.
			string statusDescription = e.Status.ToString();
			var response = e.Response as HttpWebResponse;

			if (response != null)
			{
				statusDescription = response.StatusDescription ?? statusDescription;
			}

			return statusDescription;
		}

		public static string GetResponseBody(WebException e)
		{
			// Stays empty when there is no HTTP response or no response stream. Otherwise the
			// whole body is copied out and decoded as UTF-8.
			string responseBody = "";

			if (e.Response is HttpWebResponse)
			{
				using (var errorResponse = e.Response.GetResponseStream())
				{
					if (errorResponse != null)
					{
						using (var memoryStream = new MemoryStream())
						{
							errorResponse.CopyTo(memoryStream);
							byte[] responseBytes = memoryStream.ToArray();
							responseBody = Encoding.UTF8.GetString(responseBytes);
						}
					}
				}
			}

			return responseBody;
		}
	}
}
