/*
 * Deserializes Transform Table JSON replies into their typed response shapes and turns an embedded
 * error object into BranenorProtocolException. Each public parser deserializes first and then
 * checks Error before returning, so a caller only receives responses that carry no error object.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace IxtaLin.TransformTable.Private
{
	internal static class ResponseParser
	{
		public static GetSupportedApiVersionsResponse ParseGetSupportedVersionsResponse(string response)
		{
			GetSupportedApiVersionsResponse r = JsonConvert.DeserializeObject<GetSupportedApiVersionsResponse>(response);
			// Checked before returning, so a reply that carries an error object reaches the caller
			// only as an exception.
			ThrowOnError(r);
			return r;
		}

		public static ListTablesResponse ParseListTablesResponse(string response)
		{
			ListTablesResponse r = JsonConvert.DeserializeObject<ListTablesResponse>(response);
			ThrowOnError(r);
			return r;
		}

		public static GetTableResponse ParseGetTableResponse(string response)
		{
			GetTableResponse r = JsonConvert.DeserializeObject<GetTableResponse>(response);
			ThrowOnError(r);
			return r;
		}

		/// <summary>
		/// A null response, such as one from empty input, makes this throw NullReferenceException
		/// rather than BranenorProtocolException.
		/// </summary>
		private static void ThrowOnError(Response response)
		{
			if (response.Error != null)
			{
				// Invariant culture keeps the numeric code free of locale-specific formatting in
				// the message.
				throw new BranenorProtocolException(String.Format(CultureInfo.InvariantCulture,
					"Error in Transform Table response. Message: '{0}', Code: '{1}'", response.Error.Message, response.Error.Code));
			}
		}
	}
}
