using System;
using System.Collections.Generic;

namespace IxtaLin.RaidManagement
{
    /// <summary>
    /// Raid level.
    /// </summary>
    public class RaidLevel : IEquatable<RaidLevel>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RaidLevel"/> class.
        /// </summary>
        internal RaidLevel(string raidLevel)
        {
            // The id is stored unchanged and is the only state that equality compares. Each static
            // level property builds a new instance on every read, so two reads of Raid5 are
            // distinct objects. Compare them with == or Equals, which match on the id, not with
            // ReferenceEquals. A null id is accepted: such instances equal each other and hash to
            // 0.
            this.RaidLevelId = raidLevel;
        }

        /// <summary>
        /// Raid0.
        /// </summary>
        public static RaidLevel Raid0 => new RaidLevel("raid0");

        /// <summary>
        /// Raid1.
        /// </summary>
        public static RaidLevel Raid1 => new RaidLevel("raid1");

        /// <summary>
        /// Raid5.
        /// </summary>
        public static RaidLevel Raid5 => new RaidLevel("raid5");

        /// <summary>
        /// Raid6.
        /// </summary>
        public static RaidLevel Raid6 => new RaidLevel("raid6");

        /// <summary>
        /// Raid10.
        /// </summary>
        public static RaidLevel Raid10 => new RaidLevel("raid10");

        /// <summary>
        /// Raid level id.
        /// </summary>
        public string RaidLevelId { get; }

        /// <summary>
        /// Check for equality.
        /// </summary>
        public static bool operator ==(RaidLevel left, RaidLevel right) => Equals(left, right);

        /// <summary>
        /// Check for non-equality.
        /// </summary>
        public static bool operator !=(RaidLevel left, RaidLevel right) => !Equals(left, right);

        /// <summary>
        /// Human readable string representaion of the object.
        /// </summary>
        public override string ToString() => RaidLevelId;

        /// <summary>
        /// Check for equality.
        /// </summary>
        public bool Equals(RaidLevel other) => other != null && GetType() == other.GetType() && RaidLevelId == other.RaidLevelId;

        /// <summary>
        /// Check for equality.
        /// </summary>
        public override bool Equals(object obj) => Equals(obj as RaidLevel);

        /// <summary>
        /// Object hashcode.
        /// </summary>
        public override int GetHashCode() => (this.RaidLevelId?.GetHashCode(StringComparison.OrdinalIgnoreCase)).GetValueOrDefault(0);
    }
}
