/*
 * Builds a Uri from a path format and the values that fill its placeholders.
 */
using System;

namespace Telvonex.Web.Sites.Rest.Common.UriHelper
{
    public interface IUriHelper
    {
        Uri BuildEncodedUrl(string pathFormat, params string[] values);
    }
}
