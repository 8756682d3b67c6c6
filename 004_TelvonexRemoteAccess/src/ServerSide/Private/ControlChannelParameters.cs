/*
 * Groups the values a server-side control channel is set up with (its id, stream, allocation
 * result, credential, signal server endpoint, accepted client fingerprints and server certificate)
 * into one object whose get-only properties are set once by the constructor and cannot be
 * reassigned afterwards.
 */
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using Telvonex.RemoteAccess.Net;
using Telvonex.RemoteAccess.Turn;

namespace Telvonex.RemoteAccess.ServerSide.Private
{
    internal class ControlChannelParameters
    {
        /// <summary>
        /// Stores each argument unchanged with no null checks, so a null argument comes back as
        /// null from the matching property; the fingerprint list is kept by reference, not copied.
        /// </summary>
        public ControlChannelParameters(
            string serverId,
            IStreamWrapper controlStream,
            AllocationResult allocationResult,
            NetworkCredential credential,
            IPEndPoint signalServerEndpoint,
            IReadOnlyList<string> clientPublicFingerprints,
            X509Certificate2 serverCertificate)
        {
            ServerId = serverId;
            ControlStream = controlStream;
            AllocationResult = allocationResult;
            Credential = credential;
            SignalServerEndpoint = signalServerEndpoint;
            ClientPublicFingerprints = clientPublicFingerprints;
            ServerCertificate = serverCertificate;
        }

        public string ServerId { get; }

        public IStreamWrapper ControlStream { get; }

        public AllocationResult AllocationResult { get; }

        public NetworkCredential Credential { get; }

        public IPEndPoint SignalServerEndpoint { get; }

        public IReadOnlyList<string> ClientPublicFingerprints { get; }

        public X509Certificate2 ServerCertificate { get; }
    }
}
