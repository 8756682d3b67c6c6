using System.Net;
using System.Threading.Tasks;

namespace IxtaLin.Cgi
{
    /// <summary>
    /// Turns an interface ID into an IPAddress. Check the result for null before use, because
    /// invalid IDs give null.
    /// </summary>
    internal interface INetworkInterfaceResolver
    {
        /// <summary>
        /// Resolves an interface ID to an IP address.
        /// </summary>
        /// <param name="interfaceId">one of the interface IDs in praxis. (e.g. any)</param>
        /// <returns>the IP address if the interface is valid. Otherwise, null.</returns>
        Task<IPAddress> ResolveInterfaceIdAsync(string interfaceId);
    }
}
