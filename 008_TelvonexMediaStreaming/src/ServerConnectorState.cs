/*
 * Two-value state of a server connector, either stopped or started.
 */
using System.Reflection;

namespace Telvonex.MediaStreaming;

[Obfuscation(Exclude = true)]
public enum ServerConnectorState
{
    Stopped,
    Started,
}
