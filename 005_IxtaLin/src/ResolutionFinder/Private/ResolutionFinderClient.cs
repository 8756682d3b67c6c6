/*
 * Asks a device for its privacy mask resolution. It sends a fixed command as the action parameter
 * to the resolution finder CGI and returns the reply text.
 */
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using IxtaLin.Cgi;

namespace IxtaLin.ResolutionFinder.Private
{
    internal class ResolutionFinderClient : IResolutionFinderClient
    {
        private readonly ICgiClient cgiClient;
        private readonly IRequestBuilder requestBuilder;

        public ResolutionFinderClient(
            ICgiClient cgiClient,
            IRequestBuilder requestBuilder)
        {
            this.cgiClient = cgiClient;
            this.requestBuilder = requestBuilder;
        }

        public async Task<string> GetPrivacyMaskResolutionAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            const string PrivacyMaskResolutionCommand = "privacy_mask_resolution";
            const string CommandPath = "telvonex-cgi/res_finder.cgi";
            NameValueCollection parameters = requestBuilder.MakeGetResolutionRequest(PrivacyMaskResolutionCommand);

            string unparsedString = await cgiClient.GetStringAsync(device, CommandPath, parameters, ct);
            // Only newline characters are removed. A reply of "abc\n" comes back as "abc", but
            // "abc\r\n" comes back as "abc\r", and spaces stay.
            return unparsedString.Replace("\n", string.Empty);
        }
    }
}
