/*
 * Gives access to a local Id value.
 */
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Private.Common
{
    internal interface ILocalId
    {
        Id Id { get; }
    }
}
