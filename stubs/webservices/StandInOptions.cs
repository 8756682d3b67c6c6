// STAND-IN (see Program.cs): the settings the stand-in runs with.
using System.Net;

namespace Telvonex.Stubs.WebServices;

public class StandInOptions
{
    public string Url { get; set; } = "http://127.0.0.1:19080";

    /// <summary>OAuth client credentials the stand-in accepts: consumer key to shared secret.</summary>
    public Dictionary<string, string> Clients { get; } = new();

    /// <summary>The TURN server that signal channels hand out, with its long-term credentials.</summary>
    public IPEndPoint TurnServer { get; set; } = new(IPAddress.Loopback, 13478);

    public string TurnUser { get; set; } = "telvonex";

    public string TurnPassword { get; set; } = "telvonex";

    /// <summary>The firmware files the CDN serves, each named by its firmware id.</summary>
    public string FirmwareDirectory { get; set; } = ".";

    public static StandInOptions Parse(string[] args)
    {
        var options = new StandInOptions();
        for (var i = 0; i + 1 < args.Length; i += 2)
        {
            var value = args[i + 1];
            switch (args[i])
            {
                case "--urls": options.Url = value; break;
                case "--client":
                    var parts = value.Split(':', 2);
                    options.Clients[parts[0]] = parts[1];
                    break;
                case "--turn": options.TurnServer = IPEndPoint.Parse(value); break;
                case "--turn-user": options.TurnUser = value; break;
                case "--turn-password": options.TurnPassword = value; break;
                case "--firmware": options.FirmwareDirectory = value; break;
                default: throw new ArgumentException("Unknown option " + args[i]);
            }
        }

        return options;
    }
}
