/*
 * Immutable record of one firmware release from the firmware API: id, target hardware ids,
 * version, download path, track, hash, latest flag and release notes path, all set once by a
 * constructor that validates nothing.
 */
namespace Telvonex.Web.Firmware;

using System.Collections.Generic;

public class FirmwareInfo {
	public FirmwareInfo(
		int id,
		IReadOnlyList<string> hardwareIds,
		string version,
		string path,
		string track,
		string hash,
		bool isLatest,
		string releaseNotesPath
	) {
		Id = id;
		HardwareIds = hardwareIds;
		Version = version;
		Path = path;
		Track = track;
		Hash = hash;
		IsLatest = isLatest;
		ReleaseNotesPath = releaseNotesPath;
	}

	public int Id { get; }

	public IReadOnlyList<string> HardwareIds { get; }
	public string Version { get; }
	public string Path { get; }
	public string Track { get; }
	public string Hash { get; }
	public bool IsLatest { get; }

	public string ReleaseNotesPath { get; }
}
