/*
 * Immutable input for updating an external device. The id must be non-blank, and every other value
 * defaults to null, meaning not given. ExternalDeviceRequestBuilder.ToUpdateParameterList converts
 * the enums and the port only when they are non-null.
 */
using Telvonex.Core.Contracts;

namespace IxtaLin.Nvr.ExternalDevice
{
    public sealed class UpdateExternalDeviceRequest
    {
        /// <summary>
        /// Unlike CreateExternalDeviceRequest, protocol, certificate validation and port are
        /// nullable here, so leaving them out produces no default such as Rtspt or port 0.
        /// </summary>
        public UpdateExternalDeviceRequest(string id,
            string serialNumber = null,
            string description = null,
            string address = null,
            string userName = null,
            string password = null,
            RtpProtocol? rtpProtocol = null,
            CertificateValidation? certificateValidation = null,
            int? port = null)
        {
            Parameter.RequiresNotNullOrWhiteSpace(id, nameof(id));

            Id = id;
            SerialNumber = serialNumber;
            Description = description;
            Address = address;
            UserName = userName;
            Password = password;
            RtpProtocol = rtpProtocol;
            CertificateValidation = certificateValidation;
            Port = port;
        }

        public string Id { get; }
        public string SerialNumber { get; }
        public string Description { get; }
        public string Address { get; }
        public string UserName { get; }
        public string Password { get; }
        public RtpProtocol? RtpProtocol { get; }
        public CertificateValidation? CertificateValidation { get; }
        public int? Port { get; }
    }
}
