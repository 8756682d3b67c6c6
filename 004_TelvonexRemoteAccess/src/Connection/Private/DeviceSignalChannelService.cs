using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.RemoteAccess.Device;
using Telvonex.Web;
using DeviceSignalChannelDataType = Telvonex.Web.DeviceSignalChannel.DeviceSignalChannelInfo;

namespace Telvonex.RemoteAccess.Connection.Private
{
    /// <summary>
    /// Client for getting device signal channel information from the device signal channel service.
    /// </summary>
    internal class DeviceSignalChannelService : IDeviceSignalChannelService
    {
        /// <summary>
        /// This is the web service client interface, not the IDeviceSignalChannelService this class
        /// implements.
        /// </summary>
        private readonly Web.DeviceSignalChannel.IDeviceSignalChannelService deviceSignalChannelService;

        /// <summary>
        /// Creates an new <see cref="DeviceSignalChannelService"/>.
        /// </summary>
        /// <param name="deviceSignalChannelService">The device signal channel service.</param>
        public DeviceSignalChannelService(Web.DeviceSignalChannel.IDeviceSignalChannelService deviceSignalChannelService)
        {
            this.deviceSignalChannelService = deviceSignalChannelService;
        }

        /// <summary>
        /// Gets a <see cref="DeviceSignalChannelInfo"/> from a device signal channel service.
        /// </summary>
        /// <param name="serialNumber">The device serial number to get <see cref="DeviceSignalChannelInfo"/> information on.</param>
        /// <param name="credentials">WebServiceCredentials to use for webservice calls.</param>
        /// <param name="ct">A <see cref="CancellationToken"/> to cancel the operation</param>
        /// <returns>An <see cref="DeviceSignalChannelInfo"/> with <see cref="DeviceSignalChannelInfo"/>.</returns>
        public async Task<DeviceSignalChannelInfo> GetDeviceSignalChannelInfoAsync(
            DeviceSerialNumber serialNumber, WebServiceCredentials credentials, CancellationToken ct)
        {
            try
            {
                // The serial number goes to the web service as its string form, together with the
                // application certificate and token credentials.
                return ConvertToDeviceSignalChannelData(
                    await deviceSignalChannelService.GetDeviceSignalChannelAsync(
                        new Web.DeviceSignalChannel.DeviceSerialNumber(serialNumber.ToString()), credentials.Certificate,
                        credentials.TokenCredentials, ct));
            }
            catch (TelvonexWebException e)
            {
                // Only TelvonexWebException is wrapped here; any other exception from the web call
                // passes through unchanged.
                throw new RemoteAccessException($"Could not get device signal channel for: {serialNumber} Error:{e.Message}", e);
            }
        }

        private static DeviceSignalChannelInfo ConvertToDeviceSignalChannelData(DeviceSignalChannelDataType signalChannelInfo)
        {
            // This maps field for field without checking, so null values from the service reach
            // DeviceSignalChannelInfo unchanged.
            return new DeviceSignalChannelInfo(signalChannelInfo.UserName, signalChannelInfo.Password, signalChannelInfo.SignalServerEndpoint, signalChannelInfo.SignalChannelEndpoint);
        }
    }
}
