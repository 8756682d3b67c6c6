using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

using JetBrains.Annotations;

namespace IxtaLin.Common.Net
{
    /// <summary>
    /// Builds request messages that carry per-request settings such as pre-authentication, the
    /// HTTPS validation service and the PTZ flag alongside the HTTP method and content.
    /// </summary>
    internal interface IBranenorHttpRequestMessageFactory
    {
        /// <summary>
        /// Creates http request message
        /// </summary>
        /// <param name="stream">stream</param>
        /// <param name="uploadProgressAction">upload progress action</param>
        /// <param name="jsonContent">jsonString</param>
        /// <param name="preAuthenticate">preAuthenticate</param>
        /// <param name="uri">uri</param>
        /// <param name="branenorDevice">branenor device</param>
        /// <param name="httpsValidationService">httpsValidation service</param>
        /// <param name="cancellationToken">cancellation token</param>
        Task<HttpRequestMessage> CreateMultiformDataHttpRequestMessageAsync(
            [NotNull] Stream stream,
            [NotNull] Action<UploadProgress> uploadProgressAction,
            string jsonContent,
            bool preAuthenticate,
            [NotNull] Uri uri,
            [NotNull] BranenorDevice branenorDevice,
            IHttpsValidationService httpsValidationService,
            CancellationToken cancellationToken);

        /// <summary>
        /// Creates http request messages
        /// </summary>
        /// <param name="httpMethod">httpMethod</param>
        /// <param name="uri">uri</param>
        /// <param name="httpContent">httpContent</param>
        /// <param name="preAuthenticate">preAuthenticate</param>
        /// <param name="branenorDevice">branenor device</param>
        /// <param name="validationService">validation service</param>
        /// <param name="cancellationToken">cancellation token</param>
        Task<HttpRequestMessage> CreateHttpRequestMessageAsync(
            [NotNull] HttpMethod httpMethod,
            [NotNull] Uri uri,
            HttpContent httpContent,
            bool preAuthenticate,
            [NotNull] BranenorDevice branenorDevice,
            [CanBeNull] IHttpsValidationService validationService,
            CancellationToken cancellationToken);

        /// <summary>
        /// Creates http request messages
        /// </summary>
        /// <param name="httpMethod">httpMethod</param>
        /// <param name="uri">uri</param>
        /// <param name="httpContent">httpContent</param>
        /// <param name="preAuthenticate">preAuthenticate</param>
        /// <param name="branenorDevice">branenor device</param>
        /// <param name="validationService">validation service</param>
        /// <param name="isPtz">Is PTZ-request</param>
        /// <param name="cancellationToken">cancellation token</param>
        Task<HttpRequestMessage> CreateHttpRequestMessageAsync(
            [NotNull] HttpMethod httpMethod,
            [NotNull] Uri uri,
            HttpContent httpContent,
            bool preAuthenticate,
            [NotNull] BranenorDevice branenorDevice,
            [CanBeNull] IHttpsValidationService validationService,
            bool isPtz,
            CancellationToken cancellationToken);
    }
}
