/*
 * CGI path, action parameter name and privacy mask action value for the resolution finder request.
 */
using JetBrains.Annotations;

namespace IxtaLin.ResolutionFinder.Private
{
	internal static class ResFinderApi
	{
		internal const string ResFinderCgiPath = "telvonex-cgi/res_finder.cgi";
		internal const string Action = "action";
		internal const string PrivacyMaskResolution = "privacy_mask_resolution";
	}
}
