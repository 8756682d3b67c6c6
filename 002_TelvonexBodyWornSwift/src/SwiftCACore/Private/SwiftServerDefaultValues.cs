/*
 * Implements ISwiftServerDefaultValues, and through it ISwiftDiscoveryDefaultValues, as a flat set
 * of get-only auto-properties. No property is assigned in this class, and it has neither
 * constructor nor initializer. Each property therefore reads as its type's default: 0 for numbers,
 * false for flags, null for strings and ObsoleteDeviceModelNames, and TimeSpan.Zero for intervals.
 */
using System;
using System.Collections.Generic;

namespace Telvonex.BodyWorn.Swift.SwiftCACore.Private
{
    public class SwiftServerDefaultValues : ISwiftServerDefaultValues
    {

        /// <summary>
        /// The first five properties satisfy ISwiftDiscoveryDefaultValues; the rest belong to
        /// ISwiftServerDefaultValues.
        /// </summary>
        public int DefaultBonjourPort { get; }
        public bool DefaultUseSsdpDiscovery { get; }
        public bool DefaultUseBonjourDiscovery { get; }
        public bool DefaultUseWebServicesDiscovery { get; }
        public bool DefaultDiscoverTelvonexOnvifCameras { get; }
        public int DefaultBackupCount { get; }
        public string DefaultDatabaseBackupDir { get; }
        public int DefaultDailyDatabaseJobsHour { get; }
        public int DefaultDailyDatabaseJobsMinute { get; }
        public string DefaultMainDatabasePath { get; }
        public string DefaultLogDatabasePath { get; }
        public string DefaultRecordingDatabasePath { get; }
        public int DefaultDailyDeviceJobsHour { get; }
        public int DefaultDailyDeviceJobsMinute { get; }
        public string DefaultFriendlyName { get; }
        public string DatabaseUserName { get; }
        public string DatabasePassword { get; }
        public int DatabaseServerType { get; }
        public bool DefaultTelemetry { get; }
        public bool DefaultProxyBypass { get; }
        public string DefaultProxyExceptions { get; }
        public string DefaultProxyHost { get; }
        public int DefaultProxyPort { get; }
        public int DefaultProxyType { get; }
        public int DefaultRemotingBasePort { get; }
        public bool DefaultUseMetadataExchange { get; }
        public bool DefaultUseSsl { get; }
        public bool DefaultUseWebServices { get; }
        public int DefaultWebServicePort { get; }
        /// <summary>
        /// Both bounds read as 0 here, the same value DefaultBackupCount reads as.
        /// </summary>
        public int MinBackupCount { get; }
        public int MaxBackupCount { get; }
        public int RemotingReaderQuotasMaxArrayLength { get; }
        public int RemotingReaderQuotasMaxDepth { get; }
        public int RemotingSerializerMaxItemsInObjectGraph { get; }
        public int FirmwareUpgradeBatchSize { get; }
        public IList<string> ObsoleteDeviceModelNames { get; }
        public bool IsSeparatingCameraAndAuxDeviceStatusLogs { get; }
        public string SsdpServerSearchTarget { get; }
        /// <summary>
        /// These three read as TimeSpan.Zero, while the interval getters on
        /// ISwiftServerAdminSettings return TimeSpan? instead.
        /// </summary>
        public TimeSpan ErrorStatusRecheckInterval { get; }
        public TimeSpan HttpStatusRecheckInterval { get; }
        public TimeSpan MulticastRequestInterval { get; }
        public bool UseMpeg4ForOnvifDevices { get; }
        public string DefaultReportPrefix { get; }
    }
}
