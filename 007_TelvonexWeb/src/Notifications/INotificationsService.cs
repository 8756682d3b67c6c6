using Telvonex.Web.Net;
using Telvonex.Web.OAuth;

namespace Telvonex.Web.Notifications
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using JetBrains.Annotations;

    using Private;

    /// <summary>
    /// Represents the Notifications Service.
    /// </summary>
    [PublicAPI]
    public interface INotificationsService
    {
        /// <summary>
        /// Gets the URL for the Notifications Service.
        /// </summary>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>The URL as a string.</returns>
        Task<string> GetNotificationsHostAsync(CancellationToken ct);

        /// <summary>
        /// Registers a notifying device as an event sender.
        /// </summary>
        /// <param name="notifyingDevice">The device to publish notifications from.</param>
        /// <param name="eventNames">The names of the events to publish.</param>
        /// <param name="credentials">The credentials needed to publish notifications.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>A <see cref="Task"/> representing the operation.</returns>
        Task RegisterNotifyingDeviceAsync(
            NotifyingDevice notifyingDevice,
            IReadOnlyList<string> eventNames,
            TokenCredentials credentials,
            CancellationToken ct);

        /// <summary>
        /// Registers a notifying server as an event sender and subscribes to events.
        /// </summary>
        /// <param name="notifyingServer">The notifying server to me registered.</param>
        /// <param name="eventNames">The names of the events to publish.</param>
        /// <param name="credentials">The credentials to publish notifications. </param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>A <see cref="Task"/> representing the operation.</returns>
        Task RegisterNotifyingServerAsync(
            NotifyingServer notifyingServer,
            IReadOnlyList<string> eventNames,
            TokenCredentials credentials,
            CancellationToken ct);

        /// <summary>
        /// Subscribes to device timed event trigger events.
        /// </summary>
        /// <param name="serial">The serial number of the device.</param>
        /// <param name="eventNames">The names of the events to publish..</param>
        /// <param name="credentials">The credentials to publish event.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>A <see cref="Task"/> representing the operation.</returns>
        Task SubscribeToDeviceEventsAsync(string serial, IReadOnlyList<string> eventNames, TokenCredentials credentials, CancellationToken ct);

        /// <summary>
        /// Publishes an event.
        /// </summary>
        /// <param name="eventRequest">The request to publish an event.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>A <see cref="Task"/> representing the operation.</returns>
        Task PublishEventAsync(PublishEventRequest eventRequest, CancellationToken ct);
    }
}
