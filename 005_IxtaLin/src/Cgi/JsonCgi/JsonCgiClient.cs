using System;
using System.Collections.Specialized;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using IxtaLin.Common.Net;

namespace IxtaLin.Cgi.JsonCgi
{
    /// <summary>
    /// Builds a JSON command from API version, operation and optional parameter, posts or uploads
    /// it through the CGI client, and parses the reply into a typed result.
    /// </summary>
    internal class JsonCgiClient : IJsonCgiClient
    {
        /// <summary>
        /// Sent as the content type on every plain post; upload calls do not pass it here.
        /// </summary>
        internal const string ContentType = "application/json";
        private readonly IRequestBuilder requestBuilder;
        private readonly IResponseParser responseParser;
        private readonly ICgiClient cgiClient;

        public JsonCgiClient(
            ICgiClient cgiClient,
            IRequestBuilder requestBuilder,
            IResponseParser responseParser)
        {
            this.requestBuilder = requestBuilder;
            this.responseParser = responseParser;
            this.cgiClient = cgiClient;
        }

        public async Task<JsonCgiResult<TOut>> PostOperationAsync<TIn, TOut>(
            BranenorDevice device,
            string cgiPath,
            string apiVersion,
            string operation,
            TIn parameter,
            CancellationToken ct,
            System.Text.Encoding encoding = null)
        {
            var content = this.requestBuilder.GetJsonContent(apiVersion, operation, parameter);

            // An empty query collection is passed, so everything the device needs travels in the
            // JSON body.
            var result = await this.cgiClient.PostStringAsync(device, cgiPath, ContentType, new NameValueCollection(), content, ct, encoding: encoding);

            return this.responseParser.ParseResponse<TOut>(result);
        }

        /// <summary>
        /// Overload for operations without a parameter; null is passed to the request builder in
        /// place of a parameter object.
        /// </summary>
        public async Task<JsonCgiResult<T>> PostOperationAsync<T>(
            BranenorDevice device,
            string cgiPath,
            string apiVersion,
            string operation,
            CancellationToken ct,
            System.Text.Encoding encoding = null)
        {
            var content = this.requestBuilder.GetJsonContent(apiVersion, operation, null);

            var result = await this.cgiClient.PostStringAsync(device, cgiPath, ContentType, new NameValueCollection(), content, ct, encoding: encoding);

            return this.responseParser.ParseResponse<T>(result);
        }

        /// <summary>
        /// The JSON command goes alongside the stream in one request; progress callbacks are
        /// forwarded unchanged to the CGI client.
        /// </summary>
        public async Task<JsonCgiResult<T>> UploadStreamOperationAsync<T>(
            BranenorDevice device,
            Stream stream,
            string cgiPath,
            string apiVersion,
            string operation,
            Action<UploadProgress> uploadProgressAction,
            CancellationToken ct,
            TimeSpan? httpTimeout = null)
        {
            var content = this.requestBuilder.GetJsonContent(apiVersion, operation, null);

            // A null httpTimeout is passed through as is, leaving the timeout to the CGI client.
            var response = await this.cgiClient.UploadStreamAsync(device,cgiPath,stream, content, uploadProgressAction, ct, httpTimeout);

            return this.responseParser.ParseResponse<T>(response);
        }

        public async Task<JsonCgiResult<TOut>> UploadStreamOperationAsync<TIn, TOut>(
            BranenorDevice device,
            Stream stream,
            string cgiPath,
            string apiVersion,
            string operation,
            TIn parameter,
            Action<UploadProgress> uploadProgressAction,
            CancellationToken ct,
            TimeSpan? httpTimeout = null)
        {
            var content = this.requestBuilder.GetJsonContent(apiVersion, operation, parameter);

            var response = await this.cgiClient.UploadStreamAsync(device,cgiPath, stream, content, uploadProgressAction, ct, httpTimeout);

            return this.responseParser.ParseResponse<TOut>(response);
        }
    }
}
