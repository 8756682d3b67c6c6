/*
 * Implements the notifications operations on top of two clients. The host lookup and the
 * registration and subscription PUTs go through accwsJsonClient on fixed relative paths. Events
 * are posted through notificationServiceClient to the notification host. Every request carries a
 * single User-Agent header, read once at construction. Registering a server takes two ordered
 * phases, sender registration and then subscription, and each per-event batch runs its requests
 * concurrently.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using Telvonex.Core;
using Telvonex.Web.Net;
using Telvonex.Web.OAuth;
using Telvonex.Web.WebService;

using JetBrains.Annotations;

using static Telvonex.Core.Contracts.Parameter;
using static Telvonex.Core.Logging.Log;
using static Telvonex.Web.Notifications.Private.NotificationSignatureBuilder;

namespace Telvonex.Web.Notifications.Private
{
    [UsedImplicitly]
    internal class NotificationsService : INotificationsService
    {
        /// <summary>
        /// Uses seven fractional digits, a 24-hour clock and no zone or offset, so the receiver
        /// gets the DateTime's value without its Kind.
        /// </summary>
        private const string TimestampFormat = "yyyy-MM-dd HH:mm:ss.fffffff";
        private readonly IAccwsJsonClient accwsJsonClient;
        private readonly INotificationServiceClient notificationServiceClient;
        private readonly string userAgent;

        public NotificationsService(
            IAccwsJsonClient accwsJsonClient,
            IWebUserAgentConfiguration webUserAgentConfiguration,
            INotificationServiceClient notificationServiceClient)
        {
            this.accwsJsonClient = accwsJsonClient;
            this.notificationServiceClient = notificationServiceClient;
            // Read once. If the configuration throws, as DefaultWebUserAgentConfiguration does
            // when the process path is empty, this constructor fails.
            userAgent = webUserAgentConfiguration.GetUserAgent();
        }

        public async Task<string> GetNotificationsHostAsync(CancellationToken ct)
        {
            try
            {
                // A missing NSUrl fails deserialization here and, like any other non-fatal error,
                // becomes a protocol exception below.
                GetNSUrlJsonResponse getNsUrlJsonResponse = await accwsJsonClient.GetAsync<GetNSUrlJsonResponse>(
                    "/1.0/Notifications/url",
                    GetHeaders(),
                    HttpTimeoutConfiguration.HttpTimeout,
                    ct);
                return getNsUrlJsonResponse.NSUrl;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Error($"Failed to get notification server host. {e}");
                // The original exception is embedded only in the message text, and the inner
                // exception is null.
                throw new TelvonexWebProtocolException($"Could not get host: {e}", null);
            }
        }

        public async Task RegisterNotifyingDeviceAsync(
            NotifyingDevice notifyingDevice,
            IReadOnlyList<string> eventNames,
            TokenCredentials credentials,
            CancellationToken ct)
        {
            try
            {
                // Lazy query that makes one request per event name, each with its own HMAC
                // signature. The requests are built only when RegisterDeviceEventAsync enumerates
                // the query inside this try. An empty list sends nothing.
                IEnumerable<RegisterDeviceRequest> deviceRegistrationRequest = eventNames.Select(
                    eventName => new RegisterDeviceRequest
                    {
                        SenderId = notifyingDevice.Serial,
                        Secret = notifyingDevice.Secret,
                        DeviceSignature = CreateDeviceSignature(notifyingDevice, eventName),
                        EventType = eventName
                    });

                await RegisterDeviceEventAsync(deviceRegistrationRequest, credentials, "/1.0/Notifications/devices", ct);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Error($"Failed to register device as event sender.");
                throw new TelvonexWebException("Could not register device:", e);
            }
        }

        public async Task RegisterNotifyingServerAsync(
            NotifyingServer notifyingServer,
            IReadOnlyList<string> eventNames,
            TokenCredentials credentials,
            CancellationToken ct)
        {
            RequiresNotNull(notifyingServer);
            RequiresNotNull(eventNames);
            RequiresNotNull(credentials);

            string serverId = notifyingServer.ServerId;
            // Every event reuses the server's ServerKey as its signature, unlike devices, whose
            // signature is computed per event.
            IEnumerable<RegisterDeviceRequest> eventDeviceRegistrationRequest = eventNames.Select(
                eventName => new RegisterDeviceRequest
                {
                    SenderId = serverId,
                    Secret = notifyingServer.Secret,
                    DeviceSignature = notifyingServer.ServerKey,
                    EventType = eventName
                });

            // Used only for the log line.
            string eventNamesAppended = string.Join(",", eventNames);

            Info($"Registering server {serverId} as notifying server " +
                 $"for event types: {eventNamesAppended}");

            try
            {
                // Server registration has its own path, but the body has the same shape as for
                // devices.
                await RegisterDeviceEventAsync(eventDeviceRegistrationRequest, credentials, "/1.0/Notifications/RALNONO/servers", ct);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Error($"Failed to register server as event sender.");
                throw new TelvonexWebException("Could not register server: failed to register as an event sender:", e);
            }

            // Runs only after registration has succeeded. It wraps its own failures, so it sits
            // outside the try above.
            await SetupEventSubscriptionAsync(eventNames, credentials, serverId, ct);

            Debug($"Registration done. Server {serverId} was successfully registered.");
        }

        /// <summary>
        /// There are no argument checks. A null eventNames throws from Select before the try and is
        /// not wrapped.
        /// </summary>
        public async Task SubscribeToDeviceEventsAsync(string serial, IReadOnlyList<string> eventNames, TokenCredentials credentials, CancellationToken ct)
        {
            // The PUTs start only when Task.WhenAll enumerates this query, so all subscriptions
            // run concurrently and synchronous failures land inside the try.
            IEnumerable<Task<string>> subscribeToDeviceEventRequest = eventNames.Select(
                eventName => SubscribeToEventAsync(serial, eventName, credentials, "/1.0/Notifications/subscriptions", ct));

            try
            {
                // If any subscription fails, the first failure is wrapped, even though other
                // subscriptions may already have succeeded.
                await Task.WhenAll(subscribeToDeviceEventRequest);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Error("Failed to subscribe to device events for " + serial + ".", e);
                throw new TelvonexWebException("Could not subscribe to events", e);
            }
        }

        public async Task PublishEventAsync(PublishEventRequest eventRequest, CancellationToken ct)
        {
            // Publishing goes to the notification host through notificationServiceClient, which
            // retries once after some failures.
            var messageRequestHeaders = GetHeaders();
            // The timestamp uses TimestampFormat and the invariant culture, so the separators
            // don't depend on the machine's culture settings.
            var messageRequest = new PublishEventRequestDto(
                eventRequest.EventType,
                eventRequest.SenderId,
                eventRequest.Payload,
                eventRequest.Secret,
                eventRequest.Timestamp.ToString(TimestampFormat, CultureInfo.InvariantCulture));

            var httpRequestData = new RequestData<PublishEventRequestDto>(messageRequestHeaders, messageRequest);

            try
            {
                // The response is read as object and discarded, so only success or failure
                // matters.
                await notificationServiceClient.PostAsync<PublishEventRequestDto, object>(
                    httpRequestData,
                    TelvonexResourcePaths.PostMessageUrl,
                    HttpTimeoutConfiguration.HttpTimeout,
                    ct,
                    Encoding.UTF8);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                string message = e.Message + e.InnerException?.Message;
                Error($"Failed to send event {eventRequest.EventType} for {eventRequest.SenderId}. {message}");
                throw new TelvonexWebException("Could not publish event", e);
            }
        }

        private async Task RegisterDeviceEventAsync(
            IEnumerable<RegisterDeviceRequest> registerDeviceRequest,
            TokenCredentials credentials,
            string resourceUrl,
            CancellationToken ct)
        {
            // One header list is shared by every request in the batch.
            ICollection<RequestHeader> requestHeaders = GetHeaders();

            // All PUTs start together. The await throws the first failure while others may have
            // completed, so registration can be partial.
            await Task.WhenAll(
                registerDeviceRequest
                    .Select(request => new RequestData<RegisterDeviceRequest>(requestHeaders, request))
                    .Select(requestData => accwsJsonClient.PutAsync<RegisterDeviceRequest, string>(
                        requestData,
                        resourceUrl,
                        credentials,
                        HttpTimeoutConfiguration.HttpTimeout,
                        ct)));
        }

        private Task<string> SubscribeToEventAsync(
            string serial,
            string eventName,
            TokenCredentials credentials,
            string subscriptionUrl,
            CancellationToken ct)
        {
            // Each subscription request gets its own header list.
            List<RequestHeader> requestHeaders = GetHeaders();

            var subscriptionDeviceRequest = new SubscriptionDeviceRequest
            {
                SenderId = serial,
                EventType = eventName
            };
            var httpRequestData = new RequestData<SubscriptionDeviceRequest>(requestHeaders, subscriptionDeviceRequest);
            return accwsJsonClient.PutAsync<SubscriptionDeviceRequest, string>(
                httpRequestData,
                subscriptionUrl,
                credentials,
                HttpTimeoutConfiguration.HttpTimeout,
                ct);
        }

        /// <summary>
        /// Builds a fresh list on every call, holding only the User-Agent header.
        /// </summary>
        private List<RequestHeader> GetHeaders() =>
            new List<RequestHeader>()
            {
                new RequestHeader("User-Agent", userAgent),
            };

        private async Task SetupEventSubscriptionAsync(
            IReadOnlyList<string> eventNames,
            TokenCredentials credentials,
            string serverId,
            CancellationToken ct)
        {
            Info($"Setting up event subscription for server {serverId}...");
            // Uses the same subscription path as device events, with the server id as SenderId.
            // The requests start when WhenAll enumerates the query.
            IEnumerable<Task<string>> subscribeToServerEventRequest = eventNames.Select(
                eventName => SubscribeToEventAsync(serverId, eventName, credentials, "/1.0/Notifications/subscriptions", ct));

            try
            {
                await Task.WhenAll(subscribeToServerEventRequest);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Error("Failed to subscribe to RALNONO server events for " + serverId + ".", e);
                throw new TelvonexWebException("Could not register server: failed to set up subscription:", e);
            }
        }
    }
}
