using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

/// <summary>
/// Determines the number of channels in an audio sample.
/// </summary>
internal static class ChannelConfigurationHelper
{
    /// <summary>
    /// Gets the number of channels relative to the optionally supplied channel configurations.
    /// </summary>
    /// <param name="channelConfiguration">Channel configurations from which there this methods gets the number of channels in an audio sample.</param>
    /// <returns>Number of audio sample channels.</returns>
    public static byte GetNumberOfChannels(this ChannelConfiguration channelConfiguration)
    {
        switch (channelConfiguration)
        {
            // The default value and the configurations up to five-plus-LFE map straight to their
            // numeric value. Eight channels is the only case whose count differs from its enum
            // value.
            case default(ChannelConfiguration):
            case ChannelConfiguration.OneChannel:
            case ChannelConfiguration.TwoChannels:
            case ChannelConfiguration.ThreeChannels:
            case ChannelConfiguration.FourChannels:
            case ChannelConfiguration.FiveChannels:
            case ChannelConfiguration.SixChannels:
                return (byte)channelConfiguration;
            case ChannelConfiguration.EightChannels:
                return 8;
            // Any value without a case throws, so adding an enum member needs a case here as well.
            default:
                throw new GeneralMediaException($"Unknown channel configuration: {channelConfiguration}");
        }
    }
}
