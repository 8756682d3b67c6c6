/*
 * Parses privacy mask replies through one action parser that yields a PrivacyMaskResult and two
 * list parsers, one for names and one for pixel-based items.
 */
using IxtaLin.PrivacyMasks.Responses;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System;

namespace IxtaLin.PrivacyMasks.Private
{
    internal interface IResponseParser
    {
        PrivacyMaskResult ParseActionResponse(string response);

        IEnumerable<PrivacyMaskName> ParseListQueryResponse(string response);

        IEnumerable<PixelBasedPrivacyMaskListItem> ParseListPxQueryResponse(string response);
    }
}
