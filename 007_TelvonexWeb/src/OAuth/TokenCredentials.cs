/*
 * Result of the access-token leg: token and secret go to the base, and the client credentials are
 * stored without a check.
 */
namespace Telvonex.Web.OAuth
{
    public class TokenCredentials : OAuthCredentials
    {
        public TokenCredentials(string token, string secret, ClientCredentials credentials)
            : base(token, secret)
        {
            ClientCredentials = credentials;
        }

        public ClientCredentials ClientCredentials { get; private set;  }
    }
}
