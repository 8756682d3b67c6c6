/*
 * Gives a channel type's display name, its short type name without namespace; the generic overload
 * forwards typeof(TChannel).
 */
namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Channel;

internal static class ChannelTypeHelper
{
    public static string GetDisplayStringForChannelType<TChannel>() where TChannel : IChannel
    {
        return GetDisplayStringForChannelType(typeof(TChannel));
    }

    public static string GetDisplayStringForChannelType(Type channelType)
    {
        return channelType.Name;
    }
}
