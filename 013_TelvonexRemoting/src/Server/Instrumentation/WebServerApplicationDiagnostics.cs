/*
 * Creates a server-side tracing Activity for an incoming HTTP request. This happens only when a
 * listener is attached to the ActivitySource and the request carries trace headers that the
 * default propagator can read. OnRequestBegin extracts the parent trace id and state, builds the
 * activity, tags it with request details, copies baggage, starts it and stores it in the
 * RequestContext. OnRequestEnd reads it back, tags the response status, sets an error status when
 * needed and stops it. The RequestContext is the only state passed between the two calls, so both
 * must get the same instance.
 */
using System.Diagnostics;
using System.Globalization;
using Telvonex.Core.Logging;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;

namespace Telvonex.Remoting.Server.Instrumentation;

internal class WebServerApplicationDiagnostics : IWebServerApplicationDiagnostics
{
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
    /// <summary>
    /// Resolves to "Telvonex.Remoting.WebServer.HttpRequestIn" for every request activity.
    /// </summary>
    internal const string ActivityName = ActivitySourceName + ".WebServer.HttpRequestIn";

    /// <summary>
    /// Static, so every instance shares one source that listeners subscribe to by name.
    /// </summary>
    private static readonly ActivitySource ActivitySource = new(ActivitySourceName);

    private readonly DistributedContextPropagator distributedContextPropagator;

    public WebServerApplicationDiagnostics()
    {
        // The default propagator decides which header names carry the trace id, trace state and
        // baggage.
        distributedContextPropagator = DistributedContextPropagator.CreateDefaultPropagator();
    }

    public void OnRequestBegin(RequestContext requestContext)
    {
        // Without listeners no activity is created and header parsing is skipped, leaving
        // requestContext.Activity null.
        if (!ActivitySource.HasListeners())
        {
            return;
        }

        TryCreateStartedActivity(requestContext);
    }
    public void OnRequestEnd(RequestContext requestContext)
    {
        // Activity is null when begin found no listener or trace headers, or failed, so there is
        // nothing to stop.
        if (requestContext.Activity == null)
        {
            return;
        }
        SetPropertiesAndStopActivity(requestContext.Activity!, requestContext.HttpContext!);
    }

    private void TryCreateStartedActivity(RequestContext requestContext)
    {
        try
        {
            // Returns a non-null activity only when a non-empty requestId was found, which is why
            // requestId can be passed on with the null-forgiving operator.
            var activity = CreateActivityIfTraceHeadersExist(requestContext, out var requestId, out var traceState);
            if (activity == null)
            {
                return; //activity not enables.. most likely no instrumentation
            }

            SetPropertiesAndStartActivity(activity!, requestContext, requestId!, traceState!);
        }
        catch (Exception e)
        {
            Log.Warn($"Failed to create activity. {e}");
        }
    }

    private void SetPropertiesAndStartActivity(Activity activity, RequestContext requestContext, string requestId, string traceState)
    {
        var httpContext = requestContext.HttpContext;
        // The display name is the full request URL, including scheme, host, path and query.
        activity.DisplayName = httpContext!.Request.GetDisplayUrl();

        SetTagsOnActivity(activity, httpContext!);

        var headers = httpContext.Request.Headers;
        AddBaggageToActivity(activity, headers, requestId, traceState);

        // Tags and baggage are set before Start, so listeners notified at start already see them.
        activity.Start();

        // The activity is stored only after a successful start, and OnRequestEnd relies on this to
        // decide whether to stop anything.
        requestContext.Activity = activity;
    }

    private static void SetTagsOnActivity(Activity activity, HttpContext httpContext)
    {
        activity.SetTag(AttributeHttpRequestMethod, httpContext.Request.Method);
        // The body size is tagged only when a Content-Length header is present. Numbers are
        // formatted with the invariant culture so the tag text does not vary by locale.
        if (httpContext.Request.ContentLength.HasValue)
        {
            activity.SetTag(AttributeHttpRequestBodySize,
                            httpContext.Request.ContentLength.Value.ToString(CultureInfo.InvariantCulture));
        }

        activity.SetTag(AttributeUrlScheme, httpContext.Request.Scheme);
        activity.SetTag(AttributeUrlPath, httpContext.Request.Path.Value);
        activity.SetTag(AttributeNetworkProtocolVersion, httpContext.Request.Protocol);
        // Host.Host excludes the port, which gets its own tag only when the request names one.
        activity.SetTag(AttributeServerAddress, httpContext.Request.Host.Host);
        if (httpContext.Request.Host.Port.HasValue)
        {
            activity.SetTag(AttributeServerPort,
                            httpContext.Request.Host.Port.Value.ToString(CultureInfo.InvariantCulture));
        }
        SetUrlQueryAttribute(activity, httpContext);
        SetUserAgentOriginalAttribute(activity, httpContext);
    }

    private static void SetUrlQueryAttribute(Activity activity, HttpContext httpContext)
    {
        var queryString = httpContext.Request.QueryString.ToString();
        // QueryString.ToString() keeps the leading '?', for example "?a=1". It is empty when the
        // request has no query, and then no tag is set.
        if (!string.IsNullOrWhiteSpace(queryString))
        {
            activity.SetTag(AttributeUrlQuery, queryString);
        }
    }

    private static void SetUserAgentOriginalAttribute(Activity activity, HttpContext httpContext)
    {
        // Casting the header values to string gives null when the header is absent, and then no
        // tag is set.
        var userAgentString = (string?)httpContext.Request.Headers[UserAgentHeaderName];
        if (userAgentString != null)
        {
            activity.SetTag(AttributeUserAgentOriginal, userAgentString);
        }
    }

    private void AddBaggageToActivity(Activity activity, IHeaderDictionary headers, string requestId, string traceState)
    {
        if (string.IsNullOrEmpty(requestId))
        {
            return;
        }

        // Trace state is copied only when the request sent one.
        if (!string.IsNullOrEmpty(traceState))
        {
            activity.TraceStateString = traceState;
        }

        // Baggage is read from the same headers through the getter callback and added item by
        // item.
        var baggage = distributedContextPropagator.ExtractBaggage(headers, PropagatorGetterCallback());

        if (baggage != null)
        {
            foreach (var item in baggage)
            {
                activity.AddBaggage(item.Key, item.Value);
            }
        }
    }

    private Activity? CreateActivityIfTraceHeadersExist(RequestContext requestContext, out string? requestId, out string? traceState)
    {
        var headers = requestContext.HttpContext!.Request.Headers;
        
        distributedContextPropagator.ExtractTraceIdAndState(headers,
                                                            PropagatorGetterCallback(),
                                                            out requestId,
                                                            out traceState);

        Activity? activity = null;
        // A valid W3C traceparent parses into a remote parent context, which becomes the
        // activity's parent.
        if (ActivityContext.TryParse(requestId, traceState, isRemote: true, out var context))
        {
            activity = ActivitySource.CreateActivity(ActivityName, ActivityKind.Server, context);
        }
        else if (!string.IsNullOrEmpty(requestId))
        {
            activity = ActivitySource.CreateActivity(ActivityName, ActivityKind.Server, requestId);
        }

        // Null when no trace header was found, or when CreateActivity declines because no listener
        // wants the activity.
        return activity;
    }

    /// <summary>
    /// Getter that lets the propagator read header values. It fills only the single-value output,
    /// leaves fieldValues null, and yields nothing for carriers that are not header dictionaries.
    /// </summary>
    private static DistributedContextPropagator.PropagatorGetterCallback PropagatorGetterCallback()
        => static (object? carrier, string fieldName, out string? fieldValue, out IEnumerable<string>? fieldValues) =>
           {
               fieldValue = default;
               fieldValues = default;

               if (carrier is IHeaderDictionary headers)
               {
                   // A repeated header is converted to one string with the values joined by
                   // commas; an absent header gives null.
                   fieldValue = headers[fieldName];
               }
           };

    private static void SetPropertiesAndStopActivity(Activity activity, HttpContext httpContext)
    {
        // Read at the end of the request, after the pipeline has set the final status code.
        var statusCode = httpContext.Response.StatusCode;
        activity.SetTag(AttributeHttpResponseStatusCode, statusCode.ToString(CultureInfo.InvariantCulture));

        SetActivityStatus(activity, statusCode);

        activity.Stop();
    }

    private static void SetActivityStatus(Activity activity, int statusCode)
    {
        const int clientStatusCodeMax = 399;
        const int serverStatusCodeMax = 499;
        // A status already set elsewhere is left untouched.
        if (activity.Status == ActivityStatusCode.Unset)
        {
            var activityStatus = ActivityStatusCode.Unset;

            // For a server activity, 404 stays Unset and 500 becomes Error. For a client activity,
            // 404 is already an Error. Codes below 100 are errors for both kinds.
            var responseBackError = activity.Kind == ActivityKind.Client
                ? statusCode is < 100 or > clientStatusCodeMax
                : statusCode is < 100 or > serverStatusCodeMax;
            if (responseBackError)
            {
                activityStatus = ActivityStatusCode.Error;
            }

            activity.SetStatus(activityStatus);
        }
    }
} // class
