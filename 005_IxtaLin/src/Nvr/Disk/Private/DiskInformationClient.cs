/*
 * Fetches disk details from the NVR by calling the disk-information CGI with no parameters and
 * passing the reply string to DiskInformationResponseParser, which builds the DiskInformation
 * result.
 */
using Telvonex.Core.Contracts;
using IxtaLin.Cgi;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.Nvr.Disk.Private
{
    internal class DiskInformationClient : IDiskInformationClient
    {
        private readonly ICgiClient cgiClient;

        public DiskInformationClient(ICgiClient cgiClient)
        {
            this.cgiClient = cgiClient;
        }

        public async Task<DiskInformation> GetDiskInformationAsync(BranenorDevice device, CancellationToken ct)
        {
            // A null device is rejected before any request is sent.
            Parameter.RequiresNotNull(device);
            var response = await this.cgiClient.GetStringAsync(device, DiskInformationConstants.GetDiskInformationCgiString, new NameValueCollection(), ct);
            return DiskInformationResponseParser.ParseGetDiskInformationResponse(response);
        }
    }
}
