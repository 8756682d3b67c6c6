/*
 * Declares building the request strings for languages, on-screen controls, triggering a feature
 * and reading the current state.
 */
using IxtaLin.Extensions;
using IxtaLin.Json;
using IxtaLin.OnScreenControls;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace IxtaLin.OnScreenControls.Private;

internal interface IRequestBuilder
{
    string BuildLanguagesRequest(Version apiVersion);

    string BuildOnScreenControlRequest(Version apiVersion);

    bool TryBuildOnScreenControlTriggerRequest(string requestUrl, IList<ParameterBase> featureParameters,
                                               out TriggerOnScreenControlRequestData request);

    string BuildOnScreenControlTriggerJsonRequest(Feature feature);

    /// <summary>
    /// Takes the API version as a string, unlike the Version objects above.
    /// </summary>
    string BuildCurrentStateRequest(string apiVersion, string method);
}
