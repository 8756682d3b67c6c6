/*
 * CGI path, API version and method name for reading RAID status from the device.
 */
namespace IxtaLin.RaidManagement.Private
{
	internal static class BranenorRaidManagementApi
	{
		internal const string RaidCgiPath = "telvonex-cgi/disks/raid.cgi";

		internal const string ApiVersion = "1.0";

		internal const string GetStatusMethod = "getStatus";
	}
}
