/*
 * Turns external device requests into the NameValueCollection query parameters that
 * ExternalDeviceClientV2 sends to the device's CGI endpoints. Every collection starts with the id.
 * Create and update then chain AppendIfValueExists for each optional field, mapping the enums to
 * lowercase tokens through the two private switches. Delete, event state and CA certificate
 * collections are built directly. The class keeps no state.
 */
using Telvonex.Core.Contracts;
using IxtaLin.Nvr.Storage.Private;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;

namespace IxtaLin.Nvr.ExternalDevice.Private
{
    sealed class ExternalDeviceRequestBuilder : IExternalDeviceRequestBuilder
    {
        public NameValueCollection ToAddParameterList(CreateExternalDeviceRequest createExternalDeviceRequest)
        {
            Parameter.RequiresNotNull(createExternalDeviceRequest, nameof(createExternalDeviceRequest));

            // For create, the enum fields are never null, so their tokens are always computed. An
            // unknown enum value throws here, and NotSupported maps to null. Port is always
            // converted to invariant text, so 0 becomes "0".
            return new NameValueCollection
            {
                { "id", createExternalDeviceRequest.Id },
            }.AppendIfValueExists("serialnumber", createExternalDeviceRequest.SerialNumber)
                .AppendIfValueExists("description", createExternalDeviceRequest.Description)
                .AppendIfValueExists("username", createExternalDeviceRequest.UserName)
                .AppendIfValueExists("password", createExternalDeviceRequest.Password)
                .AppendIfValueExists("address", createExternalDeviceRequest.Address)
                .AppendIfValueExists("protocol", ToRtpProtocolParameter(createExternalDeviceRequest.RtpProtocol))
                .AppendIfValueExists("certvalidation", ToCertificateValidationParameter(createExternalDeviceRequest.CertificateValidation))
                .AppendIfValueExists("port", createExternalDeviceRequest.Port.ToString(CultureInfo.InvariantCulture));
        }

        public NameValueCollection ToUpdateParameterList(UpdateExternalDeviceRequest updateExternalDeviceDto)
        {
            Parameter.RequiresNotNull(updateExternalDeviceDto, nameof(updateExternalDeviceDto));

            // For update, each nullable field is converted only when it has a value; otherwise
            // null is passed, the same value a NotSupported enum produces. Invariant culture keeps
            // the port text independent of the current culture.
            return new NameValueCollection
            {
                { "id", updateExternalDeviceDto.Id },
            }.AppendIfValueExists("serialnumber", updateExternalDeviceDto.SerialNumber)
                .AppendIfValueExists("description", updateExternalDeviceDto.Description)
                .AppendIfValueExists("username", updateExternalDeviceDto.UserName)
                .AppendIfValueExists("password", updateExternalDeviceDto.Password)
                .AppendIfValueExists("address", updateExternalDeviceDto.Address)
                .AppendIfValueExists("protocol", updateExternalDeviceDto.RtpProtocol is not null ? ToRtpProtocolParameter(updateExternalDeviceDto.RtpProtocol.Value) : null)
                .AppendIfValueExists("certvalidation", updateExternalDeviceDto.CertificateValidation is not null ? ToCertificateValidationParameter(updateExternalDeviceDto.CertificateValidation.Value) : null)
                .AppendIfValueExists("port", updateExternalDeviceDto.Port?.ToString(CultureInfo.InvariantCulture));
        }
        
        public NameValueCollection ToDeleteParameterList(string id)
        {
            Parameter.RequiresNotNullOrWhiteSpace(id, nameof(id));

            return new NameValueCollection
            {
                { "id", id },
            };
        }

        public NameValueCollection ToChangeEventStateParameterList(string id, bool isEnabled)
        {
            Parameter.RequiresNotNullOrWhiteSpace(id, nameof(id));

            // The flag is sent as YES or NO: true gives enabled=YES.
            return new NameValueCollection
            {
                { "id", id },
                { "enabled", isEnabled ? "YES" : "NO" },
            };
        }

        public NameValueCollection ToSetCACertificateParameterList(IReadOnlyList<string> certIds)
        {
            Parameter.RequiresNotNull(certIds, nameof(certIds));

            // All ids go into one certids value joined by commas: ["a", "b"] gives "a,b", and an
            // empty list yields an empty string.
            return new NameValueCollection 
            {
                { "certids", string.Join(",", certIds) },
            };
        }

        /// <summary>
        /// Maps each named RtpProtocol to its lowercase token and NotSupported to null. Any other
        /// value, such as an integer cast to the enum, throws BranenorProtocolException.
        /// </summary>
        private static string ToRtpProtocolParameter(RtpProtocol protocol)
        {
            return protocol switch
            {
                RtpProtocol.Rtspt => "rtspt",
                RtpProtocol.Rtsph => "rtsph",
                RtpProtocol.Rtspsh => "rtspsh",
                RtpProtocol.NotSupported => null,
                _ => throw new BranenorProtocolException("Unknown RTP protocol type."),
            };
        }

        /// <summary>
        /// Uses the same scheme for certificate validation: Off, Limited and Standard map to off,
        /// limited and standard, NotSupported to null, and anything else throws.
        /// </summary>
        private static string ToCertificateValidationParameter(CertificateValidation certificateValidation)
        {
            return certificateValidation switch
            {
                CertificateValidation.Off => "off",
                CertificateValidation.Limited => "limited",
                CertificateValidation.Standard => "standard",
                CertificateValidation.NotSupported => null,
                _ => throw new BranenorProtocolException("Unknown certificate validation type."),
            };
        }
    }
}
