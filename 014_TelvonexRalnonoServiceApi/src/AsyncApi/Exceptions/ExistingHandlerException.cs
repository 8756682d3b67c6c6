/*
 * A subscription failure carrying only a message, with no inner exception.
 */
namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Exceptions;

public class ExistingHandlerException(string message) : SubscriptionException(message)
{
}
