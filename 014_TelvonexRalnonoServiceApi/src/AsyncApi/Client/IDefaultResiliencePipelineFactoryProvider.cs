/*
 * Supplies a resilience pipeline factory through a single parameterless getter.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi.RetrialHandling;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Client;

public interface IDefaultResiliencePipelineFactoryProvider
{
    public IResiliencePipelineFactory GetDefaultFactory();
}
