using System.Reflection;

namespace IxtaLin.Users
{
	/// <summary>
	/// Branenor Primary user group.
	/// </summary>
	/// <remarks>
	/// Note that the order of values is significant, as it is used to compare level of MPE user groups. 
	/// </remarks>
	[Obfuscation(Exclude = true)]
	public enum PrimaryUserGroup
	{
		/// <summary>
		/// The order is compared numerically: a higher value means more rights.
		/// </summary>
		User = 0,
		Root = 1
	}
}
