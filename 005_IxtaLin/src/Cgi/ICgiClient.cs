using System;
using System.Collections.Specialized;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using IxtaLin.Common.Net;

namespace IxtaLin.Cgi
{
    /// <summary>
    /// Common CGI client for sending and receiving messages from the cameras.
    /// All communication uses a CGI (Common Gateway Interface) mechanism
    /// </summary>
    public interface ICgiClient
    {
        /// <summary>
        /// Sends a get-request to the camera and writes the response to a string.
        /// </summary>
        /// <param name="branenorDevice">The device.</param>
        /// <param name="cgiPath">Path to cgi.</param>
        /// <param name="parameters">Parameters for cgi-request.</param>
        /// <param name="ct">CancellationToken.</param>
        /// <param name="httpTimeout">Maximum timespan to wait for http response. If null, the use default http timeout; otherwise explicit timeout.</param>
        /// <returns>Camera Response as string.</returns>
        Task<string> GetStringAsync(BranenorDevice branenorDevice, string cgiPath, NameValueCollection parameters, CancellationToken ct, TimeSpan? httpTimeout = default);

        /// <summary>
        /// Sends a get-request to the camera and writes the response to a string.
        /// </summary>
        /// <param name="branenorDevice">The device.</param>
        /// <param name="cgiPath">Path to cgi.</param>
        /// <param name="parameters">Parameters for cgi-request.</param>
        /// <param name="isPtz">If is PTZ or not</param>
        /// <param name="ct">CancellationToken.</param>
        /// <param name="httpTimeout">Maximum timespan to wait for http response. If null, the use default http timeout; otherwise explicit timeout.</param>
        /// <returns>Camera Response as string.</returns>
        Task<string> GetStringAsync(BranenorDevice branenorDevice, string cgiPath, NameValueCollection parameters, bool isPtz, CancellationToken ct, TimeSpan? httpTimeout = default);

        /// <summary>
        /// Sends a get-request to the camera and writes the response to a byte-array.
        /// </summary>
        /// <param name="branenorDevice">The device.</param>
        /// <param name="cgiPath">Path to cgi.</param>
        /// <param name="parameters">Parameters for cgi-request.</param>
        /// <param name="ct">CancellationToken.</param>
        /// <param name="httpTimeout">Maximum timespan to wait for http response. If null, the use default http timeout; otherwise explicit timeout.</param>
        /// <returns>Byte-array with the size of response.</returns>
        Task<byte[]> GetDataAsync(BranenorDevice branenorDevice, string cgiPath, NameValueCollection parameters, CancellationToken ct, TimeSpan? httpTimeout = default);

        /// <summary>
        /// Sends a get-request to the camera and returns the response stream as-is, without writing/reading the whole content of the response.
        /// Preferred method if receiving large responses, such as audio and video.
        /// NOTE: The whole stream MUST be read before sending any further requests to the device, because it uses a persistent connection.
        /// </summary>
        /// <param name="branenorDevice">The device.</param>
        /// <param name="cgiPath">Path to cgi.</param>
        /// <param name="parameters">Parameters for cgi-request.</param>
        /// <param name="ct">CancellationToken.</param>
        /// <param name="httpTimeout">Maximum timespan to wait for http response. If null, the use default http timeout; otherwise explicit timeout.</param>
        /// <returns>The response stream from the camera.</returns>
        Task<Stream> GetStreamAsync(BranenorDevice branenorDevice, string cgiPath, NameValueCollection parameters, CancellationToken ct, TimeSpan? httpTimeout = default);

        /// <summary>
        /// Sends a post-request towards the camera without any content and writes the response to a string.
        /// </summary>
        /// <param name="branenorDevice">The device.</param>
        /// <param name="cgiPath">Path to cgi.</param>
        /// <param name="parameters">Parameters for cgi-request.</param>
        /// <param name="ct">CancellationToken.</param>
        /// <param name="httpTimeout">Maximum timespan to wait for http response. If null, the use default http timeout; otherwise explicit timeout.</param>
        /// <param name="allowPreAuthenticate">If pre-authentication is allowed.</param>
        /// <returns>Camera Response as string.</returns>
        Task<string> PostStringAsync(BranenorDevice branenorDevice, string cgiPath, NameValueCollection parameters, CancellationToken ct, TimeSpan? httpTimeout = default, bool allowPreAuthenticate = true);

        /// <summary>
        /// Sends a post-request towards the camera without any content and writes the response to a string.
        /// </summary>
        /// <param name="branenorDevice">The device.</param>
        /// <param name="cgiPath">Path to cgi.</param>
        /// <param name="parameters">Parameters for cgi-request.</param>
        /// <param name="isPtz">If is PTZ or not</param>
        /// <param name="ct">CancellationToken.</param>
        /// <param name="httpTimeout">Maximum timespan to wait for http response. If null, the use default http timeout; otherwise explicit timeout.</param>
        /// <param name="allowPreAuthenticate">If pre-authentication is allowed.</param>
        /// <returns>Camera Response as string.</returns>
        Task<string> PostStringAsync(BranenorDevice branenorDevice, string cgiPath, NameValueCollection parameters, bool isPtz, CancellationToken ct, TimeSpan? httpTimeout = default, bool allowPreAuthenticate = true);

        /// <summary>
        /// Sends a post-request towards the camera with content of typed string (for example XML, JSON, HTML).
        /// </summary>
        /// <param name="branenorDevice">The device.</param>
        /// <param name="cgiPath">Path to cgi.</param>
        /// <param name="contentType">Type of content that is being sent, example: text/xml.</param>
        /// <param name="parameters">Parameters for cgi-request.</param>
        /// <param name="content">Content as string.</param>
        /// <param name="ct">CancellationToken.</param>
        /// <param name="httpTimeout">Maximum timespan to wait for http response. If null, the use default http timeout; otherwise explicit timeout.</param>
        /// <param name="allowPreAuthenticate">If pre-authentication is allowed.</param>
        /// <param name="expect100Continue">Whether the HttpWebReguest should expect the "100: Continue" respones or not.</param>
        /// <returns>Camera Response as string.</returns>
        Task<string> PostStringAsync(BranenorDevice branenorDevice, string cgiPath, string contentType, NameValueCollection parameters, string content, CancellationToken ct, TimeSpan? httpTimeout = default, bool allowPreAuthenticate = true, bool expect100Continue = true);

        /// <summary>
        /// Sends a post-request towards the camera with content of typed string (for example XML, JSON, HTML).
        /// </summary>
        /// <param name="branenorDevice">The device.</param>
        /// <param name="cgiPath">Path to cgi.</param>
        /// <param name="contentType">Type of content that is being sent, example: text/xml.</param>
        /// <param name="parameters">Parameters for cgi-request.</param>
        /// <param name="content">Content as string.</param>
        /// <param name="isPtz">If is PTZ or not</param>
        /// <param name="ct">CancellationToken.</param>
        /// <param name="httpTimeout">Maximum timespan to wait for http response. If null, the use default http timeout; otherwise explicit timeout.</param>
        /// <param name="allowPreAuthenticate">If pre-authentication is allowed.</param>
        /// <param name="expect100Continue">Whether the HttpWebReguest should expect the "100: Continue" respones or not.</param>
        /// <returns>Camera Response as string.</returns>
        Task<string> PostStringAsync(BranenorDevice branenorDevice, string cgiPath, string contentType, NameValueCollection parameters, string content, bool isPtz, CancellationToken ct, TimeSpan? httpTimeout = default, bool allowPreAuthenticate = true, bool expect100Continue = true);

        /// <summary>
        /// Sends a POST request towards the device with a custom content provider.
        /// NOTE: the HttpContent-instance MUST not be null or disposed.
        /// </summary>>
        /// <param name="branenorDevice">The device.</param>
        /// <param name="cgiPath">Path to cgi.</param>
        /// <param name="httpContentProvider">Function that returns the POST contents when called.</param>
        /// <param name="ct">CancellationToken.</param>
        /// <param name="httpTimeout">Maximum timespan to wait for http response. If null, the use default http timeout; otherwise explicit timeout.</param>
        /// <param name="allowPreAuthenticate">If pre-authentication is allowed.</param>
        /// <param name="expect100Continue">Whether the HttpWebReguest should expect the "100: Continue" respones or not.</param>
        /// <returns>Camera Response as string.</returns>
        Task<string> PostAsync(BranenorDevice branenorDevice, string cgiPath, Func<HttpContent> httpContentProvider, CancellationToken ct, TimeSpan? httpTimeout = default, bool allowPreAuthenticate = true, bool expect100Continue = true);

        /// <summary>
        /// Sends a POST request towards the device with a custom content provider.
        /// NOTE: the HttpContent-instance MUST not be null or disposed.
        /// </summary>>
        /// <param name="branenorDevice">The device.</param>
        /// <param name="cgiPath">Path to cgi.</param>
        /// <param name="httpContentProvider">Function that returns the POST contents when called.</param>
        /// <param name="isPtz">If is PTZ or not</param>
        /// <param name="ct">CancellationToken.</param>
        /// <param name="httpTimeout">Maximum timespan to wait for http response. If null, the use default http timeout; otherwise explicit timeout.</param>
        /// <param name="allowPreAuthenticate">If pre-authentication is allowed.</param>
        /// <param name="expect100Continue">Whether the HttpWebReguest should expect the "100: Continue" respones or not.</param>
        /// <returns>Camera Response as string.</returns>
        Task<string> PostAsync(BranenorDevice branenorDevice, string cgiPath, Func<HttpContent> httpContentProvider, bool isPtz, CancellationToken ct, TimeSpan? httpTimeout = default, bool allowPreAuthenticate = true, bool expect100Continue = true);

        /// <summary>
        /// Sends POST request towards the device and streams the <paramref name="stream"/> as content.
        ///
        /// Note: The stream will NOT be disposed.
        /// </summary>
        /// <param name="branenorDevice">The device.</param>
        /// <param name="cgiPath">Path to cgi.</param>
        /// <param name="stream">The content to send to the device.</param>
        /// <param name="parameters">Parameters for cgi-request.</param>
        /// <param name="ct">CancellationToken.</param>
        /// <param name="httpTimeout">Maximum timespan to wait for http response. If null, the use default http timeout; otherwise explicit timeout.</param>
        /// <returns>Execution task. Contents of successful response (usually informative string).</returns>
        Task<string> UploadStreamAsync(
            BranenorDevice branenorDevice,
            string cgiPath,
            Stream stream,
            NameValueCollection parameters,
            CancellationToken ct,
            TimeSpan? httpTimeout = default);

        /// <summary>
        /// Sends POST request towards the device and streams the <paramref name="stream"/> as content.
        /// Upload progress can be followed by the given action.
        ///
        /// Note: The stream will NOT be disposed.
        /// </summary>
        /// <param name="branenorDevice">The device.</param>
        /// <param name="cgiPath">Path to cgi.</param>
        /// <param name="stream">The content to send to the device.</param>
        /// <param name="parameters">Parameters for cgi-request.</param>
        /// <param name="uploadProgressAction">Action to execute on upload progress changes. Report can be null. Pass bytes to stream and expected content length.</param>
        /// <param name="ct">CancellationToken.</param>
        /// <param name="httpTimeout">Maximum timespan to wait for http response. If null, the use default http timeout; otherwise explicit timeout.</param>
        /// <returns>Execution task. Contents of successful response (usually informative string).</returns>
        Task<string> UploadStreamAsync(
            BranenorDevice branenorDevice,
            string cgiPath,
            Stream stream,
            NameValueCollection parameters,
            Action<UploadProgress> uploadProgressAction,
            CancellationToken ct,
            TimeSpan? httpTimeout = default);

        /// <summary>
        /// Sends POST request towards the device and streams the <paramref name="stream"/> as content.
        /// Upload progress can be followed by the given action.
        ///
        /// Note: The stream will NOT be disposed.
        /// </summary>
        /// <param name="branenorDevice">The device.</param>
        /// <param name="cgiPath">Path to cgi.</param>
        /// <param name="stream">The content to send to the device.</param>
        /// <param name="jsonContent">Json content to send as string.</param>
        /// <param name="uploadProgressAction">Action to execute on upload progress changes. Report can be null. Pass bytes to stream and expected content length.</param>
        /// <param name="ct">CancellationToken.</param>
        /// <param name="httpTimeout">Maximum timespan to wait for http response. If null, the use default http timeout; otherwise explicit timeout.</param>
        /// <returns>Execution task. Contents of successful response (usually informative string).</returns>
        Task<string> UploadStreamAsync(
            BranenorDevice branenorDevice,
            string cgiPath,
            Stream stream,
            string jsonContent,
            Action<UploadProgress> uploadProgressAction,
            CancellationToken ct,
            TimeSpan? httpTimeout = default);

        /// <summary>
        /// Sends a POST request towards the device with a custom content provider and NameValueCollection as URL parameters.
        /// NOTE: the HttpContent-instance MUST not be null or disposed.
        /// </summary>>
        /// <param name="branenorDevice">The device.</param>
        /// <param name="cgiPath">Path to cgi.</param>
        /// <param name="httpContentProvider">Function that returns the POST contents when called.</param>
        /// <param name="parameters">Parameters for cgi-request.</param>
        /// <param name="ct">CancellationToken.</param>
        /// <param name="httpTimeout">Maximum timespan to wait for http response. If null, the use default http timeout; otherwise explicit timeout.</param>
        /// <returns>Camera Response as string.</returns>
        Task<string> UploadStreamAsync(
            BranenorDevice branenorDevice,
            string cgiPath,
            Func<HttpContent> httpContentProvider,
            NameValueCollection parameters,
            CancellationToken ct,
            TimeSpan? httpTimeout = default);
    }
}
