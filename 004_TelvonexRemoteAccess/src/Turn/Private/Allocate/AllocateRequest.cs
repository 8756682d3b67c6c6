/*
 * Immutable pair of the stream an Allocate request is written to and the credentials that sign the
 * authenticated second attempt.
 */
using Telvonex.RemoteAccess.Net;
using System.Net;

namespace Telvonex.RemoteAccess.Turn.Private.Allocate {
    internal class AllocateRequest {
        public AllocateRequest(IStreamWrapper stream, NetworkCredential credentials) {
            Credentials = credentials;
            Stream = stream;
        }

        public IStreamWrapper Stream { get; private set; }

        public NetworkCredential Credentials { get; private set; }
    }
}
