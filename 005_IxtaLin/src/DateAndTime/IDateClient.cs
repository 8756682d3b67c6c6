using System;
using System.Threading.Tasks;
using System.Threading;
using JetBrains.Annotations;

namespace IxtaLin.DateAndTime
{
    /// <summary>
    /// Interface for DateClient, see <see cref="DateClient"/>
    /// </summary>
    public interface IDateClient
    {
        /// <summary>
        /// Sets the date as specified by the supplied <paramref name="dateTime"/>
        ///
        /// Example:
        /// <code>
        /// IDateClient client = new DateClient(...);
        /// await client.SetDateAndTimeAsync(new DateTime(2017, 07, 30, 14, 23, 55));
        /// </code>
        /// </summary>
        /// <param name="device">The device</param>
        /// <param name="dateTime">The DateTime</param>
        /// <param name="ct">The cancellation token</param>
        Task SetDateAndTimeAsync([NotNull] BranenorDevice device, DateTime dateTime, CancellationToken ct);

        /// <summary>
        /// Sets the date as specified by the supplied <paramref name="dateTime"/> using local time zone.
        ///
        /// Example:
        /// <code>
        /// IDateClient client = new DateClient(...);
        /// await client.SetDateAndTimeAsync(new DateTime(2017, 07, 30, 14, 23, 55));
        /// </code>
        ///
        /// </summary>
        /// <param name="device">The device</param>
        /// <param name="dateTime">The time to be set, in user specified time zone</param>
        /// <param name="ct">The cancellation token</param>
        Task SetLocalDateAndTimeAsync([NotNull] BranenorDevice device, DateTime dateTime, CancellationToken ct);

        /// <summary>
        /// Gets the date and time
        /// </summary>
        /// <param name="device">The device</param>
        /// <param name="ct">The cancellation token</param>
        Task<DateTime> GetDateAndTimeAsync([NotNull] BranenorDevice device, CancellationToken ct);
    }
}
