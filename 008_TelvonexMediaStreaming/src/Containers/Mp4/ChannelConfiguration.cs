/*
 * Channel configuration codes from 0; DefinedInAot aliases 0, and EightChannels, unassigned, is 7.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4
{
    internal enum ChannelConfiguration
    {
        DefinedInAotSpecificConfig,
        OneChannel,
        TwoChannels,
        ThreeChannels,
        FourChannels,
        FiveChannels,
        SixChannels,
        EightChannels,
        DefinedInAot = DefinedInAotSpecificConfig
    }
}
