using System.Reflection;
using JetBrains.Annotations;

namespace IxtaLin.Users
{
	/// <summary>
	/// Branenor Primary group.
	/// </summary>
	/// <remarks>
	/// Note that the order of values is significant, as it is used to compare level of MPE user groups. 
	/// </remarks>
	[PublicAPI]
	[Obfuscation(Exclude = true)]
	public enum UserGroup
	{
		/// <summary>
		/// A group the device named and this library does not know; below every known group.
		/// </summary>
		Unknown=-1,
		/// <summary>
		/// Compared by value, so Administrator &gt; Operator &gt; Viewer.
		/// </summary>
		Viewer=0,
		Operator=1,
		Administrator=2
	}
}
