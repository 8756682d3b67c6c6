/*
 * Builds the CGI parameter collections for listing, adding, updating, re-passwording and removing
 * device users, each led by an "action" key. Add and update share CreateUserParameters, which
 * fills user, pwd, grp, sgrp and comment and picks group names by the device version passed in:
 * below 3 gives the ax-prefixed set, 3 or higher the plain set. Each call returns a new
 * collection.
 */
using System.Collections.Specialized;

namespace IxtaLin.Users.Private
{
    internal class RequestBuilder : IRequestBuilder
    {
        /// <summary>
        /// Joins secondary group names, as in "viewer:operator".
        /// </summary>
        private const string GroupLevelSeparator = ":";
        /// <summary>
        /// Versions below this get the version-2 group names; 3 and above get the plain names.
        /// </summary>
        private const int BranenorVersion3 = 3;

        public NameValueCollection MakeListAllUsersCgiParameters()
        {
            var cgiParameters = new NameValueCollection
            {
                { "action", "get" }
            };

            return cgiParameters;
        }

        public NameValueCollection MakeAddUserCgiParameters(User user, int branenorVersion)
        {
            var parameters = new NameValueCollection();
            
            parameters.Add("action", "add");
            CreateUserParameters(user, parameters, branenorVersion);

            return parameters;
        }

        public NameValueCollection MakeUpdateUserCgiParameters(User user, int branenorVersion)
        {
            var parameters = new NameValueCollection();

            parameters.Add("action", "update");
            CreateUserParameters(user, parameters, branenorVersion);

            return parameters;
        }

        /// <summary>
        /// Sends the same "update" action as a full update, but only user and pwd, so the group and
        /// comment keys are left out.
        /// </summary>
        public NameValueCollection MakeUpdatePasswordCgiParameters(string userName, string password)
        {
            var parameters = new NameValueCollection();

            parameters.Add("action", "update");
            CreateUpdatePasswordParameters(userName, password, parameters);

            return parameters;
        }

        public NameValueCollection MakeRemoveUserCgiParameters(string userName)
        {
            var cgiParameters = new NameValueCollection
            {
                { "action", "remove" },
                { "user", userName }
            };

            return cgiParameters;
        }

        /// <summary>
        /// Password and comment can be null, as User allows, and are then added as null values.
        /// </summary>
        private static void CreateUserParameters(User user, NameValueCollection cgiParameters, int branenorVersion)
        {
            cgiParameters.Add("user", user.Name);
            cgiParameters.Add("pwd", user.Password);

            // Root maps to "root" for every version; only other primary groups depend on the
            // version.
            if (user.PrimaryUserGroup == PrimaryUserGroup.Root)
            {
                cgiParameters.Add("grp", "root");
            }
            else
            {
                // Devices before version 3 use the ax-prefixed group names, so one user maps to
                // different strings depending on branenorVersion.
                var groupCgiName = branenorVersion < BranenorVersion3 ? "axuser" : "users";
                cgiParameters.Add("grp", groupCgiName);
            }

            // Only the version-3 builder takes the primary group, because it alone varies the
            // prefix by it.
            string secondaryGroup = branenorVersion < BranenorVersion3 ? GetSecondaryGroupsStringBranenor2(user.UserGroup, user.HasPtzPrivileges) :
                                                                   GetSecondaryGroupsStringBranenor3(user.UserGroup, user.PrimaryUserGroup, user.HasPtzPrivileges);

            cgiParameters.Add("sgrp", secondaryGroup);
            cgiParameters.Add("comment", user.Comment);
        }

        private static void CreateUpdatePasswordParameters(string userName, string password, NameValueCollection cgiParameters)
        {
            cgiParameters.Add("user", userName);
            cgiParameters.Add("pwd", password);
        }

        /// <summary>
        /// Levels are cumulative: any group but Viewer adds operator, and Administrator adds admin
        /// as well. Example: primary User, Administrator, ptz false gives
        /// "users:viewer:operator:admin"; primary Root, Viewer, ptz true gives "viewer:ptz".
        /// </summary>
        private static string GetSecondaryGroupsStringBranenor3(UserGroup userGroup, PrimaryUserGroup primaryUserGroup, bool ptz)
        {
            var secondaryGroups = string.Empty;

            if (primaryUserGroup == PrimaryUserGroup.User)
            {
                secondaryGroups = "users:";
            }

            secondaryGroups += "viewer";

            if (userGroup != UserGroup.Viewer)
            {
                secondaryGroups += GroupLevelSeparator + "operator";
            }

            if (userGroup == UserGroup.Administrator)
            {
                secondaryGroups += GroupLevelSeparator + "admin";
            }

            if (ptz)
            {
                secondaryGroups += GroupLevelSeparator + "ptz";
            }

            return secondaryGroups;
        }

        /// <summary>
        /// Always starts with "axuser:axview", whatever the primary group. Example: Administrator
        /// with ptz gives "axuser:axview:axoper:axadmin:axptz".
        /// </summary>
        private static string GetSecondaryGroupsStringBranenor2(UserGroup userGroup, bool ptz)
        {
            var secondaryGroups = "axuser";

            secondaryGroups += GroupLevelSeparator + "axview";

            if (userGroup != UserGroup.Viewer)
            {
                secondaryGroups += GroupLevelSeparator + "axoper";
            }

            if (userGroup == UserGroup.Administrator)
            {
                secondaryGroups += GroupLevelSeparator + "axadmin";
            }

            if (ptz)
            {
                secondaryGroups += GroupLevelSeparator + "axptz";
            }

            return secondaryGroups;
        }
    }
}
