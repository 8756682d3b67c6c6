/*
 * Hosts HTTP endpoints with HttpListener and hands each authenticated request to the receiver
 * registered for its service options. ListenOn configures authentication, starts the listener,
 * ties its closing to the cancellation token and starts ListenForRequestsAsync. That loop accepts
 * contexts one by one and runs each through ProcessRequestAsync under a semaphore of 1000 slots.
 * Processing reads the headers, resolves an identity, reads a POST body, marks the response as
 * JSON and awaits the receiver; failures become 401 or 400 status codes and are logged rather than
 * rethrown. The receivers dictionary is shared by all listeners started on this single instance,
 * while webServerTask holds only the most recent loop.
 */
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Plugins;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Private.Common.Net.Http
{
	[SingleInstance]
	internal class WebServer : IWebServer
	{
		const int ConcurrentRequestLimit = 1000;
		static readonly string GetMethod = "GET";
		static readonly string PostMethod = "POST";
		static readonly string JsonMimeType = "application/json";

		readonly Func<ServiceOptions, IWebRequestReceiver> webRequestReceiverProvider;
		readonly AsyncSemaphore requestThrottler = new AsyncSemaphore(ConcurrentRequestLimit);
		readonly IHttpHeaderReceiver httpHeaderReceiver;
		readonly IWebServerApplicationDiagnostics webServerApplicationDiagnostics;
		IWebRequestReceiver webRequestReceiver;
		readonly ConcurrentDictionary<ServiceOptions, IWebRequestReceiver> webRequestReceivers = new ConcurrentDictionary<ServiceOptions, IWebRequestReceiver>();
		Task webServerTask;

		public WebServer(Func<ServiceOptions, IWebRequestReceiver> webRequestReceiverProvider,
			IHttpHeaderReceiver httpHeaderReceiver,
			IWebServerApplicationDiagnostics webServerApplicationDiagnostics)
		{
			this.webRequestReceiverProvider = webRequestReceiverProvider;
			this.httpHeaderReceiver = httpHeaderReceiver;
			this.webServerApplicationDiagnostics = webServerApplicationDiagnostics;
		}

		public void ListenOn(string serverUri, ServiceOptions serviceOptions, CancellationToken ct)
		{
			var webServer = new System.Net.HttpListener()
			{
				IgnoreWriteExceptions = true
			};

			// Explicit schemes in the options win; otherwise an https address allows Basic and
			// Negotiate, and any other address allows only Negotiate.
			if (serviceOptions.AuthenticationSchemes != AuthenticationSchemes.None)
			{
				Log.Debug($"Uri: '{serverUri}', {serviceOptions.AuthenticationSchemes}");

				webServer.AuthenticationSchemes = serviceOptions.AuthenticationSchemes;
			}
			else if (serverUri.StartsWith("https://", StringComparison.InvariantCultureIgnoreCase))
			{
				Log.Debug($"Uri: '{serverUri}', HTTPS is using Basic and Negotiate");

				webServer.AuthenticationSchemes = AuthenticationSchemes.Basic | AuthenticationSchemes.Negotiate;
			}
			else
			{
				Log.Debug($"Uri: '{serverUri}', HTTP is using Negotiate");

				webServer.AuthenticationSchemes = AuthenticationSchemes.Negotiate;
			}

			// Each receiver is kept per service options, so a later ListenOn call on this single
			// instance does not replace the receiver of an earlier server.
			webRequestReceiver = webRequestReceiverProvider.Invoke(serviceOptions);
			// The lookup in HandleWebRequestAsync finds this receiver only for options equal to
			// those registered here, which WebService carries into the loop.
			webRequestReceivers[serviceOptions] = webRequestReceiver;

			webServer.Prefixes.Add(serverUri);
			webServer.Start();

			// Cancelling the token closes the listener, which completes any pending
			// BeginGetContext and lets the loop see that it is no longer listening.
			ct.Register(() => { CancellationCallback(webServer); });

			var webService = new WebService(webServer, serviceOptions);

			webServerTask = ListenForRequestsAsync(webService, serverUri, ct);
			webServerTask.CrashOnFaulted();
		}

		public async Task WaitUntilStoppedAsync()
		{
			// Only the loop of the last ListenOn call is awaited; the task is assigned by
			// ListenOn, so that must be called first.
			await webServerTask;
		}

		private static void CancellationCallback(HttpListener webServer)
		{
			try
			{
				// The first prefix is read only for the log messages.
				var uri = webServer.Prefixes.FirstOrDefault();

				Log.Debug($"Closing server {uri} ...");

				webServer.Close();

				Log.Debug($"Server {uri} closed.");
			}
			catch (ObjectDisposedException)
			{
				// Close may already have run from the loop's finally block, so a disposed listener
				// is tolerated here.
				Log.Debug("Server was already closed");
			}
		}

		async Task ListenForRequestsAsync(WebService webService, string serverUri, CancellationToken ct)
		{
			var webServer = webService.WebServer;
			var serviceOptions = webService.ServiceOptions;

			try
			{
				while (IsRunning(webServer, ct))
				{
					var context = await TryGetRequestAsync(webServer, ct);

					// A null context means the listener stopped, the token was cancelled or
					// accepting failed with an HttpListenerException; the loop condition is then
					// checked again.
					if (context == null || !IsRunning(webServer, ct))
						continue;

					// Once 1000 requests are in flight this waits, so accepting pauses until one
					// finishes. The request itself is not awaited, and its continuation frees the
					// slot whether it succeeded or failed.
					await requestThrottler.WaitAsync();
					ProcessRequestAsync(context, serviceOptions, ct).ContinueWith(_ =>
					{
						requestThrottler.Release();
					}).CrashOnFaulted();
				}
			}
			catch (OperationCanceledException)
			{
				Log.Debug("Server closing {0}", serverUri);
			}
			catch (Exception e)
			{
				Log.Error("Server error {0}, {1}", serverUri, e);
			}
			finally
			{
				// Closing here also covers loop exits not caused by the token, such as an
				// exception surfaced by TryGetRequestAsync.
				webServer.Close();
			}
		}

		async Task ProcessRequestAsync(HttpListenerContext httpContext, ServiceOptions serviceOptions, CancellationToken ct)
		{
			var isRequestResponse = serviceOptions.IsRequestResponse;
			// Only request-response services report begin and end to the diagnostics hook.
			if (isRequestResponse)
			{
				await TryProcessRequestWithInstrumentationAsync(httpContext, serviceOptions, ct);
			}
			else
			{
				await TryProcessRequestAsync(httpContext, serviceOptions, ct);
			}
		}

		async Task TryProcessRequestWithInstrumentationAsync(HttpListenerContext httpContext, ServiceOptions serviceOptions, CancellationToken ct)
		{
			var requestContext = new RequestContext { HttpContext = new HttpListenerContextWrapper(httpContext) };
			try
			{
				webServerApplicationDiagnostics.OnRequestBegin(requestContext);
				await TryProcessRequestAsync(httpContext, serviceOptions, ct);
				// OnRequestEnd is skipped if OnRequestBegin or processing throws; the error is
				// logged and not rethrown.
				webServerApplicationDiagnostics.OnRequestEnd(requestContext);
			}
			catch (Exception e)
			{
				Log.Error($"Error while processing request. {e}");
			}
		}
		async Task TryProcessRequestAsync(HttpListenerContext httpContext, ServiceOptions serviceOptions, CancellationToken ct)
		{
			try
			{
				// Disposing the response sends it with whatever status the handler set, so the 401
				// and 400 codes below reach the client.
				using (httpContext.Response)
				{
					await TryHandleRequestAndSetResponseStatusCodeAsync(httpContext, serviceOptions, ct);
				}
			}
			catch (HttpListenerException)
			{
				Log.Debug("Http error while disposing, might happen when server is closing");
			}
			catch (Exception e)
			{
				Log.Error("Http server error {0}", e);
			}
		}

		async Task TryHandleRequestAndSetResponseStatusCodeAsync(HttpListenerContext httpContext, ServiceOptions serviceOptions, CancellationToken ct)
		{
			var response = httpContext.Response;

			try
			{
				// Headers are passed on before the identity check, so they are received even for
				// requests later rejected with 401.
				httpHeaderReceiver.ReceiveHeaders(httpContext.Request.Headers);
				var identity = await GetIdentityOrNullAsync(httpContext, serviceOptions);

				if (identity != null)
				{
					var requestData = ReadRequestData(httpContext);
					await HandleWebRequestAsync(requestData, identity, httpContext, serviceOptions, ct);
				}
				else
				{
					Log.Warn("Failed to get identity from HTTP request.");
					response.StatusCode = 401;
					response.StatusDescription = "Unauthorized";
				}
			}
			catch (Exception e)
			{
				// Any failure, including the NotSupportedException that IsPost throws for a method
				// such as PUT, yields status 400 with the exception type name as the description,
				// e.g. System.NotSupportedException.
				response.StatusCode = 400;
				response.StatusDescription = e.GetType().FullName;
				Log.Debug("Bad request server error. {0}", e);
			}
		}

		private static async Task<IIdentity> GetIdentityOrNullAsync(HttpListenerContext httpContext, ServiceOptions serviceOptions)
		{
			// Without an IdentityProvider every caller gets an identity with an empty name, so a
			// 401 is possible only when a provider returns null.
			var identity = serviceOptions.IdentityProvider != null
				? await serviceOptions.IdentityProvider.Invoke(httpContext)
				: new GenericIdentity(string.Empty);

			return identity;
		}

		static byte[] ReadRequestData(HttpListenerContext httpContext)
		{
			var httpRequest = httpContext.Request;
			// IsPost runs first, so any method other than GET or POST throws even without a body;
			// GET requests and body-less POSTs give an empty array.
			if (!IsPost(httpRequest) || !httpRequest.HasEntityBody)
				return new byte[0];

			using (var stream = httpRequest.InputStream)
			using (var memory = new MemoryStream())
			{
				// The whole body is buffered in memory before the receiver runs.
				stream.CopyTo(memory);
				return memory.ToArray();
			}
		}

		async Task HandleWebRequestAsync(
			byte[] requestData,
			IIdentity identity,
			HttpListenerContext httpContext,
			ServiceOptions serviceOptions,
			CancellationToken ct)
		{
			var response = httpContext.Response;
			// The content type is set before the receiver writes, because response headers can no
			// longer change once output has started.
			SetResponseType(response);

			var request = CreateWebRequest(identity, httpContext, requestData, response, serviceOptions);

			await webRequestReceivers[serviceOptions].ReceiveAsync(request, ct);
		}

		private static void SetResponseType(HttpListenerResponse response)
		{
			response.ContentType = JsonMimeType;
		}

		static WebRequest CreateWebRequest(IIdentity identity,
			HttpListenerContext httpContext,
			byte[] requestData,
			HttpListenerResponse response,
			ServiceOptions serviceOptions)
		{
			var uri = httpContext.Request.Url;
			var method = httpContext.Request.HttpMethod;
			var remoteEndPoint = httpContext.Request.RemoteEndPoint;

			return new WebRequest(uri, method, identity, requestData, response, remoteEndPoint, serviceOptions);
		}

		static bool IsPost(HttpListenerRequest request)
		{
			// The comparison is ordinal and case-sensitive, so a lowercase method name counts as
			// unsupported.
			if (request.HttpMethod == PostMethod)
				return true;

			if (request.HttpMethod == GetMethod)
				return false;

			throw new NotSupportedException("Http method not supported " + request.HttpMethod);
		}

		/// <summary>
		/// Adapts the BeginGetContext callback to a task. The callback completes it with null if
		/// the listener stopped, the token was cancelled or EndGetContext raised an
		/// HttpListenerException. Any other error, including one thrown by BeginGetContext itself,
		/// faults the task and ends the loop through its catch blocks.
		/// </summary>
		static Task<HttpListenerContext> TryGetRequestAsync(HttpListener httpListener, CancellationToken ct)
		{
			var tcs = new TaskCompletionSource<HttpListenerContext>();
			try
			{
				httpListener.BeginGetContext(ar =>
				{
					// The listener comes back through AsyncState, the state argument passed to
					// BeginGetContext.
					var listener = (HttpListener)ar.AsyncState;
					if (listener.IsListening && !ct.IsCancellationRequested)
					{
						try
						{
							var context = listener.EndGetContext(ar);
							tcs.TrySetResult(context);
						}
						catch (HttpListenerException e)
						{
							Log.Warn("Http server error {0} ", e.ErrorCode);
							tcs.TrySetResult(null);
						}
						catch (Exception e)
						{
							tcs.TrySetException(e);
						}
					}
					else
					{
						tcs.TrySetResult(null);
					}
				}, httpListener);
			}
			catch (Exception e)
			{
				tcs.TrySetException(e);
			}

			return tcs.Task;
		}

		static bool IsRunning(HttpListener webServer, CancellationToken ct)
		{
			return webServer.IsListening && !ct.IsCancellationRequested;
		}
	}

}
