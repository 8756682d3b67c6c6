/*
 * Exposes a single read-only property of the shared Id type.
 */
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Connection.Common
{
    internal interface ILocalId
    {
        Id Id { get;  }
    }
}
