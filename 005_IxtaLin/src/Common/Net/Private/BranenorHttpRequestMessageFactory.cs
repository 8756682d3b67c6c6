/*
 * Builds HttpRequestMessage objects for device calls. The per-device settings travel as request
 * options rather than client state, so each request carries its own credentials and certificate
 * validation. BranenorDelegatingHandler reads the credentials and validation service when it
 * answers a 401 challenge or checks a server certificate. The overloads all funnel into the one
 * that takes the PTZ flag. Headers come last, from the header provider.
 */
namespace IxtaLin.Common.Net.Private
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Creates request messages carrying the device's headers and, as request options, its
    /// credentials, proxy, the pre-authentication flag, the HTTPS validation service and the PTZ flag,
    /// which <see cref="BranenorDelegatingHandler"/> reads when it sends them.
    /// </summary>
    internal class BranenorHttpRequestMessageFactory : IBranenorHttpRequestMessageFactory
    {
        private readonly IBranenorUploadHelper uploadHelper;
        private readonly IHeaderProvider headerProvider;

        public BranenorHttpRequestMessageFactory(IBranenorUploadHelper uploadHelper, IHeaderProvider headerProvider)
        {
            this.uploadHelper = uploadHelper;
            this.headerProvider = headerProvider;
        }

        public Task<HttpRequestMessage> CreateMultiformDataHttpRequestMessageAsync(Stream stream, Action<UploadProgress> uploadProgressAction, string jsonContent, bool preAuthenticate, Uri uri, BranenorDevice branenorDevice, IHttpsValidationService httpsValidationService, CancellationToken cancellationToken)
        {
            // Uploads are always POST and never flagged as PTZ. The multipart body comes from the
            // upload helper.
            return CreateHttpRequestMessageAsync(HttpMethod.Post, uri, uploadHelper.CreateMultiPartFormDataContent(stream, uploadProgressAction, jsonContent), preAuthenticate, branenorDevice, httpsValidationService, false, cancellationToken);
        }

        public Task<HttpRequestMessage> CreateHttpRequestMessageAsync(HttpMethod httpMethod, Uri uri, HttpContent httpContent, bool preAuthenticate, BranenorDevice branenorDevice, IHttpsValidationService validationService, CancellationToken cancellationToken)
        {
            return CreateHttpRequestMessageAsync(httpMethod, uri, httpContent, preAuthenticate, branenorDevice, validationService, false, cancellationToken);
        }

        public async Task<HttpRequestMessage> CreateHttpRequestMessageAsync(HttpMethod httpMethod, Uri uri, HttpContent httpContent, bool preAuthenticate, BranenorDevice branenorDevice, IHttpsValidationService validationService, bool isPtz, CancellationToken cancellationToken)
        {
            var request = new HttpRequestMessage(httpMethod, uri) { Content = httpContent };
            // The device must not be null, because its members are read directly. Null credentials
            // make the handler return a 401 unchanged.
            request.Options.Set(BranenorDelegatingHandler.CredentialsKey, branenorDevice.Credentials);
            request.Options.Set(new HttpRequestOptionsKey<bool>(BranenorHttpRequestOptionsKeys.PreAuthenticate), preAuthenticate);
            request.Options.Set(new HttpRequestOptionsKey<string>(BranenorHttpRequestOptionsKeys.Proxy), branenorDevice.ProxyAddress);
            // A null service makes the handler accept only certificates without policy errors.
            request.Options.Set(BranenorDelegatingHandler.HttpsValidationServiceKey, validationService);
            request.Options.Set(new HttpRequestOptionsKey<bool>(BranenorHttpRequestOptionsKeys.IsPtz), isPtz);

            // Headers may depend on both device and URI. A null dictionary adds nothing.
            IReadOnlyDictionary<string, string> headers = await headerProvider.GetHeadersAsync(branenorDevice, uri, cancellationToken).ConfigureAwait(false);
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> header in headers)
                {
                    // Header values are added without parsing. A name that belongs to the content
                    // headers, such as Content-Type, is not added, and no error is raised.
                    request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }

            return request;
        }
    }
}
