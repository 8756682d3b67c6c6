/*
 * Gives the places where the server settings live: a root path of three segments, and the names of
 * single values under it. Every accessor of the admin settings takes its value name from here.
 * Changing a string moves a setting to a new name, and anything stored under the old name is then
 * no longer read. Code refers to the constant identifiers, while the registry holds the strings.
 */
namespace Telvonex.BodyWorn.Swift.SwiftCACore.Private
{
    /// <summary>
    /// Where the server settings stand in the registry: the root key under HKEY_LOCAL_MACHINE and one value name per
    /// setting.
    /// </summary>
    internal static class SwiftServerRegistryKeys
    {
        /// <summary>
        /// The string, not the identifier, is what gets stored, so renaming an identifier leaves
        /// stored settings reachable while editing a string does not.
        /// </summary>
        public const string BackupCountKey = "BackupCount";
        public const string BackupDirectoryKey = "BackupDirectory";
        public const string DailyDatabaseJobsHourKey = "DailyDatabaseJobsHour";
        public const string DailyDatabaseJobsMinuteKey = "DailyDatabaseJobsMinute";
        public const string DatabaseServerTypeKey = "DatabaseServerType";
        public const string DailyDeviceJobsHourKey = "DailyDeviceJobsHour";
        public const string DailyDeviceJobsMinuteKey = "DailyDeviceJobsMinute";
        public const string TelemetryKey = "Telemetry";
        public const string NumberOfTransactionsForWarningKey = "NumberOfTransactionsForWarning";
        public const string RtspOverHttpPortKey = "RtspOverHttpPort";
        public const string UseMetadataExchangeKey = "UseMetadataExchange";
        public const string UseSslKey = "UseSsl";
        public const string UseWebServicesKey = "UseWebServices";
        public const string WebServicePortKey = "WebServicePort";
        public const string NumberOfParallelUpgradeJobsKey = "NumberOfParallelUpgradeJobs";
        public const string LicensePortalAddressRootKey = "LicensePortalAddressRoot";
        public const string RmrRootKey = "RmrRoot";
        public const string LicensePortalPublicAddressKey = "LicensePortalPublicAddress";
        public const string SiteDesignerAddressKey = "SiteDesignerAddress";
        public const string MockedNvrModelKey = "MockedNvrModel";
        public const string AddDeveloperLicenseKey = "AddDeveloperLicense";
        public const string DeveloperLicenseChannelsKey = "DeveloperLicenseChannels";
        public const string DefaultRecordingStorageDriveKey = "DefaultRecordingStorageDrive";
        public const string BonjourPortKey = "BonjourPort";
        public const string AllowUnsupportedThirdPartyDevicesKey = "AllowUnsupportedThirdPartyDevices";
        public const string PreferredSelectedDrivesKey = "PreferredSelectedDrives";
        public const string IsAivTestOngoingKey = "IsAivTestOngoing";
        public const string UseSnapshotCacheKey = "UseSnapshotCache";
        /// <summary>
        /// These three interval values are stored as whole seconds, and their getters turn them
        /// into TimeSpan.
        /// </summary>
        public const string ErrorStatusRecheckIntervalKey = "ErrorStatusRecheckInterval";
        public const string HttpStatusRecheckIntervalKey = "HttpStatusRecheckInterval";
        public const string MulticastRequestIntervalKey = "MulticastRequestInterval";
        public const string PortNumberKey = "PortNumber";
        public const string ProxyBypassLocalsKey = "ProxyBypassLocals";
        public const string ProxyHostKey = "ProxyHost";
        public const string ProxyPortKey = "ProxyPort";
        public const string ProxyTypeKey = "ProxyType";
        public const string ReaderQuotasMaxDepthKey = "ReaderQuotasMaxDepth";
        public const string SerializerMaxItemsInObjectGraphKey = "SerializerMaxItemsInObjectGraph";
        public const string ServerFriendlyNameKey = "ServerFriendlyName";
        /// <summary>
        /// The identifier is singular, but the stored name is ProxyExceptions.
        /// </summary>
        public const string ProxyExceptionKey = "ProxyExceptions";
        /// <summary>
        /// The identifier spells ReaderRQuotas, while the stored name is
        /// ReaderQuotasMaxArrayLength, so search by the string to find the value.
        /// </summary>
        public const string ReaderRQuotasMaxArrayLengthKey = "ReaderQuotasMaxArrayLength";

        /// <summary>
        /// Builds a new array on each call, so a caller that changes its copy cannot alter the path
        /// for others. Joined with a backslash, as SwiftRegistryHelper joins segments, they give
        /// SOFTWARE\Telvonex Communications\TELVONEX Camera Station Server.
        /// </summary>
        public static string[] ServerRegistryRootPathSegments()
        {
            return new[] { "SOFTWARE", "Telvonex Communications", "TELVONEX Camera Station Server" };
        }
    }
}
