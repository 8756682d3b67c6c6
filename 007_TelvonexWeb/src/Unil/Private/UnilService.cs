/*
 * Creates UNIL users on the remote service for two kinds of caller: one identified by serial
 * number and a RALNONO server identified by server id. Each create method checks its arguments,
 * signs the identifying value with the client certificate, and sends a PUT to its own path. The
 * request carries User-Agent and Client-Signature headers and a body that embeds the certificate's
 * public key. A response status other than 1 raises a protocol exception, and otherwise the
 * returned UNIL id and user name form the result.
 */
using System;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Web.Cryptography;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Web.SignatureBuilder;
using Telvonex.Web.Net;
using Telvonex.Web.OAuth;

namespace Telvonex.Web.Unil.Private
{
    internal class UnilService : IUnilService
    {
        private readonly IClientSignatureBuilder signatureBuilder;
        private readonly IAccwsJsonClient accwsJsonClient;

        private readonly IPublicKeyConverter keyConverter;
        private readonly IWebUserAgentConfiguration webUserAgentConfiguration;

        public UnilService(IClientSignatureBuilder signatureBuilder, IAccwsJsonClient accwsJsonClient, IPublicKeyConverter keyConverter,
            IWebUserAgentConfiguration webUserAgentConfiguration)
        {
            this.signatureBuilder = signatureBuilder;
            this.accwsJsonClient = accwsJsonClient;
            this.keyConverter = keyConverter;
            this.webUserAgentConfiguration = webUserAgentConfiguration;
        }

        public async Task<UnilUser> CreateUnilUserAsync(CreateUserParameters parameters,
            X509Certificate2 clientCertificate, TokenCredentials credentials, CancellationToken ct)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(parameters);
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(clientCertificate);
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(credentials);

            // Only the serial number is signed, not the whole body, and the signature travels as a
            // header rather than in the JSON.
            var clientSignature = signatureBuilder.BuildSignature(parameters.SerialNumber, clientCertificate);
            var request = BuildRequest(parameters, clientSignature, clientCertificate);

            // The timeout comes from the shared HttpTimeout setting, not from the caller, while ct
            // is passed through to the client.
            var response = await accwsJsonClient.PutAsync<UserRequest, UserResponse>(request, "/1.0/unil/u3a", credentials,
                HttpTimeoutConfiguration.HttpTimeout, ct);

            // Success is exactly status 1; any other value, such as 0 or 2, throws with a fixed
            // message and the returned UnilId and UserName are ignored.
            if (response.Status != 1) throw new TelvonexWebProtocolException("Error when creating UNIL user");
            return new UnilUser(response.UnilId, response.UserName);
        }

        /// <summary>
        /// RALNONO server variant. Here ServerId is both the signed value and the body's SerialNumber,
        /// and a different path is used.
        /// </summary>
        public async Task<UnilUser> CreateUnilRalnonoServerUserAsync(CreateRalnonoServerUserParameters parameters,
            X509Certificate2 clientCertificate, TokenCredentials credentials, CancellationToken ct)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(parameters);
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(clientCertificate);
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(credentials);

            var clientSignature = signatureBuilder.BuildSignature(parameters.ServerId, clientCertificate);
            var request = BuildRequest(parameters, clientSignature, clientCertificate);

            var response = await accwsJsonClient.PutAsync<RalnonoServerUserRequest, UserResponse>(request, "/1.0/unil/RALNONO/u3a", credentials,
                HttpTimeoutConfiguration.HttpTimeout, ct);

            // The same success rule as the serial-number variant applies.
            if (response.Status != 1)
                throw new TelvonexWebProtocolException("Error when creating UNIL user");
            return new UnilUser(response.UnilId, response.UserName);
        }

        /// <summary>
        /// Both overloads build the same two headers and differ only in the body type; GetUserAgent
        /// is called again for each request.
        /// </summary>
        private RequestData<UserRequest> BuildRequest(CreateUserParameters parameters, string clientSignature, X509Certificate cert)
        {
            return new RequestData<UserRequest>(new List<RequestHeader>
            {
                new RequestHeader("User-Agent", webUserAgentConfiguration.GetUserAgent()),
                new RequestHeader("Client-Signature", clientSignature)
            }, BuildUserRequest(parameters, cert));
        }

        private RequestData<RalnonoServerUserRequest> BuildRequest(CreateRalnonoServerUserParameters parameters, string clientSignature, X509Certificate cert)
        {
            return new RequestData<RalnonoServerUserRequest>(new List<RequestHeader>
            {
                new RequestHeader("User-Agent", webUserAgentConfiguration.GetUserAgent()),
                new RequestHeader("Client-Signature", clientSignature)
            }, BuildUserRequest(parameters, cert));
        }

        private UserRequest BuildUserRequest(CreateUserParameters parameters, X509Certificate cert)
        {
            // The signature bytes are copied to an array and base64-encoded, so the JSON holds
            // text rather than raw bytes.
            return new UserRequest
            {
                Password = parameters.Password,
                Salt = parameters.Salt,
                SerialNumber = parameters.SerialNumber,
                DeviceSignature = Convert.ToBase64String(parameters.Signature.ToArray()),
                ClientPublicKey = CreatePublicKey(cert)
            };
        }

        /// <summary>
        /// ServerKey is placed into DeviceSignature exactly as given, with none of the base64 step
        /// the other body applies to its signature.
        /// </summary>
        private RalnonoServerUserRequest BuildUserRequest(CreateRalnonoServerUserParameters parameters, X509Certificate cert)
        {
            // No Salt is set for RALNONO server users.
            return new RalnonoServerUserRequest
            {
                Password = parameters.Password,
                SerialNumber = parameters.ServerId,
                DeviceSignature = parameters.ServerKey,
                ClientPublicKey = CreatePublicKey(cert)
            };
        }

        /// <summary>
        /// The converter's PEM text is turned into UTF-8 bytes and then base64-encoded, so reading
        /// it back takes one base64 decode to recover the PEM text.
        /// </summary>
        private string CreatePublicKey(X509Certificate cert)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(keyConverter.GetKeyInPemFormat(cert)));
        }
    }
}
