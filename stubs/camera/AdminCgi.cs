// Camera stand-in: device administration CGIs: admin/date.cgi and time.cgi (the device clock and
// its POSIX time zone, which gives the local time), ntp.cgi (NTP client configuration), pwdgrp.cgi
// (user accounts and their groups), admin/restart.cgi, admin/factorydefault.cgi (keeps the network
// settings), admin/hardfactorydefault.cgi and admin/serverreport.cgi, answered from AdminState.
using System.Globalization;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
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

    public TimeZoneInfo Zone => PosixZone(PosixTimeZone, DstEnabled);

    public DateTimeOffset Local(DateTime utc) => TimeZoneInfo.ConvertTime(new DateTimeOffset(utc, TimeSpan.Zero), Zone);

    /// <summary>
    /// The zone of a POSIX TZ string, "std offset[dst[offset][,start[/time],end[/time]]]" with Mm.w.d or Jn
    /// rules (west of Greenwich is positive); without rules or with DST off, the standard offset all year.
    /// Null when the string names no such zone.
    /// </summary>
    public static TimeZoneInfo PosixZone(string tz, bool dstEnabled)
    {
        // The rules accept only the Mm.w.d and Jn forms. A string that uses the bare zero-based
        // day number n, which POSIX TZ also allows, gives null here.
        const string Name = "(?:[A-Za-z]{3,}|<[^>]+>)", Offset = @"[+-]?\d{1,3}(?::\d{2}){0,2}", Rule = @"(?:M\d{1,2}\.\d\.\d|J\d{1,3})(?:/" + Offset + ")?";
        var match = Regex.Match(tz ?? string.Empty, $"^{Name}(?<std>{Offset})(?:{Name}(?<dst>{Offset})?(?:,(?<start>{Rule}),(?<end>{Rule}))?)?$");
        if (!match.Success) return null;
        try
        {
            var standard = -Hms(match.Groups["std"].Value);
            if (!dstEnabled || !match.Groups["start"].Success) return TimeZoneInfo.CreateCustomTimeZone(tz, standard, tz, tz);
            var daylight = match.Groups["dst"].Success ? -Hms(match.Groups["dst"].Value) : standard + TimeSpan.FromHours(1);
            var rule = TimeZoneInfo.AdjustmentRule.CreateAdjustmentRule(DateTime.MinValue.Date, DateTime.MaxValue.Date, daylight - standard,
                Transition(match.Groups["start"].Value), Transition(match.Groups["end"].Value));
            return TimeZoneInfo.CreateCustomTimeZone(tz, standard, tz, tz, tz, new[] { rule });
        }
        catch (ArgumentException)
        {
            return null;
        }
    }

    private static TimeSpan Hms(string text)
    {
        var parts = text.TrimStart('+', '-').Split(':').Select(p => int.Parse(p, CultureInfo.InvariantCulture)).ToArray();
        var span = new TimeSpan(parts[0], parts.ElementAtOrDefault(1), parts.ElementAtOrDefault(2));
        return text.StartsWith('-') ? -span : span;
    }

    /// <summary>Mm.w.d (week 5 is the last) or Jn (day 1-365, no leap day), at /time local (02:00 when none).</summary>
    private static TimeZoneInfo.TransitionTime Transition(string rule)
    {
        string[] parts = rule.Split('/');
        var at = new DateTime(1, 1, 1) + (parts.Length > 1 ? Hms(parts[1]) : TimeSpan.FromHours(2));
        if (parts[0][0] == 'J')
        {
            var day = new DateTime(2001, 1, 1).AddDays(int.Parse(parts[0][1..], CultureInfo.InvariantCulture) - 1);
            return TimeZoneInfo.TransitionTime.CreateFixedDateRule(at, day.Month, day.Day);
        }

        int[] mwd = parts[0][1..].Split('.').Select(p => int.Parse(p, CultureInfo.InvariantCulture)).ToArray();
        return TimeZoneInfo.TransitionTime.CreateFloatingDateRule(at, mwd[0], mwd[1], (DayOfWeek)mwd[2]);
    }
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
            await context.TextAsync(admin.Local(admin.UtcNow).ToString("MMM dd, yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "\r\n");
            return;
        }

        if (arguments.Get("action") == "set")
        {
            int Part(string name) => int.Parse(arguments.Get(name), CultureInfo.InvariantCulture);
            var time = new DateTime(Part("year"), Part("month"), Part("day"), Part("hour"), Part("minute"), Part("second"));
            // Without timezone=GMT the time is the device's local time, in the zone set.
            if (arguments.Get("timezone") != "GMT") time -= admin.Zone.GetUtcOffset(time);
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
                await request.DataAsync(context, new JsonObject
                {
                    ["dateTime"] = utc.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture),
                    ["localDateTime"] = admin.Local(utc).ToString("yyyy-MM-ddTHH:mm:sszzz", CultureInfo.InvariantCulture),
                    ["posixTimeZone"] = admin.PosixTimeZone,
                    ["timeZone"] = null,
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

                if (AdminState.PosixZone(zone, true) == null)
                {
                    await request.ErrorAsync(context, 4004, "Invalid parameters: not a POSIX time zone");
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
        state.Parameters.Reset(state.Options, name => keepNetwork && name.StartsWith("root.Network.", StringComparison.OrdinalIgnoreCase));

        var admin = state.Feature<AdminState>();
        admin.LastFactoryDefault = keepNetwork ? "soft" : "hard";
        admin.Restarts++;
        return context.TextAsync("OK");
    }
}
