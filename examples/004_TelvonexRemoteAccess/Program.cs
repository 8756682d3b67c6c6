// Example of 004_TelvonexRemoteAccess: starts the server side, which allocates a relay on coturn and registers it at the
// web services, then prints the relayed address that the web services hand to clients.
//   stubs/coturn/coturn.sh &
//   dotnet run --project stubs/webservices -- --urls http://127.0.0.1:19080 --client example:secret &
//   TELVONEX_WEB_HOST=http://127.0.0.1:19080 dotnet run --project examples/004_TelvonexRemoteAccess -- example secret
using Telvonex.DependencyInjection;
using Telvonex.RemoteAccess;
using Telvonex.RemoteAccess.Connection;
using Telvonex.RemoteAccess.Proxy;
using Telvonex.RemoteAccess.ServerSide;
using Telvonex.Web;
using Telvonex.Web.Cryptography;
using Telvonex.Web.DeviceSignalChannel;
using Telvonex.Web.OAuth;

var client = new ClientCredentials(args.ElementAtOrDefault(0) ?? "example", args.ElementAtOrDefault(1) ?? "secret");
var builder = new ContainerBuilder();
builder.RegisterAllTypesInAssemblyOf<OAuthServiceProvider>();
builder.RegisterAllTypesInAssemblyOf<RemoteAccessException>();
builder.RegisterAsSingleInstance(new Host());
using var container = builder.Build();

try
{
    // Sign in: temporary credentials, the user's authorization (the stand-in answers with the verifier), token credentials.
    var endpoints = container.Resolve<ITelvonexOAuthEndpointsService>();
    var oauth = new OAuthServiceProvider().Provide();
    var temporary = await oauth.AcquireTemporaryCredentialsAsync(await endpoints.GetTemporaryCredentialsEndpointAsync(default), client, null, default);
    using var http = new HttpClient();
    var granted = await http.GetStringAsync(await endpoints.GetAuthorizeEndpointAsync(default) + "?oauth_token=" + temporary.Token);
    var verifier = granted.Split('&').Single(p => p.StartsWith("oauth_verifier=")).Substring("oauth_verifier=".Length);
    var token = await oauth.AcquireTokenCredentialsAsync(await endpoints.GetTokenCredentialsEndpointAsync(default), client, temporary, verifier, default);

    var certificate = container.Resolve<ICertificateService>().CreateExportableSelfSignCertificate(DateTime.UtcNow.AddDays(1));
    using var cts = new CancellationTokenSource();
    await container.Resolve<IServerService>().StartServerAsync("B8A44F000001", new[] { certificate.GetCertHashString() }, certificate, token, cts.Token);

    var channel = await container.Resolve<IDeviceSignalChannelService>()
                                 .GetDeviceSignalChannelAsync(new DeviceSerialNumber("B8A44F000001"), certificate, token, default);
    Console.WriteLine($"Relayed address on {channel.SignalServerEndpoint}: {channel.SignalChannelEndpoint}");
    await container.Resolve<IServerService>().DeactivateServerAsync("B8A44F000001", token, default);
    cts.Cancel();
}
catch (Exception e) when (e is TelvonexWebException or RemoteAccessException)
{
    // A refusal (e.g. a wrong secret) or an unreachable service or relay: its message on one line.
    Console.Error.WriteLine(e.Message.ReplaceLineEndings(" "));
    return 1;
}

return 0;

/// <summary>What the program using the library hands in.</summary>
internal class Host : ISoftwareInfo, IServerCredentialsService, ISharedSecretService, IServerPortParser, IDistinguishedNameProvider
{
    public string SoftwareName => "Example.RemoteAccess";
    public Task<string> GetServerKeyAsync() => Task.FromResult("example-key");
    public SharedSecret GetSecret() => new("example-secret");
    public int ParsePort(byte[] message) => 80;
    public int GetPort(int relativePort) => relativePort;
    public string GetDistinguishedName() => "CN=Example";
}
