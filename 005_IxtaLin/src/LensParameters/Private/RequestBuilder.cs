/*
 * Builds the parameters for both lens requests. Each call returns a new collection holding only
 * schemaversion=1, so a caller's changes never reach later requests.
 */
using System.Collections.Specialized;

namespace IxtaLin.LensParameters.Private
{
    internal class RequestBuilder : IRequestBuilder
    {
        public NameValueCollection MakeCgiParametersForGetRadialDistortionParams()
        {
            var result = new NameValueCollection {{"schemaversion", "1"}};
            return result;
        }

        public NameValueCollection MakeCgiParametersForGetOpticalCenterParams()
        {
            var result = new NameValueCollection {{"schemaversion", "1"}};
            return result;
        }
    }
}
