/*
 * Reads and writes the server's settings as named values of one machine-wide root key, one method
 * per setting. Each method opens the root through GetLocalMachineRoot, reads or writes a single
 * value by its name from SwiftServerRegistryKeys, and disposes the root before returning. No
 * handle is kept between calls, and these methods hold no state of their own. Getters return int?,
 * bool?, string or TimeSpan? as the stored value allows, except two that return a plain bool.
 * Setters write one value each and return nothing.
 */
using System;

namespace Telvonex.BodyWorn.Swift.SwiftCACore.Private
{
    /// <summary>
    /// The rest of the server settings, read from and written to the same registry key as the other half.
    /// </summary>
    public partial class SwiftServerAdminSettings
    {
        /// <summary>
        /// Every accessor below follows the same steps: open, touch one value, dispose. Two related
        /// settings, such as an hour and a minute, are read through two separate opens, so they are
        /// not read together as one snapshot.
        /// </summary>
        public int? GetBackupCount()
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                // GetInteger yields int?, so a null result reaches the caller unchanged and the
                // caller must choose its own default.
                return localMachine.GetInteger(SwiftServerRegistryKeys.BackupCountKey);
            }
        }

        public string GetBackupDirectory()
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                return localMachine.GetString(SwiftServerRegistryKeys.BackupDirectoryKey);
            }
        }

        /// <summary>
        /// The hour and minute of the daily database jobs are two separate values. Nothing here
        /// ties them together or checks their range, so each getter returns whatever number is
        /// stored.
        /// </summary>
        public int? GetDailyDatabaseJobsHour()
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                return localMachine.GetInteger(SwiftServerRegistryKeys.DailyDatabaseJobsHourKey);
            }
        }

        public int? GetDailyDatabaseJobsMinute()
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                return localMachine.GetInteger(SwiftServerRegistryKeys.DailyDatabaseJobsMinuteKey);
            }
        }

        public int? GetDatabaseServerType()
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                return localMachine.GetInteger(SwiftServerRegistryKeys.DatabaseServerTypeKey);
            }
        }

        public int? GetDailyDeviceJobsHour()
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                return localMachine.GetInteger(SwiftServerRegistryKeys.DailyDeviceJobsHourKey);
            }
        }

        public int? GetDailyDeviceJobsMinute()
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                return localMachine.GetInteger(SwiftServerRegistryKeys.DailyDeviceJobsMinuteKey);
            }
        }

        /// <summary>
        /// GetBoolean with one argument yields bool?. Unlike the plain bool getters further down, a
        /// null is passed on for the caller to resolve.
        /// </summary>
        public bool? GetTelemetry()
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                return localMachine.GetBoolean(SwiftServerRegistryKeys.TelemetryKey);
            }
        }

        public int? GetNumberOfTransactionsForWarning()
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                return localMachine.GetInteger(SwiftServerRegistryKeys.NumberOfTransactionsForWarningKey);
            }
        }

        public int? GetRtspOverHttpPort()
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                // Reads the value that SetRtspOverHttpPort writes, since both use
                // RtspOverHttpPortKey.
                return localMachine.GetInteger(SwiftServerRegistryKeys.RtspOverHttpPortKey);
            }
        }

        public bool? GetUseMetadataExchange()
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                return localMachine.GetBoolean(SwiftServerRegistryKeys.UseMetadataExchangeKey);
            }
        }

        public bool? GetUseSsl()
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                return localMachine.GetBoolean(SwiftServerRegistryKeys.UseSslKey);
            }
        }

        public bool? GetUseWebServices()
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                return localMachine.GetBoolean(SwiftServerRegistryKeys.UseWebServicesKey);
            }
        }

        public int? GetWebServicePort()
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                return localMachine.GetInteger(SwiftServerRegistryKeys.WebServicePortKey);
            }
        }

        public int? GetNumberOfParallelUpgradeJobs()
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                return localMachine.GetInteger(SwiftServerRegistryKeys.NumberOfParallelUpgradeJobsKey);
            }
        }

        /// <summary>
        /// Text values come back as stored; nothing here parses them into an address, a path or a
        /// Uri.
        /// </summary>
        public string GetLicensePortalAddressRoot()
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                return localMachine.GetString(SwiftServerRegistryKeys.LicensePortalAddressRootKey);
            }
        }

        public string GetRmrRoot()
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                return localMachine.GetString(SwiftServerRegistryKeys.RmrRootKey);
            }
        }

        public string GetLicensePortalPublicAddress()
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                return localMachine.GetString(SwiftServerRegistryKeys.LicensePortalPublicAddressKey);
            }
        }

        public string GetSiteDesignerAddress()
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                return localMachine.GetString(SwiftServerRegistryKeys.SiteDesignerAddressKey);
            }
        }

        public string GetMockedNvrModel()
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                return localMachine.GetString(SwiftServerRegistryKeys.MockedNvrModelKey);
            }
        }

        public bool? GetAddDeveloperLicense()
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                return localMachine.GetBoolean(SwiftServerRegistryKeys.AddDeveloperLicenseKey);
            }
        }

        public int? GetDeveloperLicenseChannels()
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                return localMachine.GetInteger(SwiftServerRegistryKeys.DeveloperLicenseChannelsKey);
            }
        }

        public string GetDefaultRecordingStorageDrive()
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                return localMachine.GetString(SwiftServerRegistryKeys.DefaultRecordingStorageDriveKey);
            }
        }

        public int? GetBonjourPort()
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                return localMachine.GetInteger(SwiftServerRegistryKeys.BonjourPortKey);
            }
        }

        public bool? GetAllowUnsupportedThirdPartyDevices()
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                return localMachine.GetBoolean(SwiftServerRegistryKeys.AllowUnsupportedThirdPartyDevicesKey);
            }
        }

        /// <summary>
        /// Returned as a single string; any splitting into separate drives is left to the caller.
        /// </summary>
        public string GetPreferredSelectedDrives()
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                return localMachine.GetString(SwiftServerRegistryKeys.PreferredSelectedDrivesKey);
            }
        }

        public bool IsAivTestOngoing()
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                // Unlike the bool? getters, this call passes false to GetBoolean and returns a
                // plain bool, so the caller gets no null to test.
                return localMachine.GetBoolean(SwiftServerRegistryKeys.IsAivTestOngoingKey, false);
            }
        }

        public bool GetUseSnapshotCache()
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                // Same plain-bool form as IsAivTestOngoing, with false passed as the second
                // argument.
                return localMachine.GetBoolean(SwiftServerRegistryKeys.UseSnapshotCacheKey, false);
            }
        }

        /// <summary>
        /// Stored in seconds; null when absent.
        /// </summary>
        public TimeSpan? GetErrorStatusRecheckInterval()
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                var seconds = localMachine.GetInteger(SwiftServerRegistryKeys.ErrorStatusRecheckIntervalKey);
                // Example: a stored 90 gives TimeSpan.FromSeconds(90), which is 1 minute 30
                // seconds. A null read stays null rather than becoming TimeSpan.Zero, so callers
                // can keep their own default.
                return seconds.HasValue ? TimeSpan.FromSeconds(seconds.Value) : null;
            }
        }

        /// <summary>
        /// Stored in seconds; null when absent.
        /// </summary>
        public TimeSpan? GetHttpStatusRecheckInterval()
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                var seconds = localMachine.GetInteger(SwiftServerRegistryKeys.HttpStatusRecheckIntervalKey);
                // Same conversion as the error-status interval: a stored 5 becomes 00:00:05.
                return seconds.HasValue ? TimeSpan.FromSeconds(seconds.Value) : null;
            }
        }

        /// <summary>
        /// Stored in seconds; null when absent.
        /// </summary>
        public TimeSpan? GetMulticastRequestInterval()
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                var seconds = localMachine.GetInteger(SwiftServerRegistryKeys.MulticastRequestIntervalKey);
                // Only whole seconds are possible because the value is read as int. A stored 0
                // gives TimeSpan.Zero, which callers can tell apart from null.
                return seconds.HasValue ? TimeSpan.FromSeconds(seconds.Value) : null;
            }
        }

        /// <summary>
        /// Setters mirror the getters: one open, one write of the named value, then dispose. No
        /// value is checked here, so a negative count is written as given.
        /// </summary>
        public void SetBackupCount(int backupCount)
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                localMachine.Set(SwiftServerRegistryKeys.BackupCountKey, backupCount);
            }
        }

        public void SetBackupDirectory(string backupDirectory)
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                // The parameter type decides what kind of value is written. GetBackupDirectory
                // reads it back under the same name with GetString.
                localMachine.Set(SwiftServerRegistryKeys.BackupDirectoryKey, backupDirectory);
            }
        }

        public void SetProxyBypassLocals(bool proxyBypassLocals)
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                localMachine.Set(SwiftServerRegistryKeys.ProxyBypassLocalsKey, proxyBypassLocals);
            }
        }

        public void SetProxyExceptions(string proxyExceptions)
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                // The constant is named ProxyExceptionKey, but the value name it writes is
                // ProxyExceptions.
                localMachine.Set(SwiftServerRegistryKeys.ProxyExceptionKey, proxyExceptions);
            }
        }

        public void SetProxyHost(string proxyHost)
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                localMachine.Set(SwiftServerRegistryKeys.ProxyHostKey, proxyHost);
            }
        }

        public void SetProxyPort(int proxyPort)
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                localMachine.Set(SwiftServerRegistryKeys.ProxyPortKey, proxyPort);
            }
        }

        public void SetProxyType(int proxyType)
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                localMachine.Set(SwiftServerRegistryKeys.ProxyTypeKey, proxyType);
            }
        }

        public void SetRtspOverHttpPort(int port)
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                // Round trip with GetRtspOverHttpPort, which reads this value back as int?.
                localMachine.Set(SwiftServerRegistryKeys.RtspOverHttpPortKey, port);
            }
        }

        public void SetServerFriendlyName(string serverFriendlyName)
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                localMachine.Set(SwiftServerRegistryKeys.ServerFriendlyNameKey, serverFriendlyName);
            }
        }

        public void SetUseMetadataExchange(bool value)
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                // Written as a bool under the name that GetUseMetadataExchange reads with
                // GetBoolean. The two stay in step only while both use this key.
                localMachine.Set(SwiftServerRegistryKeys.UseMetadataExchangeKey, value);
            }
        }

        public void SetUseSsl(bool value)
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                localMachine.Set(SwiftServerRegistryKeys.UseSslKey, value);
            }
        }

        public void SetUseWebServices(bool value)
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                localMachine.Set(SwiftServerRegistryKeys.UseWebServicesKey, value);
            }
        }

        public void SetWebServicePort(int port)
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                // GetWebServicePort reads this back as int?.
                localMachine.Set(SwiftServerRegistryKeys.WebServicePortKey, port);
            }
        }

        public void SetIsAivTestOngoing(bool isAivTestOngoing)
        {
            using (var localMachine = GetLocalMachineRoot())
            {
                // After true is written here, IsAivTestOngoing reads true from the same value
                // name.
                localMachine.Set(SwiftServerRegistryKeys.IsAivTestOngoingKey, isAivTestOngoing);
            }
        }
    }
}
