using Newtonsoft.Json;

namespace IxtaLin.UPnP
{
	/// <summary>
	/// Represents the UPnP configuration held by a <see cref="BranenorDevice"/>.
	/// </summary>
	public class UPnPConfiguration
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UPnPConfiguration"/> class.
		/// </summary>
		public UPnPConfiguration()
		{
			// New instances default to enabled, so serialising one without setting Enabled sends
			// true.
			Enabled = true;
		}

		/// <summary>
		/// Gets if UPNP is enabled on the <see cref="BranenorDevice"/>.
		/// </summary>
		/// <value>True is enabled, False if not.</value>
		[JsonProperty("enabled")]
		public bool Enabled { get; set; }

		/// <summary>
		/// Gets or sets the device friendly name.
		/// </summary>
		/// <value>The device friendly name.</value>
		[JsonProperty("friendlyName")]
		public string FriendlyName { get; set; }
	}
}
