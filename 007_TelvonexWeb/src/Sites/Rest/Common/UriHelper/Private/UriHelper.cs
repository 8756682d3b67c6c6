/*
 * Builds absolute request URIs by appending a formatted path to the REST web service host.
 */
namespace Telvonex.Web.Sites.Rest.Common.UriHelper.Private;

using Telvonex.Core.Contracts;
using Telvonex.Web.WebService;
using System;
using System.Globalization;
using System.Linq;
using System.Web;

internal class UriHelper : IUriHelper
{
	public UriHelper(ITelvonexWebServiceHostsService telvonexWebServiceHostsService)
	{
		this.telvonexWebServiceHostsService = telvonexWebServiceHostsService;
	}

	public Uri BuildEncodedUrl(string pathFormat, params string[] values)
	{
		Parameter.RequiresNotNullOrWhiteSpace(pathFormat);

		// Each value is URL-encoded before it is inserted, so a serial number "a b/c" becomes
		// "a+b%2fc". The format string itself is not encoded.
		var encodedValues = values.Select(HttpUtility.UrlEncode).Cast<object>().ToArray();

		return new Uri(this.telvonexWebServiceHostsService.GetTelvonexRestWebServiceHost() + string.Format(CultureInfo.InvariantCulture, pathFormat, encodedValues));
	}

	private readonly ITelvonexWebServiceHostsService telvonexWebServiceHostsService;
}
