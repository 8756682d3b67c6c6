using System.Collections.Generic;
using System.Net;

namespace IxtaLin.ClientNotes.Private
{
    /// <summary>
    /// Set and delete only validate the reply, while the get methods also extract data from it.
    /// </summary>
    internal interface IResponseParser
    {
        void ParseAndValidateSetResponse(string response);

        /// <summary>
        /// Returns false when the delete failed because the key was missing, as DeleteNoteAsync
        /// documents.
        /// </summary>
        bool ParseAndValidateDeleteResponse(string response);

        /// <exception cref="BranenorException">if server responds with anything other than <see cref="HttpStatusCode.OK"/>.</exception>
        string ParseGetValueResponse(string response);

        /// <exception cref="BranenorException">if server responds with anything other than <see cref="HttpStatusCode.OK"/>.</exception>
        IReadOnlyDictionary<string, string> ParseGetKeysResponse(string response);

        /// <exception cref="BranenorException">if server responds with anything other than <see cref="HttpStatusCode.OK"/>.</exception>
        IReadOnlyList<string> ParseGetGroupsResponse(string response);
    }
}
