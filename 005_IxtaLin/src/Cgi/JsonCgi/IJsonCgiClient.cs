using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using IxtaLin.Common.Net;

namespace IxtaLin.Cgi.JsonCgi
{
    /// <summary>
    /// Json Cgi client.
    /// </summary>
    internal interface IJsonCgiClient
    {
        /// <summary>
        /// Post Operation that sends and receives objects as json.
        /// </summary>
        /// <typeparam name="TIn">Input Type</typeparam>
        /// <typeparam name="TOut">Output Type</typeparam>
        /// <param name="device">The device</param>
        /// <param name="cgiPath">The cgi-path to the application api</param>
        /// <param name="apiVersion">Used Api version</param>
        /// <param name="operation">Operation.</param>
        /// <param name="parameter">Object to convert to JSON.</param>
        /// <param name="ct">Cancellation</param>
        /// <param name="expect100Continue">
        /// Whether the HttpWebRequest should expect the "100: Continue" response or not.
        /// Defaults to true because if the server is configured to reject Expect:100-Continue headers, using true will incur an extra connection
        /// but will produce maximum libwww-perl compatibility. If set to false, true connection caching (requiring WinXP SP2
        /// or national language patches thereof) will still occur.
        /// </param>
        /// <returns>Cgi result</returns>
        Task<JsonCgiResult<TOut>> PostOperationAsync<TIn, TOut>(BranenorDevice device, string cgiPath, string apiVersion, string operation, TIn parameter, CancellationToken ct, bool expect100Continue = true, bool addPath = false, bool useSuperUser = false, bool sendInParams = true, bool allowPropertyNameCaseInsensitive = false);

        /// <summary>
        /// Post Operation that receives object as json without any input.
        /// </summary>
        /// <typeparam name="TOut">Output Type</typeparam>
        /// <param name="device">The device</param>
        /// <param name="cgiPath">The cgi-path to the application api</param>
        /// <param name="apiVersion">Used Api version</param>
        /// <param name="operation">Operation.</param>
        /// <param name="ct">Cancellation</param>
        /// <param name="expect100Continue">
        /// Whether the HttpWebRequest should expect the "100: Continue" response or not.
        /// Defaults to true because if the server is configured to reject Expect:100-Continue headers, using true will incur an extra connection
        /// but will produce maximum libwww-perl compatibility. If set to false, true connection caching (requiring WinXP SP2
        /// or national language patches thereof) will still occur.
        /// </param>
        /// <returns>Cgi result</returns>
        Task<JsonCgiResult<TOut>> PostOperationAsync<TOut>(BranenorDevice device, string cgiPath, string apiVersion, string operation, CancellationToken ct, bool expect100Continue = true, bool addPath = false, bool useSuperUser = false, bool allowPropertyNameCaseInsensitive = false);

        /// <summary>
        /// Posts a stream with json data in header as content for an operation.
        /// </summary>
        /// <typeparam name="T">Type of object representing object in json.</typeparam>
        /// <param name="device">the device</param>
        /// <param name="stream">stream with contents</param>
        /// <param name="cgiPath">The cgi-path to the application api</param>
        /// <param name="apiVersion">Used Api version</param>
        /// <param name="operation">Operation.</param>
        /// <param name="uploadProgressAction">Gets called with upload progress updates. Report can be null.</param>
        /// <param name="ct">Cancellation</param>
        /// <param name="httpTimeout">Maximum timespan to wait for http response. If null, the use default http timeout; otherwise explicit timeout.</param>
        /// <returns>Cgi result</returns>
        Task<JsonCgiResult<T>> UploadStreamOperationAsync<T>(
            BranenorDevice device,
            Stream stream,
            string cgiPath,
            string apiVersion,
            string operation,
            Action<UploadProgress> uploadProgressAction,
            CancellationToken ct,
            TimeSpan? httpTimeout = default);

        /// <summary>
        /// Posts a stream with json data in header as content for an operation.
        /// </summary>
        /// <typeparam name="TIn">Input type.</typeparam>
        /// <typeparam name="TOut">Output type.</typeparam>
        /// <param name="device">the device</param>
        /// <param name="stream">stream with contents</param>
        /// <param name="cgiPath">The cgi-path to the application api</param>
        /// <param name="apiVersion">Used Api version</param>
        /// <param name="operation">Operation.</param>
        /// <param name="parameter">Object that should be converted to json and put in header for operation.</param>
        /// <param name="uploadProgressAction">Gets called with upload progress updates. Report can be null.</param>
        /// <param name="ct">Cancellation</param>
        /// <param name="httpTimeout">Maximum timespan to wait for http response. If null, the use default http timeout; otherwise explicit timeout.</param>
        /// <returns>Cgi result</returns>
        Task<JsonCgiResult<TOut>> UploadStreamOperationAsync<TIn, TOut>(
            BranenorDevice device,
            Stream stream,
            string cgiPath,
            string apiVersion,
            string operation,
            TIn parameter,
            Action<UploadProgress> uploadProgressAction,
            CancellationToken ct,
            TimeSpan? httpTimeout = default);
    }
}
