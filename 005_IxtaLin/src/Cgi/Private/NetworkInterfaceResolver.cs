/*
 * Maps a network interface id to that interface's first IPv4 address that isn't loopback, and
 * returns null when the id is null or nothing matches. The interfaces are enumerated on a
 * background task, and that Task is cached and shared by all callers under a lock, so concurrent
 * lookups await the same enumeration. The cache is refreshed on the first request that comes more
 * than five seconds after the last enumeration started, unless that enumeration is still running.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Threading;
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace IxtaLin.Cgi.Private
{
    [SingleInstance]
    internal class NetworkInterfaceResolver : Cgi.INetworkInterfaceResolver
    {
        private static readonly TimeSpan ExpiredTimeout = TimeSpan.FromSeconds(5);

        private readonly object syncRoot = new object();
        private Task<System.Net.NetworkInformation.NetworkInterface[]> allNetworkInterfacesTask;
        private DateTime updateTime = DateTime.MinValue;
        
        public async Task<IPAddress> ResolveInterfaceIdAsync(string interfaceId)
        {
            if (interfaceId == null)
            {
                return null;
            }

            var networkInterfaces = await GetNetworkInterfacesAsync();
            // Ids are compared exactly, with case.
            var matchingInterface = networkInterfaces.FirstOrDefault(
                networkInterface => networkInterface.Id.Equals(interfaceId, StringComparison.Ordinal));
            if (matchingInterface == null)
            {
                return null;
            }

            var ipAddress = matchingInterface
                .GetIPProperties()
                .UnicastAddresses
                .Where(address => address.Address.AddressFamily == AddressFamily.InterNetwork)
                .Where(address => !address.Address.Equals(IPAddress.Loopback))
                .FirstOrDefault();
            if (ipAddress == null)
            {
                return null;
            }

            return ipAddress.Address;
        }

        private Task<System.Net.NetworkInformation.NetworkInterface[]> GetNetworkInterfacesAsync()
        {
            lock (syncRoot)
            {
                if (allNetworkInterfacesTask != null)
                {
                    // A faulted or cancelled task counts as complete, so its exception is rethrown
                    // to every caller until five seconds have passed.
                    if (!IsExpired() || IsUpdateInProgress())
                    {
                        return allNetworkInterfacesTask;
                    }
                }

                allNetworkInterfacesTask = GetAllNetworkInterfacesAsync();
                // The time is taken when the enumeration starts, not when it ends.
                updateTime = DateTime.UtcNow;

                return allNetworkInterfacesTask;
            }
        }

        private bool IsUpdateInProgress()
        {
            return !allNetworkInterfacesTask.IsCompleted;
        }

        private bool IsExpired()
        {
            return DateTime.UtcNow - updateTime > ExpiredTimeout;
        }

        private static Task<System.Net.NetworkInformation.NetworkInterface[]> GetAllNetworkInterfacesAsync()
        {
            return LongRunningTask.Run(() => System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces());
        }
    }
}
