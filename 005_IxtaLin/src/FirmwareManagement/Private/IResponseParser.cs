/*
 * Declares extraction of an upgrade command string from a firmware version result.
 */
namespace IxtaLin.FirmwareManagement.Private
{
    internal interface IResponseParser
    {
        string ParseFirmwareUpgradeCommand(FirmwareManagementFirmwareVersion result);
    }
}
