/*
 * Declares a contract for turning an X.509 certificate's public key into PEM text.
 */
using System.Security.Cryptography.X509Certificates;

namespace Telvonex.Web.Cryptography.Private
{
    internal interface IPublicKeyConverter
    {
        string GetKeyInPemFormat(X509Certificate certificate);
    }
}
