using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;

namespace IxtaLin.SirenAndLight
{
	/// <summary>
	/// Represents SirenAndLight BRANENOR API that is supported on A1001, A1210, A8207-VE/VE Mk II and A8004-VE.
	/// </summary>
	[PublicAPI]
	public interface ISirenAndLightClient
	{
		/// <remarks>
		/// This is for demo/debug, as we only support 'profile1' in our applications.
		/// </remarks>
		Task<IReadOnlyList<string>> GetProfilesAsync(BranenorDevice device, CancellationToken ct);

		/// <summary>
		/// A profile name is required; it is sent in the start request.
		/// </summary>
		Task StartProfileAsync(BranenorDevice device, [NotNull] string profile, CancellationToken ct);

		Task StopProfileAsync(BranenorDevice device, string profile, CancellationToken ct);
	}
}
