// Camera stand-in: device administration CGIs: admin/date.cgi and time.cgi (the device clock and
// time zone), ntp.cgi (NTP client configuration), pwdgrp.cgi (user accounts and their groups),
// admin/restart.cgi, admin/factorydefault.cgi (keeps the network settings),
// admin/hardfactorydefault.cgi and admin/serverreport.cgi, answered from AdminState.
using System.Globalization;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Telvonex.Stubs.Camera;

public sealed class AdminState
{
    public sealed class Account
    {
        public string Password;
        public string Group;
        public List<string> SecondaryGroups = new();
        public string Comment;
    }

    public TimeSpan ClockOffset = TimeSpan.Zero;
    public string PosixTimeZone = "CET-1CEST,M3.5.0,M10.5.0/3";
    public bool DstEnabled = true;
    public bool NtpEnabled = true;
    public string NtpServersSource = "DHCP";
    public List<string> NtpStaticServers = new();
    public int Restarts;
    public string LastFactoryDefault;
    public Dictionary<string, Account> Accounts = new()
    {
        ["root"] = new Account { Group = "root", SecondaryGroups = { "viewer", "operator", "admin", "ptz" }, Comment = "Administrator" },
    };

    public DateTime UtcNow => DateTime.UtcNow + ClockOffset;
}

public static class AdminCgi
{
    private const int MaxStaticNtpServers = 4;

    public static void Map(WebApplication app)
    {
        app.MapGet("/telvonex-cgi/admin/date.cgi", DateAsync);
        app.MapPost("/telvonex-cgi/time.cgi", TimeAsync);
        app.MapPost("/telvonex-cgi/ntp.cgi", NtpAsync);
        app.MapPost("/telvonex-cgi/pwdgrp.cgi", UsersAsync);
        app.MapPost("/telvonex-cgi/admin/pwdgrp.cgi", UsersAsync);
        app.MapGet("/telvonex-cgi/admin/restart.cgi", (HttpContext context, CameraState state) =>
        {
            state.Feature<AdminState>().Restarts++;
            return context.TextAsync("Restarting.");
        });
        app.MapGet("/telvonex-cgi/admin/factorydefault.cgi", (HttpContext context, CameraState state) => FactoryDefaultAsync(context, state, keepNetwork: true));
        app.MapGet("/telvonex-cgi/admin/hardfactorydefault.cgi", (HttpContext context, CameraState state) => FactoryDefaultAsync(context, state, keepNetwork: false));
        app.MapGet("/telvonex-cgi/admin/serverreport.cgi", (HttpContext context, CameraState state) =>
        {
            var report = new StringBuilder();
            report.AppendLine("----- Server report -----");
            report.AppendLine("Uptime restarts: " + state.Feature<AdminState>().Restarts);
            foreach (var parameter in state.Parameters.List("root"))
            {
                report.Append(parameter.Key).Append('=').AppendLine(parameter.Value);
            }

            return context.TextAsync(report.ToString());
        });
    }

    private static async Task DateAsync(HttpContext context, CameraState state)
    {
        var arguments = await CgiRequest.ReadArgumentsAsync(context);
        var admin = state.Feature<AdminState>();
        if (arguments.Get("action") == "get")
        {
            await context.TextAsync(admin.UtcNow.ToString("MMM dd, yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "\r\n");
            return;
        }

        if (arguments.Get("action") == "set")
        {
            int Part(string name) => int.Parse(arguments.Get(name), CultureInfo.InvariantCulture);
            var time = new DateTime(Part("year"), Part("month"), Part("day"), Part("hour"), Part("minute"), Part("second"), DateTimeKind.Utc);
            // Without timezone=GMT the time is the device's local time; this device's local time is UTC.
            admin.ClockOffset = time - DateTime.UtcNow;
            await context.TextAsync("OK");
            return;
        }

        await context.TextAsync("Error: unknown action");
    }

    private static async Task TimeAsync(HttpContext context, CameraState state)
    {
        var request = await JsonCgiRequest.ReadAsync(context);
        var admin = state.Feature<AdminState>();
        switch (request.Method)
        {
            case "getDateTimeInfo":
                var utc = admin.UtcNow;
                var local = new DateTimeOffset(DateTime.SpecifyKind(utc.AddHours(1), DateTimeKind.Unspecified), TimeSpan.FromHours(1));
                await request.DataAsync(context, new JsonObject
                {
                    ["dateTime"] = utc.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture),
                    ["localDateTime"] = local.ToString("yyyy-MM-ddTHH:mm:sszzz", CultureInfo.InvariantCulture),
                    ["posixTimeZone"] = admin.PosixTimeZone,
                    ["timeZone"] = "Europe/Stockholm",
                    ["dstEnabled"] = admin.DstEnabled,
                });
                break;
            case "setDateTime":
                if (!DateTime.TryParse((string)request.Params["dateTime"], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var time))
                {
                    await request.ErrorAsync(context, 4004, "Invalid parameters");
                    break;
                }

                admin.ClockOffset = time - DateTime.UtcNow;
                await request.DataAsync(context, new JsonObject());
                break;
            case "setPosixTimeZone":
                string zone = (string)request.Params["posixTimeZone"];
                if (string.IsNullOrWhiteSpace(zone))
                {
                    await request.ErrorAsync(context, 4003, "Missing parameters");
                    break;
                }

                admin.PosixTimeZone = zone;
                admin.DstEnabled = (bool?)request.Params["enableDst"] ?? false;
                await request.DataAsync(context, new JsonObject());
                break;
            default:
                await request.ErrorAsync(context, 4000, "Method does not exist");
                break;
        }
    }

    private static async Task NtpAsync(HttpContext context, CameraState state)
    {
        var request = await JsonCgiRequest.ReadAsync(context);
        var admin = state.Feature<AdminState>();
        switch (request.Method)
        {
            case "getNTPInfo":
                await request.DataAsync(context, new JsonObject
                {
                    ["client"] = new JsonObject
                    {
                        ["enabled"] = admin.NtpEnabled,
                        ["serversSource"] = admin.NtpServersSource,
                        ["maxSupportedStaticServers"] = MaxStaticNtpServers,
                        ["staticServers"] = new JsonArray(admin.NtpStaticServers.Select(s => (JsonNode)s).ToArray()),
                        ["advertisedServers"] = new JsonArray("192.168.0.1"),
                        ["synced"] = admin.NtpEnabled,
                        ["timeToNextSync"] = admin.NtpEnabled ? 1024 : null,
                        ["timeOffset"] = admin.NtpEnabled ? 0.002 : null,
                    },
                });
                break;
            case "setNTPClientConfiguration":
                string source = (string)request.Params["serversSource"];
                var servers = (request.Params["staticServers"] as JsonArray)?.Select(s => (string)s).ToList() ?? new List<string>();
                if ((source != "static" && source != "DHCP") || servers.Count > MaxStaticNtpServers)
                {
                    await request.ErrorAsync(context, 4004, "Invalid parameters");
                    break;
                }

                admin.NtpEnabled = (bool?)request.Params["enabled"] ?? true;
                admin.NtpServersSource = source;
                admin.NtpStaticServers = servers;
                await request.DataAsync(context, new JsonObject());
                break;
            default:
                await request.ErrorAsync(context, 4000, "Method does not exist");
                break;
        }
    }

    private static async Task UsersAsync(HttpContext context, CameraState state)
    {
        var arguments = await CgiRequest.ReadArgumentsAsync(context);
        var accounts = state.Feature<AdminState>().Accounts;
        string user = arguments.Get("user");
        switch (arguments.Get("action"))
        {
            case "get":
                var text = new StringBuilder();
                // Groups in alphabetical order, as the device lists them.
                foreach (string group in new[] { "admin", "operator", "ptz", "users", "viewer" })
                {
                    var members = accounts.Where(a => a.Value.Group == group || a.Value.SecondaryGroups.Contains(group)).Select(a => a.Key);
                    text.Append(group).Append("=\"").Append(string.Join(",", members)).Append("\"\r\n");
                }

                text.Append("digusers=\"").Append(string.Join(",", accounts.Keys)).Append("\"\r\n");
                await context.TextAsync(text.ToString());
                return;
            case "add":
                if (string.IsNullOrEmpty(user) || accounts.ContainsKey(user))
                {
                    await context.TextAsync("Error: account " + user + " already exists or is invalid");
                    return;
                }

                accounts[user] = ReadAccount(arguments, new AdminState.Account());
                await context.TextAsync("Created account " + user + ".");
                return;
            case "update":
                if (user == null || !accounts.TryGetValue(user, out var account))
                {
                    await context.TextAsync("Error: no account " + user);
                    return;
                }

                ReadAccount(arguments, account);
                await context.TextAsync("Modified account " + user + ".");
                return;
            case "remove":
                await context.TextAsync(user != null && user != "root" && accounts.Remove(user) ? "Removed account " + user + "." : "Error: no account " + user);
                return;
            default:
                await context.TextAsync("Error: unknown action");
                return;
        }
    }

    private static AdminState.Account ReadAccount(List<KeyValuePair<string, string>> arguments, AdminState.Account account)
    {
        account.Password = arguments.Get("pwd") ?? account.Password;
        account.Group = arguments.Get("grp") ?? account.Group;
        account.Comment = arguments.Get("comment") ?? account.Comment;
        if (arguments.Get("sgrp") is string secondary)
        {
            account.SecondaryGroups = secondary.Split(':', StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        return account;
    }

    private static Task FactoryDefaultAsync(HttpContext context, CameraState state, bool keepNetwork)
    {
        var defaults = new ParameterStore(state.Options);
        bool Kept(string name) => keepNetwork && name.StartsWith("root.Network.", StringComparison.OrdinalIgnoreCase);
        foreach (var parameter in state.Parameters.List("root").Where(p => !Kept(p.Key) && !ParameterStore.IsReadOnly(p.Key)))
        {
            state.Parameters.Remove(parameter.Key);
        }

        foreach (var parameter in defaults.List("root").Where(p => !Kept(p.Key) && !ParameterStore.IsReadOnly(p.Key)))
        {
            state.Parameters.Set(parameter.Key, parameter.Value);
        }

        var admin = state.Feature<AdminState>();
        admin.LastFactoryDefault = keepNetwork ? "soft" : "hard";
        admin.Restarts++;
        return context.TextAsync("OK");
    }
}
