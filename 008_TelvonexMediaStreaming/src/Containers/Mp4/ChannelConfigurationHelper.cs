/*
 * Turns a channel configuration value into a channel count and throws a MediaException on any
 * value not listed.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4
{
    internal static class ChannelConfigurationHelper
    {
        public static byte GetNumberOfChannels(this ChannelConfiguration channelConfiguration)
        {
            switch (channelConfiguration)
            {
                case ChannelConfiguration.DefinedInAot:
                case ChannelConfiguration.OneChannel:
                case ChannelConfiguration.TwoChannels:
                case ChannelConfiguration.ThreeChannels:
                case ChannelConfiguration.FourChannels:
                case ChannelConfiguration.FiveChannels:
                case ChannelConfiguration.SixChannels:
                    // For these cases the enum value itself is returned as the count.
                    return (byte)channelConfiguration;
                // Eight channels maps to 8 explicitly rather than through its enum value.
                case ChannelConfiguration.EightChannels:
                    return 8;
                default:
                    throw new MediaException($"Unknown channel configuration: {channelConfiguration}");
            }
        }
    }
}
