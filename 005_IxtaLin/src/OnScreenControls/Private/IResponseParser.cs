/*
 * Declares parsing of raw response strings into a languages response, a list of feature groups,
 * and a device's on-screen control response.
 */
using IxtaLin.Json;
using IxtaLin.OnScreenControls;
using IxtaLin.OnScreenControls.Localization;
using IxtaLin.Json.JsonRpc.Responses;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace IxtaLin.OnScreenControls.Private;

internal interface IResponseParser
{
    OnScreenControlsResponse ParseLanguagesResponse(string response);

    IList<FeatureGroup> ParseOnScreenControlResponse(string response);

    OnScreenControlResponse ParseDeviceOnScreenControlResponse(string response);
}
