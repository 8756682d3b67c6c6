/*
 * Looks up the response Type for a request ID.
 */
using Telvonex.Remoting.Common;
using System;

namespace Telvonex.Remoting.Private.Serializing
{
    interface IResponseTypeInformation
    {
        Type TryGetResponseType(Id requestId);
    }
}
