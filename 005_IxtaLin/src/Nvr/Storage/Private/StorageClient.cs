namespace IxtaLin.Nvr.Storage.Private
{
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using IxtaLin.Cgi;

    /// <summary>
    /// Client that handles NVR related  signalling for creating, deleting and updating NVR shares/storage and devices.
    /// </summary>
    internal class StorageClient : IStorageClient
    {
        /// <summary>
        /// Supplies the transport. This class only builds parameters and hands the replies to
        /// StorageResponseParser.
        /// </summary>
        private readonly ICgiClient cgiClient;

        /// <summary>
        /// Initializes a new instance of the <see cref="StorageClient"/> class.
        /// </summary>
        /// <param name="cgiClient">The ICgiClient that is responsible for transport.</param>
        public StorageClient(ICgiClient cgiClient)
        {
            this.cgiClient = cgiClient;
        }

        /// <summary>
        /// Creates a new storage device. This requires an existing volume with ID being configured in the NVR. This method uses http to make the request.
        /// </summary>
        /// <param name="device">The branenor device object where the media stream resides.</param>
        /// <param name="mac">Mac address of the device</param>
        /// <param name="description">Description of the device</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>The result of the operation <seealso cref="NvrDeviceResult"/> .</returns>
        /// <exception cref="BranenorException">Thrown when the request to device fails.</exception>
        /// <exception cref="BranenorProtocolException">Thrown when there is problem parsing the response.</exception>
        /// <exception cref="BranenorAuthenticationException">Thrown when authentication fails.</exception>
        public async Task<NvrDeviceResult> CreateStorageDeviceAsync(BranenorDevice device, string mac, string description, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            // Mac must not be null but may be empty here. Delete and the share calls are stricter
            // and reject whitespace.
            Parameter.RequiresNotNull(mac);
            // Null is rejected, but an empty or whitespace description is allowed and simply left
            // out by the request builder.
            Parameter.RequiresNotNull(description);
            Log.Info($"NVR: Creating NVR storage device {mac} on {device}");
            return StorageResponseParser.ParseGeneralDeviceResponse(await this.cgiClient.GetStringAsync(device, StorageConstants.CreateDeviceCgiPath, StorageRequestBuilder.CreateAddOrUpdateDeviceCgiParameters(mac, description), ct));
        }

        /// <summary>
        /// Updates existing storage device. This does not create an missing shares. This uses http to perform the request.
        /// </summary>
        /// <param name="device">The branenor device where the media stream resides.</param>
        /// <param name="mac">Mac address of the device</param>
        /// <param name="description">The new description of the device</param>
        /// <param name="ct">The cancellation token</param>
        /// <returns>The result of the operation <seealso cref="NvrDeviceResult"/> .</returns>
        /// <exception cref="BranenorException">Thrown when the request to device fails.</exception>
        /// <exception cref="BranenorProtocolException">Thrown when there is problem parsing the response.</exception>
        /// <exception cref="BranenorAuthenticationException">Thrown when authentication fails.</exception>
        public async Task<NvrDeviceResult> UpdateStorageDeviceAsync(BranenorDevice device, string mac, string description, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(mac);
            Parameter.RequiresNotNull(description);
            Log.Info($"NVR: Updating NVR storage device {mac} on {device}");
            // Uses the same parameter set as create, including enabled=yes, so an update also
            // re-enables the device.
            return StorageResponseParser.ParseGeneralDeviceResponse(await this.cgiClient.GetStringAsync(device, StorageConstants.UpdateDeviceCgiPath, StorageRequestBuilder.CreateAddOrUpdateDeviceCgiParameters(mac, description), ct));
        }

        /// <summary>
        /// Creates a tunnel device "Telvonex-device". If the address is not set, make shure NVR has automatic device discovery enabled. If the username and password is not set, use the http methods in IxtaLin.Producer.Private.TelvonexMediaConfigurationClient.cs AddUserAsync method to add correct privilege "Viewer. This uses http to perform the request.
        /// </summary>
        /// <param name="device">The branenor device where the media stream resides.</param>
        /// <param name="mac">Mac address of the device</param>
        /// <param name="description">Description of the device</param>
        /// <param name="userName">Username for the device</param>
        /// <param name="password">Password for the device</param>
        /// <param name="cameraAddress">IP-address of the device</param>
        /// <param name="ct">The cancellation token</param>
        /// <returns>The result of the operation <seealso cref="NvrDeviceResult"/> .</returns>
        /// <exception cref="BranenorException">Thrown when the request to device fails.</exception>
        /// <exception cref="BranenorProtocolException">Thrown when there is problem parsing the response.</exception>
        /// <exception cref="BranenorAuthenticationException">Thrown when authentication fails.</exception>
        public async Task<NvrDeviceResult> CreateTunnelDeviceAsync(BranenorDevice device, string mac, string description, string userName, string password, string cameraAddress, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(mac);
            Parameter.RequiresNotNull(description);
            // Create needs all three values. The builder leaves out username and password unless
            // both are present, so requiring both here makes sure they are always sent.
            Parameter.RequiresNotNullOrWhiteSpace(userName);
            Parameter.RequiresNotNullOrWhiteSpace(password);
            Parameter.RequiresNotNullOrWhiteSpace(cameraAddress);
            var parameters = StorageRequestBuilder.CreateAddOrUpdateTunnelDeviceCgiParameters(mac, description, userName, password, cameraAddress);
            // Posts to the same create path as storage devices. The tunnel device differs only by
            // its extra address and credential parameters.
            return StorageResponseParser.ParseGeneralDeviceResponse(await this.cgiClient.GetStringAsync(device, StorageConstants.CreateDeviceCgiPath, parameters, ct));
        }

        /// <summary>
        /// Updates existing tunnel device. This cannot be used for storage devices. This uses http to perform the request.
        /// </summary>
        /// <param name="device">The branenor device where the media stream resides.</param>
        /// <param name="mac">Mac address of the device</param>
        /// <param name="description">Description of the device</param>
        /// <param name="userName">Username for the device</param>
        /// <param name="password">Password for the device</param>
        /// <param name="cameraAddress">IP-address of the device</param>
        /// <param name="ct">The cancellation token</param>
        /// <returns>The result of the operation <seealso cref="NvrDeviceResult"/> .</returns>
        /// <exception cref="BranenorException">Thrown when the request to device fails.</exception>
        /// <exception cref="BranenorProtocolException">Thrown when there is problem parsing the response.</exception>
        /// <exception cref="BranenorAuthenticationException">Thrown when authentication fails.</exception>
        public async Task<NvrDeviceResult> UpdateTunnelDeviceAsync(BranenorDevice device, string mac, string description, string userName, string password, string cameraAddress, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(mac);
            // Credentials are required only when a new address is given. With no address, an
            // update may change the description alone and leave out the credentials.
            if (!string.IsNullOrWhiteSpace(cameraAddress))
            {
                Parameter.RequiresNotNullOrWhiteSpace(userName);
                Parameter.RequiresNotNullOrWhiteSpace(password);
            }

            // Description is not null-checked on this path. The builder treats null the same as
            // blank and leaves it out.
            var parameters = StorageRequestBuilder.CreateAddOrUpdateTunnelDeviceCgiParameters(mac, description, userName, password, cameraAddress);
            return StorageResponseParser.ParseGeneralDeviceResponse(await this.cgiClient.GetStringAsync(device, StorageConstants.UpdateDeviceCgiPath, parameters, ct));
        }

        /// <summary>
        /// Delete NVR storage device. This uses http to perform the request.
        /// </summary>
        /// <param name="device">The device on which to perform the request.</param>
        /// <param name="mac">Mac address of the device</param>
        /// <param name="ct">The cancellation token</param>
        /// <returns>The result of the operation <seealso cref="NvrDeviceResult"/> .</returns>
        /// <exception cref="BranenorException">Thrown when the request to device fails.</exception>
        /// <exception cref="BranenorProtocolException">Thrown when there is problem parsing the response.</exception>
        public async Task<NvrDeviceResult> DeleteStorageDeviceAsync(BranenorDevice device, string mac, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            // Stricter than create: whitespace is rejected, so a blank mac never reaches the
            // delete endpoint.
            Parameter.RequiresNotNullOrWhiteSpace(mac);
            Log.Info($"NVR: Deleting NVR storage device {mac} on {device}.");
            return StorageResponseParser.ParseGeneralDeviceResponse(await this.cgiClient.GetStringAsync(device, StorageConstants.DeleteDeviceCgiPath, StorageRequestBuilder.CreateDeleteDeviceCgiParameters(mac), ct));
        }

        /// <summary>
        /// List NVR storage devices. This uses http to perform the request.
        /// </summary>
        /// <param name="device">The device on which to perform the request.</param>
        /// <param name="ct">The cancellation token</param>
        /// <returns>List of all storage devices <seealso cref="NvrStorageDevice"/> .</returns>
        /// <exception cref="BranenorException">Thrown when the request to device fails.</exception>
        /// <exception cref="BranenorProtocolException">Thrown when there is problem parsing the response.</exception>
        /// <exception cref="BranenorAuthenticationException">Thrown when authentication fails.</exception>
        public async Task<IEnumerable<NvrStorageDevice>> ListStorageDevicesAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Log.Info($"NVR: Listing NVR storage devices on {device}.");
            // Sends no parameters and returns whatever the parser builds from the device list
            // reply.
            return StorageResponseParser.ParseListDeviceResponse(await this.cgiClient.GetStringAsync(device, StorageConstants.ListDevicesCgiPath, new NameValueCollection(), ct));
        }

        /// <summary>
        /// Adds network share for device. This uses http to make the request.
        /// </summary>
        /// <param name="device">The device on which to perform the request.</param>
        /// <param name="mac">Mac address of the device</param>
        /// <param name="description">Description of the device</param>
        /// <param name="password">Password for the device</param>
        /// <param name="quota">Quota in GB. </param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>The newly added share <seealso cref="NvrNetworkShare"/> .</returns>
        /// <exception cref="BranenorException">Thrown when the request to device fails.</exception>
        /// <exception cref="BranenorProtocolException">Thrown when there is problem parsing the response.</exception>
        /// <exception cref="BranenorAuthenticationException">Thrown when authentication fails.</exception>
        public async Task<NvrNetworkShare> AddShareAsync(BranenorDevice device, string mac, string description, string password, int quota, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNullOrWhiteSpace(mac);
            Parameter.RequiresNotNullOrWhiteSpace(description);
            // The quota is not range-checked and is sent as given, in GB. The password is passed
            // by name so it lands in the password slot and the username stays null.
            Parameter.RequiresNotNullOrWhiteSpace(password);
            Log.Info($"NVR: Creating network share for {mac} on {device}");
            return StorageResponseParser.ParseAddShareResponse(await this.cgiClient.GetStringAsync(device, StorageConstants.CreateShareCgiPath, StorageRequestBuilder.CreateAddOrUpdateShareCgiParameters(mac, quota, description, sharePassword: password), ct));
        }

        /// <summary>
        /// Update existing network share. This uses http to update the share.
        /// </summary>
        /// <param name="device">The device on which to perform the request.</param>
        /// <param name="mac">Mac address of the device</param>
        /// <param name="quota">(Optional) New quota for the share in GB.</param>
        /// <param name="description">(Optional) New description for the share.</param>
        /// <param name="userName">(Optional) New username for the share.</param>
        /// <param name="sharePassword">(Optional) New password for the share.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>True for update success.</returns>
        /// <exception cref="BranenorException">Thrown when the request to device fails.</exception>
        /// <exception cref="BranenorProtocolException">Thrown when there is problem parsing the response.</exception>
        /// <exception cref="BranenorAuthenticationException">Thrown when authentication fails.</exception>
        public async Task<bool> UpdateShareAsync(BranenorDevice device, string mac, CancellationToken ct, int? quota = null, string description = null, string userName = null, string sharePassword = null)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNullOrWhiteSpace(mac);
            Log.Info($"NVR: Updating network share for {mac} on {device}. ");
            // Only non-null optionals are sent. An empty string, unlike null, is still sent, so it
            // can clear a value.
            return StorageResponseParser.ParseGeneralShareResponse(await this.cgiClient.GetStringAsync(device, StorageConstants.UpdateShareCgiPath, StorageRequestBuilder.CreateAddOrUpdateShareCgiParameters(mac, quota, description, userName, sharePassword), ct));
        }

        /// <summary>
        /// Removes network share for device.
        /// </summary>
        /// <param name="device">The device on which to perform the request.</param>
        /// <param name="mac">Mac address of the device</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>True for remove success.</returns>
        public async Task<bool> RemoveShareAsync(BranenorDevice device, string mac, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNullOrWhiteSpace(mac);
            Log.Info($"NVR: Deleting network share {mac} on {device}.");
            // Removing a share needs only the mac, so the device delete builder is reused.
            return StorageResponseParser.ParseGeneralShareResponse(await this.cgiClient.GetStringAsync(device, StorageConstants.RemoveShareCgiPath, StorageRequestBuilder.CreateDeleteDeviceCgiParameters(mac), ct));
        }

        /// <summary>
        /// List listing network share in the device.
        /// </summary>
        /// <param name="device">The device on which to perform the request.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>A list of network shares <seealso cref="NvrListedNetworkShare"/> .</returns>
        public async Task<IReadOnlyList<NvrListedNetworkShare>> ListSharesAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Log.Info($"NVR: Listing network shares on {device}");
            // The share list endpoint takes no parameters.
            return StorageResponseParser.ParseListNetworkSharesResponse(await this.cgiClient.GetStringAsync(device, StorageConstants.ListShareCgiPath, new NameValueCollection(), ct));
        }
    }

    /// <summary>
    /// Contains constants used by BRANENOR HTTP API NVR storage.
    /// </summary>
    internal class StorageConstants
    {
        /// <summary>
        /// CGI path for Storage create device
        /// </summary>
        public const string CreateDeviceCgiPath = "telvonex-cgi/nvr/device/create.cgi";

        /// <summary>
        /// CGI path for Storage update device
        /// </summary>
        public const string UpdateDeviceCgiPath = "telvonex-cgi/nvr/device/update.cgi";

        /// <summary>
        /// CGI path for Storage delete device
        /// </summary>
        public const string DeleteDeviceCgiPath = "telvonex-cgi/nvr/device/delete.cgi";

        /// <summary>
        /// CGI path for Storage list devices
        /// </summary>
        public const string ListDevicesCgiPath = "telvonex-cgi/nvr/device/list.cgi";

        /// <summary>
        /// CGI path for Storage share add
        /// </summary>
        public const string CreateShareCgiPath = "telvonex-cgi/nvr/device/share/add.cgi";

        /// <summary>
        /// CGI path for Storage share update
        /// </summary>
        public const string UpdateShareCgiPath = "telvonex-cgi/nvr/device/share/update.cgi";

        /// <summary>
        /// CGI path for Storage share remove
        /// </summary>
        public const string RemoveShareCgiPath = "telvonex-cgi/nvr/device/share/remove.cgi";

        /// <summary>
        /// CGI path for Storage share list
        /// </summary>
        public const string ListShareCgiPath = "telvonex-cgi/nvr/device/share/list.cgi";

        /// <summary>
        /// The name of the mac address parameter.
        /// </summary>
        public const string MacParameterName = "mac";

        /// <summary>
        /// The name of the enabled parameter.
        /// </summary>
        public const string EnabledParameterName = "enabled";

        /// <summary>
        /// The name of the description parameter.
        /// </summary>
        public const string DescriptionParameterName = "description";

        /// <summary>
        /// The name of the username parameter.
        /// </summary>
        public const string UserNameParameterName = "username";

        /// <summary>
        /// The name of the password parameter.
        /// </summary>
        public const string PasswordParameterName = "password";

        /// <summary>
        /// The name of the quota parameter.
        /// </summary>
        public const string QuotaParameterName = "quota";

        /// <summary>
        /// The name of the readonly parameter.
        /// </summary>
        public const string ReadOnlyParameterName = "readonly";

        /// <summary>
        /// The name of the address parameter.
        /// </summary>
        public const string AddressParameterName = "address";

        /// <summary>
        /// The name of the port parameter.
        /// </summary>
        public const string PortParameterName = "port";

        /// <summary>
        /// The name of Mac XML element.
        /// </summary>
        public const string MacElementName = "Mac";

        /// <summary>
        /// The name of Address XML element.
        /// </summary>
        public const string AddressElementName = "Address";

        /// <summary>
        /// The name of Description XML element.
        /// </summary>
        public const string DescriptionElementName = "Description";

        /// <summary>
        /// The name of Enabled XML element.
        /// </summary>
        public const string EnabledElementName = "Enabled";

        /// <summary>
        /// The name of Device XML element.
        /// </summary>
        public const string DeviceElementName = "Device";

        /// <summary>
        /// The name of Share path XML element.
        /// </summary>
        public const string DeviceSharePathElementName = "SharePath";

        /// <summary>
        /// The name of Username XML element.
        /// </summary>
        public const string UserNameElementName = "UserName";

        /// <summary>
        /// The name of Quota XML element.
        /// </summary>
        public const string QuotaElementName = "Quota";

        /// <summary>
        /// The name of Used size XML element.
        /// </summary>
        public const string UsedSizeElementName = "UsedSize";

        /// <summary>
        /// The name of Password XML element.
        /// </summary>
        public const string PasswordElementName = "Password";

        /// <summary>
        /// The name of Share XML element.
        /// </summary>
        public const string ShareElementName = "Share";

        /// <summary>
        /// The name of Create network share success element.
        /// </summary>
        public const string SuccessElementName = "CreateNetworkShareSuccess";

        /// <summary>
        /// The name of List network share success element.
        /// </summary>
        public const string ListDevicesSuccessElementName = "ListNetworkSharesSuccess";
    }
}
