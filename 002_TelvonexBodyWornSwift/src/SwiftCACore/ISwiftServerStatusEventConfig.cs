/*
 * Supplies the UDP port for server status events; SwiftServerStatusEventConfig returns a constant.
 */
namespace Telvonex.BodyWorn.Swift.SwiftCACore
{
    public interface ISwiftServerStatusEventConfig
    {
        int UdpPort { get; }
    }
}
