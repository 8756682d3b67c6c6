/*
 * Creates owner-side and user-side clients from a component id and an application domain. Each
 * kind is offered with and without an explicit IResiliencePipelineFactory argument.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi.RetrialHandling;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Client;

public interface IClientFactory
{
    IOwnerClient CreateOwnerClient(string componentId, string applicationDomain);

    IOwnerClient CreateOwnerClient(string componentId, string applicationDomain,
        IResiliencePipelineFactory resiliencePipelineFactory);

    IUserClient CreateUserClient(string componentId, string applicationDomain);

    IUserClient CreateUserClient(string componentId, string applicationDomain,
        IResiliencePipelineFactory resiliencePipelineFactory);
}
