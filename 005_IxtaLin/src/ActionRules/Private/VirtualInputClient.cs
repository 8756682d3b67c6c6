/*
 * Fetches the virtual-input schema versions a device supports. It calls a fixed CGI path through
 * the CGI client and passes the XML text to VirtualInputSchemaVersionParser.
 */
namespace IxtaLin.ActionRules.Private
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Threading;
    using System.Threading.Tasks;
    using IxtaLin.Cgi;

    /// <summary>
    /// Client for getting schemaversion supported by the device.
    /// </summary>
    internal sealed class VirtualInputClient : IVirtualInputClient
    {
        private const string GetSchemaVersionsCgi = "/telvonex-cgi/virtualinput/getschemaversions.cgi";

        /// <summary>
        /// Shared across all calls, since the request carries no parameters.
        /// </summary>
        private static readonly NameValueCollection EmptyNameValueCollection = new NameValueCollection();
        private readonly ICgiClient cgiClient;

        public VirtualInputClient(ICgiClient cgiClient)
        {
            this.cgiClient = cgiClient;
        }

        public async Task<IReadOnlyList<VirtualInputSchemaVersion>> GetSchemaVersionsAsync(BranenorDevice branenorDevice, CancellationToken ct = default)
        {
            var xmlResponse = await this.cgiClient.GetStringAsync(branenorDevice, GetSchemaVersionsCgi, EmptyNameValueCollection, ct);
            // The parser throws when the response lists no versions, so callers never receive an
            // empty list.
            return VirtualInputSchemaVersionParser.ParseVersion(xmlResponse);
        }
    }
}
