using JetBrains.Annotations;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Channel;

/// <summary>
/// Receives exceptions thrown while a channel's messages are handled, so the subscription for
/// TChannel can keep running.
/// </summary>
[PublicAPI]
public interface INotifySubscriptionError<TChannel> where TChannel : IChannel
{
    /// <summary>
    ///     Use this method to handle errors that occur during message handling. In this way, subscriptions will continue to
    ///     run even if errors occur while handling messages.
    /// </summary>
    void OnSubscriptionError(Exception exception);
}
