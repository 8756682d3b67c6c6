// STAND-IN (see Program.cs): the routes and the in-memory state behind them.
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json.Nodes;

namespace Telvonex.Stubs.WebServices;

public static class StandInApp
{
    public static WebApplication Build(string url, StandInOptions options)
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.UseUrls(url);
        builder.Logging.ClearProviders();
        var app = builder.Build();
        var state = new State();
        var oauth = new OAuthChecker(options);

        // Both service hosts are this stand-in.
        app.MapGet("/1.0/Session/GetSiteResources", (HttpRequest r) =>
            Results.Json(new JsonObject { ["OAuth"] = BaseUrl(r), ["Accws"] = BaseUrl(r) }));

        app.MapPost("/oauth/v1.0/request_token", (HttpRequest r) =>
        {
            var p = oauth.Verify(r);
            return p == null || p.ContainsKey("oauth_token") ? Results.Unauthorized() : Results.Text(oauth.IssueTemporary(p["oauth_consumer_key"]));
        });
        // Unlike an OAuth 1.0 provider, which has the resource owner sign in and approve before it
        // hands out a verifier, this stub gives a verifier to whatever user the query names, or to
        // "user" when none is named, with no sign-in.
        app.MapGet("/oauth/v1.0/authorize", (string oauth_token, string user = "user") =>
            oauth.Authorize(oauth_token, user) is { } verifier ? Results.Text($"oauth_token={oauth_token}&oauth_verifier={verifier}") : Results.NotFound());
        app.MapPost("/oauth/v1.0/access_token", (HttpRequest r) =>
        {
            var p = oauth.Verify(r, allowTemporary: true);
            var issued = p == null ? null : oauth.IssueToken(p.GetValueOrDefault("oauth_token"), p.GetValueOrDefault("oauth_verifier"));
            return issued == null ? Results.Unauthorized() : Results.Text(issued);
        });

        // Every other route needs a valid OAuth signature, but for the lookups, the salt, the notification publisher (it
        // proves itself with its sender secret) and the firmware CDN, API (API key) and thin-wizard CGI (user and password).
        var open = new[] { "/oauth/", "/1.0/Session/GetSiteResources", "/1.0/Session/GetSalt", "/1.0/Session/OAuth/", "/1.0/Notifications/url", "/message", "/firmwares", "/techsup/" };
        app.Use(async (context, next) =>
        {
            var path = context.Request.Path.Value ?? string.Empty;
            if (!open.Any(p => path.StartsWith(p, StringComparison.Ordinal)))
            {
                var parameters = oauth.Verify(context.Request);
                if (parameters == null)
                {
                    context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                    return;
                }

                context.Items["user"] = oauth.UserOf(parameters);
            }

            await next(context);
        });

        // The user profile of the signed-in user.
        app.MapPost("/core/ci/myname_xml.php", (HttpContext c) =>
            Results.Text($"<user><email>{c.Items["user"]}@example.test</email><firstname>{c.Items["user"]}</firstname><lastname></lastname></user>", "text/xml"));

        Firmware.Map(app, options, state);
        app.MapGet("/1.0/Session/GetSalt", () => Results.Json(new JsonObject { ["Salt"] = state.Salt }));

        // A certificate the cloud makes for the signed-in user: self-signed, with its private key.
        app.MapGet("/1.0/Client/CreateCertificate", (HttpContext c) =>
        {
            using var key = RSA.Create(2048);
            using var certificate = new CertificateRequest("CN=" + c.Items["user"], key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
                .CreateSelfSigned(DateTimeOffset.UtcNow, DateTimeOffset.UtcNow.AddYears(1));
            return Results.Json(new JsonObject { ["Certificate"] = Convert.ToBase64String(certificate.Export(X509ContentType.Pfx)) });
        });

        MapNotifications(app, state);
        // Sign-in of a device, server or client with the user name and password of its UNIL user.
        foreach (var login in new[] { "/1.0/Session/OAuth/Login", "/1.0/Session/OAuth/RALNONO/LoginServer", "/1.0/Session/OAuth/RALNONO/LoginClient" })
        {
            app.MapPost(login, (JsonObject body) =>
            {
                var user = Uri.UnescapeDataString((string)body["Username"] ?? string.Empty);
                bool known;
                lock (state) known = state.Accounts.TryGetValue(user, out var password) && password == Uri.UnescapeDataString((string)body["Password"] ?? string.Empty);
                if (!known) return Results.Unauthorized();
                var (token, secret) = oauth.IssueSignIn(user);
                return Results.Json(new JsonObject { ["Token"] = token, ["Secret"] = secret });
            });
        }

        MapSignalChannels(app, options, state);
        MapAccountData(app, state);
        MapRestSites(app, state);
        app.MapPost("/ws/acc/server_site.php", async (HttpRequest r) => Soap.Answer(await Soap.ReadAsync(r), state));
        app.MapPost("/ws/acc/server_dns.php", async (HttpRequest r) => Soap.Answer(await Soap.ReadAsync(r), state));
        MapRmr(app, state);
        return app;
    }

    /// <summary>
    /// The relay usage reports (RMR). As a subscription service the stand-in answers unpaid: no relay allowance, no
    /// subscription, only the bytes that the user's sessions reported.
    /// </summary>
    private static void MapRmr(WebApplication app, State state)
    {
        const string Base = "/acsapi/subscriptions/acsremoteaccess";
        app.MapGet(Base, (HttpContext c) =>
        {
            lock (state)
            {
                var streamed = state.RmrSessions.Values.Where(s => s.User == (string)c.Items["user"]).Sum(s => s.Bytes);
                return Results.Json(new JsonObject
                {
                    ["totalRelayBytes"] = 0, ["totalRelayBytesStreamed"] = streamed, ["relayBytesLeftToStream"] = 0, ["relayBytesOverage"] = streamed,
                    ["allowRelayTraffic"] = false, ["allowRelayOverage"] = false, ["subscription"] = null
                });
            }
        });
        // The client names a new session; its reports add to it, and one of an unknown session is not found.
        app.MapPost(Base + "/{session}", (string session, HttpContext c) =>
        {
            lock (state) state.RmrSessions[session] = ((string)c.Items["user"], 0);
            return Results.Ok();
        });
        app.MapPut(Base + "/{session}", (string session, JsonObject body, HttpContext c) =>
        {
            lock (state)
            {
                if (!state.RmrSessions.TryGetValue(session, out var s) || s.User != (string)c.Items["user"]) return Results.NotFound();
                state.RmrSessions[session] = s with { Bytes = s.Bytes + (int)body["bytes"] };
                return Results.Ok();
            }
        });
    }

    private static void MapSignalChannels(WebApplication app, StandInOptions options, State state)
    {
        JsonObject TurnLogin() => new()
        {
            ["UserName"] = options.TurnUser,
            ["Password"] = options.TurnPassword,
            ["SignalServerAddress"] = options.TurnServer.Address.ToString(),
            ["SignalServerPort"] = options.TurnServer.Port
        };

        // A server (or device) asks which TURN server to use, then registers the relayed address it got there.
        app.MapPost("/1.0/Device/RALNONO/GetSignalServer", (JsonObject body) => Results.Json(TurnLogin()));
        app.MapPost("/1.0/Device/RALNONO/SetDeviceSignalChannel", (JsonObject body) =>
        {
            var channel = new IPEndPoint(IPAddress.Parse((string)body["DeviceSignalChannelAddress"]), (int)body["DeviceSignalChannelPort"]);
            lock (state)
            {
                state.SignalChannels[((string)body["SerialNumber"]).ToUpperInvariant()] = channel;
                state.AcapVersions[((string)body["SerialNumber"]).ToUpperInvariant()] = (string)body["ACAPVersion"];
            }

            return Results.Json(new JsonObject { ["Status"] = "OK", ["Message"] = "" });
        });
        app.MapPost("/1.0/Device/RALNONO/Deactivate", (JsonObject body) =>
        {
            lock (state) state.SignalChannels.Remove(((string)body["SerialNumber"]).ToUpperInvariant());
            return Results.Json(new JsonObject { ["Status"] = "OK", ["Message"] = "" });
        });

        // A client asks how to reach a device: the TURN login and the device's registered channel.
        app.MapPost("/1.0/Client/GetDeviceSignalChannel", (JsonObject body) =>
        {
            IPEndPoint channel;
            lock (state) state.SignalChannels.TryGetValue(((string)body["SerialNumber"]).ToUpperInvariant(), out channel);
            if (channel == null) return Results.NotFound();
            var answer = TurnLogin();
            answer["DeviceSignalChannelAddress"] = channel.Address.ToString();
            answer["DeviceSignalChannelPort"] = channel.Port;
            return Results.Json(answer);
        });

        // The version of the remote access application that a device registered its channel with.
        app.MapPost("/1.0/Client/GetDeviceApplicationVersion", (JsonObject body) =>
        {
            lock (state)
            {
                return state.AcapVersions.TryGetValue(((string)body["SerialNumber"]).ToUpperInvariant(), out var version)
                    ? Results.Json(new JsonObject { ["ACAPVersion"] = version })
                    : Results.NotFound();
            }
        });
    }

    private static void MapAccountData(WebApplication app, State state)
    {
        IResult CreateUser(JsonObject body)
        {
            var serial = (string)body["SerialNumber"];
            if (string.IsNullOrWhiteSpace(serial) || string.IsNullOrWhiteSpace((string)body["Password"])) return Results.BadRequest();
            lock (state)
            {
                var id = state.UnilUsers.Count + 1;
                state.UnilUsers[id] = "unil-" + serial.ToLowerInvariant();
                state.Accounts[state.UnilUsers[id]] = (string)body["Password"];
                return Results.Json(new JsonObject { ["Status"] = 1, ["UnilId"] = id, ["UserName"] = state.UnilUsers[id] });
            }
        }

        app.MapPut("/1.0/unil/u3a", (JsonObject body) => CreateUser(body));
        app.MapPut("/1.0/unil/RALNONO/u3a", (JsonObject body) => CreateUser(body));

        foreach (var area in new[] { "", "RALNONO/" })
        {
            app.MapPost($"/1.0/Client/{area}SaveBlob", (JsonObject body) =>
            {
                lock (state)
                {
                    var version = state.Blobs.TryGetValue(area, out var old) ? old.Version + 1 : 1;
                    state.Blobs[area] = ((string)body["Blob"], version);
                    return Results.Json(new JsonObject { ["Date"] = version });
                }
            });
            app.MapGet($"/1.0/Client/{area}GetBlob", () =>
            {
                lock (state)
                {
                    return state.Blobs.TryGetValue(area, out var blob)
                        ? Results.Json(new JsonObject { ["Blob"] = blob.Data, ["Date"] = blob.Version })
                        : Results.Json(new JsonObject { ["Blob"] = null, ["Date"] = null });
                }
            });
        }
    }

    private static void MapNotifications(WebApplication app, State state)
    {
        app.MapGet("/1.0/Notifications/url", (HttpRequest r) => Results.Json(new JsonObject { ["NSUrl"] = BaseUrl(r) }));

        IResult Register(JsonObject body)
        {
            lock (state) state.Senders[((string)body["SenderId"], (string)body["EventType"])] = (string)body["Secret"];
            return Results.Json("OK");
        }

        app.MapPut("/1.0/Notifications/devices", (JsonObject body) => Register(body));
        app.MapPut("/1.0/Notifications/RALNONO/servers", (JsonObject body) => Register(body));
        app.MapPut("/1.0/Notifications/subscriptions", (JsonObject body) =>
        {
            lock (state) state.Subscriptions.Add(((string)body["SenderId"], (string)body["EventType"]));
            return Results.Json("OK");
        });

        // A sender publishes an event of a type it registered, with its secret; it reaches the subscribers.
        app.MapPost("/message", (JsonObject body) =>
        {
            var key = ((string)body["senderId"], (string)body["eventType"]);
            lock (state)
            {
                if (!state.Senders.TryGetValue(key, out var secret) || secret != (string)body["secret"]) return Results.Unauthorized();
                var delivered = state.Subscriptions.Contains(key);
                if (delivered) state.Published.Add(body.ToJsonString());
                return Results.Json(new JsonObject { ["delivered"] = delivered });
            }
        });
    }

    private static void MapRestSites(WebApplication app, State state)
    {
        JsonArray Devices(long site) => new(state.NonCameraDevices.Where(d => d.Key.Site == site).Select(d => d.Value.DeepClone()).ToArray());
        JsonObject Site(RestSite s) => new()
        {
            ["id"] = s.Id, ["name"] = s.Name, ["version"] = s.Version, ["created"] = s.Created,
            ["videoSourceList"] = s.VideoSources.DeepClone(), ["nonCameraDeviceList"] = Devices(s.Id), ["certificateList"] = s.Certificates.DeepClone()
        };

        app.MapGet("/sites", () =>
        {
            lock (state)
            {
                var list = new JsonArray(state.RestSites.Values.Select(s => (JsonNode)new JsonObject
                    { ["id"] = s.Id, ["name"] = s.Name, ["version"] = s.Version, ["created"] = s.Created }).ToArray());
                return Results.Json(new JsonObject { ["siteList"] = list });
            }
        });
        app.MapGet("/sites/{id:long}", (long id) =>
        {
            lock (state) return state.RestSites.TryGetValue(id, out var s) ? Results.Json(Site(s)) : Results.NotFound();
        });
        app.MapPost("/sites", (JsonObject body) =>
        {
            var name = (string)body["name"];
            lock (state)
            {
                if (string.IsNullOrWhiteSpace(name)) return Results.BadRequest();
                if (state.RestSites.Values.Any(s => s.Name == name)) return Results.Conflict();
                var site = new RestSite(++state.LastRestSiteId, name, 1, DateTime.UtcNow, new JsonArray(), new JsonArray());
                state.RestSites[site.Id] = site;
                return Results.Json(Site(site), statusCode: StatusCodes.Status201Created);
            }
        });
        app.MapPut("/sites/{id:long}", (long id, JsonObject body) =>
        {
            lock (state)
            {
                if (!state.RestSites.TryGetValue(id, out var s)) return Results.NotFound();
                if ((long?)body["version"] != s.Version) return Results.Conflict();
                var site = s with
                {
                    Name = (string)body["name"] ?? s.Name, Version = s.Version + 1,
                    VideoSources = body["videoSourceList"]?.DeepClone().AsArray() ?? s.VideoSources,
                    Certificates = body["certificateList"]?.DeepClone().AsArray() ?? s.Certificates
                };
                state.RestSites[id] = site;
                // The site's non-camera devices are the ones the devices routes keep: a replace sends them all.
                if (body["nonCameraDeviceList"] is JsonArray devices)
                {
                    foreach (var key in state.NonCameraDevices.Keys.Where(k => k.Site == id).ToList()) state.NonCameraDevices.Remove(key);
                    foreach (var device in devices) state.NonCameraDevices[(id, (string)device["serialNumber"])] = device.DeepClone().AsObject();
                }

                return Results.Json(Site(site));
            }
        });
        // The public key a device of a site presents, by serial number.
        app.MapGet("/sites/{id:long}/devices/{serial}/certificate", (long id, string serial) =>
        {
            lock (state)
            {
                return state.Certificates.TryGetValue((id, serial), out var key)
                    ? Results.Json(new JsonObject { ["serialNumber"] = serial, ["publicKey"] = key })
                    : Results.NotFound();
            }
        });
        app.MapPost("/sites/{id:long}/devices/{serial}/certificate", (long id, string serial, JsonObject body) =>
        {
            lock (state)
            {
                if (!state.RestSites.ContainsKey(id)) return Results.NotFound();
                if (state.Certificates.ContainsKey((id, serial))) return Results.Conflict();
                state.Certificates[(id, serial)] = (string)body["publicKey"];
                return Results.Json(new JsonObject { ["serialNumber"] = serial, ["publicKey"] = state.Certificates[(id, serial)] });
            }
        });
        app.MapDelete("/sites/{id:long}/devices/{serial}/certificate", (long id, string serial) =>
        {
            lock (state) return state.Certificates.Remove((id, serial)) ? Results.NoContent() : Results.NotFound();
        });
        // The non-camera devices of a site, by serial number, kept as the client posted them.
        app.MapGet("/sites/{id:long}/nonCameraDevices", (long id) =>
        {
            lock (state)
            {
                return state.RestSites.ContainsKey(id)
                    ? Results.Json(Devices(id))
                    : Results.NotFound();
            }
        });
        app.MapPost("/sites/{id:long}/nonCameraDevices", (long id, JsonObject body) =>
        {
            var serial = (string)body["serialNumber"];
            lock (state)
            {
                if (!state.RestSites.ContainsKey(id)) return Results.NotFound();
                if (string.IsNullOrWhiteSpace(serial)) return Results.BadRequest();
                if (!state.NonCameraDevices.TryAdd((id, serial), body)) return Results.Conflict();
                return Results.Json(body, statusCode: StatusCodes.Status201Created);
            }
        });
        app.MapGet("/sites/{id:long}/nonCameraDevices/{serial}", (long id, string serial) =>
        {
            lock (state) return state.NonCameraDevices.TryGetValue((id, serial), out var device) ? Results.Json(device) : Results.NotFound();
        });
        app.MapDelete("/sites/{id:long}/nonCameraDevices/{serial}", (long id, string serial) =>
        {
            lock (state) return state.NonCameraDevices.Remove((id, serial)) ? Results.NoContent() : Results.NotFound();
        });
        app.MapDelete("/sites/{id:long}/versions/{version:long}", (long id, long version) =>
        {
            lock (state)
            {
                if (!state.RestSites.TryGetValue(id, out var s)) return Results.NotFound();
                if (s.Version != version) return Results.Conflict();
                state.RestSites.Remove(id);
                return Results.NoContent();
            }
        });
    }

    private static string BaseUrl(HttpRequest r) => $"{r.Scheme}://{r.Host}/";
}

public record RestSite(long Id, string Name, long Version, DateTime Created, JsonArray VideoSources, JsonArray Certificates);

public class State
{
    public Dictionary<string, IPEndPoint> SignalChannels { get; } = new();
    public Dictionary<int, string> UnilUsers { get; } = new();
    public Dictionary<string, string> Accounts { get; } = new();
    public Dictionary<string, (string Data, long Version)> Blobs { get; } = new();
    public Dictionary<long, RestSite> RestSites { get; } = new();
    public long LastRestSiteId { get; set; }
    public int LastSoapSiteId { get; set; }
    public Dictionary<(long Site, string Serial), JsonObject> NonCameraDevices { get; } = new();
    public Dictionary<string, string> AcapVersions { get; } = new();
    public Dictionary<string, (string User, long Bytes)> RmrSessions { get; } = new();
    public string Salt { get; } = Convert.ToBase64String(RandomNumberGenerator.GetBytes(16));
    public Dictionary<(long Site, string Serial), string> Certificates { get; } = new();
    public Dictionary<string, SoapSite> SoapSites { get; } = new();
    public Dictionary<string, string> DnsHosts { get; } = new();
    public Dictionary<(string Sender, string EventType), string> Senders { get; } = new();
    public HashSet<(string Sender, string EventType)> Subscriptions { get; } = new();
    public List<string> Published { get; } = new();
}
