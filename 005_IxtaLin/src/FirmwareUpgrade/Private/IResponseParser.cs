/*
 * Declares turning the upgrade response text into a bool result.
 */
namespace IxtaLin.FirmwareUpgrade.Private
{
    internal interface IResponseParser
    {
        bool ParseFirmwareUpgradeResponse(string response);
    }
}
