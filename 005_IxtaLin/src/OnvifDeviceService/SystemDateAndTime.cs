using System;

namespace IxtaLin.OnvifDeviceService;

/// <summary>
/// The device's clock: how it is set and its UTC and local time.
/// </summary>
public class SystemDateAndTime
{
    public SystemDateAndTime(SetDateTimeType dateTimeType, DateTime utcDateTime, DateTime localDateTime)
    {
        DateTimeType = dateTimeType;
        UtcDateTime = utcDateTime;
        LocalDateTime = localDateTime;
    }

    public SetDateTimeType DateTimeType { get; }

    public DateTime UtcDateTime { get; }

    public DateTime LocalDateTime { get; }
}
