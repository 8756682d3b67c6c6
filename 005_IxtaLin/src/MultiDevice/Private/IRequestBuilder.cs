using System.Collections.Specialized;

namespace IxtaLin.MultiDevice.Private
{
    /// <summary>
    /// Builds the parameters for the base properties request.
    /// </summary>
    internal interface IRequestBuilder
    {
        /// <summary>
        /// Build NameValueCollection parameters. Add parameters that we want to add with NameVallueCollection.Add() method. 
        /// </summary>
        /// <returns>NameValueCollection</returns>
        NameValueCollection MakeCgiParametersForGetBasePropertiesParams();
    }
}
