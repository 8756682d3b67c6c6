namespace Telvonex.Ralnono.ServiceApi.AsyncApi;

/// <summary>
/// A NATS subject, as named by <see cref="Services.Common.NatsSubjectAttribute"/> or a request's reply subject.
/// </summary>
internal readonly struct Subject : IEquatable<Subject>
{
    public Subject(string value)
    {
        InternalValue = string.IsNullOrWhiteSpace(value) ? throw new ArgumentException("Value is null, empty or white space", nameof(value)) : value;
    }

    public string InternalValue { get; }

    public bool Equals(Subject other) => InternalValue == other.InternalValue;

    public override bool Equals(object? obj) => obj is Subject other && Equals(other);

    public override int GetHashCode() => InternalValue?.GetHashCode() ?? 0;

    public override string ToString() => InternalValue ?? "";
}
