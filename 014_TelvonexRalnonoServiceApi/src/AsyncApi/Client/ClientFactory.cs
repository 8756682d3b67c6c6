/*
 * Creates user and owner clients through injected factory functions. Each client gets an
 * application instance id built from this library's assembly version, a fixed marker, the
 * component id and the application domain. The overloads without a resilience pipeline factory
 * take the default one from the injected provider and forward to the explicit overloads.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi.RetrialHandling;
using System.Reflection;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Client;

public class ClientFactory : IClientFactory
{
    /// <summary>
    /// Lazy computes the library part once, on first client creation, and reuses it afterwards.
    /// </summary>
    private static readonly Lazy<string> LibraryName = new(GetLibraryName);

    private readonly Func<ApplicationInstanceId, IResiliencePipelineFactory, IUserClient> userClientProviderFunc;
    private readonly Func<ApplicationInstanceId, IResiliencePipelineFactory, IOwnerClient> ownerClientProviderFunc;
    private readonly IDefaultResiliencePipelineFactoryProvider defaultResiliencePipelineFactoryProvider;

    public ClientFactory(
        Func<ApplicationInstanceId, IResiliencePipelineFactory, IUserClient> userClientProviderFunc,
        Func<ApplicationInstanceId, IResiliencePipelineFactory, IOwnerClient> ownerClientProviderFunc,
        IDefaultResiliencePipelineFactoryProvider defaultResiliencePipelineFactoryProvider)
    {
        this.userClientProviderFunc = userClientProviderFunc;
        this.ownerClientProviderFunc = ownerClientProviderFunc;
        this.defaultResiliencePipelineFactoryProvider = defaultResiliencePipelineFactoryProvider;
    }

    public IUserClient CreateUserClient(string componentId, string applicationDomain)
    {
        // Both overloads build the id the same way; only the source of the pipeline factory
        // differs.
        var resiliencePipelineFactory = defaultResiliencePipelineFactoryProvider.GetDefaultFactory();
        return CreateUserClient(componentId, applicationDomain, resiliencePipelineFactory);
    }

    public IUserClient CreateUserClient(string componentId, string applicationDomain, IResiliencePipelineFactory resiliencePipelineFactory)
    {
        var applicationInstanceId = CreateApplicationId(componentId, applicationDomain);
        return userClientProviderFunc(applicationInstanceId, resiliencePipelineFactory);
    }

    public IOwnerClient CreateOwnerClient(string componentId, string applicationDomain)
    {
        var resiliencePipelineFactory = defaultResiliencePipelineFactoryProvider.GetDefaultFactory();
        return CreateOwnerClient(componentId, applicationDomain, resiliencePipelineFactory);
    }

    public IOwnerClient CreateOwnerClient(string componentId, string applicationDomain, IResiliencePipelineFactory resiliencePipelineFactory)
    {
        var applicationInstanceId = CreateApplicationId(componentId, applicationDomain);
        return ownerClientProviderFunc(applicationInstanceId, resiliencePipelineFactory);
    }

    private static ApplicationInstanceId CreateApplicationId(string componentId, string applicationDomain)
    {
        // E.g. assembly version V, component "orders" and domain "billing" give
        // "V:cASA:orders:billing"; both inputs are inserted as given.
        return new ApplicationInstanceId($"{LibraryName.Value}:{componentId}:{applicationDomain}");
    }

    private static string GetLibraryName()
    {
        // GetExecutingAssembly is the assembly containing this code, not the caller's, so the id
        // carries this library's version; a null Version interpolates as empty text.
        var version = Assembly.GetExecutingAssembly().GetName().Version;
        return $"{version}:cASA";
    }
}
