/*
 * Splits a remote result message of the form "name: json" into the parameter name and the JSON
 * text.
 */
using System.ServiceModel;
using System.Text.Json;
using Telvonex.Remoting.Common.Serialization;

namespace Telvonex.Remoting.Client.Private;

internal class RemoteResultMessage
{
    public string? ParameterName { get; private set; }

    public string? JsonData { get; private set; }

    public static RemoteResultMessage Parse(string message)
    {
        var idx = message.IndexOf(':', StringComparison.OrdinalIgnoreCase);
        if (idx == -1 || idx >= message.Length - 1)
        {
            throw new CommunicationException("Invalid remote result message: " + message);
        }

        var paramName = message[..idx];
        // Skips the colon and the one character after it, so "orders: [1,2]" gives "orders" and
        // "[1,2]"; a message that ends right after the colon throws above.
        var paramValue = message[(idx + 2)..];
        return new RemoteResultMessage { ParameterName = paramName, JsonData = paramValue };
    }
}
