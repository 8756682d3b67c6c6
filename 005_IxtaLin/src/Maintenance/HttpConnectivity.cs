using System.Globalization;

namespace IxtaLin.Maintenance
{
    /// <summary>
    /// Response from <see cref="IHttpConnectivityClient"/> indicating basic device connectivity levels.
    /// </summary>
    public class HttpConnectivity
    {
        /// <summary>
        /// Each flag is independent; a failed probe leaves most of them false and the serial number
        /// null.
        /// </summary>
        public HttpConnectivity(string serialNumber, bool isConnectable, bool isCertificateError, bool isAuthorized,
            bool isAdminAuthorized, bool isDigestError, bool isUserSetupRequired)
        {
            SerialNumber = serialNumber;
            IsAdminAuthorized = isAdminAuthorized;
            IsConnectable = isConnectable;
            IsCertificateError = isCertificateError;
            IsAuthorized = isAuthorized;
            IsDigestError = isDigestError;
            IsUserSetupRequired = isUserSetupRequired;
        }

        public string SerialNumber { get; }

        /// <summary>
        /// Indicates a simple network communication with the device.
        /// </summary>
        public bool IsConnectable { get; }

        /// <summary>
        /// Indicates a HTTPs specific certificate error.
        /// </summary>
        public bool IsCertificateError { get; }

        /// <summary>
        /// Indicates the provided credentials are able to perform basic authorised communication with the device.
        /// </summary>
        public bool IsAuthorized { get; }

        /// <summary>
        /// Indicates the provided credentials are able to perform authorised admin (aka test) communication with the device.
        /// </summary>
        public bool IsAdminAuthorized { get; }

        /// <summary>
        /// Indicates whether digest is not supported by the device.
        /// </summary>
        public bool IsDigestError { get; }

        /// <summary>
        /// Indicates whether the device needs a password to be set. 
        /// </summary>
        public bool IsUserSetupRequired { get; }

        /// <summary>
        /// IsUserSetupRequired is not part of this text.
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "SerialNumber: {0}, IsConnectable: {1}, IsAuthorized: {2}, IsCertificateError: {3}, IsAdminAuthorized: {4}, IsDigestError: {5}",
                SerialNumber, IsConnectable, IsAuthorized, IsCertificateError, IsAdminAuthorized, IsDigestError);
        }
    }
}
