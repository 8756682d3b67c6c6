/*
 * Names the firmware management CGI path, its API version and the method names that select
 * upgrade, commit, status, rollback or purge.
 */
namespace IxtaLin.FirmwareManagement.Private
{
    internal class FirmwareManagementApi
    {
        internal const string CgiPath = "telvonex-cgi/admin/firmwaremanagement.cgi";
        internal const string ApiVersion = "1.0";

        internal const string FirmwareUpgradeMethod = "upgrade";
        internal const string FirmwareCommitMethod = "commit";
        internal const string FirmwareStatusMethod = "status";
        internal const string FirmwareRollbackMethod = "rollback";
        internal const string FirmwarePurgeMethod = "purge";
    }
}
