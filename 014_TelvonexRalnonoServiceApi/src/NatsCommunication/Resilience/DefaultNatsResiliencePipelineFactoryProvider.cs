/*
 * Supplies the default resilience pipeline factory. It is built with the parameterless
 * constructor, so it has no retry option overrides and no extra per-retry callback.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi.Client;
using Telvonex.Ralnono.ServiceApi.AsyncApi.RetrialHandling;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Resilience;

/// <summary>
/// Factory class that implements <see cref="IDefaultResiliencePipelineFactoryProvider"/>.
/// </summary>
internal class DefaultNatsResiliencePipelineFactoryProvider : IDefaultResiliencePipelineFactoryProvider
{
    /// <inheritdoc cref="IDefaultResiliencePipelineFactoryProvider.GetDefaultFactory"/>
    public IResiliencePipelineFactory GetDefaultFactory()
    {
        // A new factory instance is created on every call; nothing is cached.
        return new NatsResiliencePipelineFactory();
    }
}
