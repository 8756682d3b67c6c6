/*
 * A response DTO that also carries the authentication values, returned by
 * AuthenticationCallbackAsync.
 */
using Telvonex.BodyWorn.Swift.SwiftCore;

namespace Telvonex.BodyWorn.Swift.SwiftInterfaces
{
    public interface ISwiftAuthenticationResponse : ISwiftResponseDto
    {
        ISwiftAuthenticationDto AuthenticationResponse { get; set; }
    }
}
