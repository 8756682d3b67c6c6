namespace Telvonex.Remoting.Private.Common.Security
{
    /// <summary>
    /// Represents a session key container.
    /// </summary>
    internal abstract class SessionKey { }
}
