/*
 * Declares one lookup that returns an object for a requested interface type.
 */
using System;

namespace Telvonex.Remoting.Connection.ClientSide
{
    internal interface IClientProxyProvider
    {
        object Get(Type interfaceType);
    }
}
