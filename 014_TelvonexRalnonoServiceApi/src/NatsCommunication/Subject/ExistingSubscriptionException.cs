/*
 * Raised when subscribing while this subject instance already holds a subscription.
 */
namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Subject;

public class ExistingSubscriptionException : NatsSubjectException
{
    public ExistingSubscriptionException(string message)
        : base(message)
    {
    }
}
