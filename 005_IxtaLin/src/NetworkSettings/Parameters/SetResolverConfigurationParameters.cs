/*
 * Holds the resolver settings for a resolver configuration request, each of them optional.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IxtaLin.NetworkSettings.Parameters
{
    public class SetResolverConfigurationParameters
    {
        /// <summary>
        /// All four arguments default to null, so a call with no arguments serializes to an empty
        /// JSON object.
        /// </summary>
        public SetResolverConfigurationParameters(
            bool? useDhcpResolverInfo = null,
            IList<string>? staticNameServers = null,
            IList<string>? staticSearchDomains = null,
            string? staticDomainName = null)
        {
            UseDhcpResolverInfo = useDhcpResolverInfo;
            StaticNameServers = staticNameServers;
            StaticSearchDomains = staticSearchDomains;
            StaticDomainName = staticDomainName;
        }

        /// <summary>
        /// NullValueHandling.Ignore leaves a null property out of the request body entirely instead
        /// of writing it as null, and the same holds for the three properties below.
        /// </summary>
        [JsonProperty("useDhcpResolverInfo", NullValueHandling = NullValueHandling.Ignore)]
        public bool? UseDhcpResolverInfo { get; }

        [JsonProperty("staticNameServers", NullValueHandling = NullValueHandling.Ignore)]
        public IList<string>? StaticNameServers { get; }

        [JsonProperty("staticSearchDomains", NullValueHandling = NullValueHandling.Ignore)]
        public IList<string>? StaticSearchDomains { get; }

        [JsonProperty("staticDomainName", NullValueHandling = NullValueHandling.Ignore)]
        public string? StaticDomainName { get; }
    }
}
