/*
 * Decides whether the system default web proxy would carry traffic to an IP endpoint, and opens an
 * HTTP CONNECT tunnel over a stream that is already connected to a proxy. GetUriToProxy asks
 * WebRequest.DefaultWebProxy about an http URL built from the endpoint. ConnectThroughProxyAsync
 * writes the CONNECT request, reads the reply header one byte at a time up to the blank line, and
 * tests it for a 200 status. On any other status it reads a body of the Content-Length size,
 * traces the header and body, and throws RemoteAccessProxyException. The listed stream errors are
 * wrapped in the same exception.
 */
namespace Telvonex.RemoteAccess.Net
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;

    internal class ConnectThroughProxyService : IConnectThroughProxyService
    {
        private const string ConnectCommand = "CONNECT {0}:{1} HTTP/1.0\r\n\r\n"; // See RFC 2817 Section 5.2
        private const string EndPointUrl = "http://{0}:{1}";

        /// <summary>
        /// Splitting on '\n' alone leaves a trailing '\r' on each field, which the Trim in
        /// ParseContentLength removes.
        /// </summary>
        private const char HeaderFieldSeparator = '\n';
        private const char AttributeValueSeparator = ':';

        private const string ContentLengthAttribute = "content-length";

        private const string EndOfHeader = "\r\n\r\n";

        /// <summary>
        /// Match searches the whole header, so "HTTP/1.1 200 Connection established" succeeds,
        /// while a status such as 407 does not.
        /// </summary>
        private static readonly Regex ConnectSuccessRegEx = new Regex(@"HTTP\/[0-9].[0-9] 200");

        /// <summary>
        /// Returns null in three cases: no default proxy, a null result from GetProxy, or a proxy
        /// host equal to the endpoint's own address.
        /// </summary>
        public Uri GetUriToProxy(IPEndPoint ipEndPoint)
        {
            Parameter.RequiresNotNull(ipEndPoint, nameof(ipEndPoint));

            if (WebRequest.DefaultWebProxy == null)
            {
                // No proxy configured, no proxy required
                return null;
            }
            // .NET gives null for a destination that its proxy does not handle: reached directly.
            var uri = WebRequest.DefaultWebProxy.GetProxy(new Uri(BuildEndpointUrl(ipEndPoint)));
            return uri != null && uri.Host != ipEndPoint.Address.ToString() ? uri : null;
        }

        /// <summary>
        /// The stream must already be connected to the proxy. On success, nothing past the reply
        /// header has been consumed, so the caller can use the stream as the tunnel straight away.
        /// </summary>
        public async Task ConnectThroughProxyAsync(IPEndPoint ipEndPoint, IStreamWrapper proxystream, CancellationToken ct)
        {
            Parameter.RequiresNotNull(ipEndPoint, nameof(ipEndPoint));
            Parameter.RequiresNotNull(proxystream, nameof(proxystream));

            await SendConnectCommandAsync(ipEndPoint, proxystream, ct);

            var readHeader = await ReadResponseHeaderAsync(proxystream, ct);
            if (!IsSuccessResponse(readHeader))
            {
                // A missing or unparsable Content-Length gives 0, so an empty body is read.
                var contentLength = ParseContentLength(readHeader);
                var body = await ReadResponseBodyAsync(proxystream, contentLength, ct);
                Log.Trace("Could not connect to {0} through proxy.\n{1}\n{2}", ipEndPoint, readHeader, body);
                throw new RemoteAccessProxyException(string.Format(CultureInfo.InvariantCulture,"Could not connect to {0} through proxy.", ipEndPoint));
            }
        }

        private static async Task<string> ReadResponseHeaderAsync(IStreamWrapper proxystream, CancellationToken ct)
        {
            var readHeader = new StringBuilder();
            // Reads one byte at a time so the loop stops exactly at the end of the header and does
            // not consume data that follows it. A read that returns 0 means the proxy closed the
            // connection before the end of the header.
            var responseBuffer = new byte[1];
            try
            {
                do
                {
                    if (await proxystream.ReadAsync(responseBuffer, 0, responseBuffer.Length, ct) == 0)
                    {
                        throw new RemoteAccessProxyException("Could not read connect response from proxy");
                    }
                    // ASCII decoding turns any byte above 127 into '?', which cannot affect the
                    // CRLF CRLF check.
                    readHeader.Append(Encoding.ASCII.GetString(responseBuffer));
                }
                while (!ReachedEndOfHeader(readHeader.ToString()));
                return readHeader.ToString();
            }
            catch (RemoteAccessStreamException ex)
            {
                // Each caught stream failure is rethrown with the cause as its inner exception.
                // The exception thrown above for a closed connection, and any cancellation, are
                // not caught here and propagate as they are.
                throw new RemoteAccessProxyException("Could not read connect response from proxy", ex);
            }
            catch (ObjectDisposedException ex)
            {
                throw new RemoteAccessProxyException("Could not read connect response from proxy", ex);
            }
            catch (NotSupportedException ex)
            {
                throw new RemoteAccessProxyException("Could not read connect response from proxy", ex);
            }
            catch (InvalidOperationException ex)
            {
                throw new RemoteAccessProxyException("Could not read connect response from proxy", ex);
            }
            catch (System.IO.IOException ex)
            {
                throw new RemoteAccessProxyException("Could not read connect response from proxy", ex);
            }
        }

        /// <summary>
        /// Only RemoteAccessStreamException is wrapped; other write failures and cancellation reach
        /// the caller unchanged.
        /// </summary>
        private static async Task SendConnectCommandAsync(IPEndPoint ipEndPoint, IStreamWrapper proxystream, CancellationToken ct)
        {
            string connectCommand = BuildConnectCommand(ipEndPoint);
            // Trim drops the trailing CRLF pair, so the log entry stays on one line.
            Log.Debug("Proxy connect: {0}", connectCommand.Trim());
            byte[] connectCommandBytes = Encoding.ASCII.GetBytes(connectCommand);
            try
            {
                await proxystream.WriteAsync(connectCommandBytes, 0, connectCommandBytes.Length, ct);
            }
            catch (RemoteAccessStreamException ex)
            {
                throw new RemoteAccessProxyException("Could not send connect command to proxy", ex);
            }
        }

        /// <summary>
        /// Takes the first field that starts with "content-length", ignoring case, and parses the
        /// text after its last colon; "Content-Length: 42\r" gives " 42\r", which trims to 42. A
        /// missing field or a non-numeric value gives 0.
        /// </summary>
        private static int ParseContentLength(string header)
        {
            string contentLengthHeaderField = header.Split(HeaderFieldSeparator)
                .FirstOrDefault(x => x.StartsWith(ContentLengthAttribute, StringComparison.OrdinalIgnoreCase));
            if (contentLengthHeaderField == null)
            {
                return 0;
            }

            if (!int.TryParse(contentLengthHeaderField.Split(AttributeValueSeparator).Last().Trim(), out int contentLength))
            {
                return 0;
            }
            return contentLength;
        }

        /// <summary>
        /// Reads exactly length bytes and decodes them as UTF-8, unlike the header, which is
        /// decoded as ASCII. Only RemoteAccessStreamException is wrapped.
        /// </summary>
        private static async Task<string> ReadResponseBodyAsync(IStreamWrapper proxystream, int length, CancellationToken ct)
        {
            try
            {
                var responseBuffer = await proxystream.ReadBytesAsync(length, ct);
                return Encoding.UTF8.GetString(responseBuffer);
            }
            catch (RemoteAccessStreamException ex)
            {
                throw new RemoteAccessProxyException("Could not read connect response from proxy", ex);
            }
        }

        private static bool IsSuccessResponse(string response)
        {
            return ConnectSuccessRegEx.Match(response).Success;
        }

        /// <summary>
        /// A proxy that ends lines with a bare '\n' never produces this sequence, so the header
        /// loop keeps reading until the connection closes and then throws.
        /// </summary>
        private static bool ReachedEndOfHeader(string readContent)
        {
            return readContent.EndsWith(EndOfHeader, StringComparison.OrdinalIgnoreCase);
        }

        private static string BuildEndpointUrl(IPEndPoint ipEndPoint)
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                EndPointUrl,
                ipEndPoint.Address,
                ipEndPoint.Port);
        }

        private static string BuildConnectCommand(IPEndPoint ipEndPoint)
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                ConnectCommand,
                ipEndPoint.Address,
                ipEndPoint.Port);
        }
    }
}
