/*
 * Holds process-wide static switches, all false until set, which any code can change.
 */
namespace Telvonex.Remoting.Common
{
    public static class DevelopmentFeatures
    {
        public static bool EnableKerberos { get; set; } = false;
        public static bool CACertificatePinning { get; set; } = false;
        public static bool EnableDeserializationWhitelist { get; set; }
    }
}
