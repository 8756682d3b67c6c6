/*
 * Reads transform tables from a device: one method lists the available tables, and the other
 * fetches one table by the Id of its description. Both run the same sequence inside a try block.
 * They confirm through the API version client that version 1.0 is supported, build a JSON body
 * with RequestBuilder, and send it through PostStringAsync to the transform table CGI. They then
 * parse the reply with ResponseParser, log it at debug level and return its data part. Failures of
 * the two protocol exception types are logged at info level with the device address and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using IxtaLin.ApiVersion;
using IxtaLin.Cgi;

namespace IxtaLin.TransformTable.Private
{
    internal class TransformTableClient: ITransformTableClient
    {
        private readonly ICgiClient cgiClient;
        private readonly IApiVersionClient apiVersionClient;

        public TransformTableClient(ICgiClient cgiClient, IApiVersionClient apiVersionClient)
        {
            this.cgiClient = cgiClient;
            this.apiVersionClient = apiVersionClient;
        }

        /// <summary>
        /// Throws if the device does not support API version 1.0. Every BRANENOR protocol failure is
        /// logged and then rethrown unchanged, so callers can tell the failures apart only by the
        /// exception.
        /// </summary>
        public async Task<TransformTableData> GetTransformTableAsync(
            BranenorDevice device,
            TransformTableDescription transformTableDescription,
            CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(transformTableDescription, nameof(transformTableDescription));

            try
            {
                // Runs before any body is built, so a device without a compatible version gets no
                // table request at all.
                await ValidateApiVersionAsync(device, ct);

                var requestBody = RequestBuilder.BuildGetTableRequest(BranenorTransformTableApi.CurrentApiVersion, transformTableDescription.Id);

                // An empty collection fills the name-value argument, so everything this call
                // specifies travels in the JSON body.
                var response =  await cgiClient.PostStringAsync(device, BranenorTransformTableApi.TransformTableCgiPath, BranenorTransformTableApi.ContentType, new NameValueCollection(), requestBody, ct);

                var transformTableResponse = ResponseParser.ParseGetTableResponse(response);
                
                // Logged only after parsing returns, so a reply the parser rejects by throwing is
                // not logged on this line.
                Log.Debug($"Transform table response: {response}");
                
                return transformTableResponse.Data;
            }
            catch (BranenorProtocolWithStatusCodeException e) when (e.StatusCode == System.Net.HttpStatusCode.NotFound)
            {
                Log.Info($"Transform table cgi did not exist on device [{device.Address}]");
                throw;
            }
            catch (BranenorProtocolWithStatusCodeException e)
            {
                Log.Info($"Transform table not found for device [{device.Address}]. {e.Message}");
                throw;
            }
            catch (BranenorProtocolException e) when ((e.InnerException as System.Net.WebException)?.Response is System.Net.HttpWebResponse response && response.StatusCode == System.Net.HttpStatusCode.NotFound)
            {
                Log.Info($"Transform table cgi did not exist on device [{device.Address}]");
                throw;
            }
            catch (BranenorProtocolException e)
            {
                Log.Info($"Transform table not found for device [{device.Address}]. {e.Message}");
                throw;
            }
        }

        /// <summary>
        /// Same version check, logging and exception handling as GetTransformTableAsync, differing
        /// only in the request body, the parser and the returned Items list.
        /// </summary>
        public async Task<IList<TransformTableDescription>> ListTransformTablesAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            try
            {
                await ValidateApiVersionAsync(device, ct);

                var requestBody = RequestBuilder.BuildListTablesRequest(BranenorTransformTableApi.CurrentApiVersion);

                var response = await cgiClient.PostStringAsync(device, BranenorTransformTableApi.TransformTableCgiPath, BranenorTransformTableApi.ContentType, new NameValueCollection(), requestBody, ct);

                var res = ResponseParser.ParseListTablesResponse(response);
                
                Log.Debug($"Transform table response: {response}");
                
                return res.Data.Items;
            }
            catch (BranenorProtocolWithStatusCodeException e) when (e.StatusCode == System.Net.HttpStatusCode.NotFound)
            {
                Log.Info($"Transform table cgi did not exist on device [{device.Address}]");
                throw;
            }
            catch (BranenorProtocolWithStatusCodeException e)
            {
                Log.Info($"Transform table not found for device [{device.Address}]. {e.Message}");
                throw;
            }
            catch (BranenorProtocolException e) when ((e.InnerException as System.Net.WebException)?.Response is System.Net.HttpWebResponse response && response.StatusCode == System.Net.HttpStatusCode.NotFound)
            {
                Log.Info($"Transform table cgi did not exist on device [{device.Address}]");
                throw;
            }
            catch (BranenorProtocolException e)
            {
                Log.Info($"Transform table not found for device [{device.Address}]. {e.Message}");
                throw;
            }
        }

        /// <summary>
        /// A null result from the version client means no compatible version exists. This becomes a
        /// BranenorProtocolException, so the callers' catch clauses log it like any other protocol
        /// failure.
        /// </summary>
        private async Task ValidateApiVersionAsync(BranenorDevice device, CancellationToken ct)
        {
            var expectedVersion = BranenorTransformTableApi.CurrentApiVersion;
            // The returned version is only tested for null; when it is not null, the request still
            // uses CurrentApiVersion.
            var apiVersion = await apiVersionClient.GetLatestSupportedApiVersionAsync(device, expectedVersion, BranenorTransformTableApi.TransformTableCgiPath, ct);

            if (apiVersion is null)
            {
                // With CurrentApiVersion 1.0 the message reads Supported Transform table version:
                // '1.0' not supported on device., and the inner exception is null.
                throw new BranenorProtocolException(string.Format(CultureInfo.InvariantCulture, "Supported Transform table version: '{0}' not supported on device.", expectedVersion), null);
            }
        }
    }
}
