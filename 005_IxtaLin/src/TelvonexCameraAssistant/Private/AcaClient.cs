namespace IxtaLin.TelvonexCameraAssistant.Private
{
    using System;
    using System.Collections.Specialized;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using IxtaLin.Cgi;
    using Newtonsoft.Json;
    using static System.FormattableString;

    /// <summary>
    /// Aca client.
    /// </summary>
    internal class AcaClient : IAcaClient
    {
        /// <summary>
        /// Cgi client.
        /// </summary>
        private readonly ICgiClient cgiClient;

        /// <summary>
        /// Initializes a new instance of the <see cref="AcaClient"/> class.
        /// </summary>
        /// <param name="cgiClient">The cgi Client.</param>
        public AcaClient(ICgiClient cgiClient)
        {
            this.cgiClient = cgiClient;
        }

        /// <summary>
        /// Gets the aca info.
        /// </summary>
        /// <param name="device">
        /// The device to perform the operation on.
        /// </param>
        /// <param name="ct">
        /// A cancellation token that can be used for cancelling the command.
        /// </param>
        /// <returns>
        /// Task with ACA detection result.
        /// </returns>
        public async Task<AcaInfo> GetAcaInfoAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            string result = null;

            try
            {
                var parameters = new NameValueCollection();
                // A device without this file answers with HTTP 404, which the handlers below turn
                // into the not-supported result.
                result = await this.cgiClient.GetStringAsync(device, "aca.json", parameters, ct).ConfigureAwait(false);

                // A "null" JSON reply deserializes to a null result instead of throwing.
                return JsonConvert.DeserializeObject<AcaInfo>(result);
            }
            catch (JsonException e)
            {
                // The raw text is included so the unparsable reply can be seen; it is still null
                // if the request itself failed.
                throw new BranenorProtocolException(Invariant($"Failed parsing {result}."), e);
            }
            catch (BranenorProtocolWithStatusCodeException e)
            {
                // Only 404 means the assistant is absent; any other status is rethrown unchanged.
                if (e.StatusCode == HttpStatusCode.NotFound)
                {
                    return AcaInfo.NotSupported;
                }

                throw;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                // Also catches a 404 reported through an inner web exception; every other
                // non-fatal error is rethrown with its original stack.
                if (e.InnerException is WebException webException)
                {
                    if ((webException.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.NotFound)
                    {
                        return AcaInfo.NotSupported;
                    }
                }

                throw;
            }
        }
    }
}
