using System;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.Nvr.DateAndTime
{
    /// <summary>
    /// Reads and sets NVR date, time, time zone and daylight saving settings.
    /// </summary>
    public interface IDateTimeClient
    {
        /// <summary>
        /// Sets time settings to manual operation and sets date and time to the specified one.
        /// </summary>
        /// <param name="device">BranenorDevice for connection to the device.</param>
        /// <param name="dateTime">The date and time that should be set. It must be of type UTC.</param>
        Task SetDateTimeAsync(BranenorDevice device, DateTime dateTime, CancellationToken ct);

        /// <summary>
        /// Gets the current date, time, time zone and daylight saving information from the device.
        /// </summary>
        /// <param name="device">BranenorDevice for connection to the device.</param>
        Task<NvrDateAndTime> GetDateTimeAsync(BranenorDevice device, CancellationToken ct);

        /// <summary>
        /// Sets time zone string and daylight saving (summer time) on or off. 
        /// </summary>
        /// <param name="device">BranenorDevice for connection to the device.</param>
        /// <param name="timeZone">Timezone in correct format</param>
        /// <param name="isDaylightSavingEnabled">Should daylight saving time be used or not</param>
        Task SetTimeZoneAndDaylightSavingAsync(BranenorDevice device, string timeZone, bool isDaylightSavingEnabled, CancellationToken ct);
    }
}
