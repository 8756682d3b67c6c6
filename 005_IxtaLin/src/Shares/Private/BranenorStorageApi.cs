/*
 * Network share CGI paths, one for each operation, plus the query parameter names and fixed values
 * those requests take.
 */
namespace IxtaLin.Shares.Private
{
	internal static class BranenorStorageApi
	{
		/// <summary>
		/// The share response parser reads a job id from the test response, and the job client
		/// polls until that job is finished; the id travels in the jobid parameter.
		/// </summary>
		internal const string GetJobProgressCgiPath = "telvonex-cgi/disks/networkshare/job.cgi";

		internal const string ListNetworkSharesCgiPath = "telvonex-cgi/disks/networkshare/list.cgi";

		internal const string AddNetworkShareCgiPath = "telvonex-cgi/disks/networkshare/add.cgi";

		internal const string TestNetworkShareCgiPath = "telvonex-cgi/disks/networkshare/test.cgi";

		internal const string ModifyNetworkShareCgiPath = "telvonex-cgi/disks/networkshare/modify.cgi";

		internal const string RemoveNetworkShareCgiPath = "telvonex-cgi/disks/networkshare/remove.cgi";

		internal const string BindNetworkShareCgiPath = "telvonex-cgi/disks/networkshare/bind.cgi";

		internal const string UnbindNetworkShareCgiPath = "telvonex-cgi/disks/networkshare/unbind.cgi";

		internal const string JobIdParameter = "jobid";

		internal const string NiceNameParameter = "nicename";

		internal const string AddressParameter = "address";

		internal const string ShareParameter = "share";

		internal const string ShareIdParameter = "shareid";

		internal const string UserNameParameter = "user";

		internal const string PasswordParameter = "pass";

		/// <summary>
		/// Bind requests carry this parameter. The bind builder's autoMount flag defaults to false,
		/// which matches the NoAutomaticMount value.
		/// </summary>
		internal const string AutomaticMountParameter = "automaticmount";

		internal const string AllNetworkShares = "All";

		internal const string NoAutomaticMount = "no";
	}
}
