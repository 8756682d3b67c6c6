/*
 * Keeps factories that rebuild chosen exception types from a message, keyed by the type's short
 * name; only NtlmAuthenticationRejectedException is registered at construction.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Client.Private;

[SingleInstance]
internal class RemotingClientExceptionWhitelist : IClientExceptionWhitelist
{
    private readonly IDictionary<string, Func<string, object>> exceptionFuncs = new Dictionary<string, Func<string, object>>();

    public RemotingClientExceptionWhitelist()
    {
        AddWhitelistedException<NtlmAuthenticationRejectedException>(message => new NtlmAuthenticationRejectedException(message));
    }

    public void AddWhitelistedException<T>(Func<string, T> exceptionFunc) where T : Exception
    {
        // Keyed by Name without the namespace, so two types with the same short name share one
        // entry and the later registration replaces the earlier.
        exceptionFuncs[typeof(T).Name] = exceptionFunc;
    }

    public Exception? GetExceptionOrNull(string? exceptionType, string? exceptionMessage)
    {
        if (!exceptionFuncs.TryGetValue(exceptionType!, out var exceptionFunc))
        {
            return null;
        }

        return exceptionFunc(exceptionMessage) as Exception;
    }

    /// <summary>
    /// Tests by short name only, so it answers true for any type whose Name matches a registered
    /// one.
    /// </summary>
    public bool IsExceptionWhitelisted(Type exceptionType)
    {
        return exceptionFuncs.TryGetValue(exceptionType.Name, out _);
    }
}
