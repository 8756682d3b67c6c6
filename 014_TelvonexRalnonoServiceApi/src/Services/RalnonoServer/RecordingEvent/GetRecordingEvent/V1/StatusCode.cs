/*
 * Result status for getting recording events; Ok is zero, the default value.
 */
namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.RecordingEvent.GetRecordingEvent.V1;

public enum StatusCode
{
    Ok,
    Failed,
    InvalidParameter
}
