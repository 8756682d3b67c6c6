/*
 * Builds Polly retry pipelines for three NATS operations: starting a connection, sending a message
 * and starting a subscription. Each operation has its own predicate deciding which exceptions are
 * retried. All three share one set of options with effectively unlimited retries and jittered
 * exponential backoff capped at MaxWaitTimeSpan. Optional constructor delegates can adjust those
 * options after the defaults are set. They can also run extra async work on each retry, after the
 * built-in debug log.
 */
namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Resilience;

using System;
using System.IO;
using NATS.Client;
using Microsoft.Extensions.Logging;
using Polly;
using Polly.Retry;

using AsyncApi;
using AsyncApi.RetrialHandling;
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;

public class NatsResiliencePipelineFactory : IResiliencePipelineFactory
{
	[PublicAPI]
	public static readonly TimeSpan MaxWaitTimeSpan = TimeSpan.FromMinutes(2);

	/// <summary>
	/// Each access returns a new delegate. Connection startup retries only when no server is
	/// reachable or the connection fails, so any other error surfaces at once.
	/// </summary>
	public static Func<Exception, bool> StartConnectionExceptionMatchFunc =>
		delegate (Exception exception)
		{
			bool result = false;
			if (exception is NATSNoServersException || exception is NATSConnectionException)
			{
				result = true;
			}

			return result;
		};

	public static Func<Exception, bool> SendMessageExceptionMatchFunc =>
		delegate (Exception exception)
		{
			bool result = false;
			// A NotSupportedException is retried only when its stack trace shows it came from the
			// client's publish path. The same exception type thrown elsewhere is not retried.
			if (exception is NATSTimeoutException || exception is NATSNoServersException || exception is NATSConnectionException || exception is NATSConnectionClosedException || exception is NATSSlowConsumerException || (exception is NotSupportedException && exception.StackTrace != null && exception.StackTrace.Contains("NATS.Client.Connection.PublishImpl")))
			{
				result = true;
			}

			return result;
		};

	public static Func<Exception, bool> CreateSubscriptionExceptionMatchFunc =>
		delegate (Exception exception)
		{
			bool result = false;
			if (exception is NATSBadSubscriptionException || exception is NATSConnectionClosedException || exception is NATSConnectionException || exception is IOException)
			{
				result = true;
			}

			return result;
		};

	/// <summary>
	/// Runs after the default options are assembled, so it can override any of them, including the
	/// retry count and the delay.
	/// </summary>
	private Action<RetryStrategyOptions, ILogger, RetryAction>? AlterRetryStrategyOptionsAction { get; }

	private Func<ILogger, RetryAction, OnRetryArguments<object>, Task>? HandleRetryAsyncFunc { get; }

	public NatsResiliencePipelineFactory()
	{
	}

	public NatsResiliencePipelineFactory(Action<RetryStrategyOptions, ILogger, RetryAction>? alterRetryStrategyOptionsAction, Func<ILogger, RetryAction, OnRetryArguments<object>, Task>? handleRetryAsyncFunc)
	{
		AlterRetryStrategyOptionsAction = alterRetryStrategyOptionsAction;
		HandleRetryAsyncFunc = handleRetryAsyncFunc;
	}

	public virtual ResiliencePipeline GetPipelineForStartConnection(ILogger logger, ApplicationInstanceId applicationInstanceId)
	{
		return CreateRetryPipeline(logger, applicationInstanceId, StartConnectionExceptionMatchFunc, RetryAction.CreateConnection);
	}

	public virtual ResiliencePipeline GetPipelineForSendMessage(ILogger logger, ApplicationInstanceId applicationInstanceId)
	{
		return CreateRetryPipeline(logger, applicationInstanceId, SendMessageExceptionMatchFunc, RetryAction.SendMessage);
	}

	public virtual ResiliencePipeline GetPipelineForStartSubscription(ILogger logger, ApplicationInstanceId applicationInstanceId)
	{
		return CreateRetryPipeline(logger, applicationInstanceId, CreateSubscriptionExceptionMatchFunc, RetryAction.CreateSubscription);
	}

	[PublicAPI]
	public static void LogRetry(ILogger logger, ApplicationInstanceId applicationInstanceId, RetryAction retryAction, OnRetryArguments<object> arguments)
	{
		// AttemptNumber counts from zero, so adding one gives the ordinal of the retry about to
		// start; the first retry is logged as 1.
		logger.LogDebug(arguments.Outcome.Exception, "Client with id '{Id}' failed on action '{Action}' after {Duration} seconds based on an exception. The {RetryNumber} retry attempt starts after {Delay} seconds.", applicationInstanceId, retryAction, arguments.Duration.TotalSeconds, arguments.AttemptNumber + 1, arguments.RetryDelay.TotalSeconds);
	}

	private ResiliencePipeline CreateRetryPipeline(ILogger logger, ApplicationInstanceId applicationInstanceId, Func<Exception, bool> exceptionMatchFunc, RetryAction retryAction)
	{
		RetryStrategyOptions retryStrategyOptions = CreateRetryStrategyOptions(logger, applicationInstanceId, exceptionMatchFunc, retryAction);
		return BuildRetryPipeline(retryStrategyOptions);
	}

	[SuppressMessage("ReSharper", "MultipleSpaces")]
	[SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1025:Code should not contain multiple whitespace in a row", Justification = "Written like this to create table like structure in source code.")]
	private RetryStrategyOptions CreateRetryStrategyOptions(ILogger logger, ApplicationInstanceId applicationInstanceId, Func<Exception, bool> exceptionMatchFunc, RetryAction retryAction)
	{
		RetryStrategyOptions options = new()
		{
			ShouldHandle		 = new PredicateBuilder().Handle(exceptionMatchFunc),
			MaxRetryAttempts	 = int.MaxValue,
			Delay				 = TimeSpan.FromSeconds(1),
			BackoffType		 		 = DelayBackoffType.Exponential,
			UseJitter = true,
			MaxDelay = MaxWaitTimeSpan,
			OnRetry = OnRetry(logger, applicationInstanceId, retryAction),
		};

		AlterRetryStrategyOptionsAction?.Invoke(options, logger, retryAction);

		return options;
	}

	private Func<OnRetryArguments<object>, ValueTask> OnRetry(ILogger logger, ApplicationInstanceId applicationInstanceId, RetryAction retryAction)
	{
		return async delegate (OnRetryArguments<object> arguments)
		{
			LogRetry(logger, applicationInstanceId, retryAction, arguments);
			// The built-in log always runs first. The custom handler is awaited afterwards, so its
			// exceptions and delays become part of the retry callback.
			if (HandleRetryAsyncFunc != null)
			{
				await HandleRetryAsyncFunc.Invoke(logger, retryAction, arguments);
			}
		};
	}

	private static ResiliencePipeline BuildRetryPipeline(RetryStrategyOptions retryStrategyOptions)
	{
		// Each call builds a separate pipeline holding only this retry strategy, with the caller's
		// logger and instance id captured in OnRetry.
		ResiliencePipelineBuilder builder = new();
		builder.AddRetry(retryStrategyOptions);
		ResiliencePipeline resiliencePipeline = builder.Build();

		return resiliencePipeline;
	}
}
