namespace Telvonex.Remoting.Connection.Common.Security
{
    /// <summary>
    /// Represents a session key container.
    /// </summary>
    internal abstract class SessionKey { }
}
