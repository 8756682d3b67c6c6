/*
 * Returns a fixed UDP port number for server status events; the class is marked [SingleInstance].
 */
using Telvonex.Core.DependencyInjection;

namespace Telvonex.BodyWorn.Swift.SwiftCACore.Private
{
    [SingleInstance]
    public class SwiftServerStatusEventConfig : ISwiftServerStatusEventConfig
    {
        public int UdpPort => 15156;
    }
}
