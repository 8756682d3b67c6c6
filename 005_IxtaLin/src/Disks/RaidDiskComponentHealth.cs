using IxtaLin.Common;

namespace IxtaLin.Disks
{
    /// <summary>
    /// Health readings for one member disk of a RAID set, on the same scales as DiskHealth.
    /// </summary>
    public class RaidDiskComponentHealth
    {
        public RaidDiskComponentHealth(string componentId, int wear, int? temperature, int? overallHealth)
        {
            ComponentId = componentId;
            Wear = wear;
            Temperature = temperature;
            OverallHealth = overallHealth;
        }

        /// <summary>
        /// The disk component id.
        /// </summary>
        public string ComponentId { get; }

        /// <summary>
        /// A value between 0 (new) and 100 (worn) that indicates how worn the SSD is.
        /// </summary>
        public int Wear { get; }

        /// <summary>
        /// SSD temperature in degrees celsius.
        /// </summary>
        public int? Temperature { get; }

        /// <summary>
        /// Overall health on the overall SSD health scale [0-10].
        /// </summary>
        public int? OverallHealth { get; }
    }
}
