/*
 * Sends interface method calls to remote hosts as JSON POST requests and turns the replies into
 * results or exceptions. CallAsync first chooses the targets: an explicit address, else the
 * injected resolver, else the default resolver when the first finds nothing. It then sends one
 * request per target and lets the aggregator combine the tasks. Each request posts the named
 * arguments as JSON and retries on two TLS handshake error codes. The reply is read either as a
 * JSON body deserialized to T or, when the call has remote-result parameters, as a server-sent
 * event stream whose values are posted into those parameters. Error responses and exception events
 * become exceptions through the client exception whitelist, and other non-fatal failures are
 * wrapped in CommunicationException.
 */
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Net.Security;
using System.Net.ServerSentEvents;
using System.Runtime.CompilerServices;
using System.Security.Authentication;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Client.Private.ClientSideProxy;
using Telvonex.Remoting.Client.Private.Http;
using Telvonex.Remoting.Client.Private.Routing;
using Telvonex.Remoting.Common.Serialization;
using Telvonex.Remoting.Private.Common;
using Telvonex.Remoting.Server.Plugins;
using Microsoft.AspNetCore.Http.Extensions;

namespace Telvonex.Remoting.Client.Private.Http
{
	[SingleInstance]
	internal class RemoteMethodCallService : IRemoteMethodCallService
	{
		/// <summary>
		/// Reserved event name in the remote-result stream: an event with this name carries
		/// exception details and ends the stream by throwing.
		/// </summary>
		private const string RemoteResultExceptionParameterName = "exception";

		private readonly IResponseAggregator responseAggregator;
		private readonly IClientExceptionWhitelist clientExceptionWhitelist;
		private readonly Lazy<IResolver> resolver;
		private readonly IDefaultResolver defaultResolver;
		private readonly IHttpClientProvider httpClientProvider;
		private readonly IJsonTypeSerializer jsonTypeSerializer;
		/// <summary>
		/// True when the configured resolver implements IDefaultResolver, in which case an empty
		/// resolution is not retried with defaultResolver.
		/// </summary>
		private readonly Lazy<bool> isDefaultResolver;

		public RemoteMethodCallService(
			Lazy<IResolver> resolver,
			IDefaultResolver defaultResolver,
			IResponseAggregator responseAggregator,
			IClientExceptionWhitelist clientExceptionWhitelist,
			IHttpClientProvider httpClientProvider,
			IJsonTypeSerializer jsonTypeSerializer
		)
		{
			this.resolver = resolver;
			this.defaultResolver = defaultResolver;
			this.responseAggregator = responseAggregator;

			this.httpClientProvider = httpClientProvider;
			this.jsonTypeSerializer = jsonTypeSerializer;
			this.clientExceptionWhitelist = clientExceptionWhitelist;

			// The lambda reads resolver.Value only on first use, so constructing this service does
			// not create the resolver.
			this.isDefaultResolver = new Lazy<bool>(() => this.resolver.Value is IDefaultResolver);
		}


		public async Task<T> CallAsync<T>(MethodCall methodCall, RemoteUri remoteUri, Common.CallContext context, CancellationToken ct)
		{
			var demultiplexedCalls = this.DemultiplexCalls(methodCall, remoteUri);

			// ToList starts every per-target request before any is awaited, so the requests run
			// concurrently.
			var calls = demultiplexedCalls.Select(serviceMethodCall => this.CallAsync<T>(serviceMethodCall, ct)).ToList();
			var responses = await this.responseAggregator.AggregateAsync<T>(calls).ConfigureAwait(false);
			return responses;
		}

		/// <summary>
		/// An explicit address wins and produces exactly one call; otherwise the resolver may
		/// return several targets, and only an empty result falls back to the default resolver.
		/// </summary>
		private IReadOnlyList<RemoteCall> DemultiplexCalls(MethodCall methodCall, RemoteUri remoteUri)
		{
			IReadOnlyList<RemoteCall> remoteMethodCalls;
			if (remoteUri != RemoteUri.None)
			{
				remoteMethodCalls = new List<RemoteCall>{ new(methodCall, remoteUri) };
			}
			else
			{
				remoteMethodCalls = this.resolver.Value.Resolve(methodCall);
				if (!remoteMethodCalls.Any() && !this.isDefaultResolver.Value)
				{
					remoteMethodCalls = this.defaultResolver.Resolve(methodCall);
				}
			}

			ValidateCalls(remoteMethodCalls);

			return remoteMethodCalls;
		}

		private async Task<T> CallAsync<T>(RemoteCall remoteCall, CancellationToken ct)
		{
			var methodCall = remoteCall.MethodCall;
			var remoteUri = remoteCall.Uri;

			// RemoteUri.None can only arrive here from resolver output, because an explicit None
			// sends DemultiplexCalls down the resolver path.
			if(remoteUri == RemoteUri.None)
				throw new CommunicationException("No remote URI specified");

			var client = this.httpClientProvider.GetClientForAddress(remoteUri);

			var argumentsWithNames = methodCall.ParametersWithNames();
			// The body is serialized once, before the retry loop, so every attempt sends the same
			// JSON.
			var jsonData = this.jsonTypeSerializer.SerializeToString(typeof(IDictionary<string, object>), argumentsWithNames);

			// A MAGIC HACK for .NET 7/8 (maybe one day we can remove this):
			// - TLS session resumption does not work properly in .NET 7/8, when using HTTP/2
			// - Symptom a: Initial TLS handshake succeeds, however subsequent requests re-attempt to resume the session, which fails. A new TLS-handshake-failure exception is thrown.
			// - Symptom b: Initial TLS handshake again succeeds, but it could not resume older session, and causes another handshake to be simanteniously initiated (race condition),
			//							this causes the server to drop the first connection, and a new exception is thrown. Depends on timings.
			// - However, once handshake fails, new TLS session is established, so retrying helps in most cases. To reduce the impact, we retry only a few times.
			int httpSendAttempts = 4;
			// The loop ends only by returning a result or rethrowing. With the counter at 4, a
			// matching error decrements it to 3, 2 and then 1 and retries each time; the fourth
			// failure takes it to 0 and is rethrown, so at most four sends happen.
			while (true)
			{
				try
				{
					return await SendHttpRequestAsync<T>(client, remoteUri, methodCall, jsonData, ct);
				}
				catch (CommunicationException ex)
				{
					// https://github.com/dotnet/aspnetcore/issues/47275
					if ((HasNativeErrorCode(ex, -2146893018) || HasNativeErrorCode(ex, -2146893008)) && --httpSendAttempts > 0)
					{
						Log.Warn($"Encountered TLS handshake error during remoting call. Retrying...");
						continue;
					}

					throw;
				}
			}


			// Matches only a CommunicationException wrapping HttpRequestException, then
			// AuthenticationException, then Win32Exception; any other shape yields 0, which equals
			// neither code tested above.
			static bool HasNativeErrorCode(CommunicationException e, int nativeErrorCode)
			{
				int errorCode = e.InnerException is HttpRequestException
				{
					InnerException: AuthenticationException
					{
						InnerException: Win32Exception { NativeErrorCode: var code },
					},
				} ? code : 0;
				return errorCode == nativeErrorCode;
			}
		}

		[ItemCanBeNull]
		private async Task<T> SendHttpRequestAsync<T>(HttpClient client, RemoteUri remoteUri, MethodCall methodCall, string /*Json*/ jsonData, CancellationToken ct)
		{
			// The comparison is case-sensitive, so "GetItemsAsync" becomes "GetItems", while
			// "GetItemsasync" stays unchanged.
			string method = methodCall.MethodName.EndsWith("Async", StringComparison.InvariantCulture)
				? methodCall.MethodName[..^5]
				: methodCall.MethodName;

			// The first character is dropped whatever it is, so interface IOrderService with
			// method GetItemsAsync gives "OrderService/GetItems".
			string path = $"{methodCall.InterfaceType.Name[1..]}/{method}";
			// Used only for logs and error messages; the request itself uses the relative path,
			// resolved against the client's BaseAddress.
			string requestString = client.BaseAddress + "/" + path;
			var remoteResultParameters = methodCall.GetRemoteResultParameters();

			using var message = new HttpRequestMessage(HttpMethod.Post, path);
			{
				// A message built directly keeps its own version settings, so the client's
				// defaults are copied onto it.
				message.Version = client.DefaultRequestVersion;
				message.VersionPolicy = client.DefaultVersionPolicy;
				message.Content = new StringContent(jsonData, System.Text.Encoding.UTF8, "application/json");


				if(!CallLogger.ShouldReduceLogging(methodCall))
					Log.Info($"-> {message.Method} {requestString} ({jsonData.Length})");

				try
				{
					this.httpClientProvider.PrepareRequest(remoteUri, message);

					// ResponseHeadersRead returns once headers arrive, which lets the event stream
					// be consumed while the server is still writing it.
					using var response = await client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, ct);
					if (!response.IsSuccessStatusCode)
					{
						Log.Warn($"<- {message.Method} {requestString} {(int)response.StatusCode} {response.StatusCode} ({response.ReasonPhrase})");
						// This never returns normally for a failed status, so the code below runs
						// only for success responses.
						await ThrowExceptionFromHttpResponseAsync(response, ct);
					}

					// Calls with remote-result parameters deliver their values through those
					// parameters and return default(T).
					if (!remoteResultParameters.IsEmpty())
					{
						if(!CallLogger.ShouldReduceLogging(methodCall))
							Log.Info($"<- {message.Method} {requestString} {(int)response.StatusCode} {response.StatusCode} (Remote Results)");

						return await HandleRemoteResultCallResultAsync<T>(remoteResultParameters, response, ct);
					}

					var resultJsonData = await response.Content.ReadAsByteArrayAsync(ct);
					if(!CallLogger.ShouldReduceLogging(methodCall))
						Log.Info($"<- {message.Method} {requestString} {(int)response.StatusCode} {response.StatusCode} ({resultJsonData.Length} bytes)");

					return (T)this.jsonTypeSerializer.Deserialize(typeof(T), resultJsonData);

				}
				catch (InvalidOperationException ioe)
				{
					Log.Warn($"Failed to call '{requestString}': {ioe}");
					throw new CommunicationException("Failed to call '" + requestString + "'", ioe);
				}
				catch (CommunicationException ce)
				{
					Log.Warn($"Failed to call '{requestString}': {ce}");
					// CommunicationExceptions, including those built from error responses, pass
					// through unchanged.
					throw;
				}
				catch (OperationCanceledException oce)
				{
					// If the caller's token was not cancelled, the cancellation came from the
					// client's own timeout and is reported as a CommunicationException instead.
					Log.Warn($"Cancelled call '{requestString}'");
					if (ct.IsCancellationRequested)
						throw;

					throw new CommunicationException($"Request timed out after {client.Timeout}", oce);
				}
				catch (Exception ex) when(ex.IsNotFatal() && !this.clientExceptionWhitelist.IsExceptionWhitelisted(ex.GetType()))
				{
					Log.Warn($"Failed to call '{requestString}': {ex}");
					// A failed TLS handshake arrives here as HttpRequestException and is wrapped,
					// giving the nesting that HasNativeErrorCode looks for. Whitelisted exception
					// types skip this catch and propagate unwrapped.
					throw new CommunicationException("Failed to call '" + requestString + "'", ex);
				}
			}
		}

		private async Task<T> HandleRemoteResultCallResultAsync<T>(IDictionary<string, (Type type, object instance)> remoteResultParameters, HttpResponseMessage response, CancellationToken ct)
		{
			var sseParser = SseParser.Create(await response.Content.ReadAsStreamAsync(ct));

			await foreach (var (parameterName, value) in ReadAndDeserializeRemoteResultResponseAsync(sseParser, remoteResultParameters, ct))
			{
				//add value to instance - only works if instance supports Post
				var instance = remoteResultParameters[parameterName].instance;
				// Post is found by name through reflection; an instance without a public Post
				// method silently drops the value.
				instance.GetType().GetMethod("Post")?.Invoke(instance, new[] { value });
			}

			return default;
		}

		//format specified in Docs\Additional\RemoteResults_via_ServerSentEvents_(SSE).md
		private async IAsyncEnumerable<(string, object)> ReadAndDeserializeRemoteResultResponseAsync(SseParser<string> sseParser, IDictionary<string, (Type type, object instance)> remoteResultParameters, [EnumeratorCancellation] CancellationToken ct)
		{
			await foreach (var item in sseParser.EnumerateAsync(ct))
			{
				// Each event's data holds a parameter name and that parameter's JSON value.
				var payload = RemoteResultMessage.Parse(item.Data);
				if (payload.ParameterName == RemoteResultExceptionParameterName)
				{
					// When the details cannot be mapped to an exception, a CommunicationException
					// with the raw JSON is thrown instead.
					throw GetExceptionFromJsonOrDefault(payload.JsonData, null)
							?? new CommunicationException("Failed to parse exception details: " + payload.JsonData);
				}

				// Events for parameter names this call does not have are skipped.
				if (!remoteResultParameters.TryGetValue(payload.ParameterName, out var remoteResultParamInfo))
					continue;

				var value = this.jsonTypeSerializer.Deserialize(remoteResultParamInfo.type, payload.JsonData);
				yield return (payload.ParameterName, value);
			}
		}

		private async Task ThrowExceptionFromHttpResponseAsync(HttpResponseMessage response, CancellationToken ct)
		{
			Asserter.Requires(!response.IsSuccessStatusCode);

			var content = await response.Content.ReadAsStringAsync(ct);
			// An empty body means there are no details to parse, so EnsureSuccessStatusCode throws
			// its standard HttpRequestException.
			if (string.IsNullOrEmpty(content))
				response.EnsureSuccessStatusCode();

			// The HttpRequestException carrying the status code becomes the inner exception only
			// when parsing the body fails.
			var exception = GetExceptionFromJsonOrDefault(content, new HttpRequestException(null, null, response.StatusCode));
			if(exception != null)
				throw exception;

			// Reached when the JSON lacks the expected keys or the whitelist returned null, so a
			// generic status exception is thrown.
			response.EnsureSuccessStatusCode();
		}

		[CanBeNull]
		private Exception GetExceptionFromJsonOrDefault(string json, [CanBeNull] Exception innerException)
		{
			try
			{
				var dict = (IDictionary<string, string>?)this.jsonTypeSerializer.Deserialize(typeof(IDictionary<string, string>), json);
				// Both "Type" and "Message" must be present; the whitelist may still return null
				// for a type it does not allow.
				if (dict != null && dict.TryGetValue("Type", out var typeName) && dict.TryGetValue("Message", out var message))
					return this.clientExceptionWhitelist.GetExceptionOrNull(typeName, message);
			}
			catch (Exception ex) when(ex.IsNotFatal())
			{
				// Unparseable JSON is returned as an exception, not thrown, so callers throw it
				// with the raw text in the message.
				return new CommunicationException("Failed to parse exception details: '" + json + "'", innerException);
			}

			return null;
		}

		private static void ValidateCalls(IReadOnlyList<RemoteCall> remoteMethodCalls)
		{
			// Zero or one call always passes, so an empty resolution reaches the aggregator with
			// no tasks.
			if (remoteMethodCalls.Count <= 1)
				return;

			var returnType = remoteMethodCalls.First().MethodCall.ReturnType;
			// Only a plain Task or a task of an enumerable can hold results from several targets;
			// for example, two targets for a method returning Task<int> fail here.
			if (returnType == typeof(Task) || returnType.IsTaskEnumerable())
				return;

			throw new InvalidOperationException("Multiple calls, but call result type only allows single result: " + returnType);
		}
	}
}
