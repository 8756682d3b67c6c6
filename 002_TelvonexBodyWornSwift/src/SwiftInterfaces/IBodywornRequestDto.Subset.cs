/*
 * Declares a request contract that bundles authentication, container and object DTOs with a
 * sequence of part strings.
 */
using System.Collections.Generic;

namespace Telvonex.BodyWorn.Swift.SwiftInterfaces
{
    public interface IBodywornRequestDto
    {
        ISwiftAuthenticationDto AuthenticationDto { get; set; }

        ISwiftContainerDto ContainerDto { get; set; }

        ISwiftObjectDto ObjectDto { get; set; }

        IEnumerable<string> ObjectParts { get; set; }
    }
}
