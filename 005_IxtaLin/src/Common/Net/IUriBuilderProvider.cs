using System;

namespace IxtaLin.Common.Net
{
    /// <summary>
    /// Supplies the UriBuilder used to form device request URIs, letting tests substitute how
    /// protocol, address, port and path are combined.
    /// </summary>
    public interface IUriBuilderProvider
    {
        /// <summary>
        /// The GetUriBuilder functions creates the URI based on the paramenters
        /// </summary>
        /// <param name="protocol">Http or https</param>
        /// <param name="address">The device IPAddress, Ipv6 must be surrounded with [ ]</param>
        /// <param name="port">The device's port number</param>
        /// <param name="path">The cgi method that is beeing used</param>
        /// <returns>A URI to be used</returns>
        UriBuilder GetUriBuilder(string protocol, string address, int port, string path);
    }
}
