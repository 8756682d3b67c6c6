using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using IxtaLin;
using Telvonex.Aiv.Windows.Facades;
using Telvonex.Core.Logging;

namespace Telvonex.Aiv.Windows.Logic.Private
{
    /// <summary>
    /// Keeps the cameras' exposure values in a backup file beside the program while the low-light
    /// test has changed them, so that a run that crashed can put them back.
    /// </summary>
    internal class AivBackupService : IAivBackupService
    {
        private readonly IAivBranenorService branenorService;

        public AivBackupService(IAivBranenorService branenorService)
        {
            this.branenorService = branenorService;
        }

        internal static readonly string BackupFilePath = Path.Combine(AppContext.BaseDirectory, "ExposureBackup.json");

        public void CleanupExposureBackup()
        {
            if (File.Exists(BackupFilePath))
            {
                File.Delete(BackupFilePath);
            }
        }

        /// <summary>
        /// Throws DirectoryNotFoundException when the backup folder doesn't exist.
        /// </summary>
        public void WriteDownExposureBackupData(List<Tuple<BranenorDevice, List<string>>> values)
        {
            var entries = values.Select(v => new ExposureBackupEntry { Address = v.Item1.Address, Port = v.Item1.Port, Values = v.Item2 }).ToList();
            File.WriteAllText(BackupFilePath, JsonSerializer.Serialize(entries));
        }

        /// <summary>
        /// Puts back the values of a backup file left by an earlier run on the configured devices
        /// it names, then removes the file. True when there was nothing to restore or all of it
        /// was set.
        /// </summary>
        public async Task<bool> RestoreExposureBackupAsync(IReadOnlyList<AivDeviceSettings> settings)
        {
            if (!File.Exists(BackupFilePath))
            {
                return true;
            }

            var entries = JsonSerializer.Deserialize<List<ExposureBackupEntry>>(File.ReadAllText(BackupFilePath)) ?? new List<ExposureBackupEntry>();
            var values = new List<Tuple<BranenorDevice, List<string>>>();
            foreach (var device in branenorService.ConvertToBranenorDevices(settings))
            {
                var entry = entries.FirstOrDefault(e => e.Address == device.Address && e.Port == device.Port);
                if (entry?.Values?.Any(v => v != null) == true)
                {
                    values.Add(Tuple.Create(device, entry.Values));
                }
            }

            Log.Info($"Restoring exposure values of {values.Count} device(s) from {BackupFilePath}");
            var failed = await branenorService.SetExposureAsync(values, CancellationToken.None);
            var restored = failed.Count == 0;
            if (restored)
            {
                CleanupExposureBackup();
            }

            return restored;
        }

        private class ExposureBackupEntry
        {
            public string Address { get; set; }

            public int Port { get; set; }

            public List<string> Values { get; set; }
        }
    }
}
