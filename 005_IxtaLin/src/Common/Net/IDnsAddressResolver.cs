using System;
using System.Threading.Tasks;

namespace IxtaLin.Common.Net
{
    /// <summary>
    /// Resolves DNS host names to IP addresses.
    /// </summary>
    public interface IDnsAddressResolver
    {
        /// <summary>
        /// Resolves host name to IP address.
        /// </summary>
        /// <param name="hostName">Host name</param>
        /// <returns>IP address</returns>
        Task<string> ResolveIPAddressAsync(string hostName);

        /// <summary>
        /// Resolves host name to IP address.
        /// </summary>
        /// <param name="address">Absolute URI</param>
        /// <returns>URI with IP address host name resolved</returns>
        Task<Uri> ResolveIPAddressAsync(Uri address);
    }
}
