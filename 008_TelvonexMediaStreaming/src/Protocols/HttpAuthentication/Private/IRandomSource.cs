/*
 * Supplies a requested number of random bytes behind an interface.
 */
namespace Telvonex.MediaStreaming.Protocols.HttpAuthentication.Private;

internal interface IRandomSource
{
    byte[] GetBytes(int numberBytes);
}
