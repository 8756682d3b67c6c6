/*
 * Siren and light strings: the CGI path, written with a leading slash, API version 1.0, and the
 * method names for listing, starting and stopping profiles.
 */
using JetBrains.Annotations;

namespace IxtaLin.SirenAndLight.Private
{
	[PublicAPI]
	internal static class SirenAndLightApi
	{
		internal const string SirenAndLightCgiPath        = "/telvonex-cgi/siren_and_light.cgi";
		internal const string ApiVersion                  = "1.0";
		internal const string GetSirenAndLightProfiles    = "getProfiles";
		internal const string StartSirenAndLightMethod    = "start";
		internal const string StopSirenAndLightMethod     = "stop";
	}
}
