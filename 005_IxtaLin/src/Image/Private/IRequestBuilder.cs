/*
 * Declares building snapshot query parameters from a video source and options.
 */
using System.Collections.Specialized;

namespace IxtaLin.Image.Private
{
    internal interface IRequestBuilder
    {
        NameValueCollection MakeCgiParameters(BranenorVideoSource device, SnapshotOptions options);
    }
}
