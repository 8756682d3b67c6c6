/*
 * Fetches the connection details for a device's signal channel from the web service. The public
 * method builds a request from the client certificate and posts it with the caller's token
 * credentials and the shared HTTP timeout. It then hands the reply to the converter, which turns
 * the returned addresses into endpoints. The request body carries the certificate's public key,
 * and a header carries a signature built from the serial number and the same certificate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Web.Cryptography;
using Telvonex.Web.Net;
using Telvonex.Web.OAuth;
using Telvonex.Web.SignatureBuilder;

namespace Telvonex.Web.DeviceSignalChannel.Private
{
    internal class DeviceSignalChannelService : IDeviceSignalChannelService
    {
        private readonly IAccwsJsonClient accwsJsonClient;
        private readonly IDeviceSignalChannelConverter deviceSignalChannelInfoConverter;
        private readonly IPublicKeyConverter publicKeyConverter;
        private readonly IClientSignatureBuilder clientSignatureBuilder;
        private readonly IWebUserAgentConfiguration webUserAgentConfiguration;

        public DeviceSignalChannelService(
            IAccwsJsonClient accwsJsonClient,
            IDeviceSignalChannelConverter deviceSignalChannelInfoConverter,
            IPublicKeyConverter publicKeyConverter,
            IClientSignatureBuilder clientSignatureBuilder,
            IWebUserAgentConfiguration webUserAgentConfiguration)
        {
            this.accwsJsonClient = accwsJsonClient;
            this.deviceSignalChannelInfoConverter = deviceSignalChannelInfoConverter;
            this.publicKeyConverter = publicKeyConverter;
            this.clientSignatureBuilder = clientSignatureBuilder;
            this.webUserAgentConfiguration = webUserAgentConfiguration;
        }

        public async Task<DeviceSignalChannelInfo> GetDeviceSignalChannelAsync(
            DeviceSerialNumber deviceSerialNumber,
            X509Certificate2 clientCertificate,
            TokenCredentials credentials,
            CancellationToken ct)
        {
            Log.Info("Get device signal channel for {0}", deviceSerialNumber);

            var requestData = BuildRequestData(deviceSerialNumber, clientCertificate);

            // Cancellation and the timeout are both handled by the client, and since nothing is
            // caught here, any failure propagates to the caller unchanged.
            var response = await accwsJsonClient.PostAsync<SignalServerRequest, SignalServerResponse>(
                requestData,
                "/1.0/Client/GetDeviceSignalChannel",
                credentials,
                HttpTimeoutConfiguration.HttpTimeout,
                ct);

            // An address that is not an IP literal makes the converter throw
            // TelvonexWebProtocolException, so this call can fail even after a successful HTTP
            // exchange.
            return deviceSignalChannelInfoConverter.Convert(response);
        }

        private RequestData<SignalServerRequest> BuildRequestData(DeviceSerialNumber deviceSerialNumber, X509Certificate2 clientCertificate)
        {
            string keyInPemFormat = publicKeyConverter.GetKeyInPemFormat(clientCertificate);
            string signature = clientSignatureBuilder.BuildSignature(deviceSerialNumber, clientCertificate);

            // The headers are materialized into a list, and the body pairs the serial number with
            // the base64-wrapped PEM key.
            return new RequestData<SignalServerRequest>(BuildRequestHeaders(webUserAgentConfiguration.GetUserAgent(), signature).ToList(),
                    BuildContentData(deviceSerialNumber, keyInPemFormat));
        }

        private static IEnumerable<RequestHeader> BuildRequestHeaders(string userAgent, string clientSignature)
        {
            return new[]
                                 {
                                     new RequestHeader("User-Agent", userAgent),
                                     new RequestHeader("Client-Signature", clientSignature)
                                 };
        }

        private static SignalServerRequest BuildContentData(DeviceSerialNumber deviceSerialNumber, string publicPemKey)
        {
            // The PEM text is encoded as UTF-8 and then as base64, so the key travels as base64 of
            // text; for example, the two characters "AB" become "QUI=".
            string base64PublicKey = Convert.ToBase64String(Encoding.UTF8.GetBytes(publicPemKey));
            // The user id argument is always 1 here.
            return new SignalServerRequest(1, deviceSerialNumber, base64PublicKey);
        }
    }
}
