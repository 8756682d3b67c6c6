/*
 * Wraps a device's certificate and 802.1X web service operations behind ICertificateClient. Each
 * method builds an API request, often through the static Convert mappers, and sends it through
 * branenorWebServiceCaller.CallAsync together with the target device and cancellation token. The
 * lambda passed to CallAsync picks the remote operation on the Device proxy, and any reply is
 * mapped back into DeviceService types. Enabling and disabling 802.1X each take two ordered steps:
 * the web service configuration for the "EAPTLS_WIRED" token is written first, and then the
 * matching device parameters are set through paramClient as the Admin user group. Certificates are
 * uploaded as their RawData bytes, and private keys as DER bytes built by Convert.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using IxtaLin.Common.WebServices;
using IxtaLin.DeviceService.Private.Api;
using IxtaLin.DeviceService.Private.Api.DeviceServices;
using IxtaLin.Param;
using Device = IxtaLin.DeviceService.Private.Api.DeviceServices.Device;
using CreateCertificateResponse = IxtaLin.DeviceService.CreateCertificateResponse;
using GetCertificatesStatusResponse = IxtaLin.DeviceService.GetCertificatesStatusResponse;
using GetCertificatesResponse = IxtaLin.DeviceService.GetCertificatesResponse;

namespace IxtaLin.DeviceService.Private
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Telvonex.Analyzers", "ReferenceToPrivateAnalyzer", Justification = "Device is an auto-generated type and it seems tricky to fix at the moment.")]
    internal class CertificateClient : ICertificateClient
    {
        /// <summary>
        /// Performs every device API call in this class; each call gets a lambda naming the
        /// operation, the target device and the token.
        /// </summary>
        private readonly IBranenorWebServiceCaller<Device> branenorWebServiceCaller;
        /// <summary>
        /// Used only by the two 802.1X methods, and only after their web service call has finished.
        /// </summary>
        private readonly IParamClient paramClient;

        public CertificateClient(IBranenorWebServiceCaller<Device> branenorWebServiceCaller, IParamClient paramClient)
        {
            this.branenorWebServiceCaller = branenorWebServiceCaller;
            this.paramClient = paramClient;
        }

        /// <summary>
        /// Maps the caller's ID, subject and validity window to the API request, asks the device to
        /// create the certificate, and maps the returned certificate ID and binary data back.
        /// </summary>
        public async Task<CreateCertificateResponse> GenerateCertificatesAsync(BranenorDevice device,
            CreateCertificateRequest createCertificateRequest, CancellationToken ct)
        {
            var certificateRequest = Convert.ToCreateCertificateRequest(createCertificateRequest);
            var certificate = await branenorWebServiceCaller
                .CallAsync(m => m.CreateCertificate(certificateRequest), device, ct);

            return Convert.ToCreateCertificateResponse(certificate);
        }

        public async Task LoadCACertificatesAsync(BranenorDevice device, string certificateId,
            System.Security.Cryptography.X509Certificates.X509Certificate2 certificate, CancellationToken ct)
        {
            // Uploads exactly one CA certificate per call, as a single-entry array holding the
            // certificate's RawData; no private key is sent.
            var request = new LoadCACertificatesRequest
            {
                CACertificate = new[]
                {
                    new Api.Certificate
                    {
                        CertificateID = certificateId,
                        Certificate1 = new Api.BinaryData
                        {
                            Data = certificate.RawData
                        }
                    }
                }
            };
            
            await branenorWebServiceCaller
                .CallAsync(m => m.LoadCACertificates(request), device, ct);
        }

        public async Task LoadCertificatesAsync(BranenorDevice device, string certificateId,
            System.Security.Cryptography.X509Certificates.X509Certificate2 certificate, CancellationToken ct)
        {
            var rawData = certificate.RawData;
            // Same shape as the CA upload but sent as an NVTCertificate through LoadCertificates,
            // which GetCertificatesAsync reads back through NvtCertificate rather than
            // GetCACertificatesAsync.
            var request = new LoadCertificatesRequest
            {
                NVTCertificate = new[]
                {
                    new Api.Certificate
                    {
                        CertificateID = certificateId,
                        Certificate1 = new Api.BinaryData
                        {
                            Data = rawData,
                        }
                    }
                }
            };
            
            await branenorWebServiceCaller
                .CallAsync(m => m.LoadCertificates(request), device, ct);
        }

        public async Task LoadCertificateWithPrivateKeyAsync(BranenorDevice device, string certificateId,
            System.Security.Cryptography.X509Certificates.X509Certificate2 certificate, CancellationToken ct)
        {
            var rawData = certificate.RawData;
            // Convert.ToPrivateKey exports the certificate's RSA private key, so the certificate
            // must carry an exportable RSA private key or this step throws before anything is
            // sent.
            var privateKey = Convert.ToPrivateKey(certificate);
            var request = new LoadCertificateWithPrivateKeyRequest
            {
                CertificateWithPrivateKey = new[]
                {
                    new Api.CertificateWithPrivateKey
                    {
                        CertificateID = certificateId,
                        Certificate = new Api.BinaryData
                        {
                            Data = rawData,
                        },
                        PrivateKey = new Api.BinaryData
                        {
                            Data = privateKey
                        }
                    },
                }
            };
            
            await branenorWebServiceCaller
                .CallAsync(m => m.LoadCertificateWithPrivateKey(request), device, ct);
        }

        public async Task EnableDot1XAsync(BranenorDevice device, int version, string identity, string certificateId, string clientCertificateId, CancellationToken ct)
        {
            // Points the wired 802.1X configuration at the given CA certificate ID and at the
            // client certificate ID used for TLS; the token and EAPMethod value are the same ones
            // DisableDot1XAsync and TryGetDot1XConfigurationCertificatesAsync use.
            var request = new Dot1XConfiguration
            {
                Dot1XConfigurationToken = "EAPTLS_WIRED",
                Identity = identity,
                EAPMethod = 13,
                CACertificateID = new [] {certificateId},
                EAPMethodConfiguration = new EAPMethodConfiguration
                {
                    TLSConfiguration = new TLSConfiguration
                    {
                        CertificateID = clientCertificateId
                    }
                },
            };
            
            // If this call throws, the parameters below are never written, so no parameter change
            // happens without the configuration write succeeding first.
            await branenorWebServiceCaller.CallAsync(m => m.SetDot1XConfiguration(request), device, ct);

            // Turns the enable flag on and repeats the identity in the parameter API; the EAPOL
            // version is formatted with the invariant culture so it is never written with
            // locale-specific formatting, and "responseformat" is sent along with the other
            // parameters.
            var parameters = new System.Collections.Specialized.NameValueCollection
            {
                {Parameters.Network.Interface.I(0).dot1x.Enabled, "yes"},
                {Parameters.Network.Interface.I(0).dot1x.EAPTLS.Identity, identity},
                {Parameters.Network.Interface.I(0).dot1x.EAPOLVersion, version.ToString(System.Globalization.CultureInfo.InvariantCulture)},
                {"responseformat", "rfc"}
            };
                
            // According to the web server implementation of camera speaker.
            // It needs to be set to Admin, even though the web GUI allows it to be viewer, operator and admin
            await paramClient.SetParametersAsync(device, UserGroup.Admin, parameters, ct);
        }

        public async Task DisableDot1XAsync(BranenorDevice device, CancellationToken ct)
        {
            // Overwrites the same wired configuration with an empty identity and no CA or TLS
            // certificate IDs, then sets the enable flag to "no"; the certificates themselves
            // remain on the device until DeleteCertificatesAsync removes them.
            var request = new Dot1XConfiguration
            {
                Dot1XConfigurationToken = "EAPTLS_WIRED",
                Identity = "",
                EAPMethod = 13
            };
            
            await branenorWebServiceCaller.CallAsync(m => m.SetDot1XConfiguration(request), device, ct);

            var parameters = new System.Collections.Specialized.NameValueCollection
            {
                {Parameters.Network.Interface.I(0).dot1x.Enabled, "no"},
            };
                
            // According to the web server implementation of camera speaker.
            // It needs to be set to Admin, even though the web GUI allows it to be viewer, operator and admin
            await paramClient.SetParametersAsync(device, UserGroup.Admin, parameters, ct);
        }

        public async Task DeleteCertificatesAsync(BranenorDevice device,
            DeleteCertificatesRequest deleteCertificatesRequest, CancellationToken ct)
        {
            // The converter copies the IDs into an array; an empty list yields a request with no
            // IDs.
            var request =
                    Convert.ToDeleteCertificateRequest(deleteCertificatesRequest);

            await branenorWebServiceCaller.CallAsync(m => m.DeleteCertificates(request), device, ct);
        }

        public async Task<GetCertificatesStatusResponse> GetCertificatesStatusAsync(BranenorDevice device,
            CancellationToken ct)
        {
            var response = await branenorWebServiceCaller
                .CallAsync(m => m.GetCertificatesStatus(new GetCertificatesStatusRequest()), device, ct);

            // A null reply becomes a protocol error here, and the converter throws the same
            // exception type when the reply has no status list, so callers get either a mapped
            // list or BranenorProtocolException.
            if (response == null)
            {
                throw new BranenorProtocolException("Device response was null.");
            }

            return Convert.ToGetCertificatesStatusResponse(response);
        }

        public async Task SetCertificatesStatusAsync(BranenorDevice device,
            SetCertificatesStatusRequest setCertificatesStatusRequest, CancellationToken ct)
        {
            // The converter throws BranenorProtocolException before any call is made when the
            // status list is null.
            var request = Convert.ToSetCertificatesStatusRequest(setCertificatesStatusRequest);

            await branenorWebServiceCaller.CallAsync(m => m.SetCertificatesStatus(request), device, ct);
        }

        public async Task<GetCertificatesResponse> GetCertificatesAsync(BranenorDevice device, CancellationToken ct)
        {
            var request = new GetCertificatesRequest();
            // A reply without a certificate array maps to an empty list rather than null.
            var response = await branenorWebServiceCaller.CallAsync(m => m.GetCertificates(request), device, ct);
            return Convert.ToGetCertificatesResponse(response);
        }

        public async Task<GetCertificatesResponse> GetCACertificatesAsync(BranenorDevice device, CancellationToken ct)
        {
            var request = new GetCACertificatesRequest();
            // Uses the CA overload of ToGetCertificatesResponse, so CA and device certificates
            // come back in the same response type.
            var response = await branenorWebServiceCaller.CallAsync(m => m.GetCACertificates(request), device, ct);
            return Convert.ToGetCertificatesResponse(response);
        }


        /// <summary>
        /// Returns the TLS client certificate ID and the first CA certificate ID of the wired
        /// 802.1X configuration, or null when the reply, either ID or the CA list is missing; a
        /// configuration written by DisableDot1XAsync has neither ID and so yields null.
        /// </summary>
        public async Task<Dot1XConfigurationCertificates> TryGetDot1XConfigurationCertificatesAsync(BranenorDevice device, CancellationToken ct)
        {
            var response = await branenorWebServiceCaller
                .CallAsync(m => m.GetDot1XConfiguration("EAPTLS_WIRED"), device, ct);

            var certificateidTLS = response?.EAPMethodConfiguration?.TLSConfiguration?.CertificateID;

            // Only the first CA ID is kept; an empty array gives null just as a missing one does.
            var cacertificateIds = response?.CACertificateID?.FirstOrDefault();

            if (certificateidTLS != null && cacertificateIds != null)
            {
                return new Dot1XConfigurationCertificates(certificateidTLS, cacertificateIds);
            }

            return null;
        }
        
    }
}
