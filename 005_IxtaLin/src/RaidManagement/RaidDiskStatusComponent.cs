/*
 * Immutable description of one RAID member: its id, status, serial number and int capacity, stored
 * as given with no checks. RaidDiskStatusContainer holds a collection of these in Components.
 */
namespace IxtaLin.RaidManagement
{
    public class RaidDiskStatusComponent
    {
        public RaidDiskStatusComponent(string componentId, RaidComponentStatus componentStatus, string serialNumber, int capacity)
        {
            ComponentId = componentId;
            ComponentStatus = componentStatus;
            SerialNumber = serialNumber;
            Capacity = capacity;
        }

        public string ComponentId { get; }

        public RaidComponentStatus ComponentStatus { get; }

        public string SerialNumber { get; }

        public int Capacity { get; }
    }
}
