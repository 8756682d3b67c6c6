namespace Telvonex.MediaStreaming.Protocols.HttpAuthentication;

/// <summary>
/// The scheme, host and port that challenges are kept for.
/// </summary>
public sealed record ResourceHost(string Scheme, string Host, int Port)
{
    public string Address => $"{Scheme}://{Host}:{Port}";

    public override string ToString() => Address;
}
