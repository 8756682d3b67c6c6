/*
 * Downloads a device's crash dump archive as a stream through the CGI client, passing the device
 * and cancellation token straight through.
 */
namespace IxtaLin.CrashDebug.Private
{
    using System.Collections.Specialized;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using IxtaLin.Cgi;
    using Timeout = System.Threading.Timeout;

    internal class DebugClient : IDebugClient
    {
        private readonly ICgiClient cgiClient;

        public DebugClient(ICgiClient cgiClient)
        {
            this.cgiClient = cgiClient;
        }

        public Task<Stream> GetCrashDumpAsync(
            BranenorDevice branenorDevice,
            CancellationToken ct)
        {
            Parameter.RequiresNotNull(branenorDevice);
            // The timeout is infinite, so only ct can end a slow download. The CGI client's task
            // is returned without awaiting.
            return this.cgiClient.GetStreamAsync(
                branenorDevice,
                "/telvonex-cgi/debug/debug.tgz",
                new NameValueCollection
                {
                    {"listen", null}
                },
                ct,
                Timeout.InfiniteTimeSpan);
        }
    }
}
