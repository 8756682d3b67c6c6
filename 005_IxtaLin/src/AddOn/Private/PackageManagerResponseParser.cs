using System;
using Telvonex.Core.Logging;
using Newtonsoft.Json;

namespace IxtaLin.Addon.Private
{
    /// <summary>
    /// Reads the package manager's JSON replies for the add-on client.
    /// </summary>
    internal class PackageManagerResponseParser : IResponseParser
    {
        /// <summary>
        /// A blank or "Error:" reply, or one that does not parse, gives an empty list.
        /// </summary>
        public ListAllAddonsResponse ParseListAllAddOnsResponse(string response)
        {
            if (string.IsNullOrWhiteSpace(response) || response.StartsWith("Error:", StringComparison.OrdinalIgnoreCase))
            {
                Log.Info($"Error response from device: {response}");

                return new ListAllAddonsResponse();
            }

            try
            {
                return JsonConvert.DeserializeObject<ListAllAddonsResponse>(response) ?? new ListAllAddonsResponse();
            }
            catch (JsonException exception)
            {
                Log.Info($"Could not deserialize response: {exception.Message}");
                return new ListAllAddonsResponse();
            }
        }

        /// <summary>
        /// A reply that is not the expected JSON throws, as the caller needs its error or data.
        /// </summary>
        public T ParseAddOnsResponse<T>(string response) where T : AddonResponseBase
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(response)
                    ?? throw new BranenorProtocolException("Empty package manager response from device");
            }
            catch (JsonException exception)
            {
                throw new BranenorProtocolException($"Invalid package manager response from device: {response}", exception);
            }
        }
    }
}
