/*
 * Reports whether the upgrade reply contains the erasing-old-file-system text anywhere, ignoring
 * case.
 */
using System;

namespace IxtaLin.FirmwareUpgrade.Private
{
    internal class ResponseParser : IResponseParser
    {
        public bool ParseFirmwareUpgradeResponse(string response) =>
            response.IndexOf(BranenorFirmwareUpgradeApi.UpgradeErasingOldFileSystem, StringComparison.OrdinalIgnoreCase)
            != -1;
    }
}
