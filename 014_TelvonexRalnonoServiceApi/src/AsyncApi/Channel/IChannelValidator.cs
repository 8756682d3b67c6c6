namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Channel;

/// <summary>
/// Checks a channel type's address and parameter attributes.
/// </summary>
internal interface IChannelValidator
{
    /// <summary>
    ///     Checks if <see cref="ChannelAddressAttribute" /> and <see cref="ChannelParameterAttribute" /> are defined properly.
    /// </summary>
    void ValidateChannel(Type channelType);
}
