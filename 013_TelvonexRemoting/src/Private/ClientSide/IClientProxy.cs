/*
 * Declares two contracts that each turn an interface type into an object, one through Create and
 * one through Get.
 */
using System;

namespace Telvonex.Remoting.Private.ClientSide
{
    interface IClientProxy
    {
        object Create(Type interfaceType);
    }

    interface IClientProxyProvider
    {
        object Get(Type interfaceType);
    }
}
