/*
 * Builds each zipstream query as a NameValueCollection. Overloads with a leading videoSourceIndex
 * name one source, and those without it carry no index. SetGop has six overloads: mode and length
 * together, mode alone or length alone, each with and without an index.
 */
using System.Collections.Specialized;
using System.Globalization;
using System;

namespace IxtaLin.ZipStream.Private
{
    internal interface IRequestBuilder
    {
        /// <summary>
        /// Takes no arguments and has a matching ParseGetSchemaVersionsResponse in IResponseParser.
        /// </summary>
        NameValueCollection MakeGetSchemaVersionsCgiParameters();

        NameValueCollection MakeSetStrengthCgiParameters(int videoSourceIndex, Strength strength);

        NameValueCollection MakeSetStrengthCgiParameters(Strength strength);

        NameValueCollection MakeSetGopCgiParameters(int videoSourceIndex, GopMode gopMode, int maxGopLength);

        NameValueCollection MakeSetGopCgiParameters(GopMode gopMode, int maxGopLength);

        NameValueCollection MakeSetGopCgiParameters(int videoSourceIndex, GopMode gopMode);

        NameValueCollection MakeSetGopCgiParameters(GopMode gopMode);

        NameValueCollection MakeSetGopCgiParameters(int videoSourceIndex, int maxGopLength);

        NameValueCollection MakeSetGopCgiParameters(int maxGopLength);

        NameValueCollection MakeGetStatusCgiParameters(int videoSourceIndex);

        NameValueCollection MakeGetStatusCgiParameters();

        NameValueCollection MakeListStrengthsCgiParameters();

        NameValueCollection MakeListGopModesCgiParameters();

        NameValueCollection MakeListFpsModesCgiParameters();

        NameValueCollection MakeSetFpsModeCgiParameters(int videoSourceIndex, FpsMode fpsMode);

        NameValueCollection MakeSetFpsModeCgiParameters(FpsMode fpsMode);

        /// <summary>
        /// Profile listing takes no arguments, like the other list builders.
        /// </summary>
        NameValueCollection MakeListZipStreamProfilesCgiParameters();
    }
}
