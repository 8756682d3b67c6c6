/*
 * Lists device operation outcomes; Unknown is zero, the default value.
 */
namespace IxtaLin.Nvr.Storage
{
    public enum NvrDeviceResult
    {
        Unknown = 0,
        Success = 1,
        MaximumNumberOfDevices = 2,
        InvalidMac = 3,
        ServicesConnected = 4
    }
}
