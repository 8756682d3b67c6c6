/*
 * Wraps the siren and light JSON CGI on a BranenorDevice: one method lists profile names, and two
 * start or stop a named profile. Every call posts to the same cgi path at API version 1.0 through
 * one UTF-8 JSON CGI client. It then passes the result to ThrowIfError before touching any data,
 * so an error reply becomes an exception rather than a return value. Only GetProfilesAsync reads
 * the reply body; start and stop deserialize into object and look only at the error part.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using IxtaLin.Cgi.JsonCgi;

namespace IxtaLin.SirenAndLight.Private
{
    internal class SirenAndLightClient : ISirenAndLightClient
    {
        private readonly IJsonCgiClient jsonCgiClient;

        public SirenAndLightClient(System.Func<Encoding, IJsonCgiClient> jsonCgiClientProvider)
        {
            // The provider is asked once, for UTF-8, and the client it returns serves every
            // operation on this instance.
            jsonCgiClient = jsonCgiClientProvider(Encoding.UTF8);
        }

        public async Task<IReadOnlyList<string>> GetProfilesAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            // getProfiles sends a request envelope with its own method, version and context
            // fields, while start and stop send only the profile parameter object.
            var request = new SirenAndLightRequest
            {
                ApiVersion = "1.0",
                Context = string.Empty,
                Method = "getProfiles"
            };

            var jsonCgiResult =
                await jsonCgiClient.PostOperationAsync<SirenAndLightRequest, SirenAndLightProfile>(
                    device,
                    "/telvonex-cgi/siren_and_light.cgi", "1.0",
                    "getProfiles", request, ct);

            // Runs before Data is read, so an error reply throws here instead of failing on
            // Profiles below.
            ThrowIfError(jsonCgiResult);

            // Projects each profile entry to its name and copies the names into a new list in the
            // order the collection yields them; profiles named a and b give [a, b].
            return new List<string>(jsonCgiResult.Data.Profiles.Select(d => d.Name));
        }

        public async Task StartProfileAsync(BranenorDevice device, string profile, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            // Only null is rejected; an empty or whitespace profile name is still sent to the
            // device.
            Parameter.RequiresNotNull(profile, nameof(profile));

            var request = new SirenAndLightParams
            {
                Profile = profile
            };

            // The reply is typed as object because start returns nothing the caller needs; only
            // its error part is checked.
            var jsonCgiResult =
                await jsonCgiClient.PostOperationAsync<SirenAndLightParams, object>(
                    device,
                    "/telvonex-cgi/siren_and_light.cgi", "1.0",
                    "start", request, ct);

            ThrowIfError(jsonCgiResult);
        }

        public async Task StopProfileAsync(BranenorDevice device, string profile, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(profile, nameof(profile));

            var request = new SirenAndLightParams
            {
                Profile = profile
            };

            // Identical to StartProfileAsync except for the method name stop.
            var jsonCgiResult =
                await jsonCgiClient.PostOperationAsync<SirenAndLightParams, object>(
                    device,
                    "/telvonex-cgi/siren_and_light.cgi", "1.0",
                    "stop", request, ct);

            ThrowIfError(jsonCgiResult);
        }

        /// <summary>
        /// Does nothing when the result has no error. Otherwise it always throws: listed protocol
        /// codes become BranenorProtocolException, and any other code becomes BranenorException.
        /// </summary>
        private static void ThrowIfError<T>(JsonCgiResult<T> jsonCgiResult)
        {
            if (jsonCgiResult.Error == null)
            {
                return;
            }

            // The cast does not validate the value: a code the enum does not define still
            // converts, falls through to default, and its ToString prints the bare number.
            var sirenAndLightErrorCode = (SirenAndLightErrorCode) jsonCgiResult.Error.Code;

            switch (sirenAndLightErrorCode)
            {
                case SirenAndLightErrorCode.InternalError:
                case SirenAndLightErrorCode.ServiceIsNotInitialized:
                case SirenAndLightErrorCode.RequestedProﬁleIsInvalid:
                case SirenAndLightErrorCode.TheApiVersionIsNotSupported:
                case SirenAndLightErrorCode.InvalidJson:
                case SirenAndLightErrorCode.MethodNotSupported:
                case SirenAndLightErrorCode.RequiredParameterMissing:
                case SirenAndLightErrorCode.InvalidParameterValueSpeciﬁed:
                    throw new BranenorProtocolException(GetExceptionMessage(sirenAndLightErrorCode, jsonCgiResult.Error));

                default:
                    throw new BranenorException(GetExceptionMessage(sirenAndLightErrorCode, jsonCgiResult.Error));
            }
        }

        /// <summary>
        /// Formats with the invariant culture and includes both the enum name and the raw code, so
        /// an undefined code appears as the same number twice.
        /// </summary>
        private static string GetExceptionMessage(SirenAndLightErrorCode sirenAndLightErrorCode, JsonCgiError error)
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "Failed to perform Siren And Light operation due to error: {0}, code: {1}, message: {2}.",
                sirenAndLightErrorCode.ToString(), error.Code, error.Message);
        }
    }
}
