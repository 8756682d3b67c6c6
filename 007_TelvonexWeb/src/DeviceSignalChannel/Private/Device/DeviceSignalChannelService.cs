/*
 * Asks the web service for a device signal channel on behalf of a client certificate.
 * GetDeviceSignalChannelAsync builds a request from the certificate and the device serial number.
 * It posts the request to /1.0/Client/GetDeviceSignalChannel with the caller's token credentials
 * and the shared HTTP timeout, then hands the response to Converter for endpoint parsing. The
 * certificate is used twice: its public key in PEM form goes into the body, and a signature built
 * over the serial number goes into the Client-Signature header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Web.Cryptography;
using Telvonex.Web.Net;
using Telvonex.Web.OAuth;
using Telvonex.Web.SignatureBuilder;


namespace Telvonex.Web.DeviceSignalChannel.Private.Device
{
    internal class DeviceSignalChannelService : IDeviceSignalChannelService
    {
        private readonly IAccwsJsonClient accwsJsonClient;
        private readonly IPublicKeyConverter publicKeyConverter;
        private readonly IClientSignatureBuilder clientSignatureBuilder;
        private readonly IWebUserAgentConfiguration webUserAgentConfiguration;


        public DeviceSignalChannelService(IAccwsJsonClient accwsJsonClient, IPublicKeyConverter publicKeyConverter,
                                          IClientSignatureBuilder clientSignatureBuilder,
                                          IWebUserAgentConfiguration webUserAgentConfiguration)
        {
            this.accwsJsonClient = accwsJsonClient;
            this.publicKeyConverter = publicKeyConverter;
            this.clientSignatureBuilder = clientSignatureBuilder;
            this.webUserAgentConfiguration = webUserAgentConfiguration;
        }


        /// <summary>
        /// No exception is caught here, so failures from the post or from address parsing in
        /// Converter reach the caller; cancellation flows through ct.
        /// </summary>
        public async Task<DeviceSignalChannelInfo> GetDeviceSignalChannelAsync(DeviceSerialNumber deviceSerialNumber,
                                                                               X509Certificate2 clientCertificate,
                                                                               TokenCredentials credentials, CancellationToken ct)
        {
            Log.Info("Get device signal channel for {0}", deviceSerialNumber);

            var requestData = BuildRequestData(deviceSerialNumber, clientCertificate);

            var response = await accwsJsonClient.PostAsync<DeviceSignalServerRequest, DeviceSignalServerResponse>(requestData,
                "/1.0/Client/GetDeviceSignalChannel", credentials, HttpTimeoutConfiguration.HttpTimeout, ct);

            return Converter.ToSignalChannelInfo(response);
        }


        private RequestData<DeviceSignalServerRequest> BuildRequestData(DeviceSerialNumber deviceSerialNumber,
                                                                        X509Certificate2 clientCertificate)
        {
            var publicCertificateKey = publicKeyConverter.GetKeyInPemFormat(clientCertificate);
            // The signature covers the serial number's string form, the same value that
            // BuildContentData places in the body's SerialNumber.
            var certificateSignature = clientSignatureBuilder.BuildSignature((string)deviceSerialNumber, clientCertificate);

            var headers = BuildRequestHeaders(webUserAgentConfiguration.GetUserAgent(), certificateSignature);
            var contentData = BuildContentData(deviceSerialNumber, publicCertificateKey);

            // ToList copies the header list into a new list before it is handed to RequestData.
            return new RequestData<DeviceSignalServerRequest>(headers.ToList(), contentData);
        }


        private static List<RequestHeader> BuildRequestHeaders(string userAgent, string clientSignature)
        {
            return new List<RequestHeader>
                   {
                       new RequestHeader("User-Agent", userAgent),
                       new RequestHeader("Client-Signature", clientSignature)
                   };
        }


        private static DeviceSignalServerRequest BuildContentData(DeviceSerialNumber deviceSerialNumber,
                                                                  string publicPemKey)
        {
            // The PEM text is UTF-8 encoded and then Base64 encoded, so the body carries Base64 of
            // PEM text rather than raw key bytes; for example the text "AB" would become "QUI=".
            var publicCertificateKeyBase64 = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(publicPemKey));
            // The user id is always sent as 1.
            return new DeviceSignalServerRequest(1, (string)deviceSerialNumber, publicCertificateKeyBase64);
        }
    }
}
