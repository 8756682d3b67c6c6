using System.Text.RegularExpressions;

namespace IxtaLin.Users.Private
{
	internal static class BranenorResponseRegex
	{
		// Example: op="user1,user2"\n
		internal const string GroupUserRegResponsePattern = @"(?<group>[^=]*)=""(?<users>.*[^""])?""\r?\n";
		// Example: digusers="user1,user2"\n
		internal const string DigusersUsersRegResponsePattern = @"digusers=""(?<users>.*[^""])?""\r?\n";
		// Example: Error: Failed to delete userBody: 400 error blah blah
		// Example: Error: [1]: `Illegal user'Body: 400 error blah blah
		internal const string ErrorRegResponsePattern = @"^Error|<body[^>]*>Error:";
		// The group of a response line, e.g. 'viewer', 'operator' or 'admin'
		internal const string GroupMatchPattern = "${group}";
		// the users in a group
		internal const string UsersMatchPattern = "${users}";
		internal const char UsersSeparatorChar = ',';

		private const RegexOptions UsersErrorRegexOptions = RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;
		/// <summary>
		/// Multiline lets each group=... line match on its own, and \r?\n accepts both line
		/// endings.
		/// </summary>
		private const RegexOptions UsersRegexOptions = RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.CultureInvariant;

		internal static readonly Regex ListAllUsersResponseExp = new Regex(GroupUserRegResponsePattern, UsersRegexOptions);
		internal static readonly Regex ListAllDigUsersResponseExp = new Regex(DigusersUsersRegResponsePattern, UsersRegexOptions);
		internal static readonly Regex ErrorResponseExp = new Regex(ErrorRegResponsePattern, UsersErrorRegexOptions);
	}
}
