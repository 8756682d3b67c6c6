/*
 * Validates version 1.0 decoder reply text and deserializes it into a result holding data and
 * errors.
 */
using System.Globalization;
using Newtonsoft.Json;

namespace IxtaLin.Decoder.Private
{
    /// <summary>
    /// Turns a V1 JSON reply string into a DecoderResultV1, and reports every parse failure as a
    /// BranenorProtocolException.
    /// </summary>
    internal class ResponseParserV1 : IResponseParserV1
    {
        public DecoderResultV1<T> ParseResponse<T>(string responseAsJsonString)
        {
            // Null, empty and whitespace-only text are rejected before Json.NET sees them.
            if (string.IsNullOrWhiteSpace(responseAsJsonString))
            {
                throw new BranenorProtocolException("Cannot parse an empty string");
            }

            try
            {
                var deserializedResponse = JsonConvert.DeserializeObject<DecoderResponseV1<T>>(responseAsJsonString);
                // A reply with neither data nor errors is treated as malformed. A reply with
                // errors but no data is valid and goes on to the caller's error check.
                if (deserializedResponse.Data == null && deserializedResponse.Errors == null)
                {
                    throw new BranenorProtocolException(string.Format(CultureInfo.InvariantCulture, "Invalid response: {0}", responseAsJsonString));
                }
                var result = new DecoderResultV1<T>(deserializedResponse.Data, deserializedResponse.Errors);
                return result;
            }
            catch (JsonException jsonError)
            {
                throw new BranenorProtocolException(string.Format(CultureInfo.InvariantCulture, "Failed parsing {0} to object of type {1}", responseAsJsonString, typeof(T)), jsonError);
            }
        }
    }
}
