/*
 * Sort direction; Ascending is the zero default when no order is set.
 */
namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.RecordingEvent.GetRecordingEvent.V1.Models;

public enum SortOrder
{
    Ascending,
    Descending,
}
