namespace IxtaLin.Cgi.JsonCgi
{
    /// <summary>
    /// Parser for Json Cgi responses.
    /// </summary>
    internal interface IResponseParser
    {
        /// <summary>
        /// Parse a json string to a JsonCgiResult of T.
        /// </summary>
        /// <typeparam name="T">The expected result as a class.</typeparam>
        /// <param name="responseAsJsonString">Response from cgi request as a string.</param>
        /// <returns>The response as a JsonCgiResult of T.</returns>
        JsonCgiResult<T> ParseResponse<T>(string responseAsJsonString);
    }
}
