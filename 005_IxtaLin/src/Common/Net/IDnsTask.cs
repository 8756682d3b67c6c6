using System.Net;
using System.Threading.Tasks;

namespace IxtaLin.Common.Net
{
    /// <summary>
    /// DNS task wrapper
    /// </summary>
    public interface IDnsTask
    {
        /// <summary>
        /// Async host lookup that takes either a host name or an address string.
        /// </summary>
        Task<IPHostEntry> GetHostEntryAsync(string hostNameOrAddress);
    }
}
