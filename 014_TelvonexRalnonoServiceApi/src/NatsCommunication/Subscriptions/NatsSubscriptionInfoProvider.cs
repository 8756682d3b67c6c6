using NATS.Client.Core;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Subscriptions;

/// <summary>
/// The reason a subscription stopped receiving, with the exception when there was one.
/// </summary>
internal class NatsSubEndResult
{
    public Exception Exception { get; }
    public NatsSubEndReason EndReason { get; }

    public NatsSubEndResult(NatsSubEndReason endReason, Exception exception)
    {
        EndReason = endReason;
        Exception = exception;
    }
}

internal class NatsSubscriptionInfoProvider : INatsSubscriptionInfoProvider
{
    /// <summary>
    /// Throws InvalidCastException if the subscription does not derive from NatsSubBase.
    /// </summary>
    public NatsSubEndResult GetSubscriptionEndResult(INatsSub<byte[]> subscription)
    {
        // Subscription is of type INatsSub<T> to enforce that you can't use the interface
        // if you don't use T = byte[]. However NatsSubBase is not generic type intentionally
        // and we can cast to it with the help of NatsSub<byte[]>
        var subscriptionInfo = (NatsSubBase)subscription;

        return new NatsSubEndResult(subscriptionInfo.EndReason, subscriptionInfo.Exception);
    }
}
