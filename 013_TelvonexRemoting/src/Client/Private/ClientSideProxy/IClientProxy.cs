/*
 * Abstracts creating a call-intercepting proxy object for an interface type.
 */
using System;

namespace Telvonex.Remoting.Client.Private.ClientSideProxy
{
    internal interface IClientProxy
    {
        object Create(Type interfaceType);
    }
}
