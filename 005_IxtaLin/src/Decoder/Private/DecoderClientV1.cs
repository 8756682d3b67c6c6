/*
 * Calls the version 1.0 decoder operations getCapabilities and setViewConfiguration over one CGI
 * path. Each method has the JSON request builder produce the body from the API version, the method
 * name and an optional payload. It posts that body through the plain CGI client as
 * application/json and hands the reply text to the V1 response parser. If the parsed reply lists
 * any errors, it raises one exception; otherwise it returns Data.
 */
using Telvonex.Core.Contracts;
using IxtaLin.Cgi;
using IxtaLin.Cgi.JsonCgi;
using IxtaLin.Decoder.PropertiesV1;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.Decoder.Private
{
    /// <summary>
    /// Client for the version "1.0" decoder API on /telvonex-cgi/decoder.cgi. It builds the JSON body
    /// itself and posts it as a raw string, so it can read replies that hold several errors.
    /// </summary>
    internal class DecoderClientV1 : IDecoderClientV1
    {
        private readonly ICgiClient cgiClient;
        private readonly Cgi.JsonCgi.IRequestBuilder requestBuilder;
        private readonly IResponseParserV1 responseParser;

        public DecoderClientV1(ICgiClient cgiClient, Cgi.JsonCgi.IRequestBuilder requestBuilder, IResponseParserV1 responseParser)
        {
            this.cgiClient = cgiClient;
            this.requestBuilder = requestBuilder;
            this.responseParser = responseParser;
        }

        public async Task<CapabilitiesResponseModel> GetCapabilitiesAsync(BranenorDevice device, CancellationToken ct)
        { 
            Parameter.RequiresNotNull(device);
            const string apiVersion = "1.0";
            const string path = "/telvonex-cgi/decoder.cgi";
            const string contentType = "application/json";
            const string method = "getCapabilities";        
            // The overload without a payload is used, so the body is built only from the version
            // and the method name.
            var requestData = this.requestBuilder.GetJsonContent(apiVersion, method);
            var resultAsString = await this.cgiClient.PostStringAsync(
                                device,
                                path,
                                contentType, 
                                new NameValueCollection(),
                                requestData,
                                ct);

            // The parser throws a BranenorProtocolException for empty or unreadable text, so
            // ThrowIfError only ever sees a parsed result.
            var result = this.responseParser.ParseResponse<CapabilitiesResponseModel>(resultAsString);
            ThrowIfError(result);
            return result.Data;
        }

        public async Task<SetViewModelResponseModel> SetViewConfigurationAsync(BranenorDevice device, SetViewModel setViewConfiguration, CancellationToken ct)
        { 
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(setViewConfiguration);
            const string apiVersion = "1.0";
            const string path = "/telvonex-cgi/decoder.cgi";
            const string contentType = "application/json";
            const string method = "setViewConfiguration";
            var requestData = this.requestBuilder.GetJsonContent(apiVersion, method, setViewConfiguration);

            var resultAsString = await this.cgiClient.PostStringAsync(
                                device,
                                path,
                                contentType, 
                                new NameValueCollection(),
                                requestData,
                                ct);

            var result = this.responseParser.ParseResponse<SetViewModelResponseModel>(resultAsString);
            ThrowIfError(result);
            return result.Data;
        }
        
        /// <summary>
        /// One exception covers all errors in the reply. Each entry becomes a DecoderErrorDataV1
        /// holding its mapped code, stream id and view id; its message text is not carried over.
        /// </summary>
        private static void ThrowIfError<T>(DecoderResultV1<T> decoderResult)
        {
            if (decoderResult.HasError)
            {
                var errorDataList = decoderResult.Errors.Select(e => new DecoderErrorDataV1(ConvertToDecoderErrorCode(e.Code), e.StreamId, e.ViewId)).ToList();
                throw new BranenorDecoderErrorsExceptionV1(errorDataList);
            }
        }

        /// <summary>
        /// An integer that matches a DecoderErrorCodeV1 member is kept as that member. Any other
        /// integer, which a plain cast would still accept, becomes Unknown.
        /// </summary>
        private static DecoderErrorCodeV1 ConvertToDecoderErrorCode(int code)
        {
            var errorCode = (DecoderErrorCodeV1)code;
            var errorEnumIsDefined = System.Enum.IsDefined(typeof(DecoderErrorCodeV1), errorCode);
            if (errorEnumIsDefined == false)
            {
                errorCode = DecoderErrorCodeV1.Unknown;
            }
            return errorCode;
        }
    }
}
