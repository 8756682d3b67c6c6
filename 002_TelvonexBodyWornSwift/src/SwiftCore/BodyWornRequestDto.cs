/*
 * Mutable carrier that bundles authentication, container, object and object-part data with camera
 * recording options and the client address for one body-worn request. RecordingTrigger and
 * QualityLevel are nullable, so unset differs from zero.
 */
namespace Telvonex.BodyWorn.Swift.SwiftCore
{
    using System.Collections.Generic;

    using Telvonex.BodyWorn.Swift.SwiftInterfaces;

    internal class BodyWornRequestDto : IBodyWornRequestDto
    {
        public ISwiftAuthenticationDto AuthenticationDto { get; set; }

        public ISwiftContainerDto ContainerDto { get; set; }

        public ISwiftObjectDto ObjectDto { get; set; }

        public IEnumerable<string> ObjectParts { get; set; }

        public bool CameraRequiresLicense { get; set; }

        public int? RecordingTrigger { get; set; }

        public int? QualityLevel { get; set; }

        public string ClientAddress { get; set; }
    }
}
