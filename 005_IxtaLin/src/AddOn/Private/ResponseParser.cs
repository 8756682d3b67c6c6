/*
 * Converts raw device text into a list-add-ons response and never returns null. Blank text, text
 * starting with "Error:" in any letter case, and JSON that fails to deserialize are all logged and
 * replaced by an empty default response.
 */
using Telvonex.Core.Logging;
using Newtonsoft.Json;

namespace IxtaLin.AddOn.Private
{
    internal class ResponseParser : IResponseParser
    {
        public ListAllAddOnsResponse ParseListAllAddOnsResponse(string response)
        {
            if (string.IsNullOrWhiteSpace(response) || response.StartsWith("Error:", System.StringComparison.OrdinalIgnoreCase))
            {
                Log.Info($"Error response from device: {response}");

                return new ListAllAddOnsResponse();
            }

            ListAllAddOnsResponse parsedResponse = null;

            try
            {
                parsedResponse = JsonConvert.DeserializeObject<ListAllAddOnsResponse>(response);
            }
            catch (JsonException exception)
            {
                Log.Info($"Could not deserialize response: {exception.Message}");
            }

            // DeserializeObject returns null for input such as the JSON literal null, so the
            // default response is used then as well.
            return parsedResponse ?? new ListAllAddOnsResponse();
        }
    }
}
