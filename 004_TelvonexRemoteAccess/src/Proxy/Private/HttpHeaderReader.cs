/*
 * Parses the first line of an HTTP request sent by a proxy client. GetCommandAsync reads that line
 * from the stream. GetRemoteHost and GetRemotePort then split the same line on spaces and take the
 * target host and port from its second token, the URI.
 */
namespace Telvonex.RemoteAccess.Proxy.Private
{
    using System;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.RemoteAccess.Net;

    internal class HttpHeaderReader : IHttpHeaderReader
    {
        private const string EndOfLine = "\n";
        private const char Space = ' ';
        private const int HostNameIndex = 1;

        private static readonly Encoding TelvonexCameraEncoding = Encoding.GetEncoding(28591);

        public async Task<string> GetCommandAsync(IStreamWrapper clientStream, CancellationToken ct)
        {
            // Reading one byte per call stops the stream exactly after the first newline, so
            // nothing from the rest of the request is consumed here.
            var requestBuffer = new byte[1];
            var stringBuilder = new StringBuilder();
            var readCharacter = string.Empty;
            int numberOfBytesRead;
            do
            {
                numberOfBytesRead = await clientStream.ReadAsync(requestBuffer, 0, 1, ct);
                if (numberOfBytesRead > 0)
                {
                    readCharacter = TelvonexCameraEncoding.GetString(requestBuffer);
                    stringBuilder.Append(readCharacter);
                }
            } while (numberOfBytesRead > 0 && !ReachedEndOfLine(readCharacter));

            var requestHeader = stringBuilder.ToString();
            // An empty or whitespace line, such as when the stream closes before any byte, is
            // reported here before the missing-newline check.
            if (string.IsNullOrWhiteSpace(requestHeader))
            {
                throw new RemoteAccessException("Could not parse command from HTTP header: " + requestHeader, null);
            }

            if (numberOfBytesRead == 0)
            {
                throw new RemoteAccessException("End of line not found when parsing command from HTTP header: " + requestHeader, null);
            }

            // The returned command keeps its trailing "\n", and any "\r" before it.
            return requestHeader;
        }

        public int GetRemotePort(string command)
        {
            var commandParts = command.Split(Space);
            if (commandParts.Length <= 2)
            {
                throw new RemoteAccessException("Could not find host. Request is malformed: " + command, null);
            }

            return new Uri(commandParts[HostNameIndex]).Port;
        }

        public string GetRemoteHost(string command)
        {
            var commandParts = command.Split(Space);
            if (commandParts.Length <= 2)
            {
                throw new RemoteAccessException("Could not find host. Request is malformed: " + command, null);
            }

            return new Uri(commandParts[HostNameIndex]).Host;
        }

        private static bool ReachedEndOfLine(string headerPayload)
        {
            return headerPayload.EndsWith(EndOfLine, StringComparison.OrdinalIgnoreCase);
        }
    }
}
