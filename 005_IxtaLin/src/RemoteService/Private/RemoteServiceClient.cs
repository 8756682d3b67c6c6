/*
 * Sends remote service commands to a device through the JSON CGI client and turns an error in the
 * reply into an exception. Each public method checks the device and posts one operation to the
 * same CGI path and API version, with property names matched case-insensitively. It then passes
 * the result to ThrowIfError. The reply types are empty, so a call that does not throw returns
 * nothing further.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using IxtaLin.Cgi.JsonCgi;

namespace IxtaLin.RemoteService.Private
{
    internal class RemoteServiceClient : IRemoteServiceClient
    {
        private readonly IJsonCgiClient jsonCgiClient;

        public RemoteServiceClient(IJsonCgiClient jsonCgiClient)
        {
            this.jsonCgiClient = jsonCgiClient;
        }

        public async Task SetConfigAsync(BranenorDevice branenorDevice, RemoteServiceState stateEnum, CancellationToken ct)
        {
            Parameter.RequiresNotNull(branenorDevice);

            // ToValue throws for a state outside Enabled, Disabled and OneClick, so an invalid
            // state fails before any request is sent.
            var setConfigParams = new SetConfigParams(stateEnum.ToValue());
            var jsonResult = await jsonCgiClient.PostOperationAsync<SetConfigParams, SetConfigResponse>(branenorDevice, RemoteServiceApi.CgiPath, RemoteServiceApi.ApiVersion, RemoteServiceApi.SetConfigMethod, setConfigParams, ct, allowPropertyNameCaseInsensitive: true);
            ThrowIfError(jsonResult);
        }

        public async Task SetProxyAsync(BranenorDevice branenorDevice, SetProxyParameters parameters, CancellationToken ct)
        {
            Parameter.RequiresNotNull(branenorDevice);

            var jsonResult = await jsonCgiClient.PostOperationAsync<SetProxyParameters, SetProxyResponse>(branenorDevice, RemoteServiceApi.CgiPath, RemoteServiceApi.ApiVersion, RemoteServiceApi.SetProxyMethod, parameters, ct, allowPropertyNameCaseInsensitive: true);
            ThrowIfError(jsonResult);
        }

        private static void ThrowIfError<T>(JsonCgiResult<T> jsonCgiResult)
        {
            if (!jsonCgiResult.HasError)
            {
                return;
            }

            var code = jsonCgiResult.Error.Code;
            // A code that matches a defined RemoteServiceErrorCode member is thrown as that
            // member. Any other code becomes Unknown, so the exception always carries a named
            // value.
            if (Enum.IsDefined(typeof(RemoteServiceErrorCode), code))
            {
                throw new BranenorRemoteServiceErrorCodeException((RemoteServiceErrorCode)code);
            }

            throw new BranenorRemoteServiceErrorCodeException(RemoteServiceErrorCode.Unknown);
        }
    }
}
