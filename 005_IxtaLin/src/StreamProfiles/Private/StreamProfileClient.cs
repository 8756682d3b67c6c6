/*
 * Manages stream profiles on a device through the JSON CGI: list by name, create one or many,
 * update one, and remove one or many. Every operation uses the path and version from
 * BranenorStreamProfileApi, names its method there, and passes the result to ThrowIfError, which
 * turns an error reply into an exception. Names travel as StreamProfileName objects inside
 * StreamProfilesNames; full profiles travel inside StreamProfiles. Only listing returns data.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using IxtaLin.Cgi.JsonCgi;

namespace IxtaLin.StreamProfiles.Private
{
    internal class StreamProfileClient : IStreamProfileClient
    {
        private readonly IJsonCgiClient jsonCgiClient;

        public StreamProfileClient(IJsonCgiClient jsonCgiClient)
        {
            this.jsonCgiClient = jsonCgiClient;
        }

        public async Task<IEnumerable<StreamProfile>> ListStreamProfilesAsync(BranenorDevice device,
            IEnumerable<string> streamProfileNames, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(streamProfileNames, nameof(streamProfileNames));

            // Select is lazy, so each StreamProfileName non-blank check runs only when this
            // sequence is enumerated, not on this line; RemoveStreamProfilesAsync forces the check
            // with ToList.
            var request = new StreamProfilesNames(streamProfileNames.Select(name => new StreamProfileName(name)));

            var jsonCgiResult = await jsonCgiClient.PostOperationAsync<StreamProfilesNames, StreamProfiles>(
                device, BranenorStreamProfileApi.StreamProfileCgiPath, BranenorStreamProfileApi.ApiVersion,
                BranenorStreamProfileApi.ListStreamProfileMethod,
                request, ct);

            ThrowIfError(jsonCgiResult);

            // Returns the deserialized profile sequence as is, once ThrowIfError has ruled out an
            // error reply; nothing is filtered against the requested names here.
            return jsonCgiResult.Data.StreamProfileDtos;
        }

        public Task CreateStreamProfileAsync(BranenorDevice device, StreamProfile streamProfile, CancellationToken ct)
        {
            // Wraps the single profile in a list, so the device gets the same body shape as a
            // batch create.
            return CreateStreamProfilesAsync(device, new List<StreamProfile> {streamProfile}, ct);
        }

        public async Task CreateStreamProfilesAsync(BranenorDevice device, IEnumerable<StreamProfile> streamProfiles,
            CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(streamProfiles, nameof(streamProfiles));

            // All profiles go in one create call, so the caller gets a single outcome for the
            // batch: no exception, or one exception with no per-profile result.
            var jsonCgiResult = await jsonCgiClient.PostOperationAsync<StreamProfiles, object>(device,
                BranenorStreamProfileApi.StreamProfileCgiPath, BranenorStreamProfileApi.ApiVersion,
                BranenorStreamProfileApi.CreateStreamProfileMethod, new StreamProfiles(streamProfiles), ct);

            ThrowIfError(jsonCgiResult);
        }

        public async Task UpdateStreamProfileAsync(BranenorDevice device, StreamProfile streamProfile, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(streamProfile, nameof(streamProfile));

            // Update takes one profile but still sends it as a one-element streamProfile array,
            // the same shape create uses.
            var jsonCgiResult = await jsonCgiClient.PostOperationAsync<StreamProfiles, object>(device,
                BranenorStreamProfileApi.StreamProfileCgiPath, BranenorStreamProfileApi.ApiVersion,
                BranenorStreamProfileApi.UpdateStreamProfileMethod, new StreamProfiles(new List<StreamProfile> {streamProfile}), ct);

            ThrowIfError(jsonCgiResult);
        }

        public Task RemoveStreamProfileAsync(BranenorDevice device, string streamProfileName, CancellationToken ct)
        {
            // A null or blank name is rejected by the StreamProfileName constructor when the list
            // is converted, before anything is sent.
            return RemoveStreamProfilesAsync(device, new List<string> {streamProfileName}, ct);
        }

        public async Task RemoveStreamProfilesAsync(BranenorDevice device, IEnumerable<string> streamProfileNames,
            CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(streamProfileNames, nameof(streamProfileNames));

            // ToList builds every name object now, so a blank name throws here and no request is
            // posted.
            var streamProfilesDto =
                streamProfileNames.Select(streamProfileName => new StreamProfileName(streamProfileName)).ToList();

            var jsonCgiResult = await jsonCgiClient.PostOperationAsync<StreamProfilesNames, object>(device,
                BranenorStreamProfileApi.StreamProfileCgiPath, BranenorStreamProfileApi.ApiVersion,
                BranenorStreamProfileApi.RemoveStreamProfileMethod, new StreamProfilesNames(streamProfilesDto), ct);

            ThrowIfError(jsonCgiResult);
        }

        private static void ThrowIfError<T>(JsonCgiResult<T> jsonCgiResult)
        {
            if (jsonCgiResult.Error == null)
            {
                return;
            }

            // The integer code is cast without validation; an undefined value falls through to
            // default.
            var streamProfileErrorCode = (StreamProfileErrorCode) jsonCgiResult.Error.Code;

            switch (streamProfileErrorCode)
            {
                // ApplicationError is listed only to map it to the general BranenorException, the
                // same outcome as default.
                case StreamProfileErrorCode.ApplicationError:
                    throw new BranenorException(GetExceptionMessage(streamProfileErrorCode, jsonCgiResult.Error));

                case StreamProfileErrorCode.InternalError:
                case StreamProfileErrorCode.ServiceIsNotInitialized:
                case StreamProfileErrorCode.StreamProfileIsInvalid:
                case StreamProfileErrorCode.TheApiVersionIsNotSupported:
                case StreamProfileErrorCode.InvalidJson:
                case StreamProfileErrorCode.MethodNotSupported:
                case StreamProfileErrorCode.RequiredParameterMissing:
                case StreamProfileErrorCode.InvalidParameterValueSpecified:
                    // These codes mean the request or the service was rejected at protocol level,
                    // so callers can catch them as BranenorProtocolException.
                    throw new BranenorProtocolException(GetExceptionMessage(streamProfileErrorCode, jsonCgiResult.Error));

                default:
                    throw new BranenorException(GetExceptionMessage(streamProfileErrorCode, jsonCgiResult.Error));
            }
        }

        /// <summary>
        /// Every operation, including create and remove, uses this message text, with the enum name
        /// and the raw code both invariant-formatted.
        /// </summary>
        private static string GetExceptionMessage(StreamProfileErrorCode streamProfileErrorCode, JsonCgiError error)
        {
            return string.Format(
                System.Globalization.CultureInfo.InvariantCulture,
                "Failed to get configuration due to error: {0}, code: {1}, message: {2}.",
                streamProfileErrorCode.ToString(), error.Code, error.Message);
        }
    }
}
