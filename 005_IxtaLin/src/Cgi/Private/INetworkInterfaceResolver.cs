/*
 * Declares a lookup that maps an interface identifier string to an IP address.
 */
namespace IxtaLin.Cgi.Private
{
    using IxtaLin.Common.Net;

    using System;
    using System.Net;
    using System.Net.NetworkInformation;

    internal interface INetworkInterfaceResolver
    {
        IPAddress ResolveInterfaceId(String interfaceId);
    }
}
