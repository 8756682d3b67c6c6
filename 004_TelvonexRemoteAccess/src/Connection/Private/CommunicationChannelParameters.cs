using Telvonex.RemoteAccess.Device;

namespace Telvonex.RemoteAccess.Connection.Private
{
	/// <summary>
	/// Immutable pairing of a device with the data channel chosen for it, either peer-to-peer or
	/// relay.
	/// </summary>
	internal class CommunicationChannelParameters
	{

		/// <summary>
		/// Initializes a new instance of the <see cref="CommunicationChannelParameters" /> class.
		/// </summary>
		/// <param name="deviceSerialNumber">The device serial number.</param>
		/// <param name="dataChannel">The data channel.</param>
		public CommunicationChannelParameters(DeviceSerialNumber deviceSerialNumber, IDataChannel dataChannel)
		{
			// Neither value is checked for null here.
			this.DeviceSerialNumber = deviceSerialNumber;
			this.DataChannel = dataChannel;
		}

		/// <summary>
		/// Gets the device serial number.
		/// </summary>
		/// <value>
		/// The device serial number.
		/// </value>
		public DeviceSerialNumber DeviceSerialNumber { get; private set; }

		/// <summary>
		/// Gets the data channel.
		/// </summary>
		/// <value>
		/// The data channel.
		/// </value>
		public IDataChannel DataChannel { get; private set; }
	}
}
