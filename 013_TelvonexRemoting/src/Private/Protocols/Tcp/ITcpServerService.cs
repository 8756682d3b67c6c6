/*
 * Starts accepting pipes for a service URI with its options and returns a URI, and can later be
 * closed.
 */
using Telvonex.Remoting.Common;
using System;

namespace Telvonex.Remoting.Private.Protocols.Tcp 
{
    interface ITcpServerService
    {
        Uri AcceptPipesOn(Uri serviceUri, ServiceOptions serviceOptions);
        void Close(); 
    }
}
