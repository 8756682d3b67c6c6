/*
 * Names the WLAN station test error codes, numbered 5000 to 5003.
 */
namespace IxtaLin.NetworkSettings.Private.ErrorCodes
{
    internal enum TestWlanStationSettingsErrorCode
    {
        NoDeviceFound = 5000,
        InvalidDeviceSupplied = 5001,
        NotValidIp = 5002,
        StationIpAndDeviceIpAreNotInTheSameSubnet = 5003
    }
}
