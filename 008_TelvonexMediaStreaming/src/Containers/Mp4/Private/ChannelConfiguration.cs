namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

/// <summary>
/// Value 7 means eight channels, so the enum number is not the channel count.
/// </summary>
internal enum ChannelConfiguration
{
    DefinedInAotSpecificConfig = 0, // Description defined in AOT Specific Config
    OneChannel = 1,
    TwoChannels = 2,
    ThreeChannels = 3,
    FourChannels = 4,
    FiveChannels = 5,
    SixChannels = 6,
    EightChannels = 7
}
