/*
 * Declares a lookup that finds a local service by its service type.
 */
namespace Telvonex.Remoting.Private.ServerSide
{
    using Telvonex.Remoting.Private.ServerSide.Private;
    using System;

    internal interface ILocalServer
    {
        IService GetLocalService(Type serviceType);
    }
}
