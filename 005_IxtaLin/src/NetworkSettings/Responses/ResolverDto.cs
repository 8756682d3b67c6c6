/*
 * Name resolution settings read from JSON, holding the values in use, their static counterparts
 * and the static limits. Every property is Required.Always, so a missing key or a null value
 * throws JsonSerializationException, and an instance read from JSON never holds a null property.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IxtaLin.NetworkSettings.Responses
{
    public class ResolverDto
    {
        /// <summary>
        /// The parameter names match the properties regardless of case, which is how Json.NET
        /// routes each value in.
        /// </summary>
        public ResolverDto(
            bool useDhcpResolverInfo,
            IReadOnlyList<string> nameServers,
            IReadOnlyList<object> staticNameServers,
            int maxSupportedStaticNameServers,
            IReadOnlyList<string> searchDomains,
            IReadOnlyList<string> staticSearchDomains,
            int maxSupportedStaticSearchDomains,
            string domainName,
            string staticDomainName)
        {
            UseDhcpResolverInfo = useDhcpResolverInfo;
            NameServers = nameServers;
            StaticNameServers = staticNameServers;
            MaxSupportedStaticNameServers = maxSupportedStaticNameServers;
            SearchDomains = searchDomains;
            StaticSearchDomains = staticSearchDomains;
            MaxSupportedStaticSearchDomains = maxSupportedStaticSearchDomains;
            DomainName = domainName;
            StaticDomainName = staticDomainName;
        }

        [JsonProperty(Required = Required.Always)]
        public bool UseDhcpResolverInfo { get; }

        [JsonProperty(Required = Required.Always)]
        public IReadOnlyList<string> NameServers { get; }

        /// <summary>
        /// This list is typed object, so its elements keep whatever Json.NET makes of untyped
        /// values: strings and numbers stay primitive, while nested objects or arrays become
        /// JObject or JArray.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public IReadOnlyList<object> StaticNameServers { get; }

        [JsonProperty(Required = Required.Always)]
        public int MaxSupportedStaticNameServers { get; }

        [JsonProperty(Required = Required.Always)]
        public IReadOnlyList<string> SearchDomains { get; }

        [JsonProperty(Required = Required.Always)]
        public IReadOnlyList<string> StaticSearchDomains { get; }

        [JsonProperty(Required = Required.Always)]
        public int MaxSupportedStaticSearchDomains { get; }

        [JsonProperty(Required = Required.Always)]
        public string DomainName { get; }

        [JsonProperty(Required = Required.Always)]
        public string StaticDomainName { get; }
    }
}
