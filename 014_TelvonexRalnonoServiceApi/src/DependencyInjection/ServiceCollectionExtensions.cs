/*
 * Registers the library's services in three steps: shared framework services, then one of two NATS
 * communication sets, then the API info registrations. The NATS set is chosen at registration time
 * by asking a NatsLibraryInfoProvider whether the legacy library is in use. Only that set is
 * registered, so services such as IChannelConnection and IDefaultResiliencePipelineFactoryProvider
 * resolve to the chosen branch's implementation. Several services are registered through
 * AddFactory. For those, the container holds a Func that takes an ApplicationInstanceId, and in
 * most cases an IResiliencePipelineFactory, and builds a new instance on every call.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Channel;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Connection;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Converters;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Message;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Message.Validation;
using Telvonex.Ralnono.ServiceApi.AsyncApi.RetrialHandling;
using Telvonex.Ralnono.ServiceApi.AsyncApi.Client;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection.Certificate;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection.Configuration;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Messages;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Messages.Headers;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.NatsLibraryInfo;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Resilience;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Subscriptions;
using Telvonex.Ralnono.ServiceApi.Services.Common;
using Microsoft.Extensions.DependencyInjection;
using ConnectionOptionsProvider = Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Connection.Configuration.ConnectionOptionsProvider;
using IConnectionOptionsProvider = Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Connection.Configuration.IConnectionOptionsProvider;

namespace Telvonex.Ralnono.ServiceApi.DependencyInjection;

/// <summary>
/// Contains methods for registering services to dependency injection container.
/// </summary>
public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Registers services to dependency injection container.
    /// </summary>
    /// <param name="serviceCollection">The DI container.</param>
    /// <returns>The given service collection.</returns>
    public static IServiceCollection AddRalnonoServiceApi(this IServiceCollection serviceCollection)
    {
        // Framework services are added whichever NATS library is detected.
        AddFrameworkServices(serviceCollection);

        // Created directly because the container is still being built and the branch must be
        // decided now. The same type is also registered as a singleton for later resolution.
        var natsLibraryInfoProvider = new NatsLibraryInfoProvider();
        if (natsLibraryInfoProvider.IsUsingLegacyNatsLibrary())
        {
            // Legacy NATS library.
            AddLegacyNatsCommunicationServices(serviceCollection);
        }
        else // Newer NATS library
        {
            AddNatsCommunicationServices(serviceCollection);
        }

        // Registration of RALNONO API info.
        serviceCollection.AddRalnonoApiInfoRegistrations();

        // Returns the same collection so registration calls can be chained.
        return serviceCollection;
    }

    private static void AddFrameworkServices(IServiceCollection serviceCollection)
    {
        serviceCollection.AddSingleton<INatsLibraryInfoProvider, NatsLibraryInfoProvider>();
        
        serviceCollection.AddSingleton<IMessagePayloadValidator, MessagePayloadValidator>();
        serviceCollection.AddSingleton<IMessageTypeAttributeService, MessageTypeAttributeService>();
        serviceCollection.AddSingleton<IObjectByteConverter, DefaultObjectByteConverter>();

        // Registers a Func<ApplicationInstanceId, IResiliencePipelineFactory,
        // IConnectionProvider>. Each invocation creates a new ConnectionProvider from those two
        // values and fills its remaining constructor parameters from the service provider.
        serviceCollection.AddFactory<ApplicationInstanceId, IResiliencePipelineFactory, IConnectionProvider, ConnectionProvider>();

        // channels
        serviceCollection.AddSingleton<IChannelValidator, ChannelValidator>();

        // clients
        serviceCollection.AddFactory<ApplicationInstanceId, IResiliencePipelineFactory, IOwnerClient, OwnerClient>();
        serviceCollection.AddFactory<ApplicationInstanceId, IResiliencePipelineFactory, IUserClient, UserClient>();
        serviceCollection.AddSingleton<IClientFactory, ClientFactory>();
    }

    private static void AddLegacyNatsCommunicationServices(IServiceCollection serviceCollection)
    {
        // Legacy types are written with their full namespace because short names such as
        // ICertificateValidator and IMessageHandlerService also exist outside the Legacy
        // namespace.
        serviceCollection.AddSingleton<NatsCommunication.Legacy.Connection.Certificate.ICertificateValidator, NatsCommunication.Legacy.Connection.Certificate.CertificateValidator>();

        serviceCollection.AddSingleton<NatsCommunication.Legacy.Subscriptions.IMessageHandlerService, NatsCommunication.Legacy.Subscriptions.MessageHandlerService>();
        serviceCollection.AddSingleton<NatsCommunication.Legacy.Subscriptions.IArrivingSubscriptionConnectionProvider, NatsCommunication.Legacy.Subscriptions.ArrivingSubscriptionConnectionProvider>();
        serviceCollection.AddFactory<ApplicationInstanceId, IResiliencePipelineFactory, IChannelConnection, NatsCommunication.Legacy.Connection.NatsChannelConnection>();
        // Written without a namespace, but the using aliases at the top point
        // IConnectionOptionsProvider and ConnectionOptionsProvider to the Legacy namespace.
        serviceCollection.AddSingleton<IConnectionOptionsProvider, ConnectionOptionsProvider>();
        // This is the three-type-argument AddFactory, so the registered Func takes only an
        // ApplicationInstanceId.
        serviceCollection.AddFactory<ApplicationInstanceId, NatsCommunication.Legacy.Connection.IConnectionDrainer, NatsCommunication.Legacy.Connection.ConnectionDrainer>();
        serviceCollection.AddSingleton<IDefaultResiliencePipelineFactoryProvider, NatsCommunication.Legacy.Resilience.DefaultNatsResiliencePipelineFactoryProvider>();
        serviceCollection.AddSingleton<NatsCommunication.Legacy.Messages.INatsMessageValidator, NatsCommunication.Legacy.Messages.NatsMessageValidator>();

        serviceCollection.AddSingleton<NatsCommunication.Legacy.Messages.Headers.IMessageHeaderFactory, NatsCommunication.Legacy.Messages.Headers.MessageHeaderFactory>();
        serviceCollection.AddSingleton<NatsCommunication.Legacy.Messages.IMessageFactory, NatsCommunication.Legacy.Messages.MessageFactory>();
    }

    private static void AddNatsCommunicationServices(IServiceCollection serviceCollection)
    {
        serviceCollection.AddSingleton<IMessageHandlerService, MessageHandlerService>();
        serviceCollection.AddSingleton<IArrivingSubscriptionConnectionProvider, ArrivingSubscriptionConnectionProvider>();

        // NATS communication
        serviceCollection.AddSingleton<INatsConnectionProvider, NatsConnectionProvider>();
        serviceCollection.AddSingleton<INatsSubscriptionInfoProvider, NatsSubscriptionInfoProvider>();
        serviceCollection.AddSingleton<NatsCommunication.Connection.Certificate.ICertificateValidator, NatsCommunication.Connection.Certificate.CertificateValidator>();
        // Same Func signature as the legacy IChannelConnection factory, so code resolving that
        // Func works with either branch; here it produces the newer NatsChannelConnection.
        serviceCollection.AddFactory<ApplicationInstanceId, IResiliencePipelineFactory, IChannelConnection, NatsChannelConnection>();
        serviceCollection.AddSingleton<INatsOptionsProvider, NatsOptionsProvider>();
        serviceCollection.AddSingleton<IMessageFactory, MessageFactory>();
        serviceCollection.AddSingleton<IClientTlsOptionsValidator, ClientTlsOptionsValidator>();
        // Same service interface as in the legacy branch; only the implementation differs.
        serviceCollection.AddSingleton<IDefaultResiliencePipelineFactoryProvider, DefaultNatsResiliencePipelineFactoryProvider>();
        serviceCollection.AddSingleton<INatsMessageValidator, NatsMessageValidator>();
        serviceCollection.AddSingleton<IMessageHeaderFactory, MessageHeaderFactory>();
    }
}
