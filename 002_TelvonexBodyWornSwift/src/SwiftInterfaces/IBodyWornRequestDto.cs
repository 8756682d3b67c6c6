/*
 * Carries one parsed body-worn camera request: its authentication, container and object parts, the
 * URL path parts, a license flag, a nullable trigger and quality level, and the caller's address.
 * ISwiftContextParser returns it, and each async ISwiftCallBackHandler callback takes it.
 */
using System.Collections.Generic;
using Telvonex.BodyWorn.Swift.SwiftStreaming;

namespace Telvonex.BodyWorn.Swift.SwiftInterfaces
{
    public interface IBodyWornRequestDto
    {
        ISwiftAuthenticationDto AuthenticationDto { get; set; }
        ISwiftContainerDto ContainerDto { get; set; }
        ISwiftObjectDto ObjectDto { get; set; }
        IEnumerable<string> ObjectParts { get; set; }
        bool CameraRequiresLicense { get; set; }
        int? RecordingTrigger { get; set; }
        int? QualityLevel { get; set; }
        string ClientAddress { get; set; }
    }
}
