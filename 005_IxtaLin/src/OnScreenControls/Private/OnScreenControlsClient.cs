using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using IxtaLin.ApiVersion;
using IxtaLin.Cgi;
using IxtaLin.DeviceFeatureControl;
using Newtonsoft.Json.Linq;

namespace IxtaLin.OnScreenControls.Private;

/// <summary>
/// Lists the device's on-screen controls, triggers one and reads a toggle's current state. Unlike
/// the older feature client, failures are thrown, not logged away.
/// </summary>
internal class OnScreenControlsClient : IOnScreenControlsClient
{
    private readonly ICgiClient cgiClient;
    private readonly IApiVersionClient apiVersionClient;
    private readonly IRequestBuilder requestBuilder;
    private readonly IResponseParser responseParser;

    public OnScreenControlsClient(ICgiClient cgiClient, IApiVersionClient apiVersionClient, IRequestBuilder requestBuilder, IResponseParser responseParser)
    {
        this.cgiClient = cgiClient;
        this.apiVersionClient = apiVersionClient;
        this.requestBuilder = requestBuilder;
        this.responseParser = responseParser;
    }

    /// <summary>
    /// Null when the device has no common API version or lists no usable control group.
    /// </summary>
    public async Task<IList<FeatureGroup>> GetOnScreenControlsAsync(BranenorDevice device, CancellationToken ct)
    {
        Parameter.RequiresNotNull(device);

        var apiVersion = await apiVersionClient.GetLatestSupportedApiVersionAsync(device, BranenorDeviceFeatureApi.CurrentApiVersion,
            BranenorDeviceFeatureApi.DeviceFeatureCgiPath, ct);
        if (apiVersion == null)
        {
            return null;
        }

        var response = await cgiClient.PostStringAsync(device, BranenorDeviceFeatureApi.DeviceFeatureCgiPath, BranenorDeviceFeatureApi.DeviceFeatureContentType,
            new NameValueCollection(), requestBuilder.BuildOnScreenControlRequest(apiVersion), ct);
        return responseParser.ParseOnScreenControlResponse(response);
    }

    /// <summary>
    /// A control with a JSON template posts the filled template to its URL; any other is sent as
    /// a CGI request with its parameters. A control without a response gives IsResponse false.
    /// </summary>
    public async Task<OnScreenControlResponse> TriggerOnScreenControlAsync(BranenorDevice device, Feature feature, CancellationToken ct)
    {
        Parameter.RequiresNotNull(device);
        Parameter.RequiresNotNull(feature);

        string response;
        if (feature.JsonTemplate != null)
        {
            response = await cgiClient.PostStringAsync(device, feature.RequestUrl, BranenorDeviceFeatureApi.DeviceFeatureContentType,
                new NameValueCollection(), requestBuilder.BuildOnScreenControlTriggerJsonRequest(feature), ct);
        }
        else
        {
            var request = BuildRequest(feature.RequestUrl, feature.Parameters);
            response = await SendAsync(device, feature.RequestType, request, ct);
        }

        return feature.Response ? responseParser.ParseDeviceOnScreenControlResponse(response) : new OnScreenControlResponse { IsResponse = false };
    }

    /// <summary>
    /// The parameter's value becomes that of its current state; it stays as it was when no state
    /// matches.
    /// </summary>
    public async Task<JsonToggleStateParameter> GetCurrentStateAsync(BranenorDevice device, JsonToggleStateParameter parameter, CancellationToken ct)
    {
        Parameter.RequiresNotNull(parameter);

        var state = await GetCurrentStateAsync(device, parameter.ToggleStateDefinition, ct);
        if (state != null)
        {
            parameter.JsonValue = state.Value;
        }

        return parameter;
    }

    /// <summary>
    /// Asks the toggle's URL (a POST sends its body's method), and gives the first state whose
    /// path in the JSON reply holds its match value; null when none does.
    /// </summary>
    public async Task<State> GetCurrentStateAsync(BranenorDevice device, ToggleStateDefinition toggleStateDefinition, CancellationToken ct)
    {
        Parameter.RequiresNotNull(device);
        Parameter.RequiresNotNull(toggleStateDefinition);

        string response;
        if (toggleStateDefinition.Body != null)
        {
            response = await cgiClient.PostStringAsync(device, toggleStateDefinition.RequestPath, BranenorDeviceFeatureApi.DeviceFeatureContentType, new NameValueCollection(),
                requestBuilder.BuildCurrentStateRequest(toggleStateDefinition.Body.ApiVersion, toggleStateDefinition.Body.Method), ct);
        }
        else
        {
            var request = BuildRequest(toggleStateDefinition.RequestPath, new List<ParameterBase>());
            response = await SendAsync(device, toggleStateDefinition.RequestType, request, ct);
        }

        var reply = JToken.Parse(response);
        return toggleStateDefinition.States.FirstOrDefault(state =>
            string.Equals(reply.SelectToken(state.Path)?.ToString(), state.Match, System.StringComparison.OrdinalIgnoreCase));
    }

    private TriggerOnScreenControlRequestData BuildRequest(string requestUrl, IList<ParameterBase> parameters)
    {
        if (!requestBuilder.TryBuildOnScreenControlTriggerRequest(requestUrl, parameters, out var request))
        {
            throw new BranenorException(string.Format(CultureInfo.InvariantCulture, "No request can be built from [{0}] and the control's parameters", requestUrl));
        }

        return request;
    }

    private async Task<string> SendAsync(BranenorDevice device, string requestType, TriggerOnScreenControlRequestData request, CancellationToken ct)
    {
        return requestType == DeviceFeatureConstants.RequestType.PostRequest
            ? await cgiClient.PostStringAsync(device, request.CgiPath, request.Parameters, ct)
            : await cgiClient.GetStringAsync(device, request.CgiPath, request.Parameters, ct);
    }
}
