using System.Net;
using System.Net.Sockets;
using Telvonex.DependencyInjection;
using Telvonex.Stubs.WebServices;
using Telvonex.Web.Cryptography;
using Telvonex.Web.Net;
using Telvonex.Web.OAuth;

namespace Telvonex.Tests.Web
{
    /// <summary>
    /// Starts the web services stand-in once per test run on a free loopback port and points the clients at it
    /// through TELVONEX_WEB_HOST, before any client reads its hosts. Composes 007 the way a host program does.
    /// </summary>
    internal static class WebStandIn
    {
        public static readonly ClientCredentials Client = new("test-client", "test-secret");
        public const string TurnUser = "telvonex";
        public const string TurnPassword = "telvonex";

        /// <summary>The firmware files the stand-in's CDN serves, named by firmware id.</summary>
        public static readonly string FirmwareDirectory = Directory.CreateTempSubdirectory("telvonex-firmware").FullName;

        private static readonly Lazy<string> url = new(Start);

        public static string Url => url.Value;

        public static IContainer CreateContainer(Action<ContainerBuilder> register = null)
        {
            _ = Url;
            var builder = new ContainerBuilder();
            builder.RegisterAllTypesInAssemblyOf<OAuthServiceProvider>();
            // Handed in by the host program: its user agent and the name on its certificates.
            builder.RegisterAsSingleInstance<IWebUserAgentConfiguration>(new TestUserAgent());
            builder.RegisterAsSingleInstance<IDistinguishedNameProvider>(new TestDistinguishedName());
            register?.Invoke(builder);
            return builder.Build();
        }

        /// <summary>The user's sign-in: temporary credentials, the user's authorization, token credentials.</summary>
        public static async Task<TokenCredentials> SignInAsync(IContainer container, string user = "user")
        {
            var endpoints = container.Resolve<ITelvonexOAuthEndpointsService>();
            var oauth = new OAuthServiceProvider().Provide();
            var temporary = await oauth.AcquireTemporaryCredentialsAsync(await endpoints.GetTemporaryCredentialsEndpointAsync(default), Client, null, default);
            using var http = new HttpClient();
            var granted = await http.GetStringAsync(await endpoints.GetAuthorizeEndpointAsync(default) + "?oauth_token=" + temporary.Token + "&user=" + user);
            var verifier = granted.Split('&').Single(p => p.StartsWith("oauth_verifier=")).Substring("oauth_verifier=".Length);
            return await oauth.AcquireTokenCredentialsAsync(await endpoints.GetTokenCredentialsEndpointAsync(default), Client, temporary, verifier, default);
        }

        private static string Start()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var address = $"http://127.0.0.1:{port}";
            var options = new StandInOptions { Url = address, TurnUser = TurnUser, TurnPassword = TurnPassword, FirmwareDirectory = FirmwareDirectory };
            options.Clients[Client.Identifier] = Client.SharedSecret;
            StandInApp.Build(address, options).StartAsync().GetAwaiter().GetResult();
            Environment.SetEnvironmentVariable("TELVONEX_WEB_HOST", address);
            return address;
        }

        private class TestUserAgent : IWebUserAgentConfiguration
        {
            public string GetUserAgent() => "Telvonex.Tests/1.0";
        }

        private class TestDistinguishedName : IDistinguishedNameProvider
        {
            public string GetDistinguishedName() => "CN=Telvonex Tests";
        }
    }
}
