namespace IxtaLin.Nvr.Storage.Private
{
    using System.Collections.Specialized;

    /// <summary>
    /// Extension methods to help appending parameters to com.telvonex.nvr.StorageService.
    /// </summary>
    internal static class NameValueExtensions
    {
        /// <summary>
        /// Appends parameter if value exists. String cannot be null or empty.
        /// </summary>
        /// <param name="parameters">The name value collection where to add the parameter</param>
        /// <param name="parameterName">The name of the parameter</param>
        /// <param name="value">The value of the parameter</param>
        /// <returns>NameValueCollection</returns>
        internal static NameValueCollection AppendIfValueExists(this NameValueCollection parameters, string parameterName, string value)
        {
            // A null, empty or whitespace value adds nothing, so the parameter is left out of the
            // request rather than sent blank.
            if (string.IsNullOrWhiteSpace(value)) { return parameters; }
            // NameValueCollection.Add adds to any existing values under the same name instead of
            // replacing them.
            parameters.Add(parameterName, value);
            return parameters;
        }
    }
}
