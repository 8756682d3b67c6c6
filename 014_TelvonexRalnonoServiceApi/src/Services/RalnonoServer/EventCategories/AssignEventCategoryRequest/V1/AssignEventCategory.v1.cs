/*
 * Batch request and reply for assigning categories to events. The request lists
 * AssignEventCategory items, each an int EventId with a string-keyed map of AssignAction values,
 * and the reply returns a status plus per-event errors. Errors nest on two levels:
 * AssignEventCategoryError groups the failures for one EventId, and each CategoryToAssignError
 * pairs a RecordingEventCategoryError code with the exact map entry that failed.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models;
using Telvonex.Ralnono.ServiceApi.Services.Common.Models.ReplyStatus.V1;

namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.EventCategories.AssignEventCategoryRequest.V1;

public class AssignEventCategory
{
    /// <summary>
    /// Because this is a dictionary, one event cannot list the same key twice. The type also allows
    /// the whole map to be null.
    /// </summary>
    public Dictionary<string, AssignAction>? CategoriesToAssign { get; set; }

    public int EventId { get; set; }
}

public class AssignEventCategoryError
{
    public AssignEventCategoryError(int eventId, IReadOnlyList<CategoryToAssignError> errors)
    {
        EventId = eventId;
        AssignErrors = errors;
    }

    public int EventId { get; set; }

    public IReadOnlyList<CategoryToAssignError> AssignErrors { get; set; }
}

[MessageId("assignEventCategoryReply")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V2Text)]
public class AssignEventCategoryReplyV1
{
    public ReplyStatusV1 ReplyStatus { get; set; } = null!;

    public IReadOnlyList<AssignEventCategoryError>? AssignEventCategoriesErrors { get; set; }
}

[MessageId("assignEventCategoryRequest")]
[MessageVersion("1.0.0")]
[HeaderVersion(HeaderVersions.V2Text)]
public class AssignEventCategoryRequestV1
{
    public IReadOnlyList<AssignEventCategory>? EventCategories { get; set; }
}

public class CategoryToAssignError
{
    /// <summary>
    /// The constructor keeps the input key and action alongside the error code, so a reply can show
    /// which entry failed without repeating the request.
    /// </summary>
    public CategoryToAssignError(RecordingEventCategoryError errorCode, KeyValuePair<string, AssignAction> input)
    {
        ErrorCode = errorCode;
        Input = input;
    }

    public KeyValuePair<string, AssignAction> Input { get; set; }

    public RecordingEventCategoryError ErrorCode { get; set; }
}
