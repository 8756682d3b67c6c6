/*
 * Maps a nullable configuration mode to its lowercase wire string: null stays null, Static gives
 * "static" and Dhcp gives "dhcp".
 */
namespace IxtaLin.NetworkSettings.Types
{
    internal static class IpAddressConfigurationModeTypeExtensions
    {
        public static string ToValue(this IpAddressConfigurationModeType? value)
        {
            if (value.HasValue)
            {
                switch (value.Value)
                {
                    case IpAddressConfigurationModeType.Static:
                        return "static";

                    case IpAddressConfigurationModeType.Dhcp:
                        return "dhcp";

                    // Reached only by a numeric value cast to the enum that has no named member,
                    // for example (IpAddressConfigurationModeType)7.
                    default:
                        throw new BranenorException("Invalid IpAddressConfigurationModeType.");
                }
            }

            return null;
        }
    }
}
