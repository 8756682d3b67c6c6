using System;
using System.Threading;
using System.Threading.Tasks;

using JetBrains.Annotations;

namespace IxtaLin.DateAndTime
{
    /// <summary>
    /// Interface for TimeClient, see <see cref="TimeClient"/>
    /// </summary>
    public interface ITimeClient
    {
        /// <summary>
        /// Retrieves <see cref="GetDateTimeInfoResponse"/> containing various information about the time
        /// </summary>
        /// <param name="device">The device</param>
        /// <param name="ct">The cancellation token</param>
        Task<GetDateTimeInfoResponse> GetDateTimeInfoAsync([NotNull] BranenorDevice device, CancellationToken ct);

        /// <summary>
        /// Sets the date and time
        /// </summary>
        /// <param name="device">The device</param>
        /// <param name="time">The time as <see cref="DateTime"/> to set</param>
        /// <param name="ct">The cancellation token</param>
        Task SetDateTimeAsync([NotNull] BranenorDevice device, DateTime time, CancellationToken ct);

        /// <summary>
        /// Sets the time zone and whether daylight saving is to be used or not.
        /// </summary>
        /// <param name="device">The device</param>
        /// <param name="timeZone">POSIX time zone.</param>
        /// <param name="isDaylightSavingEnabled">
        ///     true if daylight saving is on
        ///     false if daylight saving is off
        /// </param>
        /// <param name="ct">The cancellation token</param>
        Task SetPosixTimeZoneAsync([NotNull] BranenorDevice device, [NotNull] string timeZone, bool isDaylightSavingEnabled, CancellationToken ct);
    }
}
