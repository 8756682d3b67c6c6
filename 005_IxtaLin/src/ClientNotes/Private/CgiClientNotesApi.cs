namespace IxtaLin.ClientNotes.Private
{
    // 'cgi' must be included in URL
    internal static class CgiClientNotesApi
    {
        /// <summary>
        /// These paths are relative, with no leading slash.
        /// </summary>
        internal const string SetCgiPath = "telvonex-cgi/clientnotes/set.cgi";
        internal const string DeleteCgiPath = "telvonex-cgi/clientnotes/delete.cgi";
        internal const string GetValueCgiPath = "telvonex-cgi/clientnotes/getvalue.cgi";
        internal const string GetKeysCgiPath = "telvonex-cgi/clientnotes/getkeys.cgi";
        internal const string GetGroupsCgiPath = "telvonex-cgi/clientnotes/getgroups.cgi";

        // CGI-Parameters
        internal const string GroupArgument = "group";  // also used for delete-cgi, getvalue-cgi and getkeys-cgi
        internal const string KeyArgument = "key";      // also used for delete-cgi and getvalue-cgi
        internal const string ValueArgument = "value";  // used for set-cgi only

        // Response sent by server from various requests (these responses are not documented, observed from requests)
        internal const string StatusResponse = "Status";
        /// <summary>
        /// ValueResponse maps to the reply label "Message", so getvalue results are read from
        /// Message, not from a field named Value.
        /// </summary>
        internal const string GroupsResponse = "Groups";
        internal const string ValueResponse = "Message";

        // General response parsing consts
        internal const string KeyValuePairDelimiter = ":";
        /// <summary>
        /// Label of the getkeys reply. Entries within it pair key and value around the ":"
        /// delimiter above.
        /// </summary>
        internal const string KeysResponse = "Keys";
    }
}
