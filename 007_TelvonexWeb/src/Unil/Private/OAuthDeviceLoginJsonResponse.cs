/*
 * Carries the token and secret read from a sign-in response, and renders itself for error messages
 * without showing the secret.
 */
using System.Globalization;
using System.Reflection;
using System.Text;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace Telvonex.Web.Unil.Private
{
    [UsedImplicitly] // Json serialized
    [Obfuscation(Exclude = true)]
    internal class OAuthDeviceLoginJsonResponse
    {
        private const string ToStringFormat = "Token: {0}, Secret: {1}";

        private static readonly CompositeFormat ToCompositeFormat = CompositeFormat.Parse(ToStringFormat);

        public OAuthDeviceLoginJsonResponse(string token, string secret)
        {
            Token = token;
            Secret = secret;
        }

        /// <summary>
        /// With Required.Always, a missing or null property makes deserialization fail, but an
        /// empty or white-space string still passes, so callers check the values again.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public string Token { get; private set; }

        [JsonProperty(Required = Required.Always)]
        public string Secret { get; private set; }

        /// <summary>
        /// The output masks the secret, and it ends up in exception messages.
        /// </summary>
        public override string ToString()
        {
            // The Secret slot always gets the fixed mask, e.g. token abc renders as "Token: abc,
            // Secret: ****".
            return string.Format(CultureInfo.InvariantCulture, ToCompositeFormat, Token, "****");
        }
    }
}
