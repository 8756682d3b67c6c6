/*
 * Runs the newer remoting client and server over loopback HTTP and HTTPS. Each test composes both
 * from a dependency container with a test HttpClient provider. It then starts a server with an
 * ICalculatorService facade and a raw GET endpoint, and calls it through a client proxy or a plain
 * HttpClient. The checks cover round trips, the exception whitelist, streamed results, caller
 * identities seen through CallContext, certificate trust, routing by path and media type, and
 * fan-out to several servers. The last tests call the response aggregator, the logger's scope
 * formatting and the Negotiate failure handler directly, without a server.
 */
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Text;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Negotiate;
using Microsoft.AspNetCore.Http;
using Telvonex.Core;
using Telvonex.DependencyInjection;
using Telvonex.Remoting.Client;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Server;
using Telvonex.Remoting.Server.Private;
using Xunit;

namespace Telvonex.Tests.Remoting
{
    /// <summary>
    /// CountAsync posts into an IResults sink. NamesAsync's first parameter is a list of server
    /// addresses, which the fan-out test routes on.
    /// </summary>
    public interface ICalculatorService
    {
        Task<int> AddAsync(int a, int b);
        Task<string> WhoAmIAsync();
        Task FailAsync(string message);
        Task FailUnlistedAsync(string message);
        Task CountAsync(int count, IResults<int> results);
        Task<IEnumerable<string>> NamesAsync(IEnumerable<Uri> servers);
    }

    internal class CalculatorService : ICalculatorService
    {
        /// <summary>
        /// Prefix of each entry NamesAsync returns, so a merged answer shows which server produced
        /// it.
        /// </summary>
        private readonly string name;

        public CalculatorService(string name = "calculator") => this.name = name;

        public Task<int> AddAsync(int a, int b) => Task.FromResult(a + b);

        public Task<string> WhoAmIAsync()
        {
            // The answer joins remote host, authentication flag, user name and session id with
            // '|'. A null identity leaves its two fields empty.
            var context = CallContext.Current;
            var identity = context.Identity;
            return Task.FromResult($"{context.RemoteHost}|{identity?.IsAuthenticated}|{identity?.Name}|{context.SessionId}");
        }

        /// <summary>
        /// The exception is thrown when the method is called, not stored in a returned task.
        /// </summary>
        public Task FailAsync(string message) => throw new ArgumentException(message);

        /// <summary>
        /// No test whitelists FormatException, so it stands for an exception the client must not
        /// rebuild.
        /// </summary>
        public Task FailUnlistedAsync(string message) => throw new FormatException(message);

        public async Task CountAsync(int count, IResults<int> results)
        {
            for (var i = 1; i <= count; i++)
            {
                // Each number is posted before yielding, so results go out one at a time, from 1
                // to count.
                results.Post(i);
                await Task.Yield();
            }
        }

        /// <summary>
        /// Each address yields name@port; a server named first on port 17016 answers first@17016.
        /// </summary>
        public Task<IEnumerable<string>> NamesAsync(IEnumerable<Uri> servers) => Task.FromResult<IEnumerable<string>>(servers.Select(s => name + "@" + s.Port).ToList());
    }

    /// <summary>
    /// Receiving sink for streamed results. It records each posted value in order and has no
    /// pending work, so WhenPostedAsync completes at once.
    /// </summary>
    internal class CollectedResults<T> : IResults<T>
    {
        public List<T> Items { get; } = new();
        public long TaskChainLength => 0;
        public void Post(T result) => Items.Add(result);
        public Task WhenPostedAsync(CancellationToken ct = default) => Task.CompletedTask;
    }

    /// <summary>
    /// What a host hands the client: one HttpClient per server, Basic credentials from the uri, and
    /// the server certificate it trusts.
    /// </summary>
    internal class TestHttpClientProvider : IHttpClientProvider
    {
        /// <summary>
        /// Keyed by the uri's string form and guarded by a lock, so calls to one address share a
        /// single HttpClient.
        /// </summary>
        private readonly Dictionary<string, HttpClient> clients = new();
        public X509Certificate2 TrustedCertificate { get; set; }

        public HttpClient GetClientForAddress(RemoteUri uri)
        {
            lock (clients)
            {
                if (!clients.TryGetValue(uri.ToString(), out var client))
                {
                    // Accepts a server certificate with no policy errors, or one whose thumbprint
                    // matches TrustedCertificate. This lets the self-signed HTTPS test pass
                    // despite its chain errors.
                    var handler = new HttpClientHandler
                    {
                        ServerCertificateCustomValidationCallback = (_, certificate, _, errors) =>
                            errors == System.Net.Security.SslPolicyErrors.None || certificate?.Thumbprint == TrustedCertificate?.Thumbprint,
                    };
                    client = new HttpClient(handler) { BaseAddress = uri };
                    clients[uri.ToString()] = client;
                }

                return client;
            }
        }

        public void PrepareRequest(Uri remoteUri, HttpRequestMessage request)
        {
            // Only a RemoteUri carrying a credential gets a Basic header. It joins user name and
            // password with ':', encodes them as UTF-8, then as base64.
            if (remoteUri is RemoteUri { Credential: { } credential })
            {
                var token = Convert.ToBase64String(Encoding.UTF8.GetBytes(credential.UserName + ":" + credential.Password));
                request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", token);
            }

            // Every request carries the session header with session-1, which WhoAmIAsync reports
            // back as the session id.
            request.Headers.Add("X-Ralnono-SessionId", "session-1");
        }
    }

    public class RemotingTests
    {
        /// <summary>
        /// Registers every type in the remoting assembly, then the given provider as the single
        /// IHttpClientProvider. Client, server and whitelist come from one container, so a
        /// whitelist change affects that client.
        /// </summary>
        private static (IRemotingClient client, IRemotingServer server, IClientExceptionWhitelist whitelist) Compose(TestHttpClientProvider provider)
        {
            var builder = new ContainerBuilder();
            builder.RegisterAllTypesInAssemblies(typeof(RemotingEndPoint).Assembly);
            builder.RegisterAsSingleInstance<IHttpClientProvider>(provider);
            var container = builder.Build();
            return (container.Resolve<IRemotingClient>(), container.Resolve<IRemotingServer>(), container.Resolve<IClientExceptionWhitelist>());
        }

        private static async Task<IRemotingServer> StartAsync(IRemotingServer server, string baseUri, ICalculatorService service, X509Certificate2 certificate = null)
        {
            var endPoint = new RemotingEndPoint(new Uri(baseUri)) { Certificate = certificate };
            // The facade factory returns the same service instance for every call.
            endPoint.EndpointRegistrations.Add(new FacadeEndpointRegistration(typeof(ICalculatorService), () => service));
            // A raw endpoint under /raw/ answers GET with 'raw ' followed by the q query value.
            endPoint.EndpointRegistrations.Add(new HttpEndpointRegistration
            {
                RelativePath = "/raw/",
                HttpGetAction = (context, ct) => context.Response.WriteAsync("raw " + context.Request.Query["q"], ct),
            });
            // The endpoint is added with all its registrations before StartAsync.
            server.AddEndPoint(endPoint);
            await server.StartAsync();
            return server;
        }

        [Fact]
        public async Task FacadeCallRoundTripsArgumentsResultAndWhitelistedException()
        {
            var (client, server, whitelist) = Compose(new TestHttpClientProvider());
            // The server is stopped in finally, so a failed assertion still frees its port.
            await StartAsync(server, "http://127.0.0.1:17011/remoting/", new CalculatorService());
            try
            {
                var calculator = client.Resolve<ICalculatorService>();
                var target = new RemoteUri("http://127.0.0.1:17011/remoting/");

                Assert.Equal(5, await client.Call(() => calculator.AddAsync(2, 3), target, CancellationToken.None));

                // The factory rebuilds an ArgumentException from the message sent back, so the
                // caller sees the server's exception type and text.
                whitelist.AddWhitelistedException(message => new ArgumentException(message));
                var listed = await Assert.ThrowsAsync<ArgumentException>(() => client.Call(() => calculator.FailAsync("no way"), target, CancellationToken.None));
                Assert.Equal("no way", listed.Message);

                // The unlisted FormatException is not rebuilt; the caller gets a
                // CommunicationException instead.
                await Assert.ThrowsAsync<System.ServiceModel.CommunicationException>(() => client.Call(() => calculator.FailUnlistedAsync("hidden"), target, CancellationToken.None));
            }
            finally
            {
                await server.StopAsync();
            }
        }

        [Fact]
        public async Task ResultsStreamArriveInOrder()
        {
            var (client, server, _) = Compose(new TestHttpClientProvider());
            await StartAsync(server, "http://127.0.0.1:17012/remoting/", new CalculatorService());
            try
            {
                var calculator = client.Resolve<ICalculatorService>();
                var results = new CollectedResults<int>();

                // The call completes after the stream, and by then every posted value is in the
                // local collector.
                await client.Call(() => calculator.CountAsync(50, results), new RemoteUri("http://127.0.0.1:17012/remoting/"), CancellationToken.None);

                // Fifty values in posting order: 1, 2, and so on up to 50.
                Assert.Equal(Enumerable.Range(1, 50), results.Items);
            }
            finally
            {
                await server.StopAsync();
            }
        }

        [Fact]
        public async Task HandlerSeesAnonymousAndBasicIdentitiesThroughCallContext()
        {
            var (client, server, _) = Compose(new TestHttpClientProvider());
            await StartAsync(server, "http://127.0.0.1:17013/remoting/", new CalculatorService());
            try
            {
                var calculator = client.Resolve<ICalculatorService>();
                var anonymous = await client.Call(() => calculator.WhoAmIAsync(), new RemoteUri("http://127.0.0.1:17013/remoting/"), CancellationToken.None);
                // The credential on this RemoteUri makes the provider add a Basic header for
                // operator.
                var basicUri = new RemoteUri(new Uri("http://127.0.0.1:17013/remoting/"), new NetworkCredential("operator", "secret"));
                var basic = await client.Call(() => calculator.WhoAmIAsync(), basicUri, CancellationToken.None);

                // The anonymous caller is not authenticated and has no name, so the third field is
                // empty. Both calls carry session-1 from the provider.
                Assert.Equal("127.0.0.1|False||session-1", anonymous);
                Assert.Equal("127.0.0.1|True|operator|session-1", basic);
            }
            finally
            {
                await server.StopAsync();
            }
        }

        [Fact]
        public async Task HandlerSeesABearerIdentityAsAuthenticated()
        {
            var (_, server, _) = Compose(new TestHttpClientProvider());
            await StartAsync(server, "http://127.0.0.1:17018/remoting/", new CalculatorService());
            try
            {
                using var http = new HttpClient();
                // A plain HttpClient with only a bearer token; it bypasses the provider, so no
                // session header is sent.
                http.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", "token-1");

                // The facade path is the class name plus the method name without Async, and the
                // string result comes back JSON-quoted. The bearer caller counts as authenticated
                // with no name, and the session field is empty.
                Assert.Equal("\"127.0.0.1|True||\"", await http.GetStringAsync("http://127.0.0.1:17018/remoting/CalculatorService/WhoAmI"));
            }
            finally
            {
                await server.StopAsync();
            }
        }

        [Fact]
        public async Task HttpsWithSelfSignedCertificateTheProviderTrusts()
        {
            using var rsa = RSA.Create(2048);
            var request = new CertificateRequest("CN=127.0.0.1", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            // Validity starts five minutes back, so the certificate is already valid when the
            // handshake checks it.
            using var created = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddMinutes(-5), DateTimeOffset.UtcNow.AddDays(1));
            // The certificate is exported as PKCS#12 with its private key and loaded again. This
            // one object is both served and trusted by thumbprint.
            var certificate = X509CertificateLoader.LoadPkcs12(created.Export(X509ContentType.Pfx), null);

            var provider = new TestHttpClientProvider { TrustedCertificate = certificate };
            var (client, server, _) = Compose(provider);
            await StartAsync(server, "https://127.0.0.1:17014/remoting/", new CalculatorService(), certificate);
            try
            {
                var calculator = client.Resolve<ICalculatorService>();
                Assert.Equal(7, await client.Call(() => calculator.AddAsync(3, 4), new RemoteUri("https://127.0.0.1:17014/remoting/"), CancellationToken.None));
            }
            finally
            {
                await server.StopAsync();
            }
        }

        [Fact]
        public async Task RawEndpointAndFacadeGetAnswerAndUnknownPathsAndMediaTypesAreRefused()
        {
            var (_, server, _) = Compose(new TestHttpClientProvider());
            await StartAsync(server, "http://127.0.0.1:17015/remoting/", new CalculatorService());
            try
            {
                using var http = new HttpClient();
                // The raw endpoint answers even without the trailing slash of its registered path.
                Assert.Equal("raw 42", await http.GetStringAsync("http://127.0.0.1:17015/remoting/raw?q=42"));
                // A facade method answers a GET whose query parameters supply its arguments; 2 + 3
                // comes back as 5.
                Assert.Equal("5", await http.GetStringAsync("http://127.0.0.1:17015/remoting/CalculatorService/Add?a=2&b=3"));
                // A path outside the endpoint's base gives 404.
                Assert.Equal(HttpStatusCode.NotFound, (await http.GetAsync("http://127.0.0.1:17015/other/Calculator/Add")).StatusCode);
                var wrongType = await http.PostAsync("http://127.0.0.1:17015/remoting/CalculatorService/Add", new StringContent("{}", Encoding.UTF8, "text/plain"));
                // A POST body labelled text/plain is refused with 415.
                Assert.Equal(HttpStatusCode.UnsupportedMediaType, wrongType.StatusCode);
            }
            finally
            {
                await server.StopAsync();
            }
        }

        [Fact]
        public async Task CallRoutedOnItsFirstParameterGoesToEachServerAndResultsAreMerged()
        {
            var (client, server, _) = Compose(new TestHttpClientProvider());
            // Each server comes from its own container, and only the first container's client
            // makes the call.
            var (_, second, _) = Compose(new TestHttpClientProvider());
            await StartAsync(server, "http://127.0.0.1:17016/remoting/", new CalculatorService("first"));
            await StartAsync(second, "http://127.0.0.1:17017/remoting/", new CalculatorService("second"));
            try
            {
                var calculator = client.Resolve<ICalculatorService>();
                var servers = new[] { new Uri("http://127.0.0.1:17016/remoting/"), new Uri("http://127.0.0.1:17017/remoting/") };

                // Called on the proxy directly, without client.Call or a target. The addresses in
                // the first parameter decide where the call goes, one call per server.
                var names = await calculator.NamesAsync(servers);

                // Merged answers come in no set order, so they are sorted before comparing.
                Assert.Equal(new[] { "first@17016", "second@17017" }, names.OrderBy(n => n));
            }
            finally
            {
                await server.StopAsync();
                await second.StopAsync();
            }
        }

        [Fact]
        public async Task MergedDictionariesSharingAKeyFailTheCallInsteadOfHanging()
        {
            var results = new[] { Task.FromResult<IDictionary<string, int>>(new Dictionary<string, int> { ["a"] = 1 }), Task.FromResult<IDictionary<string, int>>(new Dictionary<string, int> { ["a"] = 2 }) };

            // Both dictionaries hold key a, so the merged task must fault with ArgumentException.
            var merged = new Telvonex.Remoting.Client.Private.ClientSideProxy.ResponseAggregator().AggregateAsync(results);

            // WaitAsync turns a hang into a TimeoutException after ten seconds, which fails the
            // test.
            await Assert.ThrowsAsync<ArgumentException>(() => merged.WaitAsync(TimeSpan.FromSeconds(10)));
        }

        [Fact]
        public async Task AspNetLoggerScopeBegunInAChildFlowStaysOutOfTheParentFlow()
        {
            var logger = new AspNetLogger("test", Microsoft.Extensions.Logging.LogLevel.Information);
            // FormatWithScope is private and static and takes only the message, so it is reached
            // through reflection, and the scope it prints must come from the calling flow.
            var formatWithScope = typeof(AspNetLogger).GetMethod("FormatWithScope", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            using (logger.BeginScope("parent"))
            {
                // The child scope is begun on another task and never disposed; it must not appear
                // in the parent's formatted line.
                await Task.Run(() => logger.BeginScope("child"));

                Assert.Equal("[parent] m", formatWithScope.Invoke(null, new object[] { "m" }));
            }
        }

        [Fact]
        public async Task NtlmTokenIsRefusedWithItsOwnExceptionAndKerberosIsLeftAlone()
        {
            // A Negotiate header whose token starts with the NTLM signature.
            var ntlm = "Negotiate " + Convert.ToBase64String(Encoding.ASCII.GetBytes("NTLMSSP\0\u0001\0\0\0"));
            var refused = await RunFailedNegotiateAsync(ntlm);
            Assert.Equal(StatusCodes.Status401Unauthorized, refused.Response.StatusCode);
            // The handler wrote the body into the memory stream, so the stream is rewound before
            // reading.
            refused.Response.Body.Position = 0;
            var body = await new StreamReader(refused.Response.Body).ReadToEndAsync();
            Assert.Contains("\"NtlmAuthenticationRejectedException\"", body);
            // The client whitelist maps the exception name from the body back to the exception
            // type.
            Assert.IsType<NtlmAuthenticationRejectedException>(new Telvonex.Remoting.Client.Private.RemotingClientExceptionWhitelist().GetExceptionOrNull("NtlmAuthenticationRejectedException", "m"));

            var kerberos = await RunFailedNegotiateAsync("Negotiate " + Convert.ToBase64String(new byte[] { 0x60, 0x82, 1, 2 }));
            // Any other token is left alone, so the status stays at the default 200.
            Assert.Equal(StatusCodes.Status200OK, kerberos.Response.StatusCode);
        }

        private static async Task<HttpContext> RunFailedNegotiateAsync(string authorization)
        {
            // A bare context with a memory body lets the handler run without a server and its
            // output be read back.
            var httpContext = new DefaultHttpContext();
            httpContext.Request.Headers.Authorization = authorization;
            httpContext.Response.Body = new MemoryStream();
            var scheme = new AuthenticationScheme("Negotiate", null, typeof(NegotiateHandler));
            var failed = new AuthenticationFailedContext(httpContext, scheme, new NegotiateOptions()) { Exception = new AuthenticationFailureException("Unsupported") };
            // The handler gets a failed-authentication context holding an
            // AuthenticationFailureException, as after a Negotiate failure.
            await NegotiateAuthenticationFailedHandler.HandleAsync(failed);
            return httpContext;
        }
    }
}
