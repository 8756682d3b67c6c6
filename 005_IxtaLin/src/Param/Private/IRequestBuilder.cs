/*
 * Builds the query as a NameValueCollection for each param operation, and every method takes the
 * user group. Reads and removals take a list of names, writes take name/value pairs, adds also
 * take the parent group and a template, and the definitions query takes a filter string.
 */
using System.Collections.Generic;
using System.Collections.Specialized;

namespace IxtaLin.Param.Private
{
    internal interface IRequestBuilder
    {
        NameValueCollection MakeGetAllCgiParameters(UserGroup userGroup);

        NameValueCollection MakeGetCgiParameters(IList<string> parameters, UserGroup userGroup);

        NameValueCollection MakeSetCgiParameters(NameValueCollection parameters, UserGroup userGroup);

        NameValueCollection MakeAddCgiParameters(NameValueCollection parameters, string group, string parameterTemplate, UserGroup userGroup);

        NameValueCollection MakeRemoveCgiParameters(IList<string> parameters, UserGroup userGroup);

        NameValueCollection MakeGetDefinitionsCgiParameters(string filter, UserGroup userGroup);
    }
}
