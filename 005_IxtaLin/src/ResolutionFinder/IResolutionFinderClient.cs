using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;

namespace IxtaLin.ResolutionFinder
{
	/// <summary>
	/// The result is never null; an empty string means unresolved.
	/// </summary>
	public interface IResolutionFinderClient
	{
		/// <summary>
		/// Gets the privacy mask resolution of the device - works only if the device has a PTZ image.
		/// </summary>
		/// <param name="device">The BRANENOR device on which to invoke this command. Must not be null.</param>
		/// <param name="ct">Cancellation token.</param>
		/// <returns>Returns the resolution as a string in format (widthxheight) .. or "" if unresolveable.</returns>
		[NotNull]
		Task<string> GetPrivacyMaskResolutionAsync(BranenorDevice device, CancellationToken ct);
	}
}
