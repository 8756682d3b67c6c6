/*
 * Exercises the older remoting engine below its client: the security service's key exchange and
 * session encryption, the framed TCP pipe, and the HTTP mobile pipe's packet queue. It also covers
 * method-request serialization, publishing of TCP and HTTP request-response services, and the
 * relay's listening rules. Services come from TypeResolver and Factory rather than a per-test
 * container. Each test that publishes a service uses a different fixed loopback port.
 */
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.ServiceModel;
using Telvonex.Remoting;
using Telvonex.Remoting.Client;
using Telvonex.Remoting.Connection.Common;
using Telvonex.Remoting.Connection.Common.Net;
using Telvonex.Remoting.Connection.Serializing;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Common.Net;
using Telvonex.Remoting.Connection.Common.Security;
using Telvonex.Remoting.Connection.Protocols;
using Telvonex.Remoting.Connection.Protocols.Http;
using Telvonex.Remoting.Connection.Protocols.Tcp;
using Telvonex.Remoting.Connection.ServerSide;
using Telvonex.Remoting.Private.Common;
using Xunit;

namespace Telvonex.Tests.Remoting
{
    /// <summary>
    /// Only MultiplyAsync carries HttpGet, so the request-response test can reach Multiply with a
    /// GET while Add is refused. AddLongAsync serves the 64-bit argument test.
    /// </summary>
    public interface IEngineCalculator
    {
        Task<int> AddAsync(int a, int b);

        [HttpGet]
        Task<int> MultiplyAsync(int a, int b);

        Task<long> AddLongAsync(long a, long b);
    }

    internal class EngineCalculator : IEngineCalculator
    {
        public Task<int> AddAsync(int a, int b) => Task.FromResult(a + b);

        public Task<int> MultiplyAsync(int a, int b) => Task.FromResult(a * b);

        public Task<long> AddLongAsync(long a, long b) => Task.FromResult(a + b);
    }

    /// <summary>
    /// The older engine, composed the way Factory composes it. Its client calls run over TLS with the
    /// machine's remoting certificate and Windows authentication, which this platform has not: the
    /// tests take its HTTP request-response path and the layers below the client (keys, the framed
    /// pipe, the wire format, publishing).
    /// </summary>
    public class EngineTests
    {
        [Fact]
        public void SessionKeyTravelsUnderThePeersPublicKeyAndEncryptsBothWays()
        {
            var security = TypeResolver.Resolve<ISecurityService>();
            var serverKeys = security.CreatePublicPrivateKeyPair();
            // The public key goes through its XML form, as a peer would receive it, and the
            // deserialized copy is what wraps the session key.
            var publicKey = security.DeserializePublicKey(serverKeys.PublicKey.ToXmlString());

            var clientSessionKey = security.CreateSessionKey();
            var sent = security.SerializeSessionKey(clientSessionKey, publicKey);
            // The session key is recovered with the matching private key, so both sides now hold
            // equal keys.
            var serverSessionKey = security.DeserializeSessionKey(sent, serverKeys);

            var message = Encoding.UTF8.GetBytes("call AddAsync(2, 3)");
            var encrypted = security.Encrypt(message, clientSessionKey);
            Assert.NotEqual(message, encrypted);
            Assert.Equal(message, security.Decrypt(encrypted, serverSessionKey));
            // Encryption works in both directions: what the server encrypts, the client decrypts.
            Assert.Equal(message, security.Decrypt(security.Encrypt(message, serverSessionKey), clientSessionKey));

            var otherKeys = security.CreatePublicPrivateKeyPair();
            // A different key pair cannot unwrap the sent key. It fails with a
            // CryptographicException instead of yielding a wrong key.
            Assert.ThrowsAny<CryptographicException>(() => security.DeserializeSessionKey(sent, otherKeys));
        }

        [Fact]
        public void SessionKeyEncryptsARepeatedMessageDifferentlyEachTime()
        {
            var security = TypeResolver.Resolve<ISecurityService>();
            var sessionKey = security.CreateSessionKey();
            var message = Encoding.UTF8.GetBytes("call AddAsync(2, 3)");

            var first = security.Encrypt(message, sessionKey);
            var second = security.Encrypt(message, sessionKey);

            // The same plaintext under the same key gives different ciphertexts, so encryption
            // adds per-call randomness that decryption still undoes.
            Assert.NotEqual(first, second);
            Assert.Equal(message, security.Decrypt(first, sessionKey));
            Assert.Equal(message, security.Decrypt(second, sessionKey));
        }

        [Fact]
        public async Task FramedTcpPipeCarriesSmallAndFragmentedPacketsAndReportsTheEnd()
        {
            var tcp = TypeResolver.Resolve<ITcpService>();
            // Port 0 lets the system pick a free port, which is read back through LocalPort.
            using var listener = tcp.StartServer(new IPEndPoint(IPAddress.Loopback, 0));
            // The accept is started before connecting and awaited afterwards, so it is already
            // pending when the client connects.
            var accepted = tcp.AcceptConnectionAsync(listener, CancellationToken.None);
            var clientStream = await tcp.ConnectAsync(new IPEndPoint(IPAddress.Loopback, listener.LocalPort), CancellationToken.None);
            var client = new TcpPipe(clientStream, new PipeId(), null, null);
            var server = new TcpPipe(await accepted, new PipeId(), null, null);

            // The packet of three MiB plus five bytes is the fragmented case. A fixed seed keeps
            // its content repeatable between runs.
            var big = new byte[3 * 1024 * 1024 + 5];
            new Random(13).NextBytes(big);
            await client.WritePacketAsync(Encoding.UTF8.GetBytes("hello"), CancellationToken.None);
            await client.WritePacketAsync(big, CancellationToken.None);
            // An empty packet is a real packet. It must arrive as an empty array, distinct from
            // the end marker.
            await client.WritePacketAsync(new byte[0], CancellationToken.None);

            Assert.Equal("hello", Encoding.UTF8.GetString(await server.ReadPacketAsync(CancellationToken.None)));
            Assert.Equal(big, await server.ReadPacketAsync(CancellationToken.None));
            Assert.Empty(await server.ReadPacketAsync(CancellationToken.None));

            client.Close();
            // After the peer closes, the read returns the shared EndOfStreamPacket instance,
            // checked by reference rather than by content.
            Assert.Same(AsyncStream.EndOfStreamPacket, await server.ReadPacketAsync(CancellationToken.None));
            server.Close();
        }

        [Fact]
        public async Task MobilePipeKeepsAQueuedPacketForTheNextReadWhenAReadComesCancelled()
        {
            // The pipe gets a memory stream and endpoints nothing connects to; only its receive
            // queue and read path are used.
            var pipe = new HttpServerMobilePipe(new PipeId(), null, null, new AsyncStream(new MemoryStream()), new Uri("http://127.0.0.1:17028/"), new IPEndPoint(IPAddress.Loopback, 50000), new TaskCompletionSource<bool>(), null);
            // ReceivedData queues the packet as if it had arrived over HTTP.
            pipe.ReceivedData(Encoding.UTF8.GetBytes("call AddAsync(2, 3)"));

            // The token is already cancelled, so the read throws. It must not consume the queued
            // packet.
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => pipe.ReadPacketAsync(new CancellationToken(true)));

            // WaitAsync bounds the wait, so a lost packet fails after five seconds instead of
            // hanging the test.
            var packet = await pipe.ReadPacketAsync(CancellationToken.None).WaitAsync(TimeSpan.FromSeconds(5));
            Assert.Equal("call AddAsync(2, 3)", Encoding.UTF8.GetString(packet));
        }

        [Fact]
        public async Task PublishedTcpServiceListensUnderItsServiceNameAndRefusesAPlainConnection()
        {
            var server = Factory.ProvideRemotingServer();
            // Publishing appends the interface name to the base address, as the next assertion
            // shows.
            var uri = server.PublishService<IEngineCalculator>(new EngineCalculator(), new Uri("net.tcp://127.0.0.1:17022/"));

            Assert.Equal("net.tcp://127.0.0.1:17022/IEngineCalculator", uri.ToString());
            Assert.Equal(Factory.ProvideRemoting().LocalId, server.LocalId);
            Assert.Equal(typeof(IEngineCalculator), TypeResolver.Resolve<IServiceTypeInformation>().TryGetServiceType("IEngineCalculator"));
            // A second publish of the same interface at the same address throws
            // InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => server.PublishService<IEngineCalculator>(new EngineCalculator(), new Uri("net.tcp://127.0.0.1:17022/")));

            using var plain = new TcpClient();
            await plain.ConnectAsync(IPAddress.Loopback, 17022);
            var stream = plain.GetStream();
            // These bytes are not a TLS handshake, so the server drops the connection. The read
            // must end with 0 bytes within ten seconds.
            await stream.WriteAsync(Encoding.ASCII.GetBytes("not a TLS hello\r\n\r\n"));
            var buffer = new byte[16];
            var read = await stream.ReadAsync(buffer).AsTask().WaitAsync(TimeSpan.FromSeconds(10));
            Assert.Equal(0, read);
        }

        [Fact]
        public void MethodRequestCrossesTheWireFormatToThePublishedServicesMethod()
        {
            // Publishing first makes the interface known under its service name, as the previous
            // test checks through IServiceTypeInformation.
            Factory.ProvideRemotingServer().PublishService<IEngineCalculator>(new EngineCalculator(), new Uri("net.tcp://127.0.0.1:17023/"));
            var serializer = TypeResolver.Resolve<ISerializer>();
            var context = new DataContext(new Id(), new Uri("net.tcp://127.0.0.1:17023/IEngineCalculator"), new RemoteUri("net.tcp://127.0.0.1:17024/"), ConnectionType.Normal);
            var call = new MethodCall(typeof(IEngineCalculator).GetMethod(nameof(IEngineCalculator.AddAsync)), new object[] { 2, 3 });

            // A MethodRequest keyed by the call id is wrapped in a Message whose other parts are
            // null. It is serialized with the context and read back through the packet
            // deserializer.
            var packet = serializer.SerializeToBytes(typeof(Message), new Message(new MethodRequest(call.CallId, call), null, null, null, null, null), context);
            var received = TypeResolver.Resolve<IMessagePacketDeserializer>().Deserialize(packet, context).Request;

            Assert.Equal(call.CallId, received.RequestId);
            Assert.Equal(nameof(IEngineCalculator.AddAsync), received.MethodCall.MethodName);
            // Assert.Equal on object arrays compares the boxed values, so each argument must come
            // back as an int equal to the one sent.
            Assert.Equal(new object[] { 2, 3 }, received.MethodCall.Parameters);
        }

        [Fact]
        public void MethodRequestCarriesAnIntegerBeyond32Bits()
        {
            Factory.ProvideRemotingServer().PublishService<IEngineCalculator>(new EngineCalculator(), new Uri("net.tcp://127.0.0.1:17028/"));
            var serializer = TypeResolver.Resolve<ISerializer>();
            var context = new DataContext(new Id(), new Uri("net.tcp://127.0.0.1:17028/IEngineCalculator"), new RemoteUri("net.tcp://127.0.0.1:17029/"), ConnectionType.Normal);
            // 5_000_000_000 exceeds int.MaxValue (2_147_483_647), so it survives only if the
            // format keeps the full 64-bit value.
            var call = new MethodCall(typeof(IEngineCalculator).GetMethod(nameof(IEngineCalculator.AddLongAsync)), new object[] { 5_000_000_000L, 1L });

            var packet = serializer.SerializeToBytes(typeof(Message), new Message(new MethodRequest(call.CallId, call), null, null, null, null, null), context);
            var received = TypeResolver.Resolve<IMessagePacketDeserializer>().Deserialize(packet, context).Request;

            Assert.Equal(5_000_000_000L, received.MethodCall.Parameters[0]);
        }

        [Fact]
        public void RelayClosedAndThenDisposedStopsListening()
        {
            // The relay's own listening address is read back from LocalEndPoint after it starts.
            var relay = TypeResolver.Resolve<IRelayService>().StartRelay(0, new IPEndPoint(IPAddress.Loopback, 17027));

            relay.Close();
            // Close and then Dispose are both called; afterwards a connection to the old endpoint
            // must be refused.
            relay.Dispose();

            using var client = new TcpClient();
            Assert.ThrowsAny<SocketException>(() => client.Connect(relay.LocalEndPoint));
        }

        [Fact]
        public void RelayListensOnLoopbackOnly()
        {
            // Takes the first non-loopback IPv4 address of any interface; First throws if the
            // machine has none.
            var lanAddress = NetworkInterface.GetAllNetworkInterfaces().SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Select(a => a.Address).First(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a));
            using var relay = TypeResolver.Resolve<IRelayService>().StartRelay(0, new IPEndPoint(IPAddress.Loopback, 17027));

            using var client = new TcpClient();
            // The relay port is tried on that address and must refuse, because the relay listens
            // on loopback only.
            Assert.ThrowsAny<SocketException>(() => client.Connect(lanAddress, relay.LocalEndPoint.Port));
        }

        [Fact]
        public async Task RequestResponseServiceAnswersHttpGetOnlyForMethodsMarkedHttpGet()
        {
            var server = Factory.ProvideRemotingServer();
            // IsRequestResponse publishes the interface over HTTP request-response, with a factory
            // supplying the implementation.
            server.PublishService(new ServiceOptions(typeof(IEngineCalculator), () => new EngineCalculator()) { Uri = new Uri("http://127.0.0.1:17026/"), IsRequestResponse = true });
            using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };

            // The path puts an underscore segment before the interface name and drops Async from
            // the method name; 6 * 7 gives 42.
            Assert.Equal("42", await http.GetStringAsync("http://127.0.0.1:17026/_/IEngineCalculator/Multiply?a=6&b=7"));

            var notGet = await http.GetAsync("http://127.0.0.1:17026/_/IEngineCalculator/Add?a=6&b=7");
            // Add has no HttpGet, so the same kind of GET gets 400 with
            // ActionNotSupportedException named in the body.
            Assert.Equal(HttpStatusCode.BadRequest, notGet.StatusCode);
            Assert.Contains("ActionNotSupportedException", await notGet.Content.ReadAsStringAsync());

            // Without the underscore segment the same path is answered with 401.
            Assert.Equal(HttpStatusCode.Unauthorized, (await http.GetAsync("http://127.0.0.1:17026/IEngineCalculator/Multiply?a=6&b=7")).StatusCode);
        }
    }
}
