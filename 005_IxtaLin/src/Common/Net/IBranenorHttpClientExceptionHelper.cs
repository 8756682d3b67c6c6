using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.Common.Net
{
    /// <summary>
    /// Provides features to convert HttpResponseMessage failures into <see cref="BranenorException"/>s.
    /// </summary>
    internal interface IBranenorHttpClientExceptionHelper
    {
        /// <summary>
        /// Converts <see cref="HttpResponseMessage.IsSuccessStatusCode"/> unsuccessful responses into <see cref="BranenorException"/>s.
        /// Reads additional data from the response, if possible.
        /// </summary>
        /// <param name="device">The <see cref="BranenorDevice"/> that yielded the response.</param>
        /// <param name="response">The response to check.</param>
        /// <param name="cancellationToken">A token to cancel the impending async work.</param>
        /// <returns>Awaitable task.</returns>
        Task EnsureSuccessfulResponseAsync(BranenorDevice device, HttpResponseMessage response, CancellationToken cancellationToken);

        /// <summary>
        /// Converts an unsuccessful Http operation into a friendlier <see cref="BranenorException"/> for the Branenor CGI clients.
        /// </summary>
        /// <param name="device">The device that was attempted to be reached</param>
        /// <param name="exception">The thrown exception.</param>
        /// <param name="responseMessage">The response of the failed request - can be null</param>
        /// <returns>Friendler exception.</returns>
        /// <seealso cref="HttpClientUnsuccessfulOperationException"/>
        Task<BranenorException> CreateBranenorExceptionAsync(BranenorDevice device, HttpRequestException exception, HttpResponseMessage responseMessage);
    }
}
