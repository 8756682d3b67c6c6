/*
 * Declares asynchronous retrieval of a Salt, which can be cancelled through the token.
 */
namespace Telvonex.Web.Cryptography;

public interface ISaltService
{
    Task<Salt> GetSaltAsync(CancellationToken ct);
}
