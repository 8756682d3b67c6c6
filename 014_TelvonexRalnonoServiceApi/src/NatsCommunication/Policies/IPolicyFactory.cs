using Microsoft.Extensions.Logging;
using Polly.Retry;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Policies;

/// <summary>
/// Creates the Polly policies of the subject-based connection.
/// </summary>
internal interface IPolicyFactory
{
    AsyncRetryPolicy CreateRetryForeverPolicy(ILogger? logger, Func<Exception, bool> exceptionMatchFunc, string actionDescription);
}
