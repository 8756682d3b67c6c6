/*
 * Builds the query for a resolution lookup. The given name becomes the value of the single action
 * parameter, and a null or blank name throws first.
 */
using System.Collections.Specialized;
using Telvonex.Core.Contracts;

namespace IxtaLin.ResolutionFinder.Private
{
    internal class RequestBuilder : IRequestBuilder
    {
        public NameValueCollection MakeGetResolutionRequest(string resolutionName)
        {
            Parameter.RequiresNotNullOrWhiteSpace(resolutionName);
            var collection = new NameValueCollection
            {
                { "action", resolutionName }
            };
            return collection;
        }
    }
}
