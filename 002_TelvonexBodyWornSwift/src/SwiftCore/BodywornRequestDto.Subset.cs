/*
 * Holds one request as mutable auto-properties: authentication, container and object DTOs plus a
 * sequence of part strings.
 */
using System.Collections.Generic;
using Telvonex.BodyWorn.Swift.SwiftInterfaces;

namespace Telvonex.BodyWorn.Swift.SwiftCore
{
    class BodywornRequestDto : IBodywornRequestDto
    {
        public ISwiftAuthenticationDto AuthenticationDto { get; set; }

        public ISwiftContainerDto ContainerDto { get; set; }

        public ISwiftObjectDto ObjectDto { get; set; }

        /// <summary>
        /// Stays null until assigned, like the other properties.
        /// </summary>
        public IEnumerable<string> ObjectParts { get; set; }
    }
}
