using JetBrains.Annotations;

namespace IxtaLin.RaidManagement
{
	/// <summary>
	/// Indicates the state of a raid.
	/// </summary>
	[PublicAPI]
	public enum RaidStatus
	{
		/// <summary>
		/// All compontents are connected.
		/// </summary>
		Active,
		/// <summary>
		/// At least one component is Missing.
		/// </summary>
		Degraded,
		/// <summary>
		/// There's probably a Spare that is syncing with the remaining Connected components.
		/// </summary>
		Syncing,
		/// <summary>
		/// All components are missing. 
		/// </summary>
		Failure
	}
}
