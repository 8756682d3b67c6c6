/*
 * Abstraction for mapping a signal-server response into device signal channel info.
 */
namespace Telvonex.Web.DeviceSignalChannel.Private
{
    internal interface IDeviceSignalChannelConverter
    {
        DeviceSignalChannelInfo Convert(SignalServerResponse response);
    }
}
