/*
 * Pairs a firmware version with its download path for the legacy API. Both must be non-blank, but
 * an unparsable version is still accepted and only shows as IsValidVersion false.
 */
namespace Telvonex.Web.FirmwareLegacy;

using System;
using Telvonex.Core.Contracts;

[Obsolete("Use the new Firmware API instead")]
public class FirmwareInfo {
	public FirmwareInfo(string version, string firmwarePath) {
		Parameter.RequiresNotNullOrWhiteSpace(version);
		Parameter.RequiresNotNullOrWhiteSpace(firmwarePath);

		this.Version = new FirmwareVersion(version);
		this.DownloadFirmwarePath = firmwarePath;
	}

	public FirmwareVersion Version { get; private set; }
	public string DownloadFirmwarePath { get; private set; }
}
