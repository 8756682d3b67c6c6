/*
 * Declares one method that builds an object for a given interface type.
 */
using System;

namespace Telvonex.Remoting.Connection.ClientSide
{
    internal interface IClientProxy
    {
        object Create(Type interfaceType);
    }
}
