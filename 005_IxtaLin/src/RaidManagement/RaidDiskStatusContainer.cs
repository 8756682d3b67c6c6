/*
 * Immutable status of one RAID: its status, sync progress and remaining sync time as raw ints, its
 * level and its member components. The level arrives as a string and is wrapped in a new RaidLevel
 * by the constructor, so RaidLevel's own construction runs then. The components collection is kept
 * as passed.
 */
namespace IxtaLin.RaidManagement
{
    using System.Collections.Generic;

    public class RaidDiskStatusContainer
    {
        public RaidDiskStatusContainer(RaidStatus status, int syncProgress, int syncTimeRemaining, string raidLevel, IReadOnlyCollection<RaidDiskStatusComponent> components)
        {
            Status = status;
            SyncProgress = syncProgress;
            SyncTimeRemaining = syncTimeRemaining;
            RaidLevel = new RaidLevel(raidLevel);
            Components = components;
        }

        public RaidStatus Status { get; }

        public int SyncProgress { get; }

        public int SyncTimeRemaining { get; }

        public RaidLevel RaidLevel { get; }

        public IReadOnlyCollection<RaidDiskStatusComponent> Components { get; }
    }
}
