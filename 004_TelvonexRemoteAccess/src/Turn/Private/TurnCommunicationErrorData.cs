/*
 * Carries the nonce and realm that TurnErrorHandler takes from a 401 or 438 error response into an
 * UnauthorizedException. Both are required to be non-null and stay fixed once the object is
 * constructed.
 */
namespace Telvonex.RemoteAccess.Turn.Private
{
    using System.Collections.Generic;
    using Telvonex.Core.Contracts;

    public class TurnCommunicationErrorData
    {
        #region Constructors

        public TurnCommunicationErrorData(IReadOnlyList<byte> nonce, IReadOnlyList<byte> realm)
        {
            Parameter.RequiresNotNull(nonce);
            Parameter.RequiresNotNull(realm);

            this.Nonce = nonce;
            this.Realm = realm;
        }

        #endregion
        public IReadOnlyList<byte> Nonce { get; private set; }

        public IReadOnlyList<byte> Realm { get; private set; }
    }
}
