/*
 * Builds Polly resilience pipelines for three operations: starting a connection, sending a message
 * and starting a subscription. Each is given a logger and the application instance id.
 */
using Microsoft.Extensions.Logging;
using Polly;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.RetrialHandling;

public interface IResiliencePipelineFactory
{
    ResiliencePipeline GetPipelineForStartConnection(ILogger logger, ApplicationInstanceId applicationInstanceId);
    ResiliencePipeline GetPipelineForSendMessage(ILogger logger, ApplicationInstanceId applicationInstanceId);
    ResiliencePipeline GetPipelineForStartSubscription(ILogger logger, ApplicationInstanceId applicationInstanceId);
}
