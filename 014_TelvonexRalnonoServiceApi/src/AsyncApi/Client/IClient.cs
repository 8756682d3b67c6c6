/*
 * Client base: exposes an ApplicationInstanceId and is disposed asynchronously.
 */
namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Client;

public interface IClient : IAsyncDisposable
{
    ApplicationInstanceId ApplicationInstanceId { get; }
}
