/*
 * Constant string keys for credentials, pre-authentication, proxy, HTTPS validation service and a
 * PTZ flag, each equal to its field name.
 */
namespace IxtaLin.Common.Net.Private
{
    internal static class BranenorHttpRequestOptionsKeys
    {
        public const string Credentials = "Credentials";
        public const string PreAuthenticate = "PreAuthenticate";
        public const string Proxy = "Proxy";
        public const string HttpsValidationService = "HttpsValidationService";
        public const string IsPtz = "IsPtz";
    }
}
