using System;

namespace Telvonex.Remoting.Common
{
    /// <summary>
    /// A text identity (peers, calls, connections, pipes, results, tasks). A null text gives a fresh
    /// unique id; two ids are equal when their texts are, whatever their derived type.
    /// </summary>
    public class Id : IEquatable<Id>
    {
        public static readonly Id None = new Id(string.Empty);

        private readonly string text;

        public Id() : this(null)
        {
        }

        public Id(string? text)
        {
            this.text = text ?? Guid.NewGuid().ToString("N");
        }

        public bool Equals(Id? other)
        {
            return other is not null && string.Equals(text, other.text, StringComparison.Ordinal);
        }

        public override bool Equals(object? obj) => Equals(obj as Id);

        public override int GetHashCode() => text.GetHashCode(StringComparison.Ordinal);

        public override string ToString() => text;

        public static bool operator ==(Id? left, Id? right) => left is null ? right is null : left.Equals(right);

        public static bool operator !=(Id? left, Id? right) => !(left == right);
    }
}
