/*
 * Turns the Begin/End DNS host lookup into an awaitable task.
 */
using System.Net;
using System.Threading.Tasks;

namespace IxtaLin.Common.Net.Private
{
    internal class DnsTask : IDnsTask
    {
        public async Task<IPHostEntry> GetHostEntryAsync(string hostNameOrAddress)
        {
            // Lookup errors are thrown on await.
            return await Task<IPHostEntry>.Factory.FromAsync<string>(Dns.BeginGetHostEntry, Dns.EndGetHostEntry, hostNameOrAddress, null);
        }
    }
}
