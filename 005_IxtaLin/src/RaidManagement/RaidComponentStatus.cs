using JetBrains.Annotations;

namespace IxtaLin.RaidManagement
{
	/// <summary>
	/// Indicates the state of a disk device.
	/// </summary>
	[PublicAPI]
	public enum RaidComponentStatus
	{
		/// <summary>
		/// Indicates that the disk device is connected and healthy.
		/// </summary>
		Connected,
		/// <summary>
		/// Indicates that the disk device is disconnected or unable to operate.
		/// </summary>
		Missing,
		/// <summary>
		/// Indicates that the disk device is operating as a hot spare by replacing a failed device.
		/// </summary>
		Spare
	}
}
