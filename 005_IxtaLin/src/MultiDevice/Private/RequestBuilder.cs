namespace IxtaLin.MultiDevice.Private
{
    using System.Collections.Specialized;

    /// <summary>
    /// Builds the single query parameter sent to the get-base-properties endpoint.
    /// </summary>
    internal class RequestBuilder : IRequestBuilder
    {
        /// <summary>
        /// Makes cgi parameters for get base properties
        /// </summary>
        /// <returns>a name value collection</returns>
        public NameValueCollection MakeCgiParametersForGetBasePropertiesParams()
        {
            // The schema version is always sent as "1", so replies follow that schema.
            return new NameValueCollection()
            {
                { BranenorMultiDevicePropertiesApi.SchemaVersionParameter, "1" },
            };
        }
    }
}
