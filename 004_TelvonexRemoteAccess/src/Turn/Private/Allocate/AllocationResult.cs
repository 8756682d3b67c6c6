/*
 * Holds a nonce and a realm as read-only byte lists, both required to be non-null and fixed after
 * construction. The constructor takes the nonce first and the realm second.
 */
namespace Telvonex.RemoteAccess.Turn.Private.Allocate
{
    using System.Collections.Generic;
    using Telvonex.Core.Contracts;

    internal class AllocationResult
    {
        #region Constructors

        public AllocationResult(IReadOnlyList<byte> nonce, IReadOnlyList<byte> realm)
        {
            Parameter.RequiresNotNull(realm);
            Parameter.RequiresNotNull(nonce);

            this.Nonce = nonce;
            this.Realm = realm;
        }

        #endregion
        public IReadOnlyList<byte> Realm { get; private set; }

        public IReadOnlyList<byte> Nonce { get; private set; }
    }
}
