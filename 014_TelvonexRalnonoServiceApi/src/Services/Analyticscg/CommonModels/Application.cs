/*
 * Application identifier whose single member serializes as the lowercase string objectanalytics.
 */
using System.Text.Json.Serialization;

namespace Telvonex.Ralnono.ServiceApi.Services.Analyticscg.CommonModels;

public enum Application
{
    [JsonStringEnumMemberName("objectanalytics")]
    ObjectAnalytics
}
