/*
 * Gives a method's wire name: its ToString text upper-cased.
 */
namespace Telvonex.MediaStreaming.Protocols.Http;

public static class HttpMethodConverter
{
    public static string ToText(this HttpMethod method) => method.ToString().ToUpperInvariant();
}
