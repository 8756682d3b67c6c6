/*
 * Keeps a process-wide map from lowercased address to service principal name. It also stores the
 * same name in AuthenticationManager.CustomTargetNameDictionary under an http URL built from that
 * address and port. A lookup finds an entry only after AddOrUpdate has run for that address. A
 * repeat call for the same address overwrites the earlier name in both maps.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using Telvonex.Core.Logging;

namespace Telvonex.Remoting.Common
{
    public static class ServicePrincipalNames
    {
        /// <summary>
        /// Fixed service class prefix; host "cam01" gives "RALNONOService/cam01".
        /// </summary>
        private const string SpnServiceName = "RALNONOService";

        private static readonly ConcurrentDictionary<string, string> ServicePrincipalNamesDictionary
            = new ConcurrentDictionary<string, string>();

        public static void AddOrUpdate(string address, string hostname, int httpPort)
        {
            // Lookups lowercase as well, so "CAM01" and "cam01" share one entry.
            address = address.ToLowerInvariant();
            var servicePrincipalName = GenerateServicePrincipalName(hostname);
            Log.Info($"Adding SPN {servicePrincipalName} to address {address} and port {httpPort}");
            ServicePrincipalNamesDictionary[address] = servicePrincipalName;
            var url = GenerateUrl(address, httpPort);
            AuthenticationManager.CustomTargetNameDictionary[url] = servicePrincipalName;
        }

        internal static bool TryGetRegisteredServicePrincipalName(string address, out string servicePrincipalName)
        {
            address = address.ToLowerInvariant();
            // On a miss, servicePrincipalName is null and false is returned.
            var found = ServicePrincipalNamesDictionary.TryGetValue(address, out servicePrincipalName);
            Log.Info(found
                ? $"Found SPN '{servicePrincipalName}' registered for address '{address}'"
                : $"Found no SPN registered for address '{address}'");
            return found;
        }

        private static string GenerateServicePrincipalName(string hostname) => $"{SpnServiceName}/{hostname}";

        private static string GenerateUrl(string address, int httpPort) => $"http://{address}:{httpPort}/";
    }
}
