using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using Telvonex.RemoteAccess;
using Telvonex.RemoteAccess.Lookup;
using Telvonex.RemoteAccess.Net;
using Telvonex.RemoteAccess.Turn;
using Telvonex.RemoteAccess.Turn.Net;
using Xunit;

namespace Telvonex.Tests.RemoteAccess
{
    /// <summary>The TURN and STUN client against coturn (stubs/coturn/coturn.sh).</summary>
    [Collection(RemoteAccessCollection.Name)]
    public class TurnTests
    {
        [Fact]
        public async Task AllocationGivesARelayedAddressThatCanBeRefreshed()
        {
            using var container = RemoteAccessHost.CreateContainer();
            var client = container.Resolve<Func<IReusableSocketTcpClient>>()();
            await client.ConnectAsync(RemoteAccessHost.Turn, default);
            var turn = container.Resolve<ITurnService>();

            var allocation = await turn.AllocateRequestAsync(client.GetStream(), RemoteAccessHost.TurnCredential, default);
            await turn.RefreshAllocationAsync(client.GetStream(), allocation, RemoteAccessHost.TurnCredential, default);
            var permission = await turn.SendCreatePermissionRequestAsync(client.GetStream(), allocation, RemoteAccessHost.TurnCredential, default);

            Assert.Equal(IPAddress.Loopback, allocation.IpEndPoint.Address);
            Assert.NotEqual(RemoteAccessHost.Turn.Port, allocation.IpEndPoint.Port);
            Assert.NotNull(permission);
            client.Close();
        }

        [Fact]
        public async Task AWrongPasswordIsRefused()
        {
            using var container = RemoteAccessHost.CreateContainer();
            var client = container.Resolve<Func<IReusableSocketTcpClient>>()();
            await client.ConnectAsync(RemoteAccessHost.Turn, default);

            await Assert.ThrowsAsync<RemoteAccessException>(() => container.Resolve<ITurnService>()
                .AllocateRequestAsync(client.GetStream(), new NetworkCredential("telvonex", "wrong"), default));
            client.Close();
        }

        [Theory]
        [InlineData(1)] // 401 Unauthorized
        [InlineData(38)] // 438 Stale Nonce, as coturn answers a nonce past its lifetime (--stale-nonce)
        public async Task ARefreshRejectedForAStaleNonceIsRetriedWithTheServersNewNonce(byte errorNumber)
        {
            // A stand-in TURN server: a refresh that does not carry its current nonce gets 4xx with that nonce and the realm.
            var fresh = Encoding.ASCII.GetBytes("fresh-nonce1");
            var realm = Encoding.ASCII.GetBytes("telvonex.test");
            var server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            using var container = RemoteAccessHost.CreateContainer();
            var client = container.Resolve<Func<IReusableSocketTcpClient>>()();
            await client.ConnectAsync((IPEndPoint)server.LocalEndpoint, default);
            using var connection = await server.AcceptTcpClientAsync();
            server.Stop();
            _ = Task.Run(async () =>
            {
                var stream = connection.GetStream();
                for (var request = new byte[20]; await stream.ReadAtLeastAsync(request, 20, false) == 20;)
                {
                    var body = new byte[(request[2] << 8) | request[3]];
                    await stream.ReadExactlyAsync(body);
                    var accepted = body.AsSpan().IndexOf(fresh) >= 0;
                    var attributes = accepted
                        ? StunAttribute(0x000D, new byte[] { 0, 0, 2, 88 })
                        : StunAttribute(0x0009, [0, 0, 4, errorNumber, .. Encoding.ASCII.GetBytes("Unauthorized")]).Concat(StunAttribute(0x0015, fresh)).Concat(StunAttribute(0x0014, realm)).ToArray();
                    byte[] header = [0x01, (byte)(accepted ? 0x04 : 0x14), (byte)(attributes.Length >> 8), (byte)attributes.Length, .. request[4..20]];
                    await stream.WriteAsync(header.Concat(attributes).ToArray());
                }
            });

            var stale = new AllocationResult(Encoding.ASCII.GetBytes("stale-nonce1"), realm, RemoteAccessHost.Turn);
            await container.Resolve<ITurnService>().RefreshAllocationAsync(client.GetStream(), stale, RemoteAccessHost.TurnCredential, default)
                .WaitAsync(TimeSpan.FromSeconds(10));
            client.Close();
        }

        private static byte[] StunAttribute(ushort type, byte[] value) =>
            [(byte)(type >> 8), (byte)type, (byte)(value.Length >> 8), (byte)value.Length, .. value, .. new byte[(4 - value.Length % 4) % 4]];

        [Fact]
        public async Task StunBindingGivesTheMappedAddress()
        {
            using var container = RemoteAccessHost.CreateContainer();

            var address = await container.Resolve<IStunLookupService>().GetMappedAddressAsync(RemoteAccessHost.Turn, default);

            Assert.Equal(IPAddress.Loopback, address.MappedEndPoint.Address);
            Assert.Equal(address.LocalIpEndPoint.Port, address.MappedEndPoint.Port);
        }

        [Fact]
        public async Task AStunLookupClosesItsConnectionToTheServer()
        {
            using var container = RemoteAccessHost.CreateContainer();

            var address = await container.Resolve<IStunLookupService>().GetMappedAddressAsync(RemoteAccessHost.Turn, default);

            Assert.DoesNotContain(IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpConnections(), c =>
                c.LocalEndPoint.Port == address.LocalIpEndPoint.Port && c.RemoteEndPoint.Port == RemoteAccessHost.Turn.Port && c.State == TcpState.Established);
        }

        [Fact]
        public async Task AllocationWorksThroughAnHttpProxy()
        {
            // tinyproxy from Debian on 127.0.0.1:13128 (stubs/tinyproxy), allowed to CONNECT to the TURN port only.
            var previous = WebRequest.DefaultWebProxy;
            WebRequest.DefaultWebProxy = new EveryHostProxy("http://localhost:13128");
            try
            {
                using var container = RemoteAccessHost.CreateContainer();
                var client = container.Resolve<Func<IReusableSocketTcpClient>>()();
                await client.ConnectAsync(RemoteAccessHost.Turn, default);

                var allocation = await container.Resolve<ITurnService>().AllocateRequestAsync(client.GetStream(), RemoteAccessHost.TurnCredential, default);

                Assert.Equal(IPAddress.Loopback, allocation.IpEndPoint.Address);
                client.Close();

                // The connection goes through the proxy: with no proxy listening it fails.
                WebRequest.DefaultWebProxy = new EveryHostProxy("http://localhost:9");
                await Assert.ThrowsAnyAsync<Exception>(() => container.Resolve<Func<IReusableSocketTcpClient>>()().ConnectAsync(RemoteAccessHost.Turn, default));
            }
            finally
            {
                WebRequest.DefaultWebProxy = previous;
            }
        }

        [Fact]
        public async Task AProxyThatClosesBeforeTheEndOfItsHeaderFailsTheConnection()
        {
            var previous = WebRequest.DefaultWebProxy;
            var proxy = new TcpListener(IPAddress.Loopback, 0);
            proxy.Start();
            WebRequest.DefaultWebProxy = new EveryHostProxy($"http://localhost:{((IPEndPoint)proxy.LocalEndpoint).Port}");
            try
            {
                using var container = RemoteAccessHost.CreateContainer();
                var connecting = container.Resolve<Func<IReusableSocketTcpClient>>()().ConnectAsync(RemoteAccessHost.Turn, default);
                using (var connection = await proxy.AcceptTcpClientAsync())
                {
                    await connection.GetStream().ReadAsync(new byte[1024]);
                    await connection.GetStream().WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.0 200 Connection established\r\n"));
                }

                await Assert.ThrowsAsync<RemoteAccessProxyException>(() => connecting.WaitAsync(TimeSpan.FromSeconds(10)));
            }
            finally
            {
                WebRequest.DefaultWebProxy = previous;
                proxy.Stop();
            }
        }
    }

    /// <summary>
    /// A proxy setting for every destination: .NET's WebProxy never proxies a loopback address, and coturn runs on one.
    /// The proxy is named localhost: a proxy on the target's own address reads as "no proxy" to the client.
    /// </summary>
    internal class EveryHostProxy(string address) : IWebProxy
    {
        public ICredentials Credentials { get; set; }

        public Uri GetProxy(Uri destination) => new(address);

        public bool IsBypassed(Uri host) => false;
    }

    /// <summary>The remote access tests change the process's default web proxy: they run one at a time.</summary>
    [CollectionDefinition(Name)]
    public class RemoteAccessCollection
    {
        public const string Name = "RemoteAccess";
    }
}
