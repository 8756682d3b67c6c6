/*
 * Abstract base of the async API exceptions; catching this type catches each subclass and its
 * inner exception.
 */
namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Exceptions;

public abstract class AsyncApiException : Exception
{
    protected AsyncApiException()
    {
    }

    protected AsyncApiException(string message)
        : base(message)
    {
    }

    protected AsyncApiException(string message, Exception exception)
        : base(message, exception)
    {
    }
}
