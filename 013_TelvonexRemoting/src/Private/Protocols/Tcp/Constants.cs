/*
 * Holds one string: a User-Agent header line built from the bare namespace names and ending in .N.
 */
namespace Telvonex.Remoting.Private.Protocols.Tcp
{
    internal static class Constants
    {
        public static readonly string NegotiateUserAgentAuthenticationHeader = $"User-Agent: {nameof(Telvonex)}.{nameof(Remoting)}.N";
    }
}
