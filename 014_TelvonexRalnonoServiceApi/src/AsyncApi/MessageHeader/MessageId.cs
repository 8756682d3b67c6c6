/*
 * Wraps a message id string in a value type compared by ordinal string equality, so two ids built
 * from the same text are equal and hash alike. A null string is rejected at construction.
 */
using System;
using JetBrains.Annotations;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.MessageHeader;

/// <summary>
/// A strongly typed message id.
/// </summary>
public readonly struct MessageId([NotNull] string internalValue) : IEquatable<MessageId>
{
    public string InternalValue { get; } = internalValue ?? throw new ArgumentNullException(nameof(internalValue));

    public bool Equals(MessageId other) => InternalValue == other.InternalValue;
        
    public override bool Equals(object? obj) => obj is MessageId id && Equals(id);

    public override int GetHashCode() => InternalValue.GetHashCode();

    public static bool operator ==(MessageId left, MessageId right) => left.Equals(right);

    public static bool operator !=(MessageId left, MessageId right) => !left.Equals(right);

    public override string ToString() => InternalValue;
}
