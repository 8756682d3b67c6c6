/*
 * User management strings: the pwdgrp.cgi path for each API generation, the argument names for
 * user, password, group, secondary group and comment, and the action values get, add, update and
 * remove.
 */
using JetBrains.Annotations;

namespace IxtaLin.Users.Private
{
	internal static class BranenorUsersApi
	{
		/// <summary>
		/// BRANENOR 2 and 3 differ only by the admin/ segment in the path.
		/// </summary>
		internal const string UsersCgiPathBranenor3 = "telvonex-cgi/pwdgrp.cgi";
		internal const string UsersCgiPathBranenor2 = "telvonex-cgi/admin/pwdgrp.cgi";
		internal const string UserArgument = "user";
		internal const string PasswordArgument = "pwd";
		internal const string GroupArgument = "grp";
		internal const string SecondaryGroupArgument = "sgrp";
		internal const string CommentArgument = "comment";
		internal const string Action = "action";

		internal const string GetCommand = "get";
		internal const string AddCommand = "add";
		internal const string UpdateCommand = "update";
		internal const string RemoveCommand = "remove";
	}
}
