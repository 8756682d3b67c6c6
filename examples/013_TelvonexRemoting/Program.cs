// Example of 013_TelvonexRemoting: a remoting server with one facade on 127.0.0.1, called through the
// remoting client (both resolved from a 006 container over the part's assembly, as a host does).
using Telvonex.DependencyInjection;
using Telvonex.Remoting.Client;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Server;

var baseUri = new Uri(args.Length > 0 ? args[0] : "http://127.0.0.1:17001/remoting/");

var builder = new ContainerBuilder();
builder.RegisterAllTypesInAssemblies(typeof(RemotingEndPoint).Assembly);
builder.RegisterAsSingleInstance<IHttpClientProvider>(new HttpClientProvider());
using var container = builder.Build();

var server = container.Resolve<IRemotingServer>();
var endPoint = new RemotingEndPoint(baseUri);
endPoint.EndpointRegistrations.Add(new FacadeEndpointRegistration(typeof(IGreeter), () => new Greeter()));
server.AddEndPoint(endPoint);
await server.StartAsync();

var client = container.Resolve<IRemotingClient>();
var greeter = client.Resolve<IGreeter>();
var answer = await client.Call(() => greeter.GreetAsync("example"), new RemoteUri(baseUri), CancellationToken.None);
Console.WriteLine($"POST {baseUri}Greeter/Greet -> {answer}");

await server.StopAsync();

public interface IGreeter
{
    Task<string> GreetAsync(string name);
}

public class Greeter : IGreeter
{
    public Task<string> GreetAsync(string name) => Task.FromResult($"Hello {name}, from {CallContext.Current?.RemoteHost}");
}

/// <summary>
/// The host's part: one HttpClient per server address.
/// </summary>
public class HttpClientProvider : IHttpClientProvider
{
    private readonly Dictionary<Uri, HttpClient> clients = new();

    public HttpClient GetClientForAddress(RemoteUri uri)
    {
        lock (clients)
        {
            if (!clients.TryGetValue(uri, out var client))
            {
                client = new HttpClient { BaseAddress = uri };
                clients[uri] = client;
            }

            return client;
        }
    }

    public void PrepareRequest(Uri remoteUri, HttpRequestMessage request)
    {
    }
}
