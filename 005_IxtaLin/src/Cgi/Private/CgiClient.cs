/*
 * Sends GET and POST requests to a device's CGI endpoints and returns the response body as a
 * string, a byte array or a stream. Each public call builds a URI with the CGI URL builder and
 * gets a request policy for the device. That policy runs InternalSendAsync, or, for multipart
 * uploads, a task started by InternalWriteAsync; both send through a newly created HttpClient,
 * adjust the response headers and pass the response to the exception helper's success check. Each
 * call links a timeout token with the caller's token and maps failures so that caller cancellation
 * surfaces as OperationCanceledException and an expired timeout as HttpTimeoutException. Requests
 * to link-local addresses share a per-host AsyncLock, and a user count lets the lock entry be
 * dropped once no request needs it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Text;
using Telvonex.Core.Threading;
using IxtaLin.Common.Net;
using IxtaLin.Common.Net.Extensions;
using IxtaLin.BranenorRequestPolicy;
using JetBrains.Annotations;


namespace IxtaLin.Cgi.Private
{
	/// <summary>
	/// The host-lock maps below are instance fields, so they serialize only the requests that go
	/// through one CgiClient instance.
	/// </summary>
	[SingleInstance]
	internal class CgiClient : ICgiClient
	{
		/// <summary>
		/// The URL builder is fetched once from the provider with the same encoding that is later
		/// handed to StringContent, so URI parameters and POST bodies follow one setting. A null
		/// encoding is passed through unchanged to both.
		/// </summary>
		public CgiClient([NotNull]Func<Encoding, ICgiUrlBuilder> cgiBuilderProvider,
						 [NotNull]IBranenorHttpClientExceptionHelper exceptionHelper,
						 [NotNull]IBranenorRequestPolicyProvider branenorRequestPolicyProvider,
						 [NotNull]IBranenorHttpClientFactory branenorHttpClientFactory,
						 [NotNull]IHttpsValidationService httpsValidationService,
						 [NotNull]IBranenorHttpRequestMessageFactory branenorHttpRequestMessageFactory,
						 [CanBeNull]Encoding encoding = null)
		{
			this.cgiUrlBuilder = cgiBuilderProvider(encoding);
			this.exceptionHelper = exceptionHelper;
			this.branenorRequestPolicyProvider = branenorRequestPolicyProvider;
			this.branenorHttpClientFactory = branenorHttpClientFactory;
			this.httpsValidationService = httpsValidationService;
			this.branenorHttpRequestMessageFactory = branenorHttpRequestMessageFactory;
			this.encoding = encoding;
		}

		public Task<string> GetStringAsync([NotNull] BranenorDevice branenorDevice, [NotNull] string cgiPath, [NotNull] NameValueCollection parameters, CancellationToken ct, TimeSpan? httpTimeout = null)
		{
			// Same request with isPtz set to false.
			return GetStringAsync(branenorDevice, cgiPath, parameters, false, ct, httpTimeout);
		}

		public async Task<string> GetStringAsync([NotNull] BranenorDevice branenorDevice, [NotNull] string cgiPath, [NotNull] NameValueCollection parameters, bool isPtz, CancellationToken ct, TimeSpan? httpTimeout = null)
		{
			// Parameters become the query string of the URI here, whereas PostStringAsync puts
			// them into the request body.
			Uri uri = cgiUrlBuilder.CreateUri(branenorDevice.Address, branenorDevice.Port, branenorDevice.SecurityMode, cgiPath, parameters);

			// ResponseContentRead means the body is fully buffered before the wrapper comes back.
			// The wrapper holds the client and response created in InternalSendAsync, and the
			// using block disposes it once the body has been read.
			using (ICgiClientWrapper wrapper = await GetAsync(branenorDevice, uri, HttpCompletionOption.ResponseContentRead, ct, httpTimeout ?? HttpTimeoutConfiguration.HttpTimeout, isPtz).ConfigureAwait(false))
			{
                string result = await wrapper.Response.Content.ReadAsSafeStringAsync(ct).ConfigureAwait(false);

				// The URI is logged with sensitive query values removed, and ToResultText cuts the
				// body to 1000 characters.
				Log.Debug("GET {0}, Result: '{1}'.", uri.RemoveSensitiveInfoFromQuery(), ToResultText(result));

				return result;
			}
		}

		public async Task<byte[]> GetDataAsync([NotNull] BranenorDevice branenorDevice, [NotNull] string cgiPath, [NotNull] NameValueCollection parameters, CancellationToken ct, TimeSpan? httpTimeout = null)
		{
			Uri uri = cgiUrlBuilder.CreateUri(branenorDevice.Address, branenorDevice.Port, branenorDevice.SecurityMode, cgiPath, parameters);

			// isPtz is not passed here, so byte downloads always use its default of false.
			using (ICgiClientWrapper wrapper = await GetAsync(branenorDevice, uri, HttpCompletionOption.ResponseContentRead, ct, httpTimeout ?? HttpTimeoutConfiguration.HttpTimeout).ConfigureAwait(false))
			{
                byte[] result = await wrapper.Response.Content.ReadAsByteArrayAsync(ct).ConfigureAwait(false);

				Log.Debug("GET {0}, Result: '{1}'.", uri.RemoveSensitiveInfoFromQuery(), result);

				return result;
			}
		}

		public async Task<Stream> GetStreamAsync([NotNull] BranenorDevice branenorDevice, [NotNull] string cgiPath, [NotNull] NameValueCollection parameters, CancellationToken ct, TimeSpan? httpTimeout = null)
		{
			Uri uri = cgiUrlBuilder.CreateUri(branenorDevice.Address, branenorDevice.Port, branenorDevice.SecurityMode, cgiPath, parameters);

			// ResponseHeadersRead completes as soon as the headers arrive, so the body is read
			// from the network while the caller consumes the stream. There is no using block
			// because the wrapper must outlive this method.
			ICgiClientWrapper wrapper = await GetAsync(
				branenorDevice,
				uri,
				HttpCompletionOption.ResponseHeadersRead,
				ct,
				httpTimeout ?? HttpTimeoutConfiguration.HttpTimeout).ConfigureAwait(false);
				
			{
				Stream responseStream = await wrapper.Response.Content.ReadAsStreamAsync(ct).ConfigureAwait(false);

				Log.Debug("GET {0}, Result: '{1}'.", uri.RemoveSensitiveInfoFromQuery(), responseStream);

				// The wrapper travels with the stream, so the client and response stay attached to
				// the object the caller receives, and that caller owns it.
				return new CgiClientWrapperStream(responseStream, wrapper);
			}
		}

		public async Task<string> PostStringAsync([NotNull] BranenorDevice branenorDevice, [NotNull] string cgiPath, [NotNull] NameValueCollection parameters, CancellationToken ct, TimeSpan? httpTimeout = null, bool allowPreAuthenticate = true)
		{
			// The parameters become the whole body, and the empty content type is turned into
			// text/plain by the main overload.
			return await PostStringAsync(branenorDevice, cgiPath, String.Empty, parameters, String.Empty, false, ct, httpTimeout, allowPreAuthenticate).ConfigureAwait(false);
		}

		public async Task<string> PostStringAsync([NotNull] BranenorDevice branenorDevice, [NotNull] string cgiPath, [NotNull] NameValueCollection parameters, bool isPtz, CancellationToken ct, TimeSpan? httpTimeout = null, bool allowPreAuthenticate = true)
		{
			return await PostStringAsync(branenorDevice, cgiPath, String.Empty, parameters, String.Empty, isPtz, ct, httpTimeout, allowPreAuthenticate).ConfigureAwait(false);
		}

		public Task<string> PostStringAsync([NotNull] BranenorDevice branenorDevice, [NotNull] string cgiPath, [NotNull] string contentType, [NotNull] NameValueCollection parameters, [NotNull] string content, CancellationToken ct, TimeSpan? httpTimeout = null, bool allowPreAuthenticate = true, bool expect100Continue = true )
		{
			return PostStringAsync(branenorDevice, cgiPath, contentType, parameters, content, false, ct, httpTimeout, allowPreAuthenticate, expect100Continue);
		}

		public async Task<string> PostStringAsync([NotNull] BranenorDevice branenorDevice, [NotNull] string cgiPath, [NotNull] string contentType, [NotNull] NameValueCollection parameters, [NotNull] string content, bool isPtz, CancellationToken ct, TimeSpan? httpTimeout = null, bool allowPreAuthenticate = true, bool expect100Continue = true)
		{
			Parameter.RequiresNotNull(branenorDevice);
			Parameter.RequiresNotNullOrWhiteSpace(cgiPath);
			Parameter.RequiresNotNull(parameters);
			Parameter.RequiresNotNull(content);

			string contentData;
			// The parameters are serialized into the body, not into the URI; PostAsync builds its
			// URI without any parameters.
			string cgiParameterString = cgiUrlBuilder.ToCgiParameterString(parameters);

			// Worked cases: with parameter string "p" and content "c" the body is "p\nc". With
			// only "p", or "p" plus whitespace-only content, the body is "p". Otherwise the body
			// is the content alone, which may be empty.
			if (!String.IsNullOrWhiteSpace(cgiParameterString) && !String.IsNullOrWhiteSpace(content))
			{
				contentData = String.Format(CultureInfo.InvariantCulture, "{0}\n{1}", cgiParameterString, content);
			}
			else if (!String.IsNullOrWhiteSpace(cgiParameterString))
			{
				contentData = cgiParameterString;
			}
			else
			{
				contentData = content;
			}

			// Only null or empty falls back to text/plain; a whitespace-only content type is sent
			// as given.
			if (String.IsNullOrEmpty(contentType))
			{
				contentType = "text/plain";
			}

			// The lambda builds a new StringContent on every call, so if the policy runs the send
			// more than once, each attempt gets fresh content. A null encoding makes StringContent
			// use UTF-8.
			return await PostAsync(
				branenorDevice,
				cgiPath,
				() => new StringContent(contentData, encoding, contentType),
				isPtz,
				ct,
				httpTimeout,
				allowPreAuthenticate,
				expect100Continue
				).ConfigureAwait(false);
		}

		public Task<string> PostAsync([NotNull]BranenorDevice branenorDevice, [NotNull, RequireStaticDelegate]string cgiPath, [NotNull]Func<HttpContent> httpContentProvider, CancellationToken ct, TimeSpan? httpTimeout = null, bool allowPreAuthenticate = true, bool expect100Continue = true)
		{
			return PostAsync(
				branenorDevice,
				cgiPath,
				httpContentProvider,
				false,
				ct,
				httpTimeout: httpTimeout,
				allowPreAuthenticate: allowPreAuthenticate,
				expect100Continue: expect100Continue);
		}

		public async Task<string> PostAsync([NotNull]BranenorDevice branenorDevice, [NotNull, RequireStaticDelegate]string cgiPath, [NotNull]Func<HttpContent> httpContentProvider, bool isPtz, CancellationToken ct, TimeSpan? httpTimeout = null, bool allowPreAuthenticate = true, bool expect100Continue = true)
		{
			// Null parameters: the URI carries only the path, and all data travels in the
			// HttpContent.
			Uri uri = cgiUrlBuilder.CreateUri(branenorDevice.Address, branenorDevice.Port, branenorDevice.SecurityMode, cgiPath, null);

			// timeoutSource fires after httpTimeout, or after the configured default when
			// httpTimeout is null. linkedSource fires on either that timeout or the caller's
			// token. Checking ct on its own in the catch blocks is what tells the two apart.
			using (CancellationTokenSource timeoutSource = CreateHttpTimeoutCancellationSource(httpTimeout))
			using (CancellationTokenSource linkedSource = CancellationTokenSource.CreateLinkedTokenSource(timeoutSource.Token, ct))
			{
				try
				{
					CancellationToken cancellationToken = linkedSource.Token;
					// The policy is created per call with the linked token, so creating it also
					// stops on timeout or cancellation.
					IBranenorRequestPolicy requestPolicy = await branenorRequestPolicyProvider.CreateRequestPolicyAsync(branenorDevice, cancellationToken).ConfigureAwait(false);

					// httpContentProvider is invoked inside the lambda, so every execution by the
					// policy sends newly created content. The wrapper, and with it the client and
					// response, is disposed after the string is read.
					using (ICgiClientWrapper httpResponseMessage = await requestPolicy.ExecuteAsync(() => InternalSendAsync(branenorDevice, uri, HttpMethod.Post, cancellationToken, httpTimeout ?? HttpTimeoutConfiguration.HttpTimeout, httpContentProvider(), allowPreAuthenticate, expect100Continue, HttpCompletionOption.ResponseContentRead, isPtz), uri).ConfigureAwait(false))
					{
						string result = await httpResponseMessage.Response.Content.ReadAsSafeStringAsync(cancellationToken).ConfigureAwait(false);
						
						Log.Debug("POST {0}, Result: '{1}'.", uri.RemoveSensitiveInfoFromQuery(), ToResultText(result));

						return result;
					}
				}
				catch (OperationCanceledException ex)
				{
					// Only the caller's own token is consulted. If it is not set, the cancellation
					// came from the timeout or from inside the send, and it is reported as
					// HttpTimeoutException.
					bool isCancellationRequested = ct.IsCancellationRequested;
					
					Log.Debug("POST {0}, cancel requested: {1}, Error: {2}", uri.RemoveSensitiveInfoFromQuery(), isCancellationRequested, ex);

					if (isCancellationRequested)
					{
						throw;
					}

					throw new HttpTimeoutException("Timeout when connecting to: " + uri.RemoveSensitiveInfoFromQuery(), ex);
				}
				catch(BranenorException ex)
				{
					// The exception helper may turn a cancellation into a BranenorException. The
					// caller's token is checked before the timeout, so when both fired the result
					// is reported as a cancellation.
					if (ct.IsCancellationRequested)
					{
						throw new OperationCanceledException("Request canceled by caller: " + uri.RemoveSensitiveInfoFromQuery(), ex, ct);
					}

					if (timeoutSource.IsCancellationRequested)
					{
						throw new HttpTimeoutException("Timeout when connecting to: " + uri.RemoveSensitiveInfoFromQuery(), ex);
					}

					// A device error with neither token set propagates unchanged.
					throw;
				}
			}
		}

		/// <summary>
		/// Uploads data by stream POST operation to device. The result is Branenor response string
		/// </summary>
		/// <param name="branenorDevice">The Branenor device</param>
		/// <param name="cgiPath">CGI path string</param>
		/// <param name="stream">The stream with CgiClient will fill the specified object</param>
		/// <param name="parameters">cgi request parameters</param>
		/// <param name="ct">The cancellation token</param>
		/// <param name="httpTimeout">Optional http timeout</param>
		/// <returns>The string containing the response from device.</returns>
		public async Task<string> UploadStreamAsync([NotNull] BranenorDevice branenorDevice, [NotNull] string cgiPath, [NotNull] Stream stream, [NotNull] NameValueCollection parameters, CancellationToken ct, TimeSpan? httpTimeout = null)
		{
			// Uses an empty JSON string and a progress callback that ignores every report.
			return await InternalUploadStreamAsync(branenorDevice, cgiPath, stream, String.Empty, parameters, progress => { }, ct, httpTimeout ?? HttpTimeoutConfiguration.HttpTimeout).ConfigureAwait(false);
		}

		/// <summary>
		/// Uploads data by stream POST operation to device. The result is Branenor response string
		/// </summary>
		/// <param name="branenorDevice">The Branenor device</param>
		/// <param name="cgiPath">CGI path string</param>
		/// <param name="stream">The stream with CgiClient will fill the specified object</param>
		/// <param name="parameters">cgi request parameters</param>
		/// <param name="ct">The cancellation token</param>
		/// <param name="httpTimeout">Optional http timeout</param>
		/// <returns>The string containing the response from device.</returns>
		public async Task<string> UploadStreamAsync([NotNull] BranenorDevice branenorDevice, [NotNull] string cgiPath, [NotNull] Stream stream, [NotNull] NameValueCollection parameters, [NotNull] Action<UploadProgress> uploadProgressAction, CancellationToken ct, TimeSpan? httpTimeout = null)
		{
			// Passes null JSON content; the parameters end up in the URI query.
			return await InternalUploadStreamAsync(branenorDevice, cgiPath, stream, null, parameters, uploadProgressAction, ct, httpTimeout ?? HttpTimeoutConfiguration.HttpTimeout).ConfigureAwait(false);
		}

		/// <summary>
		/// Uploads data by stream POST operation to device. The result is Branenor response string
		/// </summary>
		/// <param name="branenorDevice">The Branenor device</param>
		/// <param name="cgiPath">CGI path string</param>
		/// <param name="stream">The stream with CgiClient will fill the specified object</param>
		/// <param name="jsonContent">The JSON contents</param>
		/// <param name="ct">The cancellation token</param>
		/// <param name="httpTimeout">Optional http timeout</param>
		/// <returns>The string containing the response from device.</returns>
		public async Task<string> UploadStreamAsync([NotNull] BranenorDevice branenorDevice, [NotNull] string cgiPath, [NotNull] Stream stream, [NotNull] string jsonContent, [NotNull] Action<UploadProgress> uploadProgressAction, CancellationToken ct, TimeSpan? httpTimeout = null)
		{
			// The JSON content goes with the stream, and the URI parameters are passed as null.
			return await InternalUploadStreamAsync(branenorDevice, cgiPath, stream, jsonContent, null, uploadProgressAction, ct, httpTimeout ?? HttpTimeoutConfiguration.HttpTimeout).ConfigureAwait(false);
		}

		/// <summary>
		/// Uploads data HTTP Content POST operation to device. The result is Branenor response string
		/// </summary>
		/// <param name="branenorDevice">The Branenor device</param>
		/// <param name="cgiPath">CGI path string</param>
		/// <param name="httpContentProvider">Provides the http content to send along the POST</param>
		/// <param name="parameters">cgi request parameters</param>
		/// <param name="ct">The cancellation token</param>
		/// <param name="httpTimeout">Optional http timeout</param>
		/// <returns>The string containing the response from device.</returns>
		public async Task<string> UploadStreamAsync([NotNull]BranenorDevice branenorDevice, [NotNull, RequireStaticDelegate]string cgiPath, [NotNull]Func<HttpContent> httpContentProvider, [NotNull] NameValueCollection parameters, CancellationToken ct, TimeSpan? httpTimeout = null)
		{
			Parameter.RequiresNotNull(branenorDevice);
			Parameter.RequiresNotNullOrWhiteSpace(cgiPath);
			Parameter.RequiresNotNull(parameters);
			Parameter.RequiresNotNull(httpContentProvider);

			// Unlike PostAsync, this overload puts the parameters into the query string, while the
			// body comes from the provider.
			Uri uri = cgiUrlBuilder.CreateUri(branenorDevice.Address, branenorDevice.Port, branenorDevice.SecurityMode, cgiPath, parameters);

			using (CancellationTokenSource timeoutSource = CreateHttpTimeoutCancellationSource(httpTimeout))
			using (CancellationTokenSource linkedSource = CancellationTokenSource.CreateLinkedTokenSource(timeoutSource.Token, ct))
			{
				try
				{
					CancellationToken cancellationToken = linkedSource.Token;
					IBranenorRequestPolicy requestPolicy = await branenorRequestPolicyProvider.CreateRequestPolicyAsync(branenorDevice, cancellationToken).ConfigureAwait(false);

					using (ICgiClientWrapper cgiClientWrapper = await requestPolicy.ExecuteAsync(
								async () =>
								{
									// The content is created per execution and disposed when
									// InternalSendAsync returns. By then ResponseContentRead has
									// already buffered the response.
									using (HttpContent httpContent = httpContentProvider())
									{
										// Pre-authentication and Expect: 100-continue are both
										// enabled here and isPtz is false, with no way for the
										// caller to change them.
										return await InternalSendAsync(
													branenorDevice,
													uri,
													HttpMethod.Post,
													cancellationToken,
													httpTimeout ?? HttpTimeoutConfiguration.HttpTimeout,
													httpContent,
													true,
													true,
													HttpCompletionOption.ResponseContentRead,
													false);
									}
								},
								uri)
							.ConfigureAwait(false))
					{
						string result = await cgiClientWrapper.Response.Content.ReadAsSafeStringAsync(cancellationToken).ConfigureAwait(false);
						
						Log.Debug("POST {0}, Result: '{1}'.", uri.RemoveSensitiveInfoFromQuery(), ToResultText(result));

						return result;
					}
				}
				catch (OperationCanceledException ex)
				{
					bool isCancellationRequested = ct.IsCancellationRequested;

					Log.Debug("POST {0}, cancel requested: {1}, Error: {2}", uri.RemoveSensitiveInfoFromQuery(), isCancellationRequested, ex);

					if (isCancellationRequested)
					{
						throw;
					}

					throw new HttpTimeoutException("Timeout when connecting to: " + uri.RemoveSensitiveInfoFromQuery(), ex);
				}
				catch(BranenorException ex)
				{
					// Same mapping as in PostAsync: the caller's cancellation wins over the
					// timeout, and other errors are rethrown.
					if (ct.IsCancellationRequested)
					{
						throw new OperationCanceledException("Request canceled by caller: " + uri.RemoveSensitiveInfoFromQuery(), ex, ct);
					}

					if (timeoutSource.IsCancellationRequested)
					{
						throw new HttpTimeoutException("Timeout when connecting to: " + uri.RemoveSensitiveInfoFromQuery(), ex);
					}

					throw;
				}
			}
		}

		/// <summary>
		/// Returns the wrapper undisposed, and each public GET method decides its lifetime. isPtz
		/// defaults to false for callers that do not pass it.
		/// </summary>
		private async Task<ICgiClientWrapper> GetAsync([NotNull] BranenorDevice branenorDevice, [NotNull] Uri uri, HttpCompletionOption httpCompletionOption, CancellationToken ct, TimeSpan httpTimeout, bool isPtz = false)
		{
			Parameter.RequiresNotNull(branenorDevice);
			Parameter.RequiresNotNull(uri);

			using (CancellationTokenSource timeoutSource = CreateHttpTimeoutCancellationSource(httpTimeout))
			using (CancellationTokenSource linkedSource = CancellationTokenSource.CreateLinkedTokenSource(timeoutSource.Token, ct))
			{
				try
				{
					CancellationToken cancellationToken = linkedSource.Token;
					IBranenorRequestPolicy requestPolicy = await branenorRequestPolicyProvider.CreateRequestPolicyAsync(branenorDevice, cancellationToken).ConfigureAwait(false);

					// Only isPtz and the completion option are forwarded. Content stays null, and
					// the pre-authentication and Expect flags keep InternalSendAsync's defaults of
					// true.
					Task<ICgiClientWrapper> httpResponseMessage = requestPolicy.ExecuteAsync(
						() => InternalSendAsync(
							branenorDevice,
							uri,
							HttpMethod.Get,
							cancellationToken,
							httpTimeout,
							httpCompletionOption: httpCompletionOption,
							isPtz: isPtz),
						uri);

					// Awaiting inside the try, instead of returning the task, lets the catch
					// blocks translate cancellation and device errors. It also keeps the token
					// sources alive until the send has finished.
					return await httpResponseMessage.ConfigureAwait(false);
				}
				catch (OperationCanceledException ex)
				{
					bool isCancellationRequested = ct.IsCancellationRequested;

					Log.Debug("GET {0}, cancel requested: {1}, Error: {2}", uri.RemoveSensitiveInfoFromQuery(), isCancellationRequested, ex);

					if (isCancellationRequested)
					{
						throw;
					}

					throw new HttpTimeoutException("Timeout when connecting to: " + uri.RemoveSensitiveInfoFromQuery(), ex);
				}
				catch (BranenorException ex)
				{
					if (ct.IsCancellationRequested)
					{
						throw new OperationCanceledException("Request canceled by caller: " + uri.RemoveSensitiveInfoFromQuery(), ex, ct);
					}

					if (timeoutSource.IsCancellationRequested)
					{
						throw new HttpTimeoutException("Timeout when connecting to: " + uri.RemoveSensitiveInfoFromQuery(), ex);
					}

					throw;
				}
			}
		}

		/// <summary>
		/// A new HttpClient is requested from the factory for every attempt, configured for this
		/// device, URI and timeout. It is disposed here on failure, or handed to the returned
		/// wrapper on success.
		/// </summary>
		private async Task<ICgiClientWrapper> InternalSendAsync([NotNull] BranenorDevice branenorDevice, [NotNull] Uri uri, [NotNull] HttpMethod httpMethod, CancellationToken ct, TimeSpan httpTimeout, [CanBeNull]HttpContent httpContent = null, bool allowPreAuthenticate = true, bool expect100Continue = true, HttpCompletionOption httpCompletionOption = HttpCompletionOption.ResponseContentRead, bool isPtz = false)
		{
			HttpClient httpClient = await branenorHttpClientFactory.CreateAsync(branenorDevice, uri, httpTimeout, allowPreAuthenticate, expect100Continue).ConfigureAwait(false);

			// The lock is non-null only for link-local hosts. GetHostLock has already counted this
			// call as a user, and ClearLock in finally undoes that on every path.
			AsyncLock hostLock = GetHostLock(branenorDevice, uri);

			HttpResponseMessage httpResponseMessage = null;
			HttpRequestMessage httpRequestMessage = null;
			// Ownership flag: it stays false until the response passes the success check, so any
			// earlier failure disposes the response and the client in finally.
			bool handedOver = false;
			try
			{
				// The lock is held across building the request, sending it and checking the
				// status, so link-local requests to one host run one at a time. The lock is
				// released when this using block ends, before finally runs ClearLock.
				using (hostLock != null ? await hostLock.LockAsync(ct) : (IDisposable)null)
				using (httpRequestMessage = await branenorHttpRequestMessageFactory.CreateHttpRequestMessageAsync(httpMethod, uri, httpContent, allowPreAuthenticate, branenorDevice, httpsValidationService, isPtz, ct))
				{
					httpResponseMessage = await httpClient.SendAsync(httpRequestMessage, httpCompletionOption, ct).ConfigureAwait(false);
					// The adjusted message replaces the original before it reaches the success
					// check and the wrapper.
					httpResponseMessage = RepairResponseHeaders(httpResponseMessage);

					// If this throws, handedOver stays false and finally disposes the response and
					// the client.
					await exceptionHelper.EnsureSuccessfulResponseAsync(branenorDevice, httpResponseMessage, ct).ConfigureAwait(false);

					handedOver = true;
					// From here on the wrapper owns both the client and the response.
					return new CgiClientWrapper(httpClient, httpResponseMessage);
				}
			}
			catch (TaskCanceledException ex)
			{
				Log.Debug("{0} {1}, Error: {2}", httpMethod, uri.RemoveSensitiveInfoFromQuery(), ex.Message);
				// ct is the linked token from the caller, so it is set both on caller cancellation
				// and on the caller-side timeout. An unset token points to a cancellation from
				// inside HttpClient, such as its own timeout.
				if (ct.IsCancellationRequested)
				{
					throw;
				}
				throw new HttpTimeoutException("Timeout when connecting to: " + uri.RemoveSensitiveInfoFromQuery(), ex);
			}
			catch (HttpRequestException ex)
			{
				Log.Debug("{0} {1}, Error: {2}", httpMethod, uri.RemoveSensitiveInfoFromQuery(), ex.Message);
				// The exception helper builds the thrown exception from the HttpRequestException
				// and whatever response was received, which may still be null.
				throw await exceptionHelper.CreateBranenorExceptionAsync(branenorDevice, ex, httpResponseMessage).ConfigureAwait(false);
			}
			catch (NotSupportedException ex)
			{
				// Logs the request body, completion option and client to help diagnose the
				// failure, then rethrows the original exception.
				Log.Error("{0} {1}, Exception message: {2}, Http request message: {3}, Http Completion Option: {4}", httpMethod, uri.RemoveSensitiveInfoFromQuery(), ex.Message, httpRequestMessage != null ? await httpRequestMessage.Content.ReadAsSafeStringAsync(ct) : "", httpCompletionOption);
				Log.Error("Http Client: {0}", httpClient);
				throw;
			}
			finally
			{
				// Runs on success as well: the lock count is released for every call, while
				// disposal happens only when no wrapper was created.
				ClearLock(hostLock, uri);
				if (!handedOver)
				{
					httpResponseMessage?.Dispose();
					httpClient.Dispose();
				}
			}
		}

		/// <summary>
		/// jsonContent and parameters may be null, but the stream may not. The stream is disposed
		/// by InternalWriteAsync whatever the outcome.
		/// </summary>
		private async Task<string> InternalUploadStreamAsync([NotNull] BranenorDevice branenorDevice, [NotNull] string cgiPath, [NotNull] Stream stream, [CanBeNull]string jsonContent, [CanBeNull]NameValueCollection parameters, [NotNull]Action<UploadProgress> uploadProgressAction, CancellationToken ct, TimeSpan httpTimeout)
		{
			Parameter.RequiresNotNull(branenorDevice);
			Parameter.RequiresNotNullOrWhiteSpace(cgiPath);
			Parameter.RequiresNotNull(stream);

			Uri uri = cgiUrlBuilder.CreateUri(branenorDevice.Address, branenorDevice.Port, branenorDevice.SecurityMode, cgiPath, parameters);

			using (CancellationTokenSource timeoutSource = CreateHttpTimeoutCancellationSource(httpTimeout))
			using (CancellationTokenSource linkedSource = CancellationTokenSource.CreateLinkedTokenSource(timeoutSource.Token, ct))
			{
				try
				{
					CancellationToken cancellationToken = linkedSource.Token;
					IBranenorRequestPolicy requestPolicy = await branenorRequestPolicyProvider.CreateRequestPolicyAsync(branenorDevice, cancellationToken).ConfigureAwait(false);

					// The upload starts here, before the policy runs. The lambda below returns
					// this same task on each call, so the policy cannot restart the upload;
					// retries happen inside InternalWriteAsync.
					Task<HttpResponseMessage> httpResponseMessageTask = InternalWriteAsync(
						branenorDevice,
						uri,
						stream,
						uploadProgressAction,
						cancellationToken,
						httpTimeout,
						jsonContent);

					// The result is a bare HttpResponseMessage; the client that produced it has
					// already been disposed inside InternalWriteAsync.
					using (HttpResponseMessage httpResponseMessage = await requestPolicy.ExecuteAsync(() => httpResponseMessageTask, uri).ConfigureAwait(false))
					{
						string result = await httpResponseMessage.Content.ReadAsSafeStringAsync(cancellationToken).ConfigureAwait(false);
						
						Log.Debug("POST {0}, Result: '{1}'.", uri.RemoveSensitiveInfoFromQuery(), ToResultText(result));

						return result;
					}
				}
				catch (OperationCanceledException ex)
				{
					bool isCancellationRequested = ct.IsCancellationRequested;

					Log.Debug("POST {0}, cancel requested: {1}, Error: {2}", uri.RemoveSensitiveInfoFromQuery(), isCancellationRequested, ex);

					if (isCancellationRequested)
					{
						throw;
					}

					throw new HttpTimeoutException("Timeout when connecting to: " + uri.RemoveSensitiveInfoFromQuery(), ex);
				}
				catch (BranenorException ex)
				{
					if (ct.IsCancellationRequested)
					{
						throw new OperationCanceledException("Request canceled by caller: " + uri.RemoveSensitiveInfoFromQuery(), ex, ct);
					}

					if (timeoutSource.IsCancellationRequested)
					{
						throw new HttpTimeoutException("Timeout when connecting to: " + uri.RemoveSensitiveInfoFromQuery(), ex);
					}

					throw;
				}
			}
		}

		/// <summary>
		/// Unlike InternalSendAsync, the host lock is taken before the client is created. Because
		/// the task is awaited inside the using block, the lock stays held through every try and
		/// every retry delay.
		/// </summary>
		private async Task<HttpResponseMessage> InternalWriteAsync([NotNull] BranenorDevice branenorDevice, [NotNull] Uri uri, Stream stream, Action<UploadProgress> uploadProgressAction, CancellationToken ct, TimeSpan httpTimeout, string jsonContent)
		{
			AsyncLock hostLock = GetHostLock(branenorDevice, uri);

			HttpResponseMessage httpResponseMessage = null;
			try
			{
				using (hostLock != null ? await hostLock.LockAsync(ct) : (IDisposable)null)
				{
					HttpClient httpClient = await branenorHttpClientFactory.CreateAsync(branenorDevice, uri, httpTimeout, true, true).ConfigureAwait(false);

					// The delay follows each failed try, including the last one. An upload that
					// fails four times therefore spends 4 × 20 = 80 seconds just waiting.
					TimeSpan retryAttemptDelay = TimeSpan.FromSeconds(20);

					// The retry loop runs through LongRunningTask.Run with ct. Its finally
					// disposes the stream and the client once the loop returns or throws.
					return await LongRunningTask.Run(async () =>
					{
						try
						{
							const int maxTries = 4;
							int currentTry = 1;
							Exception exception = null;

							do
							{
								// Stops before each try once the linked token is set.
								ct.ThrowIfCancellationRequested();

								Log.Debug("Uploading data try ({0}/{1}) on {2}.", currentTry.ToString(),  maxTries.ToString(), uri.RemoveSensitiveInfoFromQuery());

								try
								{
									// A new multipart request is built from the same stream on
									// every try, carrying the progress callback and the JSON
									// content.
									using (HttpRequestMessage httpRequestMessage = await branenorHttpRequestMessageFactory.CreateMultiformDataHttpRequestMessageAsync(stream, uploadProgressAction, jsonContent, true, uri, branenorDevice, httpsValidationService, ct))
									{
										httpResponseMessage = await httpClient.SendAsync(httpRequestMessage, ct).ConfigureAwait(false);

										httpResponseMessage = RepairResponseHeaders(httpResponseMessage);
										
										// When the helper reports that it added an authorization
										// header, continue jumps straight to the while test. That
										// skips the increment and the delay, so the request is
										// resent at once without using up one of the four tries.
										if (AuthorizationHeaderValue.TryAddAuthorizationHeader(httpResponseMessage, httpClient, branenorDevice))
										{
											Log.Info("Successfully added authorization header to response in upload.");
											continue;
										}
										else
										{
											// Any exception from this check that matches a handler
											// below is recorded and counts as a failed try.
											await exceptionHelper.EnsureSuccessfulResponseAsync(branenorDevice, httpResponseMessage, ct).ConfigureAwait(false);

											return httpResponseMessage;
										}
									}
								}
								catch (TaskCanceledException ex)
								{
									Log.Debug("POST {0}, Error: {1}", uri.RemoveSensitiveInfoFromQuery(), ex.Message);
									// The failure is stored, not thrown. If ct is set, the
									// Task.Delay at the end of the iteration throws immediately
									// and ends the loop with that cancellation instead.
									if (ct.IsCancellationRequested)
									{
										exception = new OperationCanceledException("Requested timeout for: " + uri.RemoveSensitiveInfoFromQuery(), ex);
									}
									else
									{
										exception = new HttpTimeoutException("Timeout when connecting to: " + uri.RemoveSensitiveInfoFromQuery(), ex);
									}
								}
								catch (HttpRequestException ex)
								{
									Log.Debug("POST {0}, Error: {1}", uri.RemoveSensitiveInfoFromQuery(), ex.Message);
									exception = await exceptionHelper.CreateBranenorExceptionAsync(branenorDevice, ex, httpResponseMessage).ConfigureAwait(false);
								}
								catch (BranenorException ex)
								{
									Log.Debug("POST {0}, Error: {1}", uri.RemoveSensitiveInfoFromQuery(), ex.Message);
									exception = ex;
								}
								catch (Exception ex) when (ex is ArgumentException || ex is IOException)
								{
									exception = ex;
								}

								// currentTry runs 1, 2, 3, 4, 5, and the loop ends when it reaches
								// 5, after four tries.
								currentTry++;
								await Task.Delay(retryAttemptDelay, ct).ConfigureAwait(false);
							}
							while (currentTry <= maxTries);

							Log.Warn("Uploading data failed on {0}.", uri.RemoveSensitiveInfoFromQuery());

							// build up full exception
							if (exception == null)
							{
								exception = await exceptionHelper.CreateBranenorExceptionAsync(branenorDevice, new HttpRequestException("Unhandled inner exception occured for device with address: " + branenorDevice.Address), httpResponseMessage).ConfigureAwait(false);
							}

							// Only the failure from the last try is thrown, because earlier ones
							// were overwritten.
							throw exception;
						}
						finally
						{
							// The stream is disposed on success and on failure alike, so a caller
							// cannot reuse it after the upload.
							await stream.DisposeAsync();
							httpClient.Dispose();
						}
					}, ct).ConfigureAwait(false);
					
				}
			}
			catch (HttpRequestException ex)
			{
				// Converts an HttpRequestException that escapes the lock wait, client creation or
				// the task, passing the last response received to the helper.
				Log.Debug("GET {0}, Error: {1}", uri.RemoveSensitiveInfoFromQuery(), ex.Message);
				throw await exceptionHelper.CreateBranenorExceptionAsync(branenorDevice, ex, httpResponseMessage).ConfigureAwait(false);
			}
			finally
			{
				// Balances the user count taken by GetHostLock, after the lock's using block has
				// already released it.
				ClearLock(hostLock, uri);
			}
		}

		/// <summary>
		/// Returns null for an address that is not link-local, so those requests run unserialized.
		/// For a link-local host it counts one more user and returns the lock shared under
		/// Uri.Host. Two overlapping requests to one host give count 2 and one AsyncLock, so the
		/// second request waits in LockAsync.
		/// </summary>
		private AsyncLock GetHostLock([NotNull] BranenorDevice branenorDevice, [NotNull] Uri uri)
		{
			if (!LinkLocalHelper.IsLinkLocal(branenorDevice.Address))
			{
				return null;
			}

			// The count and the lock map change under one monitor, so ClearLock cannot remove an
			// entry between this increment and the GetOrAdd.
			lock (syncLock)
			{
				hostLockUsers.TryGetValue(uri.Host, out int users);
				hostLockUsers[uri.Host] = users + 1;
				return hostLocks.GetOrAdd(uri.Host, _ => new AsyncLock());
			}
		}

		/// <summary>
		/// Runs after the lock has been released. It drops the host entry only when nobody holds
		/// or has fetched it, so the dictionary does not keep an entry for every host ever contacted. A null
		/// hostLock does nothing.
		/// </summary>
		private void ClearLock([CanBeNull] AsyncLock hostLock, [NotNull] Uri uri)
		{
			lock (syncLock)
			{
				if ( hostLock != null && hostLockUsers.TryGetValue(uri.Host, out int users))
				{
					// Example: a count of 3 drops to 2 and the entry stays; at a count of 1 the
					// count entry is removed.
					if (users > 1)
					{
						hostLockUsers[uri.Host] = users - 1;
					}
					else
					{
						hostLockUsers.Remove(uri.Host);
						// A lock that is not free stays in the map with no counted users, and a
						// later GetHostLock for that host reuses it.
						if (hostLock.IsFree)
						{
							hostLocks.TryRemove( uri.Host, out _ );
						}
					}
				}
			}
		}

		/// <summary>
		/// The caller owns the returned source. The local is cleared before returning, so finally
		/// disposes the source only when CancelAfter throws, for example on a negative timeout
		/// other than infinite. Null falls back to the configured default.
		/// </summary>
		private static CancellationTokenSource CreateHttpTimeoutCancellationSource(TimeSpan? httpTimeout)
		{
			CancellationTokenSource source = null;
			try
			{
				source = new CancellationTokenSource();

				source.CancelAfter(httpTimeout ?? HttpTimeoutConfiguration.HttpTimeout);

				CancellationTokenSource returnValue = source;

				source = null;

				return returnValue;
			}
			finally
			{
				source?.Dispose();
			}
		}

		/// <summary>
		/// Each helper returns a message that replaces the argument, and the second one works on
		/// the output of the first.
		/// </summary>
		private static HttpResponseMessage RepairResponseHeaders(HttpResponseMessage httpResponseMessage)
		{
			httpResponseMessage = httpResponseMessage.CorrectAndAdjustContentType();
			httpResponseMessage = httpResponseMessage.AdjustUtf8Header();

			return httpResponseMessage;
		}

		/// <summary>
		/// Keeps log lines bounded. Null logs as empty, and a 2500-character body logs as its first
		/// 1000 characters plus "...", 1003 in all. A body of exactly 1000 characters passes
		/// unchanged.
		/// </summary>
		private static string ToResultText(string result)
		{
			if (result == null)
			{
				return "";
			}

			if (result.Length > 1000)
			{
				return result.Substring(0, 1000) + "...";
			}

			return result;
		}

		private readonly ICgiUrlBuilder cgiUrlBuilder;
		private readonly IBranenorHttpClientExceptionHelper exceptionHelper;
		private readonly IBranenorRequestPolicyProvider branenorRequestPolicyProvider;
		private readonly IBranenorHttpClientFactory branenorHttpClientFactory;
		private readonly IHttpsValidationService httpsValidationService;
		private readonly IBranenorHttpRequestMessageFactory branenorHttpRequestMessageFactory;
		/// <summary>
		/// May be null; it is passed to both the URL builder provider and StringContent.
		/// </summary>
		private readonly Encoding encoding;
		/// <summary>
		/// Per-host AsyncLock for link-local devices, keyed by Uri.Host. Entries are added in
		/// GetHostLock and removed in ClearLock.
		/// </summary>
		private readonly ConcurrentDictionary<string, AsyncLock> hostLocks = new ConcurrentDictionary<string, AsyncLock>();
		/// <summary>
		/// Guards hostLockUsers and keeps each count change paired with the matching add or remove
		/// on hostLocks.
		/// </summary>
		private readonly object syncLock = new object();
		/// <summary>
		/// Number of in-flight calls that fetched each host's lock. An entry exists only while its
		/// count is at least 1.
		/// </summary>
		private readonly Dictionary<string, int> hostLockUsers = new Dictionary<string, int>();
	}
}
