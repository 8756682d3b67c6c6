/*
 * Assembles absolute CGI URIs from a device address, port, security mode and path. It appends
 * query parameters encoded with the configured encoding. CreateUri relies on ToCgiParameterString
 * for the query and leaves the query prefix out when there are no parameters.
 */
namespace IxtaLin.Cgi.Private
{
    using System;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Web;
    using IxtaLin.Common.Net;

    /// <summary>
    /// Builds CGI URLs: scheme from the security mode, host (IPv6 in brackets), port, path and
    /// the parameters as name=value pairs, URL-encoded with the given encoding (UTF-8 when null).
    /// </summary>
    internal class CgiUrlBuilder : ICgiUrlBuilder
    {
        private readonly Encoding encoding;

        /// <summary>
        /// Passing null selects UTF-8, so ToCgiParameterString always has an encoding.
        /// </summary>
        public CgiUrlBuilder(Encoding encoding = null)
        {
            this.encoding = encoding ?? Encoding.UTF8;
        }

        public Uri CreateUri(string address, int port, BranenorSecurityMode securityMode, string cgiPath, NameValueCollection parameters = null)
        {
            string host = address;
            // Example: "fe80::1" becomes "[fe80::1]" so that the port separator is not read as
            // part of the address. IPv4 addresses, host names and already bracketed text pass
            // unchanged.
            if (IPAddress.TryParse(address, out IPAddress ip) && ip.AddressFamily == AddressFamily.InterNetworkV6 && !address.StartsWith("[", StringComparison.Ordinal))
            {
                host = "[" + address + "]";
            }

            // Leading slashes are trimmed, so a path given with or without them yields the same
            // URL.
            string url = (SecurityModeHelper.IsHttps(securityMode) ? UrlConstants.HttpsProtocolPrefix : UrlConstants.HttpProtocolPrefix)
                         + host + UrlConstants.PortSeparator + port
                         + UrlConstants.PathSeparator + cgiPath.TrimStart('/');

            string query = ToCgiParameterString(parameters);
            if (!string.IsNullOrEmpty(query))
            {
                url += UrlConstants.ParameterPrefix + query;
            }

            return new Uri(url);
        }

        public string ToCgiParameterString(NameValueCollection parameters)
        {
            if (parameters == null || parameters.Count == 0)
            {
                return string.Empty;
            }

            // Each value of a key gives its own key=value pair, so a key with two values appears
            // twice. A key whose GetValues is null appears as a bare encoded key.
            return string.Join(
                UrlConstants.ParameterSeparator,
                parameters.AllKeys.SelectMany(key => (parameters.GetValues(key) ?? new string[] { null }).Select(value =>
                    value == null
                        ? HttpUtility.UrlEncode(key, encoding)
                        : HttpUtility.UrlEncode(key, encoding) + UrlConstants.ParameterValueSeparator + HttpUtility.UrlEncode(value, encoding))));
        }
    }
}
