/*
 * Token and secret from the first OAuth leg, passed straight to the OAuthCredentials base.
 */
namespace Telvonex.Web.OAuth
{
    public class TemporaryCredentials : OAuthCredentials
    {
        public TemporaryCredentials(string token, string secret)
            : base(token, secret) {}
    }
}
