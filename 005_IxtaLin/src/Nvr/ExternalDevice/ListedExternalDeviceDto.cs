/*
 * Read-only row of an external device listing, as returned by ListDevicesAsync. Only the id is
 * checked, and unlike the create and update requests it has no password.
 */
using Telvonex.Core.Contracts;

namespace IxtaLin.Nvr.ExternalDevice
{
    public sealed class ListedExternalDeviceDto
    {
        /// <summary>
        /// Protocol, certificate validation and port are nullable, so a listed device can carry no
        /// value for any of them. The strings are stored without checks.
        /// </summary>
        public ListedExternalDeviceDto(string id, string serialNumber, string description, string address, string userName, RtpProtocol? rtpProtocol, CertificateValidation? certificateValidation, int? port)
        {
            Parameter.RequiresNotNullOrWhiteSpace(id, nameof(id));

            Id = id;
            SerialNumber = serialNumber;
            Description = description;
            Address = address;
            UserName = userName;
            RtpProtocol = rtpProtocol;
            CertificateValidation = certificateValidation;
            Port = port;
        }

        public string Id { get; }
        public string SerialNumber { get; }
        public string Description { get; }
        public string Address { get; }
        public string UserName { get; }
        public RtpProtocol? RtpProtocol { get; }
        public CertificateValidation? CertificateValidation { get; }
        public int? Port { get; }
    }
}
