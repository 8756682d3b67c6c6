/*
 * Supplies legacy firmware endpoint strings. Only the CGI path is a full URL passed through
 * OnHost. The other two start at "://" with no scheme, and the download one holds a {0}
 * placeholder.
 */
namespace Telvonex.Web.FirmwareLegacy.Private;

using System;

[Obsolete("Use the new Firmware API instead")]
internal class TelvonexFirmwareHosts : ITelvonexFirmwareHosts {
	public string BoxDescCgiHostPath {
		get { return WebService.TelvonexEndpoints.OnHost("https://www.vendor.example/techsup/thinwizard.php"); }
	}

	public string BoxDescOAuthHostPath {
		get { return "://www.vendor.example/core/ci/boxdesc_xml.php"; }
	}

	public string FirmwareDownloadOAuthHostPath {
		get { return "://www.vendor.example/core/ci/firmware.php?URL={0}"; }
	}
}
