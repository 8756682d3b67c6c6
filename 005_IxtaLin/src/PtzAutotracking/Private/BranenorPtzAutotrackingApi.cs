namespace IxtaLin.PtzAutotracking.Private
{
	/// <summary>
	/// The v2 and v3 endpoints use different paths; the v2 one is under /local.
	/// </summary>
	internal static class BranenorPtzAutotrackingApi
	{
		internal const string PtzAutotrackingV2CgiPath = "/local/telvonex-ptz-autotracking/settings.fcgi";

		internal const string PtzAutotrackingV3CgiPath = "/telvonex-cgi/ptz-autotracking/admin.cgi";

		internal const string ApiVersion = "1.0";

		/// <summary>
		/// Sets the autotracking target using the id given from the metadata channel.
		/// </summary>
		internal const string SetAutotrackingTargetMethod = "setAutotrackingTarget";
	}
}
