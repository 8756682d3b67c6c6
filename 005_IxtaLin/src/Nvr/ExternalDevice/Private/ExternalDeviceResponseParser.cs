/*
 * Parses the NVR's external-device replies: the device list, the events-enabled flag and the CA
 * certificate list. Each public method follows the same sequence: reject an empty response, parse
 * the XML root, and if the expected success node is missing call EnsureSuccessfulResponse and then
 * raise a generic protocol exception with the response. Per-element helpers build the DTOs,
 * requiring a non-blank Id and mapping optional text fields onto enums with a NotSupported
 * fallback.
 */
using IxtaLin.Common;
using IxtaLin.Common.Xml;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace IxtaLin.Nvr.ExternalDevice.Private
{
    internal sealed class ExternalDeviceResponseParser : IExternalDeviceResponseParser
    {
        private const string ListSuccess = "ListDevicesSuccess";
        private const string DeviceElement = "Device";
        private const string IdElement = "Id";
        private const string SerialElement = "Serialnumber";
        private const string DescriptionElement = "Description";
        private const string AddressElement = "Address";
        private const string UserElement = "Username";
        private const string ProtocolElement = "Protocol";
        private const string CertValidationElement = "CertificateValidation";
        private const string PortElement = "Port";
        private const string EventsEnabledSuccess = "GetEventsEnabledSuccess";
        private const string EventsEnabled = "EventsEnabled";
        private const string CACertificatesSuccess = "GetCACertificatesSuccess";
        private const string CACertificateElement = "CACertificate";

        public IReadOnlyList<ListedExternalDeviceDto> ParseListDevicesResponse(string response)
        {
            // Null and empty are handled together here, and both count as a protocol error.
            if(string.IsNullOrEmpty(response))
            {
                ExceptionHelper.ThrowProtocolException("Empty response received");
            }

            var root = response.GetDocumentRoot();
            if(!(root.IsNodePresent(ListSuccess)))
            {
                // EnsureSuccessfulResponse gets the first chance to report a recognised error from
                // the reply; if it returns, the generic protocol exception with the raw response
                // follows.
                response.EnsureSuccessfulResponse();
                ExceptionHelper.ThrowProtocolException("Unknown error parsing response: {0}", response);
            }

            // Each Device element is mapped through ParseDevice and the list is built at once, so
            // a device with a missing Id fails the whole call here rather than later during
            // enumeration.
            return root.GetElementValues(DeviceElement, ParseDevice).ToList();
        }

        public bool ParseGetEventsEnabledResponse(string response)
        {
            if(string.IsNullOrEmpty(response))
            {
                ExceptionHelper.ThrowProtocolException("Empty response received");
            }

            var root = response.GetDocumentRoot();
            if(!(root.IsNodePresent(EventsEnabledSuccess)))
            {
                response.EnsureSuccessfulResponse();
                ExceptionHelper.ThrowProtocolException("Unknown error parsing response: {0}", response);
            }

            // The flag is looked up from the document root, not from inside the success element.
            return root.GetElementValueAsBool(EventsEnabled);
        }

        public IReadOnlyList<CACertficateDto> ParseGetCACertficateResponse(string response)
        {
            if(string.IsNullOrEmpty(response))
            {
                ExceptionHelper.ThrowProtocolException("Empty response received");
            }

            var root = response.GetDocumentRoot();
            if(!(root.IsNodePresent(CACertificatesSuccess)))
            {
                response.EnsureSuccessfulResponse();
                ExceptionHelper.ThrowProtocolException("Unknown error parsing response: {0}", response);
            }

            return root.GetElementValues(CACertificateElement, ParseCACertificate).ToList();
        }

        private static ListedExternalDeviceDto ParseDevice(XElement element)
        {
            var id = element.GetElementValueAsString(IdElement);
            if(string.IsNullOrWhiteSpace(id))
            {
                ExceptionHelper.ThrowProtocolException("External device id missing in element: {0}", element);
            }

            // Protocol and certificate validation are read with the Try variants, so their absence
            // does not fail parsing; any value the mappers do not recognise, null included,
            // becomes NotSupported.
            var protocol = element.TryGetElementValueAsString(ProtocolElement);
            var certValidation = element.TryGetElementValueAsString(CertValidationElement);

            return new ListedExternalDeviceDto
            (
                id,
                element.GetElementValueAsString(SerialElement),
                element.GetElementValueAsString(DescriptionElement),
                element.GetElementValueAsString(AddressElement),
                element.GetElementValueAsString(UserElement),
                ToRtpProtocol(protocol),
                ToCertificateValidation(certValidation),
                element.TryGetElementValueAsNumber(PortElement)
            );
        }

        private static CACertficateDto ParseCACertificate(XElement element)
        {
            // A certificate entry carries only its Id, which must not be blank.
            var id = element.GetElementValueAsString(IdElement);
            if(string.IsNullOrWhiteSpace(id))
            {
                ExceptionHelper.ThrowProtocolException("CA Certificate id missing in element: {0}", element);
            }

            return new CACertficateDto(id);
        }

        private static RtpProtocol ToRtpProtocol(string protocol)
        {
            // Matching is exact and case-sensitive: "rtsph" maps to Rtsph, but "RTSPH" or an
            // unknown scheme becomes NotSupported rather than an error.
            return protocol switch
            {
                "rtspt" => RtpProtocol.Rtspt,
                "rtsph" => RtpProtocol.Rtsph,
                "rtspsh" => RtpProtocol.Rtspsh,
                _ => RtpProtocol.NotSupported,
            };
        }

        private static CertificateValidation ToCertificateValidation(string? certificateValidation)
        {
            // The same rule holds for certificate validation: only off, limited and standard are
            // recognised, and anything else, including null, gives NotSupported.
            return certificateValidation switch
            {
                "off" => CertificateValidation.Off,
                "limited" => CertificateValidation.Limited,
                "standard" => CertificateValidation.Standard,
                _ => CertificateValidation.NotSupported,
            };
        }
    }
}
