namespace Telvonex.Web.OAuth
{
    /// <summary>
    /// Represents credentials used in OAuth communication.
    /// </summary>
    public class OAuthCredentials
    {
        /// <summary>
        /// Nothing is validated here, so a null or empty token or secret is accepted as given.
        /// </summary>
        public OAuthCredentials(string token, string secret)
        {
            this.Token = token;
            this.Secret = secret;
        }

        public string Token { get; private set; }

        public string Secret { get; private set; }
    }
}
