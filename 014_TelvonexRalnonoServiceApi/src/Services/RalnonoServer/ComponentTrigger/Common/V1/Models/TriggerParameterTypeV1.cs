namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.ComponentTrigger.Common.V1.Models;

/// <summary>
/// Defines types for trigger parameter types.
/// </summary>
public enum TriggerParameterTypeV1
{
    /// <summary>
    /// No explicit values are given, so the order of members sets their numbers; append new members
    /// at the end.
    /// </summary>
    Integer,
    Enumeration
}
