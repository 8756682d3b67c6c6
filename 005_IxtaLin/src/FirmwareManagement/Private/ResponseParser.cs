using Telvonex.Core;

namespace IxtaLin.FirmwareManagement.Private
{
    /// <summary>
    /// Response parser for firmware upgrade responses.
    /// <br/>
    /// Parses the raw responses into typed data.
    /// </summary>
    internal class ResponseParser : IResponseParser
    {
        /// <summary>
        /// Parse the response from the firmware upgrade command.
        /// </summary>
        /// <param name="result"></param>
        /// <returns>The firmware version of the device before the upgrade.</returns>
        public string ParseFirmwareUpgradeCommand(FirmwareManagementFirmwareVersion result)
        {
            // Throws if the device returned no data, because result is not checked for null.
            return result.FirmwareVersion;
        }
    }
}
