/*
 * Builds Polly retry policies that repeat a failing async action indefinitely while the thrown
 * exception matches a caller-supplied predicate. Each wait grows linearly up to a cap, and every
 * attempt is logged at debug level. Non-matching exceptions pass straight through; otherwise
 * retries end only on success or when the token given to ExecuteAsync is cancelled.
 */
using System;
using Microsoft.Extensions.Logging;
using Polly;
using Polly.Retry;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Policies;

internal class PolicyFactory : IPolicyFactory
{
    /// <summary>
    /// Upper bound for the wait between attempts.
    /// </summary>
    private static readonly TimeSpan MaxWaitTimeSpan = TimeSpan.FromMinutes(2.0);

    public AsyncRetryPolicy CreateRetryForeverPolicy(ILogger? logger, Func<Exception, bool> exceptionMatchFunc, string actionDescription)
        => Policy
            .Handle(exceptionMatchFunc)
            .WaitAndRetryForeverAsync(
                BackoffSleepDurationProvider(logger, actionDescription),
                OnRetryLogExceptionAction(logger, actionDescription));

    private static Func<int, TimeSpan> BackoffSleepDurationProvider(ILogger? logger, string actionDescription)
        => retryAttempt =>
        {
            // The delay is 2 seconds times the attempt number, capped at 120: attempt 3 waits 6 s,
            // and attempt 60 and every later attempt wait 120 s.
            var sleepDuration = TimeSpan.FromSeconds(Math.Min(2.0 * retryAttempt, MaxWaitTimeSpan.TotalSeconds));

            logger!.LogDebug("{Attempt}. Retry attempt will start after sleeping for {SleepDuration} seconds for action '{Action}'.", retryAttempt, sleepDuration.TotalSeconds, actionDescription);

            return sleepDuration;
        };

    private static Action<Exception, TimeSpan> OnRetryLogExceptionAction(ILogger? logger, string actionDescription)
        => (exception, sleepDurationTimeSpan) =>
        {
            logger!.LogDebug(exception, "Failed action '{Action}' based on exception. Will retry action after {TotalSeconds} seconds.", actionDescription, sleepDurationTimeSpan.TotalSeconds);
        };
}
