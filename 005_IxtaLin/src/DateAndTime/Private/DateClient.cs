/*
 * Reads and writes a device's clock through one admin CGI path. The request builder chooses the
 * query for each action, and the response parser turns the read reply into a DateTime. The two
 * setters differ only in which DateTime kind they accept and which builder method they call.
 */
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using IxtaLin.Cgi;

namespace IxtaLin.DateAndTime.Private
{
    /// <summary>
    /// Reads and sets the device clock through telvonex-cgi/admin/date.cgi, using GET requests built by
    /// the request builder.
    /// </summary>
    internal class DateClient : IDateClient
    {
        private readonly ICgiClient cgiClient;
        private readonly IRequestBuilder requestBuilder;
        private readonly IResponseParser responseParser;

        public DateClient(ICgiClient cgiClient, IResponseParser responseParser, IRequestBuilder requestBuilder)
        {
            this.cgiClient = cgiClient;
            this.requestBuilder = requestBuilder;
            this.responseParser = responseParser;
        }

        /// <summary>
        /// The reply text is not examined here. The GetStringAsync task is returned directly, so
        /// the caller's await finishes when the request does and nothing is parsed.
        /// </summary>
        public Task SetLocalDateAndTimeAsync(BranenorDevice device, System.DateTime dateTime, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            // Only Local kind passes. A value made with new DateTime(year, month, day) has
            // Unspecified kind, so it is rejected here and in SetDateAndTimeAsync.
            Parameter.Requires(dateTime.Kind == System.DateTimeKind.Local);
            var request = this.requestBuilder.MakeSetLocalDateAndTimeRequest(dateTime);
            return this.cgiClient.GetStringAsync(
                device,
                "telvonex-cgi/admin/date.cgi",
                request,
                ct);
        }

        public Task SetDateAndTimeAsync(BranenorDevice device, System.DateTime dateTime, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            // UTC counterpart of the local setter: a Local or Unspecified value fails this check.
            Parameter.Requires(dateTime.Kind == System.DateTimeKind.Utc);
            var request = this.requestBuilder.MakeSetDateAndTimeRequest(dateTime);
            return this.cgiClient.GetStringAsync(
                device,
                "telvonex-cgi/admin/date.cgi",
                request,
                ct);
        }
        
        public async Task<System.DateTime> GetDateAndTimeAsync(BranenorDevice device, CancellationToken ct)
        {            
            Parameter.RequiresNotNull(device);
            var request = this.requestBuilder.MakeGetDateAndTimeRequest();

            var resultAsString = await this.cgiClient.GetStringAsync(
                device,
                "telvonex-cgi/admin/date.cgi",
                request,
                ct);
            var dateAndTime = this.responseParser.ParseGetDateAndTimeCommand(resultAsString);

            return dateAndTime;
        }
    }
}
