/*
 * Builds the form fields for each param.cgi request as a NameValueCollection. Each builder adds
 * usergroup first unless the group is Anonymous. It then adds an action (list, update, add, remove
 * or listdefinitions), followed by the fields that request needs. Only the two list builders add
 * responseformat=rfc. Lists of names are joined with commas into one group field, and the set and
 * add builders copy the caller's pairs in after the fixed fields.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Telvonex.Core.Contracts;

namespace IxtaLin.Param.Private
{
    internal class RequestBuilder : IRequestBuilder
    {
        const string BranenorParameterSeparator = ",";

        #region Methods

        public NameValueCollection MakeGetAllCgiParameters(UserGroup userGroup)
        {
            var parameters = new NameValueCollection();
            // Anonymous is sent by leaving usergroup out, so ToUserGroupValue only receives the
            // other groups from these builders.
            if (userGroup != UserGroup.Anonymous) parameters.Add("usergroup", ToUserGroupValue(userGroup));

            AddResponseFormatParameter(parameters);
            parameters.Add("action", "list");

            return parameters;
        }

        public NameValueCollection MakeGetCgiParameters(IList<string> parameters, UserGroup userGroup)
        {
            Parameter.RequiresNotNull(parameters, nameof(parameters));
            Parameter.Requires(parameters.Any(), "parameters must not be empty");

            var cgiParameters = new NameValueCollection();
            if (userGroup != UserGroup.Anonymous) cgiParameters.Add("usergroup", ToUserGroupValue(userGroup));

            AddResponseFormatParameter(cgiParameters);
            cgiParameters.Add("action", "list");

            // Example: ["Network", "Image.I0"] becomes group=Network,Image.I0; the indexer
            // replaces any earlier group value instead of appending to it.
            var joinedListString = string.Join(BranenorParameterSeparator, parameters);
            cgiParameters["group"] = joinedListString;

            return cgiParameters;
        }

        public NameValueCollection MakeSetCgiParameters(NameValueCollection parameters, UserGroup userGroup)
        {
            Parameter.RequiresNotNull(parameters, nameof(parameters));
            Parameter.Requires(parameters.Count > 0, "parameters must not be empty");

            var cgiParameters = new NameValueCollection();
            if (userGroup != UserGroup.Anonymous) cgiParameters.Add("usergroup", ToUserGroupValue(userGroup));

            cgiParameters.Add("action", "update");
            // Add(NameValueCollection) copies every caller key and value; a caller key equal to
            // usergroup or action would have its value appended to that field after a comma.
            cgiParameters.Add(parameters);

            return cgiParameters;
        }

        /// <summary>
        /// Builds an add request: group names the parent, template carries parameterTemplate, and
        /// the caller's pairs follow with the same merging rule as the set request.
        /// </summary>
        public NameValueCollection MakeAddCgiParameters(NameValueCollection parameters, string group, string parameterTemplate, UserGroup userGroup)
        {
            Parameter.RequiresNotNull(parameters, nameof(parameters));
            Parameter.Requires(parameters.Count > 0, "parameters must not be empty");
            Parameter.RequiresNotNullOrWhiteSpace(group, nameof(group));
            Parameter.RequiresNotNullOrWhiteSpace(parameterTemplate, nameof(parameterTemplate));

            var cgiParameters = new NameValueCollection();
            if (userGroup != UserGroup.Anonymous) cgiParameters.Add("usergroup", ToUserGroupValue(userGroup));

            cgiParameters.Add("action", "add");
            cgiParameters.Add("group", group);
            cgiParameters.Add("template", parameterTemplate);
            cgiParameters.Add(parameters);

            return cgiParameters;
        }

        public NameValueCollection MakeRemoveCgiParameters(IList<string> parameters, UserGroup userGroup)
        {
            Parameter.RequiresNotNull(parameters, nameof(parameters));
            Parameter.Requires(parameters.Any(), "parameters must not be empty");

            var cgiParameters = new NameValueCollection();
            if (userGroup != UserGroup.Anonymous) cgiParameters.Add("usergroup", ToUserGroupValue(userGroup));

            cgiParameters.Add("action", "remove");

            // Example: ["A.B", "C"] becomes group=A.B,C, giving one remove request for all names.
            var joinedListString = string.Join(BranenorParameterSeparator, parameters);
            cgiParameters["group"] = joinedListString;

            return cgiParameters;
        }

        /// <summary>
        /// No argument checks are made here; a null, empty or blank filter just leaves group out.
        /// </summary>
        public NameValueCollection MakeGetDefinitionsCgiParameters(string filter, UserGroup userGroup)
        {
            var cgiParameters = new NameValueCollection();
            if (userGroup != UserGroup.Anonymous)
            {
                cgiParameters.Add("usergroup", ToUserGroupValue(userGroup));
            }

            cgiParameters.Add("action", "listdefinitions");
            cgiParameters.Add("listformat", "xmlschema");
            if (!string.IsNullOrWhiteSpace(filter))
            {
                cgiParameters.Add("group", filter);
            }

            return cgiParameters;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Used only by the two list builders, whose replies the parser reads as name=value lines.
        /// </summary>
        private static void AddResponseFormatParameter(NameValueCollection cgiParameters)
        {
            cgiParameters.Add("responseformat", "rfc");
        }

        /// <summary>
        /// Maps each known UserGroup to its lowercase wire value; any other enum value falls out of
        /// the switch and reaches the throw.
        /// </summary>
        private static string ToUserGroupValue(UserGroup userGroup)
        {
            switch (userGroup)
            {
                case UserGroup.Admin:
                    return "admin";

                case UserGroup.Anonymous:
                    return "anonymous";

                case UserGroup.Operator:
                    return "operator";

                case UserGroup.Viewer:
                    return "viewer";
            }

            throw Asserter.FailException("Unknown user group: {0}", userGroup);
        }

        #endregion Private methods
    }
}
