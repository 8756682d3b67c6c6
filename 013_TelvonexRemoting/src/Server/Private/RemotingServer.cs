/*
 * Hosts an ASP.NET Core Kestrel server that opens sockets for the registered remoting endpoints
 * and routes every request through one catch-all handler. A request is matched to an endpoint by
 * local port, path prefix and a loopback rule. It is then dispatched either to a facade service
 * method invoked by reflection or to a raw HTTP callback. Facade calls pass verb, media-type and
 * identity checks and run with a CallContext set around the invocation. They answer with a single
 * JSON body, or with a server-sent-events stream fed by a waiter that the running method fills.
 * Endpoints must be added before StartAsync, which reads them once to configure listeners.
 */
using System.Buffers;
using System.Diagnostics;
using System.Net;
using System.Net.Http.Headers;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Security.Authentication;
using System.Security.Principal;
using System.Text;
using Telvonex.Core;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Server.Authentication;
using Telvonex.Remoting.Server.Authentication.BasicAuthentication;
using Telvonex.Remoting.Server.Authentication.BearerAuthentication;
using Telvonex.Remoting.Server.Instrumentation;
using Telvonex.Remoting.Server.Plugins;
using Telvonex.Remoting.Common.Serialization;
using Telvonex.Remoting.Server.Private.FacadeCalls;
using Telvonex.Remoting.Server.Private.Middleware;
using Telvonex.Remoting.Server.Private.RemoteResults;
using JetBrains.Annotations;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Negotiate;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Primitives;

namespace Telvonex.Remoting.Server.Private;

[SingleInstance]
internal class RemotingServer : IRemotingServer
{
    /// <summary>
    /// Registration order matters: FindRemoteEndpoint returns the first entry whose path prefix,
    /// port and host rule match, so an earlier endpoint wins when prefixes overlap.
    /// </summary>
    private readonly List<RemotingEndPoint> remoteEndPoints = new();
    private readonly IJsonTypeSerializer jsonTypeSerializer;
    private readonly IFacadeRequestParameterParserService facadeRequestParameterParserService;
    private readonly IWebServerApplicationDiagnostics webServerApplicationDiagnostics;
    /// <summary>
    /// Null until StartAsync has built the application, and null again after StopAsync has disposed
    /// it.
    /// </summary>
    private WebApplication? webApplication;

    public RemotingServer(
        IJsonTypeSerializer jsonTypeSerializer,
        IFacadeRequestParameterParserService facadeRequestParameterParserService,
        IWebServerApplicationDiagnostics webServerApplicationDiagnostics)
    {
        this.jsonTypeSerializer = jsonTypeSerializer;
        this.facadeRequestParameterParserService = facadeRequestParameterParserService;
        this.webServerApplicationDiagnostics = webServerApplicationDiagnostics;
    }

    /// <summary>
    /// Only affects listeners if called before StartAsync, because the Kestrel configuration
    /// enumerates this list when the server starts; routing in FindRemoteEndpoint reads the list on
    /// every request.
    /// </summary>
    public void AddEndPoint(RemotingEndPoint endPoint)
    {
        remoteEndPoints.Add(endPoint);
    }

    public async Task StartAsync()
    {
        var builder = WebApplication.CreateBuilder();

        // Replaces the default ASP.NET Core log providers so framework logging goes only through
        // AspNetLogProvider, filtered at the level that provider reports.
        var logProvider = new AspNetLogProvider();
        builder.Logging.ClearProviders();
        builder.Logging.AddProvider(logProvider);
        builder.Logging.SetMinimumLevel(logProvider.MinimumLogLevel);

        builder.Host.ConfigureHostOptions(hostingOptions =>
        {
            // On stop, the host waits at most 2.5 seconds for in-flight requests before shutting
            // down.
            hostingOptions.ShutdownTimeout = TimeSpan.FromMilliseconds(2500);
        });


        builder.WebHost.ConfigureKestrel(kestrelServerOptions =>
        {
            // Lets request and response streams be read or written synchronously; without it
            // Kestrel throws on synchronous IO.
            kestrelServerOptions.AllowSynchronousIO = true;

            // Endpoints are grouped by scheme, then port, then host, so each distinct
            // scheme/port/host combination gets exactly one Listen call even when several base
            // paths share it.
            foreach (var schemeGroup in remoteEndPoints.GroupBy(e => e.BasePath.Scheme))
            {
                foreach (var portGroup in schemeGroup.GroupBy(e => e.BasePath.Port))
                {
                    foreach (var hostGrouping in portGroup.GroupBy(p => p.BasePath.Host))
                    {
                        Log.Debug($"Listening to {hostGrouping.Key}:{portGroup.Key}");
                        // IPAddress.Parse requires the base path host to be an IP literal; a host
                        // name such as "localhost" throws FormatException here.
                        kestrelServerOptions.Listen(
                            new IPEndPoint(IPAddress.Parse(hostGrouping.Key), portGroup.Key),
                            listenOptions =>
                            {
                                if (schemeGroup.Key == Uri.UriSchemeHttps)
                                {
                                    // Only the first endpoint's certificate in a host group is
                                    // used; certificates on other endpoints sharing the same
                                    // scheme, port and host are ignored.
                                    var certificate = hostGrouping.FirstOrDefault()?.Certificate;
                                    Log.Debug($"Using certificate '{certificate?.Thumbprint}'");
                                    listenOptions.UseHttps(
                                        httpsConnectionAdapterOptions =>
                                        {
                                            // SslProtocols.None leaves the TLS protocol version
                                            // choice to the operating system instead of pinning
                                            // specific versions.
                                            httpsConnectionAdapterOptions.SslProtocols = System.Security.Authentication.SslProtocols.None;
                                            httpsConnectionAdapterOptions.ServerCertificate = certificate;
                                        });
                                }
                            });
                    }
                }
            }
        });

        // "Mixed" is the default scheme, and it only forwards to one of the three concrete schemes
        // registered below, chosen per request by the selector.
        builder.Services.AddAuthentication(options => { options.DefaultScheme = "Mixed"; })
            .AddNegotiate(options =>
            {
                options.Events = new NegotiateEvents()
                {
                    OnAuthenticationFailed = NegotiateAuthenticationFailedHandler.HandleAsync
                };
            })
            .AddScheme<BasicAuthOptions, BasicAuthHandler>(
                "Basic",
                _ => { })
            .AddScheme<BearerAuthOptions, BearerAuthHandler>(
                "Bearer",
                _ => { })
            .AddPolicyScheme(
                "Mixed",
                "Mixed Auth",
                options =>
                {
                    // The choice comes from the Authorization header prefix, compared
                    // case-insensitively. For example, "bearer abc" selects Bearer and "Basic
                    // dXNl" selects Basic. A missing header, or any other prefix such as "NTLM
                    // ...", falls through to Negotiate.
                    options.ForwardDefaultSelector = context =>
                    {
                        var authHeader = context.Request.Headers["Authorization"].FirstOrDefault();

                        if (authHeader is not null)
                        {
                            if (authHeader.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
                            {
                                return "Bearer";
                            }

                            if (authHeader.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
                            {
                                return "Basic";
                            }
                        }

                        // Default to Negotiate
                        return "Negotiate";
                    };
                });

        // Any AuthorizationHandler that requires the human user to be authenticated would break PNR and its use-cases
        builder.Services.AddTransient<IAuthorizationHandler, PassthroughAuthorizationRequirement>();

        // The remoting middleware services are registered before Build, and the middleware is
        // added to the pipeline right after it, ahead of the catch-all route.
        builder.Services.AddRemotingMiddleware();

        webApplication = builder.Build();
        webApplication.UseRemotingMiddleware();

        // The catch-all route sends every path that reaches routing to one handler, which runs
        // inside a "Remoting" log context; endpoint and registration lookup happen later by hand.
        webApplication.Map("/{**everything}", async context =>
        {
            await Log.Context(
                "Remoting",
                () => HandleRequestWithInstrumentationAsync(context));
        });

        await webApplication.StartAsync();
    }

    /// <summary>
    /// Safe to call repeatedly: after the first stop the field is null, so later calls do nothing,
    /// and StartAsync could build a new application.
    /// </summary>
    public async Task StopAsync()
    {
        if (webApplication is not null)
        {
            await webApplication.StopAsync();
            await webApplication.DisposeAsync();
            webApplication = null;
        }
    }

    /// <summary>
    /// Chooses the allowed verbs from attributes on the facade method. With no attribute, both GET
    /// and POST are allowed. HttpGet allows GET, and HttpPost allows POST. InsecureHttpGet takes
    /// precedence for GET and allows it only when DevelopmentFeatures.AllowInsecureGetRequests is
    /// set, even if HttpGet is also present. Every other verb, such as PUT, is rejected.
    /// </summary>
    internal static bool MethodSupportsHttpMethod(MethodInfo method, string requestMethod)
    {
        var httpGetAttribute = method.GetCustomAttribute<HttpGetAttribute>();
        var insecureHttpGetAttribute = method.GetCustomAttribute<InsecureHttpGetAttribute>();
        var httpPostAttribute = method.GetCustomAttribute<HttpPostAttribute>();

        var unknownMethod = httpGetAttribute is null && insecureHttpGetAttribute is null && httpPostAttribute is null;

        return requestMethod switch
        {
            "GET" => insecureHttpGetAttribute is not null
                ? DevelopmentFeatures.AllowInsecureGetRequests
                : httpGetAttribute is not null || unknownMethod,
            "POST" => httpPostAttribute is not null || unknownMethod,
            _ => false
        };
    }

    /// <summary>
    /// OnRequestEnd runs in finally, so diagnostics always see a matching end for each begin, even
    /// when request handling throws.
    /// </summary>
    private async Task HandleRequestWithInstrumentationAsync(HttpContext context)
    {
        var requestContext = new RequestContext() { HttpContext = context };

        webServerApplicationDiagnostics.OnRequestBegin(requestContext);

        try
        {
            await HandleHttpRequestAsync(context);
        }
        finally
        {
            webServerApplicationDiagnostics.OnRequestEnd(requestContext);
        }
    }

    /// <summary>
    /// Lookup order is endpoint, then facade registration, then plain HTTP registration, so a path
    /// matching both kinds is always served as a facade call. Any miss answers 404.
    /// </summary>
    private async Task HandleHttpRequestAsync(HttpContext context)
    {
        var requestString = GetRequestString(context.Request);
        Log.Info(
            $"Incoming request: {requestString} from user agent '{context.Request.Headers.UserAgent.FirstOrDefault()}'");

        // The null-forgiving operator assumes Kestrel always supplies a remote address for these
        // IP socket connections.
        var remoteHost = context.Connection.RemoteIpAddress!;
        var localPort = context.Connection.LocalPort;

        try
        {
            var destinationEndpoint = FindRemoteEndpoint(remoteHost, localPort, context.Request.Path);
            if (destinationEndpoint is null)
            {
                await Respond404NotFoundAsync(context);
                return;
            }

            if (destinationEndpoint.TryFindFacadeRegistration(
                    context.Request.Path,
                    out var facadeRegistration,
                    out var serviceName,
                    out var methodCall))
            {
                await HandleFacadeCallAsync(context, facadeRegistration, serviceName, methodCall);
                return;
            }

            if (destinationEndpoint.TryFindHttpRegistration(context.Request.Path, out var httpRegistration))
            {
                await HandleHttpCallAsync(context, httpRegistration);
                return;
            }

            Log.Debug($"Failed to find http registration for {context.Request.Path}");
            await Respond404NotFoundAsync(context);
        }
        finally
        {
            // Runs in finally, so the completion log is written even when a handler throws,
            // showing whatever status code the response holds at that moment.
            Log.Info(
                $"Finished request: {requestString} - {context.Response.StatusCode}");
        }
    }

    [CanBeNull]
    private RemotingEndPoint? FindRemoteEndpoint(IPAddress remoteHost, int localPort, string fullPath)
    {
        // The path test is a plain string prefix on the base path's absolute path, so a base path
        // of "/api" also matches "/apix/foo".
        return remoteEndPoints.FirstOrDefault(e =>
            fullPath.StartsWith(e.BasePath.AbsolutePath, StringComparison.InvariantCulture) &&
            e.BasePath.Port == localPort &&
            HostMatches(remoteHost, e.BasePath));
    }

    private static bool HostMatches(IPAddress host, Uri argUri)
    {
        return !IPAddress.IsLoopback(IPAddress.Parse(argUri.Host)) || IPAddress.IsLoopback(host);
    }

    private static async Task HandleHttpCallAsync(HttpContext context, HttpEndpointRegistration httpRegistration)
    {
        if (await CheckAndRespondToUnsupportedMediaTypeAsync(context, httpRegistration.UnsupportedContentTypeInterceptor))
        {
            return;
        }

        // The identity is resolved before the callback starts, so that it can be placed in the
        // CallContext the callback inherits.
        var identity = await GetIdentityOrNullAsync(context, httpRegistration);

        CallContext.Current = new CallContext(context.Connection.RemoteIpAddress?.ToString() ?? string.Empty, identity, string.Empty);

        if (httpRegistration.UnlimitedRequestBodySize)
        {
            // For registrations allowing unlimited bodies, Kestrel's size limit is lifted only
            // while the feature is still writable, that is, before the body has started being
            // read.
            var maxRequestBodySizeFeature = context.Features.Get<IHttpMaxRequestBodySizeFeature>();
            if (maxRequestBodySizeFeature is { IsReadOnly: false })
            {
                maxRequestBodySizeFeature.MaxRequestBodySize = null;
            }
        }

        // Each callback is started inside the switch while CallContext.Current is still set, so
        // the callback's own execution flow captures the context before it is cleared below. Verbs
        // without a branch, and branches whose callback is null, answer 405.
        var task = context.Request.Method switch
        {
            "GET" => CallHttpMethodCallbackAsync(context, httpRegistration.HttpGetAction),
            "POST" => CallHttpMethodCallbackAsync(context, httpRegistration.HttpPostAction),
            "PUT" => CallHttpMethodCallbackAsync(context, httpRegistration.HttpPutAction),
            _ => Respond405MethodNotSupportedAsync(context)
        };

        CallContext.Current = null; // call context is async local and won't propagate out of this method anyways, and recent change means await doesn't necessarily yield

        try
        {
            // Only non-fatal exceptions are caught. If the callback already began writing, the
            // failure is logged and the partial response is left as is.
            await task;
        }
        catch (Exception e) when (e.IsNotFatal())
        {
            Log.Warn($"Failed to call HTTP registration at '{context.Request.Path}': {e}");
            // If the callback itself has not yet started to write the response, we can handle it here
            if (!context.Response.HasStarted)
            {
                context.Response.StatusCode = StatusCodes.Status500InternalServerError;
                await context.Response.CompleteAsync();
            }
        }
    }

    private async Task HandleFacadeCallAsync(HttpContext context, FacadeEndpointRegistration facadeRegistration, string serviceName,
        string methodCall)
    {
        // A null instance, an unknown method name, or a disallowed verb each end the request
        // before any body is read, with 404, 404 and 405 respectively.
        var service = facadeRegistration.InstanceProvider();
        if (service is null)
        {
            await Respond404NotFoundAsync(context);
            return;
        }

        var serviceType = facadeRegistration.ServiceType;
        var method = GetMethod(methodCall, serviceType);
        if (method is null)
        {
            await Respond404NotFoundAsync(context);
            return;
        }

        if (!MethodSupportsHttpMethod(method, context.Request.Method))
        {
            await Respond405MethodNotSupportedAsync(context);
            return;
        }

        if (await CheckAndRespondToUnsupportedMediaTypeAsync(context, facadeRegistration.UnsupportedContentTypeInterceptor))
        {
            return;
        }

        var identity = await GetIdentityOrNullAsync(context, facadeRegistration);
        // The session id is optional and becomes null when the header is absent.
        var sessionId = GetSessionIdFromHeaderOrNull(context);

        var callContext = new CallContext(context.Connection.RemoteIpAddress?.ToString() ?? string.Empty, identity, sessionId);

        var stopwatch = Stopwatch.StartNew();
        Exception? resultException = null;

        // The linked source follows client disconnects and can also be canceled by this method
        // itself. The streaming branch cancels it once its response is done, so the service method
        // sees cancellation through the token it was given.
        using var requestAbortedCancellationTokenSource =
            CancellationTokenSource.CreateLinkedTokenSource(context.RequestAborted);
        try
        {
            FacadeMethodCall facadeMethodCall;
            // The interceptor sees the call context as the current one. Returning true means it
            // has fully handled the response, and the finally block still clears the context and
            // reports the call with no exception.
            CallContext.Current = callContext;
            if (facadeRegistration.RemoteCallInterceptor is not null)
            {
                if (await facadeRegistration.RemoteCallInterceptor.InterceptAsync(
                        context,
                        callContext,
                        service.GetType(),
                        method))
                {
                    return;
                }
            }

            CallContext.Current = null; // call context is async local and won't propagate out of this method anyways, and recent change means await doesn't necessarily yield
            var requestParameters =
                await facadeRequestParameterParserService.GetRequestParametersAsync(new DefaultHttpRequest(context));
            facadeMethodCall = FacadeCallAnalyzer.GetFacadeMethodCall(method, requestParameters, jsonTypeSerializer,
                requestAbortedCancellationTokenSource.Token);

            // For a Task<T> return type this yields T, which the serializer uses as the declared
            // type. For a plain Task it yields null.
            var returnGenericType = method.ReturnType.GenericTypeArguments.FirstOrDefault();
            switch (facadeMethodCall)
            {
                case DefaultFacadeMethodCall defaultFacadeMethodCall:
                    var returnValueTask = CallDefaultFacadeMethodAsync(method, service, defaultFacadeMethodCall, callContext);
                    await WriteNormalFacadeCallResponseAsync(context, returnValueTask, returnGenericType);
                    break;
                case StreamingResultsFacadeMethodCall streamingResultsFacadeMethodCall:
                    Exception? thrownExceptionOrNull = null;
                    try
                    {
                        // The service method runs without being awaited, in parallel with the
                        // response writer. Its helper turns every non-fatal exception into stream
                        // events, so CrashOnFaulted only reacts to fatal ones.
                        CrashOnFaultedTaskExtensions.CrashOnFaulted(CallStreamingResultsFacadeMethodAsync(method, service, streamingResultsFacadeMethodCall, callContext));

                        await WriteStreamingRemoteResultsResponseAsync(context, streamingResultsFacadeMethodCall);
                    }
                    catch (Exception e)
                    {
                        thrownExceptionOrNull = e;
                    }

                    // Cancellation happens after the stream ends, whether normally or by failure,
                    // and before the error is rethrown, so the still-running service method is
                    // told to stop in both cases.
                    await requestAbortedCancellationTokenSource.CancelAsync();
                    if (thrownExceptionOrNull is not null)
                    {
                        // Rethrowing through ExceptionDispatchInfo keeps the original stack trace
                        // for the outer catch and logs.
                        ExceptionDispatchInfo.Capture(thrownExceptionOrNull).Throw();
                    }
                    break;
                default:
                    // Should not be reachable
                    throw new ArgumentOutOfRangeException(nameof(facadeMethodCall));
            }
        }
        catch (OperationCanceledException)
        {
            // Cancellation, including a client disconnect, is only logged. No error body is
            // written, and the result interceptor receives a null exception.
            Log.Debug("Operation was canceled");
        }
        catch (Exception e)
        {
            if (facadeRegistration.ExceptionInterceptor is not null)
            {
                // The interceptor may replace the exception. The replacement is what gets logged,
                // reported and serialized to the client.
                e = facadeRegistration.ExceptionInterceptor.Intercept(method, e);
            }

            resultException = e;

            Log.Warn($"Failed to call {serviceName}/{methodCall}: {e}");

            // An error body is only possible before any bytes were sent. It gets status 400, the
            // exception type name as reason phrase, and the exception's error response dictionary
            // as JSON.
            if (!context.Response.HasStarted)
            {
                context.Response.StatusCode = StatusCodes.Status400BadRequest;
                var statusCodeReasonPhraseFeature = context.Response.HttpContext.Features.Get<IHttpResponseFeature>()!;
                statusCodeReasonPhraseFeature.ReasonPhrase = e.GetType().Name;
                await context.Response.WriteAsJsonAsync(e.ToErrorResponse(), context.RequestAborted);
                await context.Response.CompleteAsync();
            }
        }
        finally
        {
            CallContext.Current = null;
            facadeRegistration.CallResultInterceptor?.Intercept(method, stopwatch.Elapsed, resultException);
        }
    }

    /// <summary>
    /// Reserved event name that CallStreamingResultsFacadeMethodAsync uses to push an exception and
    /// that the SSE writer serializes specially.
    /// </summary>
    private const string RemoteResultExceptionParameter = "exception";

    private const string BodyWornAuthKeyHeaderKey = "x-auth-key";
    private const string BodyWornAuthTokenHeaderKey = "x-auth-token";

    /// <summary>
    /// Only the presence of either header counts, matched case-insensitively; its value is never
    /// inspected. A null header collection yields false.
    /// </summary>
    private static bool HasContentTypeCheckBypassHeader(IHeaderDictionary? headers) =>
        headers?.Keys.Any(header =>
            string.Equals(header, BodyWornAuthTokenHeaderKey, StringComparison.OrdinalIgnoreCase) ||
            string.Equals(header, BodyWornAuthKeyHeaderKey, StringComparison.OrdinalIgnoreCase)
        ) is true;

    /// <summary>
    /// Returns true when it has already answered 415 and the caller must stop. Requests carrying a
    /// bypass header, and all non-POST requests, are never rejected here.
    /// </summary>
    private static async Task<bool> CheckAndRespondToUnsupportedMediaTypeAsync(
        HttpContext context,
        IUnsupportedContentTypeInterceptor? unsupportedContentTypeInterceptor)
    {
        var request = context.Request;
        if (HasContentTypeCheckBypassHeader(context.Request.Headers))
        {
            // It doesn't seem prudent to log request details, as the header check is "enough"
            // to confirm our knowledge of the client
            Log.Trace("Found accepted header bypassing content-type check");
            return false;
        }

        if (!HttpMethods.IsPost(request.Method) || !IsUnsupportedMediaType(request))
        {
            return false;
        }

        // An empty Content-Type is reported to the interceptor as "<empty>" and a missing one as
        // "null", so both cases stay distinguishable.
        var contentTypeString = request.ContentType switch
        {
            "" => "<empty>",
            { } ct => ct,
            _ => "null",
        };

        unsupportedContentTypeInterceptor?.Intercept(request.Path.Value ?? "null", contentTypeString);

        await Respond415UnsupportedMediaTypeAsync(context);

        return true;
    }

    /// <summary>
    /// Matched case-insensitively against the parsed media type alone, so parameters such as
    /// charset do not affect acceptance.
    /// </summary>
    private static readonly HashSet<string> AllowedPostMediaTypes = new(StringComparer.OrdinalIgnoreCase)
    {
        "application/json",
        "application/octet-stream",
        "audio/telvonex-mulaw-128",
        "video/x-matroska",
    };

    private static bool IsUnsupportedMediaType(HttpRequest request)
    {
        // Parsing strips parameters. For example, "application/json; charset=utf-8" yields
        // "application/json" and is accepted. A missing or malformed header fails to parse and
        // counts as unsupported.
        if (MediaTypeHeaderValue.TryParse(request.ContentType, out var mediaType))
        {
            if (AllowedPostMediaTypes.Contains(mediaType.MediaType))
            {
                return false;
            }

            Log.Warn($"Unsupported POST request to {request.Path}: unsupported media type '{mediaType.MediaType}'.");

            return true;
        }

        Log.Warn($"Unsupported POST request to {request.Path}: missing or invalid media type.");

        return true;
    }

    /// <summary>
    /// Awaiting the invocation task here means exceptions from the service method surface inside
    /// this try. InvalidCredentialException becomes a 401, and everything else propagates to
    /// HandleFacadeCallAsync, which answers 400.
    /// </summary>
    private async Task WriteNormalFacadeCallResponseAsync(HttpContext context, Task<object?> returnTask,
        Type? returnType)
    {
        try
        {
            var returnValue = await returnTask;

            await WriteResultAsJsonAsync(context, returnValue, returnType);
        }
        catch (InvalidCredentialException)
        {
            Log.Debug($"Facade threw {nameof(InvalidCredentialException)}");
            await context.Respond401UnauthorizedAsync();
        }
    }

    private async Task WriteStreamingRemoteResultsResponseAsync(HttpContext context,
        StreamingResultsFacadeMethodCall streamingResultsFacadeMethodCall)
    {
        await WriteRemoteResultsAsServerSentEventsStreamAsync(
            context,
            streamingResultsFacadeMethodCall.RemoteResultParameterTypes,
            GetRemoteResults());
        return;

        // Pulls events from the waiter until the last-event marker.
        // CallStreamingResultsFacadeMethodAsync always sends that marker in its finally block, so
        // the loop ends once the service method finishes or fails.
        async IAsyncEnumerable<(string? Name, object Value)> GetRemoteResults()
        {
            while (true)
            {
                var remoteResultEventResult = await streamingResultsFacadeMethodCall.RemoteResultEventWaiter.ReceiveAsync(context.RequestAborted);
                if (remoteResultEventResult.IsLastEvent)
                {
                    Log.Debug($"Stopping Remote Results response");
                    break;
                }

                yield return remoteResultEventResult.Event;
            }
        }
    }

    /// <summary>
    /// Preallocated so each server-sent event reuses the same prefix and terminator bytes.
    /// </summary>
    private static readonly byte[] RemoteResultsDataPrefix = "data: "u8.ToArray();
    private static readonly byte[] RemoteResultsMessageTerminator = "\n\n"u8.ToArray();

    /// <summary>
    /// Frames one event as "data: name: json" followed by a blank line. For example, name
    /// "progress" and JSON {"p":5} produce "data: progress: {"p":5}\n\n". A null name produces
    /// "data: : ...". Flushing after each event pushes it to the client immediately.
    /// </summary>
    private static async Task WriteServerSentEventMessageAsync(HttpContext context, string? parameterName, byte[] jsonBytes)
    {
        await context.Response.Body.WriteAsync(RemoteResultsDataPrefix);
        await context.Response.Body.WriteAsync(Encoding.UTF8.GetBytes(parameterName + ": "));
        await context.Response.Body.WriteAsync(jsonBytes);
        await context.Response.Body.WriteAsync(RemoteResultsMessageTerminator);
        await context.Response.Body.FlushAsync();
    }

    private async Task WriteResultAsJsonAsync(HttpContext context, object? returnValue,
        Type? returnType)
    {
        // The declared return type, not only the runtime type, is passed to the serializer.
        // Content-Length is set to the exact byte count before writing.
        var jsonBytes = jsonTypeSerializer.SerializeToBytes(returnType, returnValue);

        context.Response.Headers.ContentType = "application/json";
        context.Response.ContentLength = jsonBytes.Length;

        await context.Response.BodyWriter.WriteAsync(jsonBytes);
        await context.Response.CompleteAsync();
    }

    private async Task WriteRemoteResultsAsServerSentEventsStreamAsync(
        HttpContext context,
        IReadOnlyDictionary<string, Type> typeOfResults,
        IAsyncEnumerable<(string? ParameterName, object? Value)> remoteResults)
    {
        context.Response.ContentType = "text/event-stream";
        // Clearing the length makes the body unbounded, so it can be streamed event by event until
        // completion.
        context.Response.ContentLength = null;

        await foreach (var (name, value) in remoteResults)
        {
            switch (name)
            {
                // Error needs to be dealt with in a special way, because the exception types aren't known at compile time
                case RemoteResultExceptionParameter:
                    // An exception event ends the stream: the error dictionary is sent and the
                    // response completed, and any later events are never read.
                    var dictionary = ((Exception)value!).ToErrorResponse();

                    await WriteServerSentEventMessageAsync(context, RemoteResultExceptionParameter, jsonTypeSerializer.SerializeToBytes(typeof(IDictionary<string, string>), dictionary));

                    await context.Response.CompleteAsync();
                    return;

                // Every other result has a known type
                case { } when typeOfResults[name] is var resultType && (value is null || value.GetType().IsAssignableTo(resultType)):
                    {
                        var jsonBytes = jsonTypeSerializer.SerializeToBytes(resultType, value);
                        await WriteServerSentEventMessageAsync(context, name, jsonBytes);
                        break;
                    }

                // Type did not match, do nothing
                default:
                    break;
            }
        }

        await context.Response.CompleteAsync();
    }

    private static async Task CallHttpMethodCallbackAsync(HttpContext context,
        Func<HttpContext, CancellationToken, Task>? func)
    {
        // A registration without a callback for this verb answers 405 rather than 404, since the
        // path itself did match.
        if (func is null)
        {
            context.Response.StatusCode = StatusCodes.Status405MethodNotAllowed;
            await context.Response.CompleteAsync();
        }
        else
        {
            await func(context, context.RequestAborted);
        }
    }

    private static string GetRequestString(HttpRequest request)
    {
        return $"{request.Method} {request.Scheme}://{request.Host}{request.Path}{request.QueryString}";
    }

    private static async Task Respond404NotFoundAsync(HttpContext context)
    {
        context.Response.StatusCode = StatusCodes.Status404NotFound;
        await context.Response.CompleteAsync();
    }

    private static async Task Respond405MethodNotSupportedAsync(HttpContext context)
    {
        context.Response.StatusCode = StatusCodes.Status405MethodNotAllowed;
        await context.Response.CompleteAsync();
    }

    private static async Task Respond415UnsupportedMediaTypeAsync(HttpContext context)
    {
        context.Response.StatusCode = StatusCodes.Status415UnsupportedMediaType;
        await context.Response.CompleteAsync();
    }

    /// <summary>
    /// The exact name is tried first and then the name with "Async" appended. For example, a call
    /// to "GetStatus" finds GetStatusAsync when no GetStatus exists. Type.GetMethod(string) throws
    /// AmbiguousMatchException if the name has overloads.
    /// </summary>
    private static MethodInfo? GetMethod(string methodCall, Type serviceType)
    {
        var method = serviceType.GetMethod(methodCall);
        if (method is not null)
        {
            return method;
        }

        return serviceType.GetMethod(methodCall + "Async");
    }

    [CanBeNull]
    private static string? GetSessionIdFromHeaderOrNull(HttpContext context)
    {
        const string sessionIdHeaderKey = "X-Ralnono-SessionId";
        return context.Request.Headers.TryGetValue(sessionIdHeaderKey, out var sessionIdValues)
            ? sessionIdValues.FirstOrDefault() : null;
    }

    /// <summary>
    /// The CallContext is current only around the synchronous Invoke, so the method's initial run
    /// and its async continuations inherit it. Invoke's reflection wrapper is removed so the
    /// method's own exception is what gets reported.
    /// </summary>
    private static async Task CallStreamingResultsFacadeMethodAsync(MethodInfo method, object service,
        StreamingResultsFacadeMethodCall methodCall, CallContext callContext)
    {
        CallContext.Current = callContext;
        Task? returnValueTask = null;
        Exception? exception = null;


        try
        {
            try
            {
                returnValueTask = (Task)method.Invoke(service, methodCall.Parameters)!;
            }
            catch (TargetInvocationException e)
            {
                // If Invoke throws, returnValueTask stays null, but this rethrow jumps straight to
                // the outer catch, so the await below is never reached with null.
                ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
            }
            finally
            {
                CallContext.Current =
                    null; // call context is async local and won't propagate out of this method anyways, and recent change means await doesn't necessarily yield
            }

            await returnValueTask!;
        }
        catch (Exception e)
        {
            exception = e;
        }
        finally
        {
            // A failure is sent as an "exception" event before the last-event marker, so the
            // writer serializes the error and completes the response. The marker is sent in every
            // case, which lets the reading loop terminate.
            if (exception is not null)
            {
                methodCall.RemoteResultEventWaiter.Send(new RemoteResultEvent<(string? Name, object Value)>((RemoteResultExceptionParameter, exception), false));
            }

            methodCall.RemoteResultEventWaiter.Send(new RemoteResultEvent<(string? Name, object Value)>((null, null!), true)); // true indicates last event
        }

        // Fatal exceptions are rethrown only after the events are sent, so the response side still
        // ends, and CrashOnFaulted in the caller then sees the fault.
        if (exception?.IsFatal() is true)
        {
            // If the exception is fatal, we don't want any further stack trace handling
            ExceptionDispatchInfo.Capture(exception).Throw();
        }
    }

    private static async Task<object?> CallDefaultFacadeMethodAsync(MethodInfo method, object service,
        DefaultFacadeMethodCall methodCall, CallContext callContext)
    {
        CallContext.Current = callContext;
        try
        {
            Task? returnValueTask = null;
            try
            {
                // The facade method must return a Task; any other return type fails this cast with
                // InvalidCastException, which reaches the caller's error handling.
                returnValueTask = (Task)method.Invoke(service, methodCall.Parameters)!;
                CallContext.Current =
                    null; // call context is async local and won't propagate out of this method anyways, and recent change means await doesn't necessarily yield
                await returnValueTask;
            }
            catch (TargetInvocationException e)
            {
                // Unwrapping reflection's wrapper means callers catch the service's own exception
                // type, for example InvalidCredentialException, which becomes a 401 upstream.
                ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
            }

            // A non-generic Task has no result to read, so the JSON response body is the
            // serialization of null.
            if (method.ReturnType == typeof(Task))
            {
                return null;
            }

            var returnValue = GetTaskResult(returnValueTask!);
            return returnValue;
        }
        finally
        {
            CallContext.Current = null;
        }
    }

    [ItemCanBeNull]
    private static async Task<IIdentity?> GetIdentityOrNullAsync(HttpContext context,
        EndpointRegistration registration)
    {
        // Without a provider, the identity already set by the authentication middleware is used
        // unchanged. With one, that identity is handed to the provider, and its result replaces
        // it.
        if (registration.IdentityProvider is null)
        {
            // Everything is already taken care of by middleware
            return context.User.Identity;
        }

        return await registration.IdentityProvider(context.User.Identity!);
    }

    /// <summary>
    /// Reads Result by reflection because the task's T is only known at runtime. For a completed
    /// Task&lt;int&gt; holding 7, this returns a boxed 7.
    /// </summary>
    private static object? GetTaskResult(Task task)
    {
        return task.GetType().GetProperty(nameof(Task<bool>.Result))?.GetValue(task);
    }
}
