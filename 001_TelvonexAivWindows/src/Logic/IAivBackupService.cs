/*
 * Backup of exposure values, using the same device-to-strings tuples as IAivBranenorService, plus
 * a restore from device settings and a cleanup.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Telvonex.Aiv.Windows.Facades;
using IxtaLin;

namespace Telvonex.Aiv.Windows.Logic
{
    internal interface IAivBackupService
    {
        void CleanupExposureBackup();

        void WriteDownExposureBackupData(List<Tuple<BranenorDevice, List<string>>> values);

        Task<bool> RestoreExposureBackupAsync(IReadOnlyList<AivDeviceSettings> settings);
    }
}
