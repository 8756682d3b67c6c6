using System.Collections.Specialized;

namespace IxtaLin.LensParameters.Private
{
    internal interface IRequestBuilder
    {
        /// <summary>
        /// Build NameValueCollection parameters. Add parameters that we want to add with NameVallueCollection.Add() method. 
        /// </summary>
        /// <returns>NameValueCollection</returns>
        NameValueCollection MakeCgiParametersForGetRadialDistortionParams();
        /// <summary>
        /// The optical center has its own CGI, so it needs a separate parameter set.
        /// </summary>
        NameValueCollection MakeCgiParametersForGetOpticalCenterParams();
    }
}
