namespace IxtaLin.NetworkSettings.Private
{
    /// <summary>
    /// Represents the various types of error code returned by NetworkSettings APIs
    /// </summary>
    /// <remarks>
    /// See the official API documentation for further information
    /// </remarks>
    internal enum NetworkSettingsErrorCode
    {
        /// <summary>
        /// Default value
        /// </summary>
        InvalidErrorCode = 0,

        /// <summary>
        /// The operation encountered an unanticipated problem that has no description. Maybe the server is
        /// restarting, or out of memory - address this problem with exception handling.
        /// </summary>
        InternalError = 1000,

        /// <summary>
        /// The HTTP request containing the JSON request was malformed. The request body did not contain JSON data. That is JSON data
        /// that the NetworkSettings version doesn’t understand.
        /// </summary>
        InvalidRequest = 2000,

        /// <summary>
        /// The HTTP request body was too large. Since all network settings calls are small, the request body sent to the server should be
        /// a few hundred bytes.
        /// </summary>
        RequestBodyTooLarge = 2001,

        /// <summary>
        /// The HTTP request body json data did not conform to standard json protocols.
        /// </summary>
        InvalidJsonData = 3000,

        /// <summary>
        /// The operation on the target device is not supported. This implies that this particular device does not support the method.
        /// This property is device specific. You should query the device for this information (GetNetworkInterfaceDeviceTypes) rather
        /// than making assumptions.
        /// </summary>
        MethodDoesNotExist = 4000,

        /// <summary>
        /// Serious - you are sending requests to a device that does not support the network settings version passed in.
        /// </summary>
        UnsupportedVersion = 4001,

        /// <summary>
        /// Access to the operation was not allowed due to lack of authentication!
        /// </summary>
        AuthorizationFailed = 4002,

        /// <summary>
        /// A required parameter is missing from the body of the JSON message.
        /// </summary>
        MissingParameters = 4003,

        /// <summary>
        /// One of the parameters in the parameters object is invalid. This includes setting an IP address with an invalid dotted decimal string. The
        /// dotted decimal string is valid, the value used to populate the string is not.
        /// </summary>
        InvalidParameters = 4004
    }
}
