namespace Telvonex.Remoting.Server.Attributes;

/// <summary>
///     Tells the server that the method is a "debugging" or "logging" method and all they would
///     do is log information so there is no need to log a request.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class ReduceLoggingAttribute : Attribute
{
}
