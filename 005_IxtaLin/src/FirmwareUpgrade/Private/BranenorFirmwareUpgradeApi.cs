/*
 * Holds the firmware upgrade CGI path, the type parameter name and its two values, and the reply
 * text that ResponseParser searches for.
 */
namespace IxtaLin.FirmwareUpgrade.Private
{
    internal class BranenorFirmwareUpgradeApi
    {
        internal const string FirmwareUpgradeCgiPath = "/telvonex-cgi/admin/firmwareupgrade.cgi";

        internal const string UpgradeType = "type";

        internal const string NormalUpgrade = "normal";

        internal const string FactoryDefaultUpgrade = "factorydefault";

        internal const string UpgradeErasingOldFileSystem = "ERASING OLD FILE SYSTEM";
    }
}
