/*
 * Turns a JSON text into a JsonCgiResult<T> by deserializing it as JsonCgiResponse<T> and passing
 * on its Data and Error. Empty input, Json.NET parse errors and responses carrying neither field
 * are reported as BranenorProtocolException.
 */
using System.Globalization;

using Newtonsoft.Json;

namespace IxtaLin.Cgi.JsonCgi.Private
{
    internal class ResponseParser : IResponseParser
    {
        public JsonCgiResult<T> ParseResponse<T>(string responseAsJsonString)
        {
            if (string.IsNullOrWhiteSpace(responseAsJsonString))
            {
                throw new BranenorProtocolException("Cannot parse an empty string", null);
            }

            try
            {
                var objectResponse
                    = JsonConvert.DeserializeObject<JsonCgiResponse<T>>(responseAsJsonString);

                // A response counts as valid when at least one of Data or Error is set; one with
                // both set passes through unchanged.
                if (objectResponse.Data == null && objectResponse.Error == null)
                {
                    throw new BranenorProtocolException(
                        string.Format(CultureInfo.InvariantCulture, "Invalid response: {0}",
                        responseAsJsonString), null);
                }

                return new JsonCgiResult<T>(objectResponse.Data, objectResponse.Error);
            }
            catch(JsonException ex)
            {
                // Wraps the Json.NET failure with the raw input and the target type, keeping the
                // original exception as the inner one.
                throw new BranenorProtocolException(
                    string.Format(CultureInfo.InvariantCulture, "Failed parsing {0} to object of type {1}",
                    responseAsJsonString, typeof(T)), ex);
            }
        }
    }
}
