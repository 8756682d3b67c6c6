/*
 * Whether a scenario was newly created or already existed; the attributes fix each member's JSON
 * string.
 */
using System.Text.Json.Serialization;

namespace Telvonex.Ralnono.ServiceApi.Services.Analyticscg.CommonModels;

public enum ScenarioAction
{
    [JsonStringEnumMemberName("Created")]
    Created,
    [JsonStringEnumMemberName("AlreadyCreated")]
    AlreadyCreated,
}
