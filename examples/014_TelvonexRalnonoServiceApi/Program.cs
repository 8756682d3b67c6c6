// Example for part 014: an owner and a user client on nats-server (stubs/nats/nats.sh start), one request and its reply.
// Usage: dotnet run --project examples/014_TelvonexRalnonoServiceApi [port] [certificate directory]
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Channel;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Channel.Address;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Client;
using Telvonex.Ralnono.ServiceApi.DependencyInjection;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection.Configuration;
using Telvonex.Ralnono.ServiceApi.Services.Analyticscg.CommonModels;
using Telvonex.Ralnono.ServiceApi.Services.Analyticscg.IsSupportedRequest.V1.Models;

// Puts the service API into a Microsoft DI collection with no-op loggers and loopback connection
// settings, then creates an owner client and a user client from the same factory. The owner
// subscribes IsSupportedHandler on the channel declared by IIsSupportedChannel, and the user sends
// one request over that channel and prints the reply. The subscription is awaited before the
// request goes out, so a handler is listening when the request arrives. The await using
// declarations dispose the subscription, then the user, then the owner, in reverse order.
var port = args.Length > 0 ? int.Parse(args[0]) : 14222;
var directory = args.Length > 1 ? args[1] : "/tmp/telvonex-nats";

var services = new ServiceCollection();
services.AddSingleton<ILoggerFactory, NullLoggerFactory>();
services.AddSingleton(typeof(ILogger<>), typeof(NullLogger<>));
// The port and certificate directory come from the arguments, with 14222 and /tmp/telvonex-nats as
// defaults.
services.AddSingleton<IConnectionSettingsProvider>(new ConnectionSettings(port, directory));
services.AddRalnonoServiceApi();
var clientFactory = services.BuildServiceProvider().GetRequiredService<IClientFactory>();

await using var owner = clientFactory.CreateOwnerClient("example-owner", "analytics");
await using var user = clientFactory.CreateUserClient("example-user", "analytics");
await using var subscription = await owner.GetSubscriber<IIsSupportedChannel>().SubscribeAsync(new IsSupportedHandler());

// The 30-second source bounds the single request through the token passed to RequestAsync.
using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(30));
var request = new IsSupportedRequestV1 { DeviceId = "camera-1", AppName = Application.ObjectAnalytics, TypeOfSource = TypeOfSource.ObjectInArea };
var reply = await user.GetRequester<IIsSupportedChannel, IsSupportedRequestV1, IsSupportedReplyV1>().RequestAsync(request, cts.Token);
Console.WriteLine($"Request: is {request.AppName} supported on {request.DeviceId}? Reply: {reply.IsSupported}");

/// <summary>
/// The attribute gives the channel's subject, and IUserToOwnerDirection matches the user requesting
/// and the owner subscribing.
/// </summary>
[ChannelAddress("example.analytics.is-supported")]
public interface IIsSupportedChannel : IRequestReplyChannel<IsSupportedRequestV1, IsSupportedReplyV1>, IUserToOwnerDirection
{
}

internal sealed class IsSupportedHandler : IRequestHandler<IIsSupportedChannel, IsSupportedRequestV1, IsSupportedReplyV1>
{
    /// <summary>
    /// The reply is true only for ObjectAnalytics, which is what the request above asks about, so
    /// the example prints true.
    /// </summary>
    public Task<IsSupportedReplyV1> HandleRequestAsync(IsSupportedRequestV1 request, CancellationToken ct) =>
        Task.FromResult(new IsSupportedReplyV1 { IsSupported = request.AppName == Application.ObjectAnalytics });

    public void OnSubscriptionError(Exception exception) => Console.Error.WriteLine(exception);
}

internal sealed class ConnectionSettings(int port, string directory) : IConnectionSettingsProvider
{
    public int Port => port;

    /// <summary>
    /// Only builds the client certificate, client key and CA paths under the directory; this class
    /// does not check that the files exist.
    /// </summary>
    public Task<ClientTlsOptions> GetClientTlsOptionsAsync(CancellationToken ct) =>
        Task.FromResult(new ClientTlsOptions(Path.Combine(directory, "client.pem"), Path.Combine(directory, "client-key.pem"), Path.Combine(directory, "ca.pem")));
}
