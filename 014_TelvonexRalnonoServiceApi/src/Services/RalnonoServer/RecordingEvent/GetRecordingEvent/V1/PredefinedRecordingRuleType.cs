/*
 * Built-in recording rule kinds, numbered in declaration order starting at Manual as zero.
 */
namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.RecordingEvent.GetRecordingEvent.V1;

public enum PredefinedRecordingRuleType
{
    Manual,
    Continuous,
    MotionDetection,
    External,
    ObjectInArea
}
