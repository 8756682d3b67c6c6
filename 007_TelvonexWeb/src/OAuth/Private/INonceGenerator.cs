/*
 * Supplies the oauth_nonce value, which SigningService requests once per signed request.
 */
namespace Telvonex.Web.OAuth.Private
{
    internal interface INonceGenerator
    {
        string GenerateNonce();
    }
}
