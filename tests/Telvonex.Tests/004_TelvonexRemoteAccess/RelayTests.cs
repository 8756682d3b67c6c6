using System.Net;
using System.Net.Sockets;
using System.Text;
using Telvonex.RemoteAccess.Connection;
using Telvonex.RemoteAccess.Net;
using Telvonex.RemoteAccess.Proxy;
using Telvonex.RemoteAccess.ServerSide;
using Telvonex.RemoteAccess.Signing;
using Telvonex.Tests.Web;
using Telvonex.Web.Cryptography;
using Telvonex.Web.DeviceSignalChannel;
using Xunit;

namespace Telvonex.Tests.RemoteAccess
{
    /// <summary>
    /// A server side started on coturn (and deactivated), and the local proxy of a client carrying an HTTP request over TLS and the
    /// relay to it; the server side hands the request to a small HTTP responder on this machine.
    /// </summary>
    [Collection(RemoteAccessCollection.Name)]
    public class RelayTests
    {
        [Fact]
        public async Task ProxyCarriesAnHttpRequestThroughTheRelayToTheServerSide()
        {
            using var responder = new HttpResponder("hello from the far end");
            var serial = "B8A44F" + Random.Shared.Next(0x100000, 0xFFFFFF).ToString("X6");
            // One deadline bounds the server start, the proxy and the HTTP request together.
            using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(60));

            // Host.ParsePort and GetPort both return LocalPort, so the server side relays every
            // client connection to the responder.
            var serverHost = new RemoteAccessHost.Host { LocalPort = responder.Port };
            using var server = RemoteAccessHost.CreateContainer(serverHost);
            var token = await WebStandIn.SignInAsync(server);
            var certificates = server.Resolve<ICertificateService>();
            using var serverCertificate = certificates.CreateExportableSelfSignCertificate(DateTime.UtcNow.AddDays(1));
            using var clientCertificate = certificates.CreateExportableSelfSignCertificate(DateTime.UtcNow.AddDays(1));
            // Only the client certificate listed here is let through to the server side.
            await server.Resolve<IServerService>().StartServerAsync(serial, new[] { clientCertificate.GetCertHashString() }, serverCertificate, token, cts.Token);

            var clientHost = new RemoteAccessHost.Host
            {
                Credentials = new WebServiceCredentials(clientCertificate, token),
                DeviceFingerprint = serverCertificate.GetCertHashString()
            };
            using var client = RemoteAccessHost.CreateContainer(clientHost);
            var proxyPort = client.Resolve<IRemoteAccessProxyService>().EnableProxy("remoteaccess", cts.Token);
            // The host name is serial, hash of the serial, then the suffix passed to EnableProxy;
            // the proxy needs all three to find the device.
            var host = $"{serial}.{client.Resolve<IHashCalculator>().ComputeHash(serial)}.remoteaccess";

            using var http = new HttpClient(new HttpClientHandler { Proxy = new WebProxy($"http://127.0.0.1:{proxyPort}") });
            var answer = await http.GetStringAsync($"http://{host}/status", cts.Token);

            Assert.Equal("hello from the far end", answer);
            Assert.Contains("/status HTTP/1.1", responder.LastRequest);
            // Peer-to-peer was refused (one machine, one public address), so the client keeps to the relay.
            Assert.False(client.Resolve<IPeerToPeerStatusService>().IsUsingPeerToPeer(new Telvonex.RemoteAccess.Device.DeviceSerialNumber(serial)));

            // Deactivated, the server's signal channel is no longer handed to clients.
            await server.Resolve<IServerService>().DeactivateServerAsync(serial, token, default);
            await Assert.ThrowsAnyAsync<Telvonex.Web.TelvonexWebException>(() => client.Resolve<IDeviceSignalChannelService>()
                .GetDeviceSignalChannelAsync(new DeviceSerialNumber(serial), clientCertificate, token, default));
        }

        [Fact]
        public async Task WebDataOfAnyLengthArrivesWholeAndAnEmptyMessageReadsAsEmpty()
        {
            using var container = RemoteAccessHost.CreateContainer();
            var protocol = container.Resolve<IRemoteAccessAcapProtocolService>();
            var wrap = container.Resolve<Func<Stream, IStreamWrapper>>();
            using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(10));
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            using var sending = new TcpClient();
            await sending.ConnectAsync(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
            using var receiving = await listener.AcceptTcpClientAsync();
            // Only the one accepted connection is needed; stopping the listener leaves it open.
            listener.Stop();
            // One wrapper over the receiving stream serves every read, including the final empty
            // one.
            var reader = wrap(receiving.GetStream());
            // 70000 is more than 65535 bytes, and (byte)i repeats 0 to 255, so a lost, doubled or
            // reordered piece changes the joined bytes.
            var payload = Enumerable.Range(0, 70000).Select(i => (byte)i).ToArray();

            Assert.True(await protocol.SendWebDataMessageAsync(wrap(sending.GetStream()), payload, cts.Token));
            var received = new List<byte>();
            // The data may arrive split over several messages; only the joined bytes are compared.
            while (received.Count < payload.Length)
            {
                received.AddRange((await protocol.ReadWebDataMessageAsync(reader, cts.Token)).Message);
            }

            Assert.Equal(payload, received);
            // Nothing more is on the wire: a message of zero bytes is read at once, as empty.
            Assert.Empty(await reader.ReadBytesAsync(0, cts.Token));
        }

        /// <summary>A one-line HTTP server on a free loopback port.</summary>
        private sealed class HttpResponder : IDisposable
        {
            private readonly TcpListener listener = new(IPAddress.Loopback, 0);

            public HttpResponder(string body)
            {
                listener.Start();
                // The loop has no exit. Dispose stops the listener, which makes the pending accept
                // throw and ends the task.
                _ = Task.Run(async () =>
                {
                    while (true)
                    {
                        using var connection = await listener.AcceptTcpClientAsync();
                        var stream = connection.GetStream();
                        var buffer = new byte[8192];
                        var request = string.Empty;
                        // Reading stops at the end of the headers or when the peer closes; any
                        // request body is not read.
                        while (!request.Contains("\r\n\r\n") && await stream.ReadAsync(buffer) is var read and > 0)
                        {
                            request += Encoding.ASCII.GetString(buffer, 0, read);
                        }

                        // Set before the reply is written, so a test that has its answer also sees
                        // the request.
                        LastRequest = request;
                        // Content-Length counts characters; it matches the bytes sent only because
                        // the reply is ASCII-encoded, so the body must be ASCII.
                        var reply = $"HTTP/1.1 200 OK\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n{body}";
                        await stream.WriteAsync(Encoding.ASCII.GetBytes(reply));
                    }
                });
            }

            public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

            public string LastRequest { get; private set; }

            public void Dispose() => listener.Stop();
        }
    }
}
