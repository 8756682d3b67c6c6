/*
 * Reads the transport and the authentication scheme out of a security mode, with each check naming
 * its matching modes explicitly.
 */
namespace IxtaLin.Common.Net
{
    internal static class SecurityModeHelper
    {
        public static bool IsHttps(BranenorSecurityMode securityMode)
        {
            // Modes not listed here count as plain HTTP.
            return securityMode == BranenorSecurityMode.HttpsDigest ||
                   securityMode == BranenorSecurityMode.HttpsBasic;
        }

        public static bool IsDigest(BranenorSecurityMode securityMode)
        {
            // HttpsBasic gives false here.
            return securityMode == BranenorSecurityMode.HttpDigest ||
                   securityMode == BranenorSecurityMode.HttpsDigest;
        }
    }
}
