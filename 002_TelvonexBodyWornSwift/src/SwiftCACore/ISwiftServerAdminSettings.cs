/*
 * Gets and sets server administration values such as backup, daily job times, proxy, quotas,
 * ports, SSL and web-service settings, licensing addresses and status intervals. Value-type
 * getters return nullable types, apart from GetUseSnapshotCache and IsAivTestOngoing, so a value
 * that is not set can be told apart from a stored zero or false.
 */
using System;

namespace Telvonex.BodyWorn.Swift.SwiftCACore
{
    public interface ISwiftServerAdminSettings
    {
        int? GetBackupCount();
        string GetBackupDirectory();
        int? GetDailyDatabaseJobsHour();
        int? GetDailyDatabaseJobsMinute();
        int? GetDatabaseServerType();
        int? GetDailyDeviceJobsHour();
        int? GetDailyDeviceJobsMinute();
        bool? GetTelemetry();
        /// <summary>
        /// SetPortNumberBase writes the same setting this getter reads back.
        /// </summary>
        int? GetPortNumberBase();
        int? GetNumberOfTransactionsForWarning();
        bool? GetProxyBypassLocals();
        string GetProxyExceptions();
        string GetProxyHost();
        /// <summary>
        /// The registry-backed implementation returns null both when no value is stored and when
        /// the stored value is 0, so 0 never reaches a caller as a port.
        /// </summary>
        int? GetProxyPort();
        int? GetProxyType();
        int? GetReaderQuotasMaxArrayLength();
        int? GetReaderQuotasMaxDepth();
        int? GetRtspOverHttpPort();
        int? GetSerializerMaxItemsInObjectGraph();
        string GetServerFriendlyName();
        bool? GetUseMetadataExchange();
        bool? GetUseSsl();
        bool? GetUseWebServices();
        int? GetWebServicePort();
        int? GetNumberOfParallelUpgradeJobs();
        string GetLicensePortalAddressRoot();
        string GetRmrRoot();
        string GetLicensePortalPublicAddress();
        string GetSiteDesignerAddress();
        string GetMockedNvrModel();
        bool? GetAddDeveloperLicense();
        int? GetDeveloperLicenseChannels();
        string GetDefaultRecordingStorageDrive();
        int? GetBonjourPort();
        bool? GetAllowUnsupportedThirdPartyDevices();
        
        void SetBackupCount(int backupCount);
        void SetBackupDirectory(string backupDirectory);
        void SetPortNumberBase(int port);
        void SetProxyBypassLocals(bool proxyBypassLocals);
        void SetIsAivTestOngoing(bool isAivTestOngoing);
        /// <summary>
        /// Returns plain bool rather than bool?, so an implementation has to produce a value even
        /// when nothing is stored.
        /// </summary>
        bool IsAivTestOngoing();
        void SetProxyExceptions(string proxyExceptions);
        void SetProxyHost(string proxyHost);
        void SetProxyPort(int proxyPort);
        void SetProxyType(int proxyType);
        void SetReaderQuotasMaxArrayLength(int readerQuotasMaxArrayLength);
        void SetReaderQuotasMaxDepth(int readerQuotasMaxDepth);
        void SetRtspOverHttpPort(int port);
        void SetSerializerMaxItemsInObjectGraph(int serializerMaxItemsInObjectGraph);
        void SetServerFriendlyName(string serverFriendlyName);
        void SetUseMetadataExchange(bool value);
        void SetUseSsl(bool value);
        void SetUseWebServices(bool value);
        void SetWebServicePort(int port);
        /// <summary>
        /// These intervals are nullable, while the same-named intervals on
        /// ISwiftServerDefaultValues are not.
        /// </summary>
        TimeSpan? GetErrorStatusRecheckInterval();
        TimeSpan? GetHttpStatusRecheckInterval();
        TimeSpan? GetMulticastRequestInterval();
        /// <summary>
        /// Unlike most getters here this one is non-nullable, so an implementation resolves a
        /// missing value itself.
        /// </summary>
        bool GetUseSnapshotCache();
        string GetPreferredSelectedDrives();
    }
}
