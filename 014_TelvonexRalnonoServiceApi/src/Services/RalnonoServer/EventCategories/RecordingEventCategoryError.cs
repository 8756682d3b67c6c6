/*
 * Error results for event category handling; Undefined is the zero value, so an unset field reads
 * as Undefined.
 */
namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.EventCategories;

///<summary>Defines errors results for Event Category</summary>
public enum RecordingEventCategoryError
{
    Undefined,
    CategoryCreationFailed,
    CategoryUpdateFail,
    EventDoesNotExist,
    NoCategorySpecified,
    InvalidCategoryAction,
    UnknownCategory
}
