using System;
using System.Globalization;
using System.Net;
using IxtaLin.Cgi.Private;
using IxtaLin.Common.Net;
using IxtaLin.BranenorRequestPolicy;
using IxtaLin.BranenorRequestPolicy.Private;
using Telvonex.Core.Threading;
using Telvonex.Core.Contracts;

namespace IxtaLin
{
	/// <summary>
	/// Represents a Branenor device.
	/// </summary>
	public class BranenorDevice
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BranenorDevice"/> class.
		/// </summary>
		/// <param name="address">The device address.</param>
		/// <param name="port">The port to use when communicating with the device. The port must be greater than 0 but less than 65536.</param>
		/// <param name="credentials">The credentials to use when communicating with the device. This may be updated if adding and/or authenticating user is
		/// required.</param>
		/// <param name="securityMode">The security mode to use when communicating with the device. This may be updated if device requires a more secure
		/// connection.</param>
		/// <param name="proxyAddress">The proxy address to use when communicating with the device. If this is set to null, proxy won't be used.</param>
		/// <exception cref="ArgumentNullException">If <paramref name="address" /> is <see langword="null" />.</exception>
		/// <exception cref="ArgumentOutOfRangeException">If <paramref name="port" /> is not within the range of 0 and 65536.</exception>
		/// <exception cref="ArgumentNullException">If <paramref name="credentials" /> is <see langword="null" />.</exception>
		public BranenorDevice(string address, int port, NetworkCredential credentials, BranenorSecurityMode securityMode, string networkInterfaceId = null, string proxyAddress = null)
		{
			// Null, empty and whitespace-only addresses are all rejected before any field is set.
			Parameter.RequiresNotNullOrWhiteSpace(address, nameof(address));
			// Valid ports are 1 to 65535, so a port of 0 is rejected as well.
			Parameter.Requires(port > 0, "port must be greater than 0 but was {0}", port);
			// 65536 and above cannot be used as a TCP port.
			Parameter.Requires(port < 65536, "port must be less than 65536 but was {0}", port);
			// The networkInterfaceId and proxyAddress arguments are not checked; null is allowed
			// for both.
			Parameter.RequiresNotNull(credentials, nameof(credentials));

			// All properties are set only here, so an instance never changes after it is built.
			Address = address;
			Port = port;
			Credentials = credentials;
			SecurityMode = securityMode;
			NetworkInterfaceId = networkInterfaceId;
			ProxyAddress = proxyAddress;
		}

		/// <summary>
		/// Gets the address to the Branenor device.
		/// </summary>
		public string Address { get; }

		/// <summary>
		/// Gets the port used to communicate with Branenor device.
		/// </summary>
		public int Port { get; }
		
		/// <summary>
		/// Gets the credentials used to communicate with Branenor device.
		/// </summary>
		public NetworkCredential Credentials { get; }

		/// <summary>
		/// Gets the security mode used to communicate with Branenor device.
		/// </summary>
		public BranenorSecurityMode SecurityMode { get; }

		/// <summary>
		/// Gets the network interface id that should be used when communicating with the Branenor device.
		/// </summary>
		public string NetworkInterfaceId { get; }

		/// <summary>
		/// Gets the proxy address that should be used when communicating with the Branenor device.
		/// If null, the proxy won't be used.
		/// </summary>
		public string ProxyAddress { get; }

		/// <summary>
		/// Returns a string that represents the current BranenorDevice.
		/// </summary>
		/// <returns>A string that represents the current object.</returns>
		public override string ToString()
		{
			// The prefix comes only from the security mode; other modes give an empty prefix.
			string mode = SecurityMode == BranenorSecurityMode.HttpsBasic ? "(S)" :
					SecurityMode == BranenorSecurityMode.HttpDigest ? "(D)" : "";

			// Invariant culture keeps the port free of digit grouping, e.g. "(S)cam.local:443".
			return string.Format(CultureInfo.InvariantCulture, "{0}{1}:{2}", mode, Address, Port);
		}
	}
}
