// Camera stand-in: start options (port, credentials, authentication scheme, identity).
namespace Telvonex.Stubs.Camera;

public enum CameraAuth
{
    Basic,
    Digest
}

public sealed class CameraOptions
{
    public int Port { get; set; }
    public string User { get; set; } = "root";
    public string Password { get; set; } = "pass";
    public CameraAuth Auth { get; set; } = CameraAuth.Basic;
    public string SerialNumber { get; set; } = "ACCC8E000001";
    public string Model { get; set; } = "Stand-in Camera";

    public static CameraOptions FromArgs(string[] args)
    {
        var options = new CameraOptions();
        for (int i = 0; i < args.Length; i++)
        {
            string next = i + 1 < args.Length ? args[i + 1] : null;
            switch (args[i])
            {
                case "--user": options.User = next; i++; break;
                case "--password": options.Password = next; i++; break;
                case "--auth": options.Auth = Enum.Parse<CameraAuth>(next, true); i++; break;
                case "--serial": options.SerialNumber = next; i++; break;
                default:
                    if (int.TryParse(args[i], out int port)) options.Port = port;
                    break;
            }
        }

        return options;
    }
}
