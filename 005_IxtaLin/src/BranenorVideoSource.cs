using System;
using System.Net;
using Telvonex.Core.Contracts;

namespace IxtaLin
{
	/// <summary>
	/// Represents a Branenor video source.
	/// </summary>
	public class BranenorVideoSource : BranenorDevice
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BranenorVideoSource"/> class.
		/// </summary>
		/// <param name="address">The IP address of the device.</param>
		/// <param name="port">The port to use when communicating with the device. The port must be greater than 0 but less than 65536.</param>
		/// <param name="credentials">The credentials to use when communicating with the device.</param>
		/// <param name="videoSourceIndex">The 0 based video source index. Must not be negative.</param>
		/// <param name="securityMode">The security mode to use when communicating with the device.</param>
		/// <param name="proxyAddress">The proxy address to use when communicating with the device. If null, the proxy won't be used.</param>
		/// <exception cref="ArgumentNullException">If <paramref name="address" /> is <see langword="null" />.</exception>
		/// <exception cref="ArgumentOutOfRangeException">If <paramref name="port" /> is not within the range of 0 and 65536.</exception>
		/// <exception cref="ArgumentNullException">If <paramref name="credentials" /> is <see langword="null" />.</exception>
		/// <exception cref="ArgumentOutOfRangeException">If <paramref name="videoSourceIndex"/> is below 0.</exception>
		public BranenorVideoSource(string address, int port, NetworkCredential credentials, int videoSourceIndex, BranenorSecurityMode securityMode, string networkInterfaceId = null, string proxyAddress = null) :
			base(address, port, credentials, securityMode, networkInterfaceId, proxyAddress)
		{
			// This runs after the base constructor, so address, port and credentials errors are
			// reported first.
			Parameter.Requires(videoSourceIndex >= 0, "Invalid video source index: {0}", videoSourceIndex);

			// The index stays zero-based here; the request builders add 1 when they send it as
			// "camera".
			VideoSourceIndex = videoSourceIndex;
		}

		/// <summary>
		/// Gets the index of the video source (channel).
		/// </summary>
		public int VideoSourceIndex { get; private set; }
	}
}
