using Telvonex.Ralnono.ServiceApi.AsyncApi;
using Telvonex.Ralnono.ServiceApi.AsyncApi.RetrialHandling;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection;
using JetBrains.Annotations;
using Microsoft.Extensions.Logging;
using NATS.Client.Core;
using Polly;
using Polly.Retry;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Resilience;

/// <summary>
/// This class provides the Polly resilience pipelines that we use in the nats library.
/// Every pipeline uses the same kind of retry strategy, triggered on the exceptions matched by
/// <see cref="StartConnectionExceptionMatchFunc"/>, <see cref="SendMessageExceptionMatchFunc"/> or <see cref="CreateSubscriptionExceptionMatchFunc"/>.
/// There are two properties that you can use to override behavior of the default retry strategy
/// <see cref="AlterRetryStrategyOptionsAction"/> overrides the options for the strategy and <see cref="HandleRetryAsyncFunc"/> is a function
/// that is executed on every retry.
/// </summary>
public class NatsResiliencePipelineFactory : IResiliencePipelineFactory
{
    /// <summary>
    /// Upper limit on the delay between retries, however many attempts have already failed.
    /// </summary>
    [PublicAPI] public static readonly TimeSpan MaxWaitTimeSpan = TimeSpan.FromMinutes(2);

    /// <summary>
    /// These are matched as case-insensitive substrings of the exception message, so they depend on
    /// the wording the client library uses.
    /// </summary>
    private const string ConnectionIssueMessagePart = "can not start to connect nats server";
    private const string ServerUnreachableMessagePart = "can not connect uris";

    /// <summary>
    /// An Action that alters the default retry strategy options.
    /// </summary>
    private Action<RetryStrategyOptions, ILogger, RetryAction>? AlterRetryStrategyOptionsAction { get; }

    /// <summary>
    /// An async/await function that is executed on every retry.
    /// </summary>
    private Func<ILogger, RetryAction, OnRetryArguments<object>, Task>? HandleRetryAsyncFunc { get; }

    /// <summary>
    /// A Func that is used to match exceptions that are part of the StartConnection pipeline.
    /// </summary>
    public static Func<Exception, bool> StartConnectionExceptionMatchFunc { get; } = exception =>
        !IsNatsExceptionWithoutRetrial(exception) && (IsNatsExceptionWithAllowedInnerNatsServerException(exception) || IsDefaultStartConnectionRetrialException(exception));

    /// <summary>
    /// A Func that is used to match exceptions that are part of the SendMessage pipeline.
    /// </summary>
    public static Func<Exception, bool> SendMessageExceptionMatchFunc { get; } = exception =>
        !IsNatsExceptionWithoutRetrial(exception) && (IsNatsExceptionWithAllowedInnerNatsServerException(exception) || IsDefaultSendMessageRetrialException(exception));

    /// <summary>
    /// A Func that is used to match exceptions that are part of the subscription pipeline.
    /// </summary>
    public static Func<Exception, bool> CreateSubscriptionExceptionMatchFunc { get; } = exception =>
        !IsNatsExceptionWithoutRetrial(exception) && (IsNatsExceptionWithAllowedInnerNatsServerException(exception) || IsDefaultCreateSubscriptionRetrialException(exception));

    /// <summary>
    /// Default factory constructor that can be used to override the default retry strategy options and retry function.
    /// </summary>
    public NatsResiliencePipelineFactory(Action<RetryStrategyOptions, ILogger, RetryAction> alterRetryStrategyOptionsAction, Func<ILogger, RetryAction, OnRetryArguments<object>, Task> handleRetryAsyncFunc)
    {
        AlterRetryStrategyOptionsAction = alterRetryStrategyOptionsAction;
        HandleRetryAsyncFunc = handleRetryAsyncFunc;
    }

    public NatsResiliencePipelineFactory()
    {
    }

    /// <inheritdoc cref="IResiliencePipelineFactory.GetPipelineForStartConnection(ILogger,ApplicationInstanceId)"/>
    public virtual ResiliencePipeline GetPipelineForStartConnection(ILogger logger, ApplicationInstanceId applicationInstanceId)
    {
        return CreateRetryPipeline(logger, applicationInstanceId, StartConnectionExceptionMatchFunc, RetryAction.CreateConnection);
    }

    /// <inheritdoc cref="IResiliencePipelineFactory.GetPipelineForSendMessage(ILogger,ApplicationInstanceId)"/>
    public virtual ResiliencePipeline GetPipelineForSendMessage(ILogger logger, ApplicationInstanceId applicationInstanceId)
    {
        return CreateRetryPipeline(logger, applicationInstanceId, SendMessageExceptionMatchFunc, RetryAction.SendMessage);
    }

    /// <inheritdoc cref="IResiliencePipelineFactory.GetPipelineForStartSubscription(ILogger,ApplicationInstanceId)"/>
    public virtual ResiliencePipeline GetPipelineForStartSubscription(ILogger logger, ApplicationInstanceId applicationInstanceId)
    {
        return CreateRetryPipeline(logger, applicationInstanceId, CreateSubscriptionExceptionMatchFunc, RetryAction.CreateSubscription);
    }

    /// <summary>
    /// Default logging method. Triggered on every retry.
    /// </summary>
    [PublicAPI]
    public static void LogRetry(ILogger logger, ApplicationInstanceId applicationInstanceId, RetryAction retryAction, OnRetryArguments<object> arguments)
    {
        logger.LogDebug(
            arguments.Outcome.Exception,
            "Client with id '{Id}' failed on action '{Action}' after {Duration} seconds based on an exception. The {RetryNumber} retry attempt starts after {Delay} seconds.",
            applicationInstanceId, retryAction, arguments.Duration.TotalSeconds, arguments.AttemptNumber + 1, arguments.RetryDelay.TotalSeconds);
    }

    /// <summary>
    /// Every pipeline built here retries an unlimited number of times, so it stops only on success,
    /// on an exception that does not match, or on cancellation.
    /// </summary>
    protected ResiliencePipeline CreateRetryPipeline(ILogger logger, ApplicationInstanceId applicationInstanceId, Func<Exception, bool> exceptionMatchFunc, RetryAction retryAction)
    {
        return BuildRetryPipeline(CreateRetryStrategyOptions(logger, applicationInstanceId, exceptionMatchFunc, retryAction));
    }

    private RetryStrategyOptions CreateRetryStrategyOptions(ILogger logger, ApplicationInstanceId applicationInstanceId, Func<Exception, bool> exceptionMatchFunc, RetryAction retryAction)
    {
        // The delay starts at 1 s and roughly doubles each time with jitter: about 1, 2, 4, 8 s
        // and so on, reaching the 2 minute cap after about 8 retries.
        var retryStrategyOptions = new RetryStrategyOptions
        {
            ShouldHandle = new PredicateBuilder().Handle<Exception>(exceptionMatchFunc),
            MaxRetryAttempts = int.MaxValue,
            Delay = TimeSpan.FromSeconds(1),
            BackoffType = DelayBackoffType.Exponential,
            UseJitter = true,
            MaxDelay = MaxWaitTimeSpan,
            OnRetry = OnRetry(logger, applicationInstanceId, retryAction)
        };

        // This runs after the defaults are set, so an override can replace any of them, including
        // the exception filter.
        AlterRetryStrategyOptionsAction?.Invoke(retryStrategyOptions, logger, retryAction);

        return retryStrategyOptions;
    }

    private Func<OnRetryArguments<object>, ValueTask> OnRetry(ILogger logger, ApplicationInstanceId applicationInstanceId, RetryAction retryAction)
    {
        return async arguments =>
        {
            // The default log entry is always written, before any custom retry handler runs.
            LogRetry(logger, applicationInstanceId, retryAction, arguments);

            if (HandleRetryAsyncFunc is not null)
            {
                await HandleRetryAsyncFunc(logger, retryAction, arguments);
            }
        };
    }

    private static ResiliencePipeline BuildRetryPipeline(RetryStrategyOptions retryStrategyOptions)
    {
        return new ResiliencePipelineBuilder()
            .AddRetry(retryStrategyOptions)
            .Build();
    }

    /// <summary>
    /// A plain NatsException not wrapping a server error is excluded unless its message shows a
    /// connection or unreachable-server problem; connection-failed and payload-too-large exceptions
    /// are always excluded.
    /// </summary>
    public static bool IsNatsExceptionWithoutRetrial(Exception exception)
    {
        return (IsStandardNatsLibraryException(exception) && !IsConnectionIssueNatsException(exception) && !IsNatsServerUnreachableException(exception))
               || exception is NatsConnectionFailedException or NatsPayloadTooLargeException;
    }

    public static bool IsDefaultStartConnectionRetrialException(Exception exception)
    {
        // Timeouts are retried when connecting, together with the two message-based connection
        // failures.
        return IsConnectionIssueNatsException(exception) || IsNatsServerUnreachableException(exception) || exception is NatsTimeoutException;
    }
    public static bool IsDefaultSendMessageRetrialException(Exception exception)
    {
        // Sending also retries when there are no responders, when no reply arrives, or on channel
        // connection errors.
        return IsConnectionIssueNatsException(exception) || IsNatsServerUnreachableException(exception)
                                                         || exception is NatsChannelConnectionException or NatsNoRespondersException or NatsTimeoutException or NatsNoReplyException;
    }
    public static bool IsDefaultCreateSubscriptionRetrialException(Exception exception)
    {
        return IsConnectionIssueNatsException(exception) || IsNatsServerUnreachableException(exception) || exception is NatsTimeoutException;
    }

    public static bool IsNatsExceptionWithAllowedInnerNatsServerException(Exception exception)
    {
        // The exact type must be NatsException, so subclasses are not matched; an inner
        // authentication error is excluded, so bad credentials are not retried forever.
        return exception.GetType() == typeof(NatsException) && exception.InnerException is NatsServerException && !IsNatsExceptionWithAuthenticationErrorNatsServerException(exception);
    }
    public static bool IsNatsExceptionWithAuthenticationErrorNatsServerException(Exception exception)
    {
        return exception.GetType() == typeof(NatsException) && exception.InnerException is NatsServerException { IsAuthError: true };
    }

    /// <summary>
    /// Requires the exact NatsException type; subclasses are handled by the type checks in the
    /// other predicates.
    /// </summary>
    private static bool IsStandardNatsLibraryException(Exception exception) => exception.GetType() == typeof(NatsException) && exception.InnerException is not NatsServerException;

    /// <summary>
    /// Unlike the check above, this matches NatsException subclasses as well.
    /// </summary>
    public static bool IsConnectionIssueNatsException(Exception exception) => exception is NatsException && exception.Message.Contains(ConnectionIssueMessagePart, StringComparison.OrdinalIgnoreCase) && !IsNatsExceptionWithAuthenticationErrorNatsServerException(exception);

    public static bool IsNatsServerUnreachableException(Exception exception) => exception is NatsException && exception.Message.Contains(ServerUnreachableMessagePart, StringComparison.OrdinalIgnoreCase);
}
