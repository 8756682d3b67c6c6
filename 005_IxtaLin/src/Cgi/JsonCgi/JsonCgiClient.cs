/*
 * Sends JSON operation requests to a device through a CGI client and turns each reply into a typed
 * result. Every method builds the JSON body with the request builder from the API version,
 * operation name and optional parameter, then hands it to the CGI client as a string POST or a
 * stream upload, and passes the raw response to the response parser. The constructor creates one
 * CGI client from the provider, and all calls share it.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using IxtaLin.Common.Net;

namespace IxtaLin.Cgi.JsonCgi
{
    internal class JsonCgiClient : IJsonCgiClient
    {
        /// <summary>
        /// Sent as the content type on both string POST overloads; the upload methods pass none.
        /// </summary>
        internal const string ContentType = "application/json";
        private readonly IRequestBuilder requestBuilder;
        private readonly IResponseParser responseParser;
        private readonly ICgiClient cgiClient;

        /// <summary>
        /// The provider is called once, here, with the encoding exactly as given, including null
        /// when it is omitted.
        /// </summary>
        public JsonCgiClient(
            Func<System.Text.Encoding, ICgiClient> cgiClientProvider,
            IRequestBuilder requestBuilder,
            IResponseParser responseParser,
            System.Text.Encoding encoding = null)
        {
            this.requestBuilder = requestBuilder;
            this.responseParser = responseParser;
            this.cgiClient = cgiClientProvider(encoding);
        }

        /// <summary>
        /// Only sendInParams and expect100Continue change the request; the parameter is serialized
        /// by the request builder.
        /// </summary>
        public async Task<JsonCgiResult<TOut>> PostOperationAsync<TIn, TOut>(
            BranenorDevice device,
            string cgiPath,
            string apiVersion,
            string operation,
            TIn parameter,
            CancellationToken ct,
            bool expect100Continue = true,
            bool addPath = false,
            bool useSuperUser = false,
            bool sendInParams = true,
            bool allowPropertyNameCaseInsensitive = false)
        {
            // sendInParams: false puts the parameter's members beside apiVersion and method instead
            // of under "params". addPath, useSuperUser and allowPropertyNameCaseInsensitive change
            // nothing here (JSON property names are matched case-insensitively anyway).
            var content = this.requestBuilder.GetJsonContent(apiVersion, operation, parameter, sendInParams);

            // A new empty name/value collection is passed on every call, so nothing extra is
            // added.
            var result = await this.cgiClient.PostStringAsync(device, cgiPath, ContentType, new NameValueCollection(), content, ct, expect100Continue: expect100Continue);

            return this.responseParser.ParseResponse<TOut>(result);
        }

        public async Task<JsonCgiResult<T>> PostOperationAsync<T>(
            BranenorDevice device,
            string cgiPath,
            string apiVersion,
            string operation,
            CancellationToken ct,
            bool expect100Continue = true,
            bool addPath = false,
            bool useSuperUser = false,
            bool allowPropertyNameCaseInsensitive = false)
        {
            // Null parameter with the builder's three-argument form, so the builder decides where
            // parameters would go.
            var content = this.requestBuilder.GetJsonContent(apiVersion, operation, null);

            var result = await this.cgiClient.PostStringAsync(device, cgiPath, ContentType, new NameValueCollection(), content, ct, expect100Continue: expect100Continue);

            return this.responseParser.ParseResponse<T>(result);
        }

        /// <summary>
        /// The stream and the JSON body go to the client together; progress callback, token and
        /// optional timeout are forwarded unchanged.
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
            // sendInParams is not passed here, so the builder's default placement of the parameter
            // applies.
            var content = this.requestBuilder.GetJsonContent(apiVersion, operation, parameter);

            var response = await this.cgiClient.UploadStreamAsync(device,cgiPath, stream, content, uploadProgressAction, ct, httpTimeout);

            return this.responseParser.ParseResponse<TOut>(response);
        }
    }
}
