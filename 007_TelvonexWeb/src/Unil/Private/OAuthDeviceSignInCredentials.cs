/*
 * Body of the sign-in posts, with its JSON property names pinned to Username and Password.
 */
using Telvonex.Core.Contracts;
using JetBrains.Annotations;

namespace Telvonex.Web.Unil.Private
{
    internal class OAuthDeviceSignInCredentials
    {
        public OAuthDeviceSignInCredentials(string username, string password)
        {
            // Only null is rejected here; empty strings pass, so the callers apply their own
            // white-space checks.
            Parameter.RequiresNotNull(username);
            Parameter.RequiresNotNull(password);
            this.Username = username;
            this.Password = password;
        }

        [Newtonsoft.Json.JsonProperty("Username")]
        public string Username { get; private set; }

        [Newtonsoft.Json.JsonProperty("Password")]
        public string Password { get; private set; }
    }
}
