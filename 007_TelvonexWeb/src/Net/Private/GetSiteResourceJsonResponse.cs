/*
 * Holds the two addresses returned by a site resource lookup, deserialized from the JSON
 * properties "OAuth" and "Accws".
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace Telvonex.Web.Net.Private
{
    [UsedImplicitly]
    [SuppressMessage("SonarLint", "S1144", Justification = "Instansieres av JSON deserializer")]
    [Obfuscation(Exclude = true)]
    [JsonObject(ItemRequired = Required.Always)]
    class GetSiteResourceJsonResponse
    {
        /// <summary>
        /// Json.NET binds these constructor parameters by their JsonProperty names. A missing or
        /// null value for either property fails deserialization, because both are marked
        /// Required.Always.
        /// </summary>
        public GetSiteResourceJsonResponse([JsonProperty("OAuth", Required = Required.Always)]string oauthAddress, [JsonProperty("Accws", Required = Required.Always)]string accwsAddress)
        {
            OAuthAddress = oauthAddress;
            AccwsAddress = accwsAddress;
        }

        [JsonProperty(PropertyName = "OAuth", Required = Required.Always)]
        public string OAuthAddress { get; set; }

        [JsonProperty(PropertyName = "Accws", Required = Required.Always)]
        public string AccwsAddress { get; set; }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Accws address: {0}. Oauth Address: {1}", AccwsAddress, OAuthAddress);
        }
    }
}
