namespace IxtaLin.ClientNotes.Private
{
    /// <summary>
    /// Used to name the values in the CGI calls
    /// </summary>
    internal static class BranenorClientNotesApi
    {
        #region CGI call set/add
        /// <summary>
        /// CGI set/add
        /// </summary>
        internal const string SetCgiPath = "telvonex-cgi/clientnotes/set.cgi";

        /// <summary>
        /// CGI set/add return result in value "Status"
        /// </summary>
        internal const string StatusResponse = "Status";
        #endregion

        #region CGI call delete
        /// <summary>
        /// CGI delete
        /// </summary>
        internal const string DeleteCgiPath = "telvonex-cgi/clientnotes/delete.cgi";
        #endregion

        #region CGI call getvalue
        /// <summary>
        /// CGI getvalue
        /// </summary>
        internal const string GetValueCgiPath = "telvonex-cgi/clientnotes/getvalue.cgi";

        ///<summary>
        /// CGI getvalue return result in value "Message"
        /// </summary> 
        internal const string ValueResponse = "Message";
        #endregion

        #region CGI call getkeys
        /// <summary>
        /// CGI getkeys
        /// </summary>
        internal const string GetKeysCgiPath = "telvonex-cgi/clientnotes/getkeys.cgi";

        /// <summary>
        /// CGI getkeys return results in a key-value pair
        /// </summary>
        internal const string KeyValuePairDelimiter = ":";
        ///<summary>
        /// CGI getkeys return result in value "Keys"
        /// </summary>
        internal const string KeysResponse = "Keys";
        #endregion

        #region CGI call getgroups
        /// <summary>
        /// CGI getgroups, whose result is returned in the value named by GroupsResponse.
        /// </summary>
        internal const string GetGroupsCgiPath = "telvonex-cgi/clientnotes/getgroups.cgi";
        internal const string GroupsResponse = "Groups";
        #endregion

        /// <summary>
        /// Query argument names shared by the set, delete, getvalue and getkeys calls; they must
        /// match the names the device CGI expects, so renaming them changes the request.
        /// </summary>
        internal const string GroupArgument = "group";
        internal const string KeyArgument = "key";
        internal const string ValueArgument = "value";
    }
}
