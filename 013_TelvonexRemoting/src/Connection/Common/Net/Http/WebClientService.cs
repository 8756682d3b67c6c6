/*
 * Runs HTTP posts, downloads and stream opens against a RemoteUri through a WebClient subclass,
 * and turns WebException failures into communication exception types. Each public operation
 * converts the RemoteUri with ToUri and hands a delegate to CallAsync. CallAsync creates or reuses
 * a CustomWebClient, copies provider headers onto it, and feeds the caller's token, a 15-second
 * timer and the delegate's task into one TaskCompletionSource, whose task it returns.
 * GetCustomWebClient links the token to the client and releases that link once the shared task
 * ends. CustomWebClient records the server certificate it sees, lets a custom validator decide
 * when TLS reports policy errors, and groups authenticated connections by domain and user.
 */
using System;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Remoting.Common.Net;
using Telvonex.Remoting.Plugins;
using System.ServiceModel;
using Telvonex.Remoting.Common;
using System.ServiceModel.Security;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Logging;

namespace Telvonex.Remoting.Connection.Common.Net.Http
{
    internal class WebClientService : IWebClientService
    {
        /// <summary>
        /// Bounds the whole returned task, not only connection setup, because CallAsync starts the
        /// timer before issuing the request and nothing stops it.
        /// </summary>
        private static readonly TimeSpan ConnectTimeout = TimeSpan.FromSeconds(15);

        private readonly ITimer timer;
        /// <summary>
        /// Supplies per-URI headers that CallAsync copies onto each client before the request
        /// starts.
        /// </summary>
        private readonly IHttpHeaderProvider headerProvider;
        private readonly ICustomCertificateValidatorProvider customCertificateValidatorProvider;

        public WebClientService(ITimer timer, IHttpHeaderProvider headerProvider, ICustomCertificateValidatorProvider customCertificateValidatorProvider)
        {
            this.timer = timer;
            this.headerProvider = headerProvider;
            this.customCertificateValidatorProvider = customCertificateValidatorProvider;
        }

        /// <summary>
        /// Uses a fresh client for each call. WebExceptions are mapped through ToException. The
        /// timer's timeout is already an EndpointNotFoundException, so it passes through this catch
        /// unchanged.
        /// </summary>
        public async Task<byte[]> PostAsync(RemoteUri remoteUri, byte[] data, CancellationToken ct)
        {
            try
            {
                var uri = ToUri(remoteUri);
                var response = await CallAsync(client => client.UploadDataTaskAsync(uri, data), remoteUri, null, ct);
                return response;
            }
            catch (WebException e)
            {
                throw ToException(remoteUri, e);
            }
        }

        /// <summary>
        /// Reuses the given client, which GetCustomWebClient casts to CustomWebClient, so the
        /// caller must pass a client obtained from CreateWebClient or the cast throws
        /// InvalidCastException.
        /// </summary>
        public async Task<byte[]> PostAsync(WebClient webClient, RemoteUri remoteUri, byte[] data, CancellationToken ct)
        {
            try
            {
                var uri = ToUri(remoteUri);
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
                var bytes = await CallAsync(client => client.DownloadDataTaskAsync(uri), remoteUri, null, ct);
                return bytes;
            }
            catch (WebException e)
            {
                throw ToException(remoteUri, e);
            }
        }

        /// <summary>
        /// Decodes the whole body as UTF-8. Failures from GetAsync arrive here already mapped.
        /// </summary>
        public async Task<string> GetStringAsync(RemoteUri remoteUri, CancellationToken ct)
        {
            var bytes = await GetAsync(remoteUri, ct);
            var s = Encoding.UTF8.GetString(bytes, 0, bytes.Length);

            return s;
        }

        /// <summary>
        /// The delegate awaits the stream before building the handle, so ServerCertificate is read
        /// after any TLS validation has run. It stays null when no certificate callback fired. The
        /// client travels with the stream inside the handle.
        /// </summary>
        public async Task<WebStreamHandle> OpenStreamAsync(RemoteUri remoteUri, CancellationToken ct)
        {
            try
            {
                var uri = ToUri(remoteUri);
                var webStreamHandle = await CallAsync(async client =>
                {
                    var stream = await client.OpenReadTaskAsync(uri);
                    return new WebStreamHandle(client, stream, client.ServerCertificate);
                }, remoteUri, null, ct);

                return webStreamHandle;
            }
            catch (WebException e)
            {
                throw ToException(remoteUri, e);
            }
        }

        /// <summary>
        /// Returns a CustomWebClient so it can later be passed to the PostAsync overload that takes
        /// a WebClient.
        /// </summary>
        public WebClient CreateWebClient(RemoteUri remoteUri)
        {
            return new CustomWebClient(remoteUri.Credential, GetCertificateValidator(remoteUri));
        }

        /// <summary>
        /// A validator set on the RemoteUri takes precedence; otherwise the provider's validator is
        /// used.
        /// </summary>
        private CustomCertificateValidator GetCertificateValidator(RemoteUri remoteUri)
        {
            return remoteUri.CustomCertificateValidator ?? customCertificateValidatorProvider.GetCustomCertificateValidator();
        }

        /// <summary>
        /// Returns tcs.Task rather than the web task, so a timeout or a cancellation can end the
        /// call while the WebClient work is still running underneath.
        /// </summary>
        private Task<T> CallAsync<T>(Func<CustomWebClient, Task<T>> webFunction, RemoteUri remoteUri, WebClient webClient, CancellationToken ct)
        {

            var tcs = new TaskCompletionSource<T>();
            tcs.TrySetCanceledFrom(ct);
            var headers = headerProvider.GetHeaders(remoteUri);

            // The timer is never cancelled. After the call has finished, this TrySetException
            // finds the source already completed and has no effect.
            timer.TriggerAfter(ConnectTimeout, () => tcs.TrySetException(ToTimeoutException(remoteUri, null)));

            // tcs.Task is passed rather than resultTask, so the cleanup in GetCustomWebClient runs
            // however the call ends, including by timeout.
            var customWebClient = GetCustomWebClient(remoteUri, tcs.Task, webClient, ct);
            // Headers must be in place before webFunction runs, because the request is built when
            // the upload or download starts.
            customWebClient.SetHeaders(headers);
            var resultTask = webFunction(customWebClient);
            tcs.TrySetOutcome(resultTask);

            return tcs.Task;
        }

        private CustomWebClient GetCustomWebClient(RemoteUri remoteUri, Task resultTask, WebClient webClient, CancellationToken ct)
        {
            // Credentials and validator come from remoteUri only when a new client is made; a
            // supplied client keeps its own.
            var customWebClient = (CustomWebClient)webClient ?? new CustomWebClient(remoteUri.Credential, GetCertificateValidator(remoteUri));
            // Cancelling the token calls CancelAsync on this client for as long as the
            // registration is alive.
            var registration = ct.Register(() => customWebClient.CancelAsync());

            // Runs once the shared task finishes in any way. Disposing the registration means a
            // later cancellation of the token no longer touches this client.
            resultTask.ContinueWith(t =>
            {
                registration.Dispose();
                // A cancelled task has a null Exception, so only faults such as the timer's
                // timeout abort the WebClient operation here.
                if (t.Exception != null)
                {
                    customWebClient.CancelAsync();
                }
            }).FailOnFaulted();

            return customWebClient;
        }

        private class CustomWebClient : WebClient
        {
            private readonly CustomCertificateValidator customCertificateValidator;
            /// <summary>
            /// Set only when credentials exist, and GetWebRequest uses its presence to switch on
            /// connection grouping.
            /// </summary>
            private readonly string groupName;

            public CustomWebClient(NetworkCredential credential, CustomCertificateValidator customCertificateValidator)
            {
                Credentials = credential;

                if (Credentials != null)
                {
                    // For example, domain D and user U give the group name "D/U"; an empty domain
                    // gives "/U".
                    groupName = credential.Domain + "/" + credential.UserName;
                }

                this.customCertificateValidator = customCertificateValidator;
            }

            /// <summary>
            /// Set in ValidateServerCertificate during a TLS handshake; it holds the last
            /// certificate this client saw.
            /// </summary>
            public System.Security.Cryptography.X509Certificates.X509Certificate2 ServerCertificate { get; private set; }

            public void SetHeaders(IReadOnlyDictionary<string, string> headers)
            {
                if (!headers.Any())
                {
                    return;
                }

                foreach (var header in headers)
                {
                    // Set replaces any existing value with the same name. A reused client
                    // therefore overwrites those headers, while headers from earlier calls that
                    // are not named again stay on it.
                    Headers.Set(header.Key, header.Value);
                }
            }

            protected override System.Net.WebRequest GetWebRequest(Uri address)
            {
                var request = (HttpWebRequest)base.GetWebRequest(address);
                // The lambda captures the request address so the validator can be given the target
                // host and port.
                request.ServerCertificateValidationCallback = (o, certificate, chain, errors) => ValidateServerCertificate(o, certificate, chain, errors, address);

                if (groupName != null)
                {
                    // Requests with the same credentials share one connection group, so a
                    // kept-alive authenticated connection is reused across requests for that
                    // domain and user.
                    request.UnsafeAuthenticatedConnectionSharing = true;
                    request.ConnectionGroupName = groupName;
                    request.KeepAlive = true;
                }

                return request;
            }

            private bool ValidateServerCertificate(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate,
                System.Security.Cryptography.X509Certificates.X509Chain chain,
                System.Net.Security.SslPolicyErrors sslPolicyErrors, Uri address)
            {
                // Recorded before the error check, so ServerCertificate is set whether or not the
                // certificate is accepted.
                ServerCertificate = new System.Security.Cryptography.X509Certificates.X509Certificate2(certificate);

                // With no policy errors the certificate is accepted without consulting the custom
                // validator.
                if (sslPolicyErrors == System.Net.Security.SslPolicyErrors.None)
                {
                    return true;
                }

                // Host and port come from the request URI, not from the certificate.
                var socketAddress = new DnsEndPoint(address.Host, address.Port);
                var accepted = customCertificateValidator.Invoke(certificate, sslPolicyErrors, chain, socketAddress);

                if (!accepted)
                {
                    // A rejection is logged with the endpoint and the certificate hash, then
                    // returned as false.
                    var thumbprint = certificate.GetCertHashString();
                    Log.Warn("Certificate validation failed {0} = '{1}'", socketAddress, thumbprint);
                    return false;
                }

                return true;
            }
        }

        private static Uri ToUri(RemoteUri remoteUri)
        {
            if (remoteUri.Credential == null)
            {
                var uriBuilder = new UriBuilder(remoteUri.Scheme, remoteUri.Host, remoteUri.Port, "_" + remoteUri.AbsolutePath);
                return uriBuilder.Uri;
            }
            else
            {
                return remoteUri;
            }
        }

        /// <summary>
        /// Maps WebException statuses as follows. Connect or name-resolution failures and HTTP 503
        /// become EndpointNotFoundException. A timeout gets the same wrapper the timer uses, and
        /// HTTP 401 becomes SecurityAccessDeniedException. A cancelled request becomes
        /// OperationCanceledException, a receive failure becomes ChannelTerminatedException, and
        /// anything else becomes CommunicationException.
        /// </summary>
        private static Exception ToException(RemoteUri remoteUri, WebException e)
        {
            // For example, a ConnectFailure gives "Failed with ConnectFailure, " followed by the
            // RemoteUri's string form.
            var message = "Failed with " + e.Status + ", " + remoteUri;
            if (e.Status == WebExceptionStatus.ConnectFailure || e.Status == WebExceptionStatus.NameResolutionFailure)
            {
                return new EndpointNotFoundException(message, e);
            }
            else if (e.Status == WebExceptionStatus.Timeout)
            {
                return ToTimeoutException(remoteUri, e);
            }
            else if (e.Status == WebExceptionStatus.ProtocolError && e.Response != null)
            {
                // Other protocol errors, such as 404 or 500, fall through to
                // CommunicationException.
                var response = (HttpWebResponse)e.Response;

                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // This branch does not attach the WebException as inner exception.
                    return new SecurityAccessDeniedException(message);
                }
                else if (response.StatusCode == HttpStatusCode.ServiceUnavailable)
                {
                    return new EndpointNotFoundException(message, e);
                }
            }
            else if (e.Status == WebExceptionStatus.RequestCanceled)
            {
                return new OperationCanceledException(message, e);
            }
            else if (e.Status == WebExceptionStatus.ReceiveFailure)
            {
                return new ChannelTerminatedException(message, e);
            }

            return new CommunicationException(message, e);
        }

        /// <summary>
        /// Shared by the timer and by WebExceptionStatus.Timeout, so callers see an
        /// EndpointNotFoundException wrapping a TimeoutException in both cases; e is null when the
        /// timer fired.
        /// </summary>
        private static Exception ToTimeoutException(RemoteUri remoteUri, Exception e)
        {
            var message = "Timeout " + remoteUri;
            return new EndpointNotFoundException(message, new TimeoutException(message, e));
        }
    }
}
