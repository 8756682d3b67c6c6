using System;
using System.Collections.Generic;

namespace IxtaLin.Disks
{
    /// <summary>
    /// Health readings for one disk. Temperature and OverallHealth are null when not reported.
    /// </summary>
    public class DiskHealth
    {
        public DiskHealth(string diskId, int wear, int? temperature, int? overallHealth, IReadOnlyList<RaidDiskComponentHealth> componentHealths = null)
        {
            DiskId = diskId;
            Wear = wear;
            Temperature = temperature;
            OverallHealth = overallHealth;
            // Null becomes an empty list, so callers can enumerate without a null check.
            ComponentHealths = componentHealths ?? Array.Empty<RaidDiskComponentHealth>();
        }

        /// <summary>
        /// Disk id.
        /// </summary>
        public string DiskId { get; }

        /// <summary>
        /// SSD wear out level in range 0 - 100% - 0%(new) - 100%(worn out)
        /// </summary>
        public int Wear { get; }

        /// <summary>
        /// The current disk temperature in degrees celsius.
        /// </summary>
        public int? Temperature { get; }

        /// <summary>
        /// Overall health on the overall SSD health scale [0-10].
        /// </summary>
        public int? OverallHealth { get; }

        /// <summary>
        /// Component health metrics. Used for RAID devices.
        /// </summary>
        public IReadOnlyList<RaidDiskComponentHealth> ComponentHealths { get; }
    }
}
