/*
 * Reads NVR system information. Each method checks the device and logs what it fetches. It then
 * requests a fixed CGI path with no query parameters through the injected ICgiClient and hands the
 * reply text to the static InfoResponseParser, which extracts one element or the capability pair.
 */
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;

using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using IxtaLin.Cgi;

namespace IxtaLin.Nvr.Info.Private
{
    class InfoClient : IInfoClient
    {
        readonly ICgiClient cgiClient;

        public InfoClient(ICgiClient cgiClient) => this.cgiClient = cgiClient;

        /// <summary>
        /// The capabilities reply is checked for emptiness in the parser, so an empty body ends in
        /// a BranenorProtocolException instead of an XML error.
        /// </summary>
        public async Task<NvrCapabilities> GetCapabilitiesAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            Log.Info($"Retrieving capabilities for NVR: {device}");
            
            // The path is a literal with the same value as InfoConstants.GetCapabilitiesCgiPath,
            // so changing that constant does not change this call.
            var response = await cgiClient.GetStringAsync(device, "telvonex-cgi/nvr/system/getcapabilities.cgi", new NameValueCollection(), ct).ConfigureAwait(false);
            
            return InfoResponseParser.ParseGetCapabilitiesResponse(response);
        }
		
        public async Task<string> GetHardwareIdAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            Log.Info($"Retrieving hardware id for NVR: {device}");
            
            // The literal path matches InfoConstants.GetHardwareCgiPath; the parser returns the
            // HardwareID element text.
            var response = await cgiClient.GetStringAsync(device, "telvonex-cgi/nvr/system/gethardwareid.cgi", new NameValueCollection(), ct).ConfigureAwait(false);
            return InfoResponseParser.ParseGetHardwareIdResponse(response);
        }

        public async Task<string> GetFirmwareVersionAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            Log.Info($"Retrieving firmware version for NVR: {device}");

            // The parser strips double quotes from the returned version text.
            var response = await cgiClient.GetStringAsync(device, InfoConstants.GetFirmwareVersionCgiPath, new NameValueCollection(), ct).ConfigureAwait(false);
            return InfoResponseParser.ParseGetFirmwareVersionResponse(response);
        }

        public async Task<string> GetSerialAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            Log.Info($"Retrieving serial for NVR: {device}");
            // The path comes from InfoConstants.GetSerialCgiPath, and the SerialNumber element
            // text is returned unchanged.
            var response = await cgiClient.GetStringAsync(device, InfoConstants.GetSerialCgiPath, new NameValueCollection(), ct).ConfigureAwait(false);

            return InfoResponseParser.ParseGetSerialResponse(response);
        }

    }
}
