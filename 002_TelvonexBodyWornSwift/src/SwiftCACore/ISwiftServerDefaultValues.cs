/*
 * Declares fixed default values for server settings: backup count and its bounds, daily job times,
 * database paths and account, proxy, remoting, web-service and SSL settings, firmware batch size,
 * status-recheck intervals and report prefix. It extends ISwiftDiscoveryDefaultValues, so
 * implementers also supply the discovery defaults.
 */
using System;
using System.Collections.Generic;

namespace Telvonex.BodyWorn.Swift.SwiftCACore
{
    public interface ISwiftServerDefaultValues : ISwiftDiscoveryDefaultValues
    {
        int DefaultBackupCount { get; }
        string DefaultDatabaseBackupDir { get; }
        int DefaultDailyDatabaseJobsHour { get; }
        int DefaultDailyDatabaseJobsMinute { get; }
        string DefaultMainDatabasePath { get; }
        string DefaultLogDatabasePath { get; }
        string DefaultRecordingDatabasePath { get; }
        int DefaultDailyDeviceJobsHour { get; }
        int DefaultDailyDeviceJobsMinute { get; }
        string DefaultFriendlyName { get; }
        string DatabaseUserName { get; }
        string DatabasePassword { get; }
        int DatabaseServerType { get; }
        bool DefaultTelemetry { get; }
        bool DefaultProxyBypass { get; }
        string DefaultProxyExceptions { get; }
        string DefaultProxyHost { get; }
        int DefaultProxyPort { get; }
        int DefaultProxyType { get; }
        int DefaultRemotingBasePort { get; }
        bool DefaultUseMetadataExchange { get; }
        bool DefaultUseSsl { get; }
        bool DefaultUseWebServices { get; }
        int DefaultWebServicePort { get; }
        /// <summary>
        /// MinBackupCount and MaxBackupCount bound a backup count; DefaultBackupCount is a separate
        /// value, and nothing here forces it inside that range.
        /// </summary>
        int MinBackupCount { get; }
        int MaxBackupCount { get; }
        /// <summary>
        /// These remoting quotas match the ReaderQuotas and SerializerMaxItems values that
        /// ISwiftServerAdminSettings reads and writes.
        /// </summary>
        int RemotingReaderQuotasMaxArrayLength { get; }
        int RemotingReaderQuotasMaxDepth { get; }
        int RemotingSerializerMaxItemsInObjectGraph { get; }
        int FirmwareUpgradeBatchSize { get; }
        IList<string> ObsoleteDeviceModelNames { get; }
        bool IsSeparatingCameraAndAuxDeviceStatusLogs { get; }
        string SsdpServerSearchTarget { get; }
        /// <summary>
        /// Unlike the matching ISwiftServerAdminSettings getters these are non-nullable TimeSpan
        /// values, so they always yield an interval.
        /// </summary>
        TimeSpan ErrorStatusRecheckInterval { get; }
        TimeSpan HttpStatusRecheckInterval { get; }
        TimeSpan MulticastRequestInterval { get; }
        bool UseMpeg4ForOnvifDevices { get; }
        string DefaultReportPrefix { get; }
    }
}
