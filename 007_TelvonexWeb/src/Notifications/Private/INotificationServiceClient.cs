/*
 * Posts a request to a notification service URI with a timeout and an optional encoding, and
 * returns a reply of type T.
 */
using System.Text;
using Telvonex.Web.Net;

namespace Telvonex.Web.Notifications.Private
{
    internal interface INotificationServiceClient
    {
        Task<T> PostAsync<TRequest, T>(RequestData<TRequest> request, Uri resourcePath, TimeSpan httpTimeout, CancellationToken ct, Encoding encoding = null) where TRequest : class;
    }
}
