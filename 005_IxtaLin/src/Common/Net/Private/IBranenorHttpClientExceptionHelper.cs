using System;
using System.Net.Http;

namespace IxtaLin.Common.Net.Private
{
    /// <summary>
    /// Defines a set of functions for handling failed HTTP requests. 
    /// </summary>
    internal interface IBranenorHttpClientExceptionHelper
    {
        /// <summary>
        /// Checks the response of an HTTP request to the device and throws when it does not
        /// indicate success, so callers can read the body only after this returns.
        /// </summary>
        void EnsureSuccessfullResponse(BranenorDevice device, HttpResponseMessage response);

        /// <summary>
        /// Extracts information about an exception, possibly using the response stream,
        /// and builds a <see cref="BranenorException"/>.
        /// </summary>
        /// <param name="device">This <see cref="BranenorDevice"/> involved in the exception</param>
        /// <param name="exception">A <see cref="HttpRequestException"/></param>
        /// <returns>A <see cref="BranenorException"/></returns>
        /// <remarks>Parsing the response steam could fail, or give wrong information, so the
        /// HTTP status code is also evaluated.</remarks>
        Exception CreateBranenorException(BranenorDevice device, HttpRequestException exception);
    }
}
