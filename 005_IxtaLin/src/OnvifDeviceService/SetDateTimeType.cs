/*
 * Gives the time source, set manually or from NTP; Manual is zero, the default.
 */
namespace IxtaLin.OnvifDeviceService;

public enum SetDateTimeType
{
    Manual,
    Ntp,
}
