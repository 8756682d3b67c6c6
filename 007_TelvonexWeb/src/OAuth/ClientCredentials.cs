/*
 * Holds an identifier and a shared secret, both set once by the constructor and read-only to
 * callers afterwards.
 */
namespace Telvonex.Web.OAuth
{
    public class ClientCredentials
    {
        public ClientCredentials(string identifier, string sharedSecret)
        {
            this.Identifier = identifier;
            this.SharedSecret = sharedSecret;
        }

        public string Identifier { get; private set; }

        public string SharedSecret { get; private set; }
    }
}
