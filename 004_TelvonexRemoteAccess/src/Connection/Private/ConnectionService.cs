using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.RemoteAccess.Device;
using Telvonex.RemoteAccess.Signing;

namespace Telvonex.RemoteAccess.Connection.Private
{
    /// <summary>
    /// This service handles the connection to a device which is specified by a remote host.
    /// </summary>
    internal class ConnectionService : IConnectionService
    {
        /// <summary>
        /// Holds the two leading fields of a remote host string; the third field is required to
        /// exist but is never read.
        /// </summary>
        private class RemoteHost
        {
            public string SerialNumber { get; private set; }
            public string HashedSerialNumber { get; private set; }

            public RemoteHost(string serialNumber, string hashedSerialNumber)
            {
                // The serial number is upper-cased before hashing, so "abc.HASH.x" and
                // "ABC.HASH.x" are checked against the same hash.
                SerialNumber = serialNumber.ToUpperInvariant();
                HashedSerialNumber = hashedSerialNumber;
            }
        }

        private const char HostDivider = '.';
        private readonly IConnectionPool pool;
        private readonly IHashCalculator hashCalculator;

        /// <summary>
        /// Creates a new ConnectionService with a specified <see cref="IConnectionPool"/>.
        /// </summary>
        /// <param name="pool">The <see cref="IConnectionPool"/> to retrieve an already initialized connection to a device from.</param>
        public ConnectionService(IConnectionPool pool, IHashCalculator hashCalculator)
        {
            this.pool = pool;
            this.hashCalculator = hashCalculator;
        }

        /// <summary>
        /// This method gets a <see cref="ICommunicationChannel"/>, which can be used to communicate with the specified device
        /// through the remote host.
        /// </summary>
        /// <param name="remoteHost">The remote host to communicate through</param>
        /// <param name="ct">A <see cref="CancellationToken"/> to cancel the operation</param>
        /// <returns>An established <see cref="ICommunicationChannel"/></returns>
        public async Task<ICommunicationChannel> GetDeviceConnectionAsync(string remoteHost, CancellationToken ct)
        {
            // Throws RemoteAccessException before the pool is touched when the host string is
            // malformed or its hash does not match.
            var serialNumber = GetDeviceSerialNumber(remoteHost);
            var channel = await pool.GetAsync(serialNumber, ct);

            return channel;
        }

        private DeviceSerialNumber GetDeviceSerialNumber(string remoteHost)
        {
            var parts = ParseRemoteHost(remoteHost);

            // The second host field must equal the hash of the upper-cased first field, compared
            // as an exact, case-sensitive string.
            if (parts.HashedSerialNumber == hashCalculator.ComputeHash(parts.SerialNumber))
                return new DeviceSerialNumber(parts.SerialNumber);

            throw new RemoteAccessException("Invalid signature for remote host. " + remoteHost);
        }

        private static RemoteHost ParseRemoteHost(string remoteHost)
        {
            var argumentSplit = remoteHost.Split(HostDivider);
            // Exactly three dot-separated fields are required, so "SN.HASH.domain" passes while
            // "SN.HASH.sub.domain" or "SN.HASH" throws.
            if (argumentSplit.Length != 3)
            {
                throw new RemoteAccessException("Invalid signature for remote host. " + remoteHost);
            }
            // The third field is only counted, never checked against any value.
            return new RemoteHost(argumentSplit[0], argumentSplit[1]);
        }
    }
}
