using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.UPnP
{
	/// <summary>
	/// Wraps the BRANENOR 3 API for UPnP service.
	/// This interface is experimental and might change.
	/// </summary>
	public interface IUPnPClient
	{
		/// <summary>
		/// Gets the UPnP server configuration. Empty strings on error, note that the default SSDP version
		/// (using 1.1) will not appear in the final (joined) config-string.
		/// </summary>
		Task<UPnPConfiguration> GetUPnPInfoAsync(BranenorDevice device, CancellationToken ct);

		/// <summary>
		/// Sets the configuration of the UPnP server on a device.
		/// </summary>
		/// <exception cref="BranenorUPnPException">When the call fails for some other reason than wrong responseformat.</exception>
		/// <exception cref="BranenorServiceNotAvailableException">When the device does not have the UPnP service.</exception>
		/// <exception cref="BranenorAuthenticationException">When the credentials are wrong.</exception>
		Task SetUPnPConfigurationAsync(BranenorDevice device, UPnPConfiguration configuration, CancellationToken ct);

		/// <summary>
		/// Gets all versions of the interface supported by the device.
		/// </summary>
		/// <exception cref="BranenorUPnPException">When the call fails for some other reason than wrong responseformat.</exception>
		/// <exception cref="BranenorServiceNotAvailableException">When the device does not have the UPnP API.</exception>
		/// <exception cref="BranenorAuthenticationException">When the credentials are wrong.</exception>
		Task<IReadOnlyList<string>> GetSupportedVersionsAsync(BranenorDevice device, CancellationToken ct);
	}
}
