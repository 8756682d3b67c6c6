/*
 * Builds the query parameters that ask the device for a named resolution.
 */
using System.Collections.Specialized;

namespace IxtaLin.ResolutionFinder.Private
{
	internal interface IRequestBuilder
	{
		NameValueCollection MakeGetResolutionRequest(string resolutionName);
	}
}
