/*
 * Sets and reads the NVR's NTP server through two CGI calls on the injected client. Setting builds
 * its query with NtpRequestBuilder and hands the reply to NtpResponseParser, which throws unless
 * the NVR reports success. Reading sends no parameters and returns the configured address, or an
 * empty string when NTP is not in use.
 */
namespace IxtaLin.Nvr.Ntp.Private
{
    using System.Threading;
    using System.Threading.Tasks;
    using static Telvonex.Core.Contracts.Parameter;

    internal class NtpClient : INtpClient
    {
        private readonly Cgi.ICgiClient cgiClient;

        public NtpClient(Cgi.ICgiClient cgiClient)
        {
            this.cgiClient = cgiClient;
        }

        public async Task SetNtpServerAsync(BranenorDevice device, string ntpAddress, CancellationToken ct)
        {
            RequiresNotNull(device);
            // A null, empty or whitespace-only address is rejected before any request is sent.
            RequiresNotNullOrWhiteSpace(ntpAddress);

            var parameters = NtpRequestBuilder.GetSetNtpServerCgiParameters(ntpAddress);
            var response =
                await this.cgiClient.GetStringAsync(device, "telvonex-cgi/nvr/network/setntpconfig.cgi", parameters, ct);
            NtpResponseParser.ThrowIfErrorInSetNtpServerResponse(response);
        }

        public async Task<string> GetNtpServerAsync(BranenorDevice device, CancellationToken ct)
        {
            RequiresNotNull(device);

            var response = await this.cgiClient.GetStringAsync(
                               device,
                               "telvonex-cgi/nvr/network/getntpconfig.cgi",
                               new System.Collections.Specialized.NameValueCollection(),
                               ct);
            return NtpResponseParser.ParseGetNtpServerConfiguration(response);
        }
    }
}
