namespace Telvonex.Remoting.Server.Attributes;

/// <summary>
///     Tells the server that the method is expected to respond slowly and should not abort the connection. This causes the logger
///     not to log at warning level if the method is slow.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public sealed class ExpectedSlowResponseAttribute : Attribute
{
}
