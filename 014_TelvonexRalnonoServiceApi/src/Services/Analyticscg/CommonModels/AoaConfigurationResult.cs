/*
 * Fail, skip or success outcome; the attributes fix each member's JSON string, so renaming a
 * member keeps the wire text.
 */
using System.Text.Json.Serialization;

namespace Telvonex.Ralnono.ServiceApi.Services.Analyticscg.CommonModels;

public enum AoaConfigurationResult
{
    [JsonStringEnumMemberName("Fail")]
    Fail,
    [JsonStringEnumMemberName("Skip")]
    Skip,
    [JsonStringEnumMemberName("Success")]
    Success
}
