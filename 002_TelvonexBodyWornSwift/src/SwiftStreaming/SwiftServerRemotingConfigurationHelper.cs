/*
 * Process-wide static values that the remoting configuration service reads when it builds its
 * settings.
 */
namespace Telvonex.BodyWorn.Swift.SwiftStreaming
{
    internal class SwiftServerRemotingConfigurationHelper
    {
        public static string ServerFriendlyName { get; set; }

        public static string IpAddress { get; set; }
    }
}
