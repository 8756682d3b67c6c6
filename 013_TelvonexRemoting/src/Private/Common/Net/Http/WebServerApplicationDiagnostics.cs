/*
 * Traces incoming HTTP requests with System.Diagnostics activities tagged by OpenTelemetry HTTP
 * server conventions. OnRequestBegin creates an activity only when the ActivitySource has
 * listeners and the request headers yield a parent trace id; it tags it with request details,
 * copies trace state and baggage, starts it and stores it on the RequestContext. OnRequestEnd
 * depends on that stored activity: it records the response status code, marks errors and stops the
 * activity. Requests without listeners or trace headers pass through with no activity.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Net;
using Telvonex.Core.Logging;

namespace Telvonex.Remoting.Private.Common.Net.Http;

internal class WebServerApplicationDiagnostics : IWebServerApplicationDiagnostics
{
    /// <summary>
    /// Tag keys follow OpenTelemetry semantic conventions for HTTP, URL, network, server and user
    /// agent attributes.
    /// </summary>
    public const string AttributeHttpRequestMethod = "http.request.method";
    public const string AttributeHttpRequestBodySize = "http.request.body.size";
    public const string AttributeUrlScheme = "url.scheme";
    public const string AttributeUrlPath = "url.path";
    public const string AttributeNetworkProtocolVersion = "network.protocol.version";
    public const string AttributeUserAgentOriginal = "user_agent.original";
    public const string AttributeServerAddress = "server.address";
    public const string AttributeServerPort = "server.port";
    public const string AttributeUrlQuery = "url.query";
    public const string AttributeHttpResponseStatusCode = "http.response.status_code";
    public const string UserAgentHeaderName = "User-Agent";
    public const string ActivitySourceName = "Telvonex.Remoting";
    internal const string ActivityName = "Telvonex.Remoting.WebServer.HttpRequestIn";

    /// <summary>
    /// Shared by all instances; listeners subscribe to it by ActivitySourceName.
    /// </summary>
    private static readonly ActivitySource ActivitySource = new(ActivitySourceName, string.Empty);

    private readonly DistributedContextPropagator distributedContextPropagator;

    public WebServerApplicationDiagnostics()
    {
        // The default propagator reads the W3C trace context headers, the legacy Request-Id
        // header, and baggage.
        distributedContextPropagator = DistributedContextPropagator.CreateDefaultPropagator();
    }

    public void OnRequestBegin(RequestContext requestContext)
    {
        if (!ActivitySource.HasListeners())
        {
            return;
        }

        TryCreateStartedActivity(requestContext);
    }

    public void OnRequestEnd(RequestContext requestContext)
    {
        // The activity is null when there were no listeners at begin, no usable trace id, no
        // sampling listener, or creation failed, so the end step is skipped.
        if (requestContext.Activity == null)
        {
            return;
        }

        SetPropertiesAndStopActivity(requestContext.Activity, requestContext.HttpContext);
    }

    private void TryCreateStartedActivity(RequestContext requestContext)
    {
        // Any failure while building the activity is logged as a warning and swallowed, so it does
        // not propagate out of OnRequestBegin.
        try
        {
            Activity? activity = CreateActivityIfTraceHeadersExist(requestContext, out string requestId, out string traceState);
            if (activity == null)
            {
                return;
            }

            SetPropertiesAndStartActivity(activity, requestContext, requestId, traceState);
        }
        catch (Exception e)
        {
            Log.Warn($"Failed to create activity. {e}");
        }
    }

    private void SetPropertiesAndStartActivity(Activity activity, RequestContext requestContext, string requestId, string traceState)
    {
        IHttpListenerContext httpContext = requestContext.HttpContext;
        activity.DisplayName = httpContext.RequestUri.AbsolutePath;

        SetTagsOnActivity(activity, httpContext);

        var headers = httpContext.RequestHeaders;
        AddBaggageToActivity(activity, headers, requestId, traceState);

        // Tags, trace state and baggage are set before Start so they are present when listeners
        // are notified of the start.
        activity.Start();
        requestContext.Activity = activity;
    }

    private static void SetTagsOnActivity(Activity activity, IHttpListenerContext httpContext)
    {
        activity.SetTag(AttributeHttpRequestMethod, httpContext.RequestMethod);
        activity.SetTag(AttributeHttpRequestBodySize, ((int)httpContext.RequestContentLengthInBytes).ToString(CultureInfo.InvariantCulture));
        activity.SetTag(AttributeUrlScheme, httpContext.RequestUri.GetComponents(UriComponents.Scheme, UriFormat.UriEscaped));
        activity.SetTag(AttributeUrlPath, httpContext.RequestUri.AbsolutePath);
        activity.SetTag(AttributeNetworkProtocolVersion, httpContext.RequestProtocolVersion.ToString());
        activity.SetTag(AttributeServerAddress, httpContext.RequestUri.GetComponents(UriComponents.Host, UriFormat.UriEscaped));

        SetServerPortAttribute(activity, httpContext);
        SetUrlQueryAttribute(activity, httpContext);
        SetUserAgentOriginalAttribute(activity, httpContext);
    }

    private static void SetServerPortAttribute(Activity activity, IHttpListenerContext httpContext)
    {
        // The port tag is set only for absolute URIs with a known port other than 80 and 443; for
        // example 8080 is tagged, while 443 and -1 are not.
        if (httpContext.RequestUri.IsAbsoluteUri && httpContext.RequestUri.Port > -1 && httpContext.RequestUri.Port != 80 && httpContext.RequestUri.Port != 443)
        {
            activity.SetTag(AttributeServerPort, httpContext.RequestUri.Port.ToString(CultureInfo.InvariantCulture));
        }
    }

    private static void SetUrlQueryAttribute(Activity activity, IHttpListenerContext httpContext)
    {
        // An empty or whitespace query adds no tag.
        string query = httpContext.RequestUri.GetComponents(UriComponents.Query, UriFormat.UriEscaped);
        if (!string.IsNullOrWhiteSpace(query))
        {
            activity.SetTag(AttributeUrlQuery, query);
        }
    }

    private static void SetUserAgentOriginalAttribute(Activity activity, IHttpListenerContext httpContext)
    {
        string? userAgent = httpContext.RequestHeaders.Get(UserAgentHeaderName);
        if (userAgent != null)
        {
            activity.SetTag(AttributeUserAgentOriginal, userAgent);
        }
    }

    private void AddBaggageToActivity(Activity activity, NameValueCollection headers, string requestId, string traceState)
    {
        // Without a request id nothing is propagated; trace state is copied only when present,
        // then each baggage entry found in the headers is added to the activity.
        if (string.IsNullOrEmpty(requestId))
        {
            return;
        }

        if (!string.IsNullOrEmpty(traceState))
        {
            activity.TraceStateString = traceState;
        }

        IEnumerable<KeyValuePair<string, string?>>? baggage = distributedContextPropagator.ExtractBaggage(headers, PropagatorGetterCallback());
        if (baggage == null)
        {
            return;
        }

        foreach (KeyValuePair<string, string?> item in baggage)
        {
            activity.AddBaggage(item.Key, item.Value);
        }
    }

    /// <summary>
    /// Reads the parent trace id and state from the headers. A valid W3C trace context becomes a
    /// parsed remote parent; any other non-empty id, such as a legacy Request-Id value, is passed
    /// as a parent id string; with no id no activity is made. CreateActivity may itself return null
    /// when no listener samples it, and the caller takes ownership of the result.
    /// </summary>
    [SuppressMessage("Reliability", "CA2000:Dispose objects before losing scope", Justification = "Ownership of the `Activity` is transferred to the `RequestContext`.")]
    private Activity? CreateActivityIfTraceHeadersExist(RequestContext requestContext, out string requestId, out string traceState)
    {
        var headers = requestContext.HttpContext.RequestHeaders;
        distributedContextPropagator.ExtractTraceIdAndState(headers, PropagatorGetterCallback(), out requestId, out traceState);

        Activity? activity = null;
        if (ActivityContext.TryParse(requestId, traceState, isRemote: true, out ActivityContext activityContext))
        {
            activity = ActivitySource.CreateActivity(ActivityName, ActivityKind.Server, activityContext);
        }
        else if (!string.IsNullOrEmpty(requestId))
        {
            activity = ActivitySource.CreateActivity(ActivityName, ActivityKind.Server, requestId);
        }

        return activity;
    }

    private static DistributedContextPropagator.PropagatorGetterCallback PropagatorGetterCallback()
    {
        // Only WebHeaderCollection carriers are read, and only as single values through the
        // indexer; for any other carrier both outputs stay null, so the propagator finds no
        // header, and fieldValues is never filled.
        return static (object? carrier, string fieldName, out string? fieldValue, out IEnumerable<string>? fieldValues) =>
        {
            fieldValue = null;
            fieldValues = null;
            if (carrier is WebHeaderCollection headers)
            {
                fieldValue = headers[fieldName];
            }
        };
    }

    private static void SetPropertiesAndStopActivity(Activity activity, IHttpListenerContext httpListenerContext)
    {
        // The status tag and status are set before Stop, so listeners see them on the stopped
        // activity.
        int statusCode = httpListenerContext.ResponseStatusCode;
        activity.SetTag(AttributeHttpResponseStatusCode, statusCode.ToString(CultureInfo.InvariantCulture));
        SetActivityStatus(activity, statusCode);
        activity.Stop();
    }

    private static void SetActivityStatus(Activity activity, int statusCode)
    {
        // A status already set elsewhere is kept.
        if (activity.Status != ActivityStatusCode.Unset)
        {
            return;
        }

        ActivityStatusCode activityStatus = ActivityStatusCode.Unset;
        // Client activities treat codes from 400 up as errors, other kinds from 500 up, and codes
        // below 100 are errors for both; activities here are Server, so 404 stays Unset while 503
        // or 99 becomes Error.
        int lowerBoundErrorStatusCode = activity.Kind == ActivityKind.Client ? 399 : 499;

        if (statusCode < 100 || statusCode > lowerBoundErrorStatusCode)
        {
            activityStatus = ActivityStatusCode.Error;
        }

        activity.SetStatus(activityStatus, null);
    }
}
