/*
 * Parses the plain-text pwdgrp list output, one group="users" line per group, into User objects.
 * ParseListAllUsers maps the viewer, operator and admin groups, and their ax-prefixed names, to a
 * UserGroup. On version 3 and later, when a digusers line exists, it keeps only the names that
 * appear in it. A later line for a name replaces an earlier one only when it upgrades Operator to
 * Administrator. SetPtzPrivileges then rebuilds each user with a PTZ flag taken from the ptz group
 * line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace IxtaLin.Users.Private
{
	internal class ResponseParser : IResponseParser
	{
		public IList<User> ParseListAllUsers(string response, int branenorVersion)
		{
			// Blank output is treated as a protocol failure rather than as an empty user list.
			if (string.IsNullOrWhiteSpace(response)) {
				throw new BranenorProtocolException("The response is empty.");
			}

			IList<User> users = new List<User>();
			IList<string> ptzUserNames = new List<string>();

			// Null, not empty, marks a missing digusers line so that filtering is skipped; an
			// empty digusers="" line yields an empty list, which removes every user on version 3
			// and later.
			IList<string> digusersUserNames = null;
			Match digusersMatch = BranenorResponseRegex.ListAllDigUsersResponseExp.Match(response);
			if (digusersMatch.Success) {
				digusersUserNames = ParseUserNames(digusersMatch.Result(BranenorResponseRegex.UsersMatchPattern));
			}

			// The multiline regex walks every group="users" line; the digusers line matches as
			// well but falls through both branches, since it is neither a known group nor a PTZ
			// group.
			for (Match match = BranenorResponseRegex.ListAllUsersResponseExp.Match(response); match.Success; match = match.NextMatch()) {
				string group = match.Result(BranenorResponseRegex.GroupMatchPattern);
				string usersMatch = match.Result(BranenorResponseRegex.UsersMatchPattern);
				UserGroup? userGroup = ConvertIfKnownGroup(group);

				if (userGroup != null) {
					IList<string> userNames = ParseUserNames(usersMatch);
					// We want only users also in digusers group.
					if (branenorVersion >= 3 && digusersUserNames != null) {
						// Example: operator="a,b" with digusers="b" keeps only b on a version 3
						// device.
						userNames = userNames.Intersect(digusersUserNames).ToList();
					}
					foreach (string userName in userNames) {
						// Every user starts with PTZ false and no password or comment;
						// SetPtzPrivileges sets the PTZ flag later.
						AddIfHigherGroupLevel(users, new User(userName, userGroup.Value, false, null, null, PrimaryUserGroup.User));
					}
				} else if (IsPtzGroup(group)) {
					// A later PTZ line replaces an earlier one instead of merging with it, so when
					// both axptz and ptz lines appear, only the last one counts.
					ptzUserNames = ParseUserNames(usersMatch);
				}
			}

			// PTZ flags are applied after all lines are read because the ptz line may come before
			// or after the group lines.
			return SetPtzPrivileges(users, ptzUserNames);
		}

		public void ThrowExceptionIfErrorResponse(string response)
		{
			// Matches "Error" at the very start of the body or just inside an HTML body tag,
			// ignoring case; without Multiline, ^ anchors only to the start of the whole response.
			if (BranenorResponseRegex.ErrorResponseExp.IsMatch(response)) {
				throw new BranenorProtocolException($"The response is an error response: {response}");
			}
		}

		/// <summary>
		/// Builds new User objects instead of changing the existing ones, copying name, group,
		/// password and comment, and sets PTZ by an exact, case-sensitive name match.
		/// </summary>
		private static IList<User> SetPtzPrivileges(IList<User> users, IList<string> userNames)
		{
			IList<User> newUsers = new List<User>();

			foreach (User user in users) {
				if (userNames.Contains(user.Name)) {
					newUsers.Add(new User(user.Name, user.UserGroup, true, user.Password, user.Comment, PrimaryUserGroup.User));
				}
				else {
					newUsers.Add(new User(user.Name, user.UserGroup, false, user.Password, user.Comment, PrimaryUserGroup.User));
				}
			}

			return newUsers;
		}

		private static IList<string> ParseUserNames(string userNames)
		{
			IList<string> userNameList = new List<string>();

			// Null or whitespace input, as from users="", yields an empty list.
			if (string.IsNullOrWhiteSpace(userNames)) {
				return userNameList;
			}

			// Example: "a,,b" splits into a, an empty entry and b, and the empty entry is dropped;
			// names are not trimmed, so "a, b" keeps " b".
			string[] names = userNames.Split(BranenorResponseRegex.UsersSeparatorChar);

			foreach (string n in names) {
				if (!string.IsNullOrWhiteSpace(n)) {
					userNameList.Add(n);
				}
			}

			return userNameList;
		}

		/// <summary>
		/// A new entry replaces an existing one only if the existing group is Unknown, or if the
		/// change is Operator to Administrator. For example, operator then admin yields
		/// Administrator, but viewer then admin keeps Viewer.
		/// </summary>
		private static void AddIfHigherGroupLevel(IList<User> users, User newUuser)
		{
			User userExistingUser = users.FirstOrDefault(user => user.Name == newUuser.Name);

			if (userExistingUser != null) {
				if (userExistingUser.UserGroup == UserGroup.Unknown
					|| (userExistingUser.UserGroup == UserGroup.Operator && newUuser.UserGroup == UserGroup.Administrator)) {
					users.Remove(userExistingUser);
					users.Add(newUuser);
				}
			}
			else {
				users.Add(newUuser);
			}
		}

		private static UserGroup? ConvertIfKnownGroup(string groupName)
		{
			// Matching is exact and case-sensitive even though the regex ignores case, so "Admin"
			// returns null.
			switch (groupName) {
				case "axview":
				case "viewer":
					return UserGroup.Viewer;
				case "axoper":
				case "operator":
					return UserGroup.Operator;
				case "axadmin":
				case "admin":
					return UserGroup.Administrator;
				default:
					return null;
			}
		}

		private static bool IsPtzGroup(string groupName)
		{
			// Ordinal, case-sensitive comparison against the exact names axptz and ptz.
			return "axptz".Equals(groupName, StringComparison.Ordinal) || "ptz".Equals(groupName, StringComparison.Ordinal);
		}
	}
}
