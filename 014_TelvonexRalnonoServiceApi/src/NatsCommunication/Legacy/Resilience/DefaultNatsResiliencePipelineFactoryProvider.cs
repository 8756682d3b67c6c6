/*
 * Supplies the NATS pipeline factory as the default, creating a new one without retry
 * customization on each call.
 */
namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Resilience;

using AsyncApi.Client;

using AsyncApi.RetrialHandling;

internal class DefaultNatsResiliencePipelineFactoryProvider :
	IDefaultResiliencePipelineFactoryProvider
{
	public IResiliencePipelineFactory GetDefaultFactory()
	{
		return new NatsResiliencePipelineFactory();
	}
}
