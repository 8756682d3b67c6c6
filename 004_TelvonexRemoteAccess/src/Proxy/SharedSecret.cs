/*
 * Holds a secret string and returns it as ASCII bytes on each request.
 */
namespace Telvonex.RemoteAccess.Proxy
{
    using System.Text;

    public class SharedSecret
    {
        private readonly string secret;

        public SharedSecret(string secret)
        {
            this.secret = secret;
        }

        public byte[] GetBytes()
        {
            return Encoding.ASCII.GetBytes(this.secret);
        }
    }
}
