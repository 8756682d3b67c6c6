namespace IxtaLin.Nvr.Storage.Private
{
    using System.Collections.Specialized;
    using System.Globalization;

    /// <summary>
    /// Builds request parameters for com.telvonex.nvr.StorageService
    /// </summary>
    internal static class StorageRequestBuilder
    {
        /// <summary>
        /// Create NameValueCollection with parameters for add or update device cgi path.
        /// </summary>
        /// <param name="mac">MAC address of the device</param>
        /// <param name="description">Description of the device</param>
        /// <returns>NameValueCollection containing the parameters</returns>
        public static NameValueCollection CreateAddOrUpdateDeviceCgiParameters(string mac, string description)
        {
            // Mac always comes first and enabled=yes is always added last, so every add or update
            // enables the device.
            var collection = new NameValueCollection
            {
                { StorageConstants.MacParameterName, mac }
            };
            // A blank description is left out rather than sent empty, so on update the stored
            // description stays unchanged.
            if (!string.IsNullOrWhiteSpace(description)) { collection.Add(StorageConstants.DescriptionParameterName, description); }
            collection.Add(StorageConstants.EnabledParameterName, "yes");
            return collection;
        }

        /// <summary>
        /// Create NameValueCollection with parameters for add or update tunnel device cgi path.
        /// </summary>
        /// <param name="mac">MAC address of the device</param>
        /// <param name="description">Description of the device</param>
        /// <param name="userName">Username for the device</param>
        /// <param name="password">Password for the device</param>
        /// <param name="address">Camera Ip-address</param>
        /// <returns>NameValueCollection containing the parameters</returns>
        public static NameValueCollection CreateAddOrUpdateTunnelDeviceCgiParameters(string mac, string description, string userName, string password, string address)
        {
            // Starts from the plain device parameters, so tunnel requests also carry mac, the
            // optional description and enabled=yes.
            var collection = CreateAddOrUpdateDeviceCgiParameters(mac, description);
            if (!string.IsNullOrWhiteSpace(address)) { collection.Add(StorageConstants.AddressParameterName, address); }
            // Username and password are sent together or not at all. If either is blank, both are
            // left out.
            if (!(string.IsNullOrWhiteSpace(userName) || string.IsNullOrWhiteSpace(password)))
            {
                collection.Add(StorageConstants.UserNameParameterName, userName);
                collection.Add(StorageConstants.PasswordParameterName, password);
            }

            return collection;
        }

        /// <summary>
        /// Create NameValueCollection with parameters for delete device cgi path.
        /// </summary>
        /// <param name="mac">MAC address of the device</param>
        /// <returns>NameValueCollection containing the parameters</returns>
        public static NameValueCollection CreateDeleteDeviceCgiParameters(string mac)
        {
            return new NameValueCollection
            {
                { StorageConstants.MacParameterName, mac }
            };
        }

        /// <summary>
        /// Create NameValueCollection with parameters for add or update share cgi path.
        /// </summary>
        /// <param name="mac">MAC address of the device</param>
        /// <param name="quota">Quota in GB</param>
        /// <param name="description">Description of the device</param>
        /// <param name="userName">Username for the device</param>
        /// <param name="sharePassword">Password for the device</param>
        /// <returns>NameValueCollection containing the parameters</returns>
        public static NameValueCollection CreateAddOrUpdateShareCgiParameters(string mac, int? quota = null, string description = null, string userName = null, string sharePassword = null)
        {
            // Every share request sets readonly=no, so an update always makes the share writable
            // again.
            var collection = new NameValueCollection
            {
                { StorageConstants.MacParameterName, mac },
                { StorageConstants.ReadOnlyParameterName, "no" }
            };
            // Only a null quota is left out. A zero or negative quota is sent, formatted with
            // invariant digits.
            if (quota != null) { collection.Add(StorageConstants.QuotaParameterName, quota.Value.ToString(CultureInfo.InvariantCulture)); }
            // These are null checks, not blank checks, unlike the device builder, so empty strings
            // are sent as they are.
            if (description != null) { collection.Add(StorageConstants.DescriptionParameterName, description); }
            if (userName != null) { collection.Add(StorageConstants.UserNameParameterName, userName); }
            if (sharePassword != null) { collection.Add(StorageConstants.PasswordParameterName, sharePassword); }
            return collection;
        }
    }
}
