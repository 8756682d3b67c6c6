using JetBrains.Annotations;

namespace IxtaLin.Users.Private
{
	/// <summary>
	/// Strings related to BRANENOR 2 usergroups.
	/// </summary>
	internal static class UserGroupStringsBranenor2
	{
		/// <summary>
		/// BRANENOR 2 group names, distinct from the BRANENOR 3 set below.
		/// </summary>
		internal const string UsersGroup                     = "axuser";
		internal const string ViewerGroupLevel               = "axview";
		internal const string OperatorGroupLevel             = "axoper";
		internal const string AdministratorGroupLevel        = "axadmin";
		internal const string PtzGroup                       = "axptz";
	}

	/// <summary>
	/// Strings related to BRANENOR 3 usergroups.
	/// </summary>
	internal static class UserGroupStringsBranenor3
	{
		/// <summary>
		/// BRANENOR 3 group names.
		/// </summary>
		internal const string UsersGroup                     = "users";
		internal const string RootGroup                      = "root";
		internal const string ViewerGroupLevel               = "viewer";
		internal const string OperatorGroupLevel             = "operator";
		internal const string AdministratorGroupLevel        = "admin";
		internal const string PtzGroup      = "ptz";
	}
}
