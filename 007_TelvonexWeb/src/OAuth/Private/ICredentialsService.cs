/*
 * Declares the asynchronous retrieval of temporary credentials and of token credentials, each from
 * a SignatureRequest and cancellable.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Web.OAuth.Private
{
    internal interface ICredentialsService
    {
        Task<TemporaryCredentials> GetTemporaryCredentialsAsync(SignatureRequest signatureRequest, CancellationToken ct);

        Task<TokenCredentials> GetTokenCredentialsAsync(SignatureRequest signatureRequest, CancellationToken ct);
    }
}
