/*
 * Declares a server that accepts pipes on a service address, returning a Uri, and can be closed.
 */
namespace Telvonex.Remoting.Private.Protocols.Http.ServerSide
{
    using Telvonex.Remoting.Common;
    using System;

    internal interface IHttpServerService
    {
        Uri AcceptPipesOn(Uri serviceUri);

        void Close();
    }
}
