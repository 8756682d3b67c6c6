/*
 * Source type with one member, serialized through its attribute as ObjectInArea.
 */
using System.Text.Json.Serialization;

namespace Telvonex.Ralnono.ServiceApi.Services.Analyticscg.CommonModels;

public enum TypeOfSource
{
    [JsonStringEnumMemberName("ObjectInArea")]
    ObjectInArea
}
