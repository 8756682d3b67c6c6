/*
 * Sends HTTP requests from a client to a remote service through WebClient, turning each RemoteUri
 * into a Uri and mapping any WebException into a communication exception the remoting layer
 * understands. The POST, GET and stream methods each pass a lambda to CallAsync, together with an
 * optional caller-supplied WebClient and the cancellation token. GetCustomWebClient builds or
 * reuses a CustomWebClient and ties its cancellation both to the token and to the outcome of the
 * call. CustomWebClient applies credentials, shares authenticated connections per domain and user,
 * and records the server certificate while handing failed TLS checks to a pluggable validator.
 */
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Common.Net;
using Telvonex.Remoting.Plugins;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Private.Common.Net.Http
{
	internal partial class WebClientService : IWebClientService
	{
		private static readonly TimeSpan ConnectTimeout = TimeSpan.FromSeconds(15);
		private readonly ITimer timer;
		private readonly IHttpHeaderProvider headerProvider;
		private readonly ICustomCertificateValidatorProvider customCertificateValidatorProvider;

		/// <summary>
		/// Used for service requests from client to service
		/// </summary>
		public WebClientService(ITimer timer,
			IHttpHeaderProvider headerProvider,
			ICustomCertificateValidatorProvider customCertificateValidatorProvider)
		{
			this.timer = timer;
			this.headerProvider = headerProvider;
			this.customCertificateValidatorProvider = customCertificateValidatorProvider;
		}

		public async Task<byte[]> PostAsync(RemoteUri remoteUri, byte[] data, CancellationToken ct)
		{
			try
			{
				var uri = ToUri(remoteUri);
				// Passing null here, unlike the overload below, leaves the choice of client to
				// CallAsync.
				var response = await CallAsync(client => client.UploadDataTaskAsync(uri, data), remoteUri, null, ct);
				return response;
			}
			catch (WebException e)
			{
				throw ToException(remoteUri, e);
			}
		}

		public async Task<byte[]> PostAsync(WebClient webClient, RemoteUri remoteUri, byte[] data, CancellationToken ct)
		{
			try
			{
				var uri = ToUri(remoteUri);
				// The caller's WebClient, for example one from CreateWebClient, is handed on
				// instead of null so that its credentials and connection group are reused.
				var response = await CallAsync(client => client.UploadDataTaskAsync(uri, data), remoteUri, webClient, ct);
				return response;
			}
			catch (WebException e)
			{
				throw ToException(remoteUri, e);
			}
		}

		public async Task<byte[]> GetAsync(RemoteUri remoteUri, CancellationToken ct)
		{
			try
			{
				var uri = ToUri(remoteUri);
				var response = await CallAsync(client => client.DownloadDataTaskAsync(uri), remoteUri, null, ct);
				return response;
			}
			catch (WebException e)
			{
				throw ToException(remoteUri, e);
			}
		}

		public async Task<string> GetStringAsync(RemoteUri remoteUri, CancellationToken ct)
		{
			var data = await GetAsync(remoteUri, ct);

			// Decodes the whole body as UTF-8 without looking at any charset the response
			// declares; an empty body gives an empty string.
			return System.Text.Encoding.UTF8.GetString(data, 0, data.Length);
		}

		public async Task<WebStreamHandle> OpenStreamAsync(RemoteUri remoteUri, CancellationToken ct)
		{
			try
			{
				var uri = ToUri(remoteUri);
				var response = await CallAsync(async client =>
				{
					var stream = await client.OpenReadTaskAsync(uri);
					// ServerCertificate is filled by the validation callback during the TLS
					// handshake, so it is read only after OpenReadTaskAsync completes; for a plain
					// http address no callback runs and it stays null.
					return new WebStreamHandle(client, stream, client.ServerCertificate);
				}, remoteUri, null, ct);
				return response;
			}
			catch (WebException e)
			{
				throw ToException(remoteUri, e);
			}
		}

		public WebClient CreateWebClient(RemoteUri remoteUri)
		{
			return new CustomWebClient(remoteUri.Credential, GetCertificateValidator(remoteUri));
		}

		private CustomCertificateValidator GetCertificateValidator(RemoteUri remoteUri)
		{
			// A validator set on the RemoteUri itself takes precedence over the provider's
			// default.
			return remoteUri.CustomCertificateValidator ?? customCertificateValidatorProvider.GetCustomCertificateValidator();
		}

		/// <summary>
		/// A supplied webClient must be a CustomWebClient or the cast throws; otherwise a new one
		/// is built from the RemoteUri. Cancelling ct calls CancelAsync on the client. When
		/// resultTask finishes, the registration is disposed so that a later cancellation no longer
		/// touches the client. If resultTask faulted, the client is cancelled so any pending
		/// transfer is aborted.
		/// </summary>
		CustomWebClient GetCustomWebClient(RemoteUri remoteUri, Task resultTask, WebClient webClient, CancellationToken ct)
		{
			var client = (CustomWebClient)webClient ?? new CustomWebClient(remoteUri.Credential, GetCertificateValidator(remoteUri));
			var registration = ct.Register(client.CancelAsync);
			resultTask.ContinueWith(t =>
			{
				registration.Dispose();
				if (t.Exception != null)
					client.CancelAsync();
				return;
			}).CrashOnFaulted();

			return client;
		}

		/// <summary>
		/// WebClient that applies the credential, a per-user connection group and the custom
		/// certificate check to every request it creates.
		/// </summary>
		class CustomWebClient : WebClient
		{
			private readonly CustomCertificateValidator customCertificateValidator;
			private readonly string groupName;

			public CustomWebClient(NetworkCredential credential,
				CustomCertificateValidator customCertificateValidator)
			{
				Credentials = credential;
				if (Credentials != null)
				{
					// For a credential with Domain "DOMAIN" and UserName "user" the group is
					// "DOMAIN/user"; with no credential, groupName stays null and GetWebRequest
					// leaves connection settings at their defaults.
					groupName = credential.Domain + "/" + credential.UserName;
				}

				this.customCertificateValidator = customCertificateValidator;
			}

			public X509Certificate2 ServerCertificate { get; private set; }

			public void SetHeaders(IReadOnlyDictionary<string, string> headers)
			{
				if (!headers.Any())
					return;

				// Set replaces any value already present under the same header name rather than
				// adding a second one.
				foreach (var header in headers)
					Headers.Set(header.Key, header.Value);
			}

			protected override System.Net.WebRequest GetWebRequest(Uri address)
			{
				var request = (HttpWebRequest)base.GetWebRequest(address);
				// The callback is bound per request so that the address actually requested reaches
				// the validator.
				request.ServerCertificateValidationCallback = (o, certificate, chain, errors) => ValidateServerCertificate(o, certificate, chain, errors, address);

				if (groupName != null)
				{
					// Configure the request to allow multiple requests on the same connection 
					// Corrects Negotiate auth so it doesn't happen on every request
					request.UnsafeAuthenticatedConnectionSharing = true;
					request.ConnectionGroupName = groupName;
					request.KeepAlive = true;
				}

				return request;
			}

			private bool ValidateServerCertificate(object sender,
			                                       X509Certificate certificate,
			                                       X509Chain chain,
			                                       System.Net.Security.SslPolicyErrors sslPolicyErrors,
			                                       Uri address)
			{
				// Recorded before any check, so ServerCertificate reflects the latest handshake
				// even when validation fails.
				ServerCertificate = new X509Certificate2(certificate);

				if (sslPolicyErrors == System.Net.Security.SslPolicyErrors.None)
					return true;

				// The custom validator is asked only when the platform reports policy errors, and
				// it receives host and port as a DnsEndPoint, so it can match by name rather than
				// by IP.
				var endpoint = new DnsEndPoint(address.Host, address.Port);
				if (!customCertificateValidator(certificate, sslPolicyErrors, chain, endpoint))
				{
					var certHash = certificate.GetCertHashString();
					Log.Warn("Certificate validation failed {0} = '{1}'", endpoint, certHash);
					return false;
				}
				Log.Debug("Certificate validation succeeded");
				return true;
			}
		}

		static Uri ToUri(RemoteUri remoteUri)
		{
			return remoteUri;
		}

		/// <summary>
		/// Maps a WebException by status. ConnectFailure and NameResolutionFailure become
		/// EndpointNotFoundException, and Timeout becomes an EndpointNotFoundException wrapping a
		/// TimeoutException. A protocol error with HTTP 401 becomes SecurityAccessDeniedException,
		/// and one with 503 becomes EndpointNotFoundException. RequestCanceled becomes
		/// OperationCanceledException and ReceiveFailure becomes ChannelTerminatedException.
		/// </summary>
		static Exception ToException(RemoteUri remoteUri, WebException e)
		{
			var message = "Failed with " + e.Status + ", " + remoteUri;

			if (e.Status == WebExceptionStatus.ConnectFailure ||
			    e.Status == WebExceptionStatus.NameResolutionFailure)
			{
				return new EndpointNotFoundException(message, e);
			}

			if (e.Status == WebExceptionStatus.Timeout)
			{
				return ToTimeoutException(remoteUri, e);
			}

			if (e.Status == WebExceptionStatus.ProtocolError && e.Response != null)
			{
				var status = (HttpWebResponse)e.Response;
				if (status.StatusCode == HttpStatusCode.Unauthorized)
				{
					// Built from the message alone, without the WebException as inner exception.
					return new System.ServiceModel.Security.SecurityAccessDeniedException(message);
				}
				if (status.StatusCode == HttpStatusCode.ServiceUnavailable)
				{
					return new EndpointNotFoundException(message, e);
				}
			}
			else if (e.Status == WebExceptionStatus.RequestCanceled)
			{
				return new OperationCanceledException(message, e);
			}
			else if (e.Status == System.Net.WebExceptionStatus.ReceiveFailure)
			{
				return new ChannelTerminatedException(message, e);
			}

			// Reached for any other status, including a protocol error with a code such as 500. A
			// ProtocolError with no Response fails the first condition and matches neither else-if
			// branch, so it also lands here.
			return new CommunicationException(message, e);
		}

		private static Exception ToTimeoutException(RemoteUri remoteUri, Exception e)
		{
			var message = "Timeout " + remoteUri;
			// The outer EndpointNotFoundException lets callers treat a timeout like an unreachable
			// endpoint, while the inner TimeoutException keeps the original error.
			return new EndpointNotFoundException(message, new TimeoutException(message, e));
		}
	}
}
