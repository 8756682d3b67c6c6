/*
 * Computes a hash of a string and returns it as a string.
 */
namespace Telvonex.RemoteAccess.Signing
{
    public interface IHashCalculator
    {
        string ComputeHash(string data);
    }
}
