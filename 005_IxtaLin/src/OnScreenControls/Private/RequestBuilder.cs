using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using IxtaLin.DeviceFeatureControl;
using Newtonsoft.Json;

namespace IxtaLin.OnScreenControls.Private;

/// <summary>
/// Builds the JSON requests of the on-screen controls CGI and the requests that trigger a control.
/// </summary>
internal class RequestBuilder : IRequestBuilder
{
    public string BuildLanguagesRequest(Version apiVersion)
    {
        return BuildRequest(apiVersion.ToString(2), BranenorDeviceFeatureApi.MethodLanguages);
    }

    public string BuildOnScreenControlRequest(Version apiVersion)
    {
        return BuildRequest(apiVersion.ToString(2), BranenorDeviceFeatureApi.MethodGetAllFeatures);
    }

    /// <summary>
    /// Splits "path?a=1&amp;b={p}" into the path and a=1, b set to the value of parameter p. A
    /// query part without "=" or a placeholder naming no parameter builds nothing.
    /// </summary>
    public bool TryBuildOnScreenControlTriggerRequest(string requestUrl, IList<ParameterBase> featureParameters,
                                                      out TriggerOnScreenControlRequestData request)
    {
        request = null;
        if (string.IsNullOrEmpty(requestUrl))
        {
            return false;
        }

        var tokens = requestUrl.Split('?', 2);
        var parameters = new NameValueCollection();
        if (tokens.Length > 1)
        {
            foreach (string parameterToken in tokens[1].Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                var keyValue = parameterToken.Split('=', 2);
                if (keyValue.Length < 2)
                {
                    return false;
                }

                string value = keyValue[1];
                if (value.StartsWith('{') && value.EndsWith('}'))
                {
                    string parameterName = value.Substring(1, value.Length - 2);
                    var parameter = featureParameters?.FirstOrDefault(item => item.ParameterName == parameterName);
                    if (parameter == null)
                    {
                        return false;
                    }

                    value = parameter.GetParameterValue();
                }

                parameters.Add(keyValue[0], value);
            }
        }

        request = new TriggerOnScreenControlRequestData { CgiPath = tokens[0], Parameters = parameters };
        return true;
    }

    /// <summary>
    /// Fills the feature's JSON template: each "{name}" becomes the "key":value fragment of the
    /// parameter of that name.
    /// </summary>
    public string BuildOnScreenControlTriggerJsonRequest(Feature feature)
    {
        string request = feature.JsonTemplate;
        foreach (var parameter in feature.Parameters)
        {
            request = request.Replace("{" + parameter.ParameterName + "}", parameter.GetJsonParameterValue(), StringComparison.Ordinal);
        }

        return request;
    }

    public string BuildCurrentStateRequest(string apiVersion, string method)
    {
        return BuildRequest(apiVersion, method);
    }

    /// <summary>
    /// Each call makes a fresh context GUID, so two requests never share one.
    /// </summary>
    private static string BuildRequest(string apiVersion, string method)
    {
        return JsonConvert.SerializeObject(new { apiVersion, context = Guid.NewGuid().ToString(), method });
    }
}
