/*
 * Immutable result of a probe: a state plus an optional failure reason, with value equality over
 * both fields.
 */
using System;
namespace Telvonex.MediaStreaming.OnvifAudio;
public readonly struct ProbeStatus : IEquatable<ProbeStatus>
{
    private ProbeStatus(ProbeState state, string? failureReason)
    {
        State = state;
        FailureReason = failureReason;
    }
    public string? FailureReason { get; }
    public ProbeState State { get; }
    public static bool operator ==(ProbeStatus left, ProbeStatus right) => left.Equals(right);
    public static bool operator !=(ProbeStatus left, ProbeStatus right) => !left.Equals(right);
    /// <summary>
    /// Reasons are compared as strings, so two failures with different messages are not equal.
    /// </summary>
    public bool Equals(ProbeStatus other) => State == other.State && FailureReason == other.FailureReason;
    public override bool Equals(object? obj)
    {
        if (obj is ProbeStatus other)
            return Equals(other);
        return false;
    }
    public override int GetHashCode() => HashCode.Combine(State, FailureReason);
    public override string ToString()
    {
        // Any state other than Succeeded is formatted as a failure, for example "Failed: Unknown
        // reason" when the reason is null.
        return State switch
        {
            ProbeState.Succeeded => ProbeState.Succeeded.ToString(),
            _ => $"{ProbeState.Failed}: {FailureReason ?? "Unknown reason"}",
        };
    }
    /// <summary>
    /// A null reason is allowed, and ToString then shows "Unknown reason".
    /// </summary>
    public static ProbeStatus Failure(string? failureReason) => new ProbeStatus(ProbeState.Failed, failureReason);
    public static ProbeStatus Success() => new ProbeStatus(ProbeState.Succeeded, null);
}
