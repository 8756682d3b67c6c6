namespace Telvonex.Core
{
    using Telvonex.Core.Contracts;
    using System;
    using global::System.Linq;

    /// <summary>
    /// A default instance has no value, so Or returns the fallback. A null assigned through the
    /// implicit conversion still counts as having a value.
    /// </summary>
    public struct With<T> : IEquatable<With<T>>
    {
        private readonly bool hasValue;
        private readonly T value;

        /// <summary>Captures a concrete represention of value.</summary>
        private With(T value)
        {
            this.value = value;
            this.hasValue = true;
        }


        public static implicit operator With<T>(T value)
        {
            return new With<T>(value);
        }

        /// <summary>Extracts the value from an instance of this struct or uses the given value otherwise if it has no value of its own.</summary>
        /// <param name="otherValue">value to use in case this struct does not have one of it's own</param>
        /// <returns>The value if this struct has one, or <paramref name="otherValue"/> otherwise.</returns>
        public T Or(T otherValue)
        {
            if (!hasValue) return otherValue;
            return value;
        }

        public static bool operator ==(With<T> left, With<T> right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(With<T> left, With<T> right)
        {
            return !(left == right);
        }

        public bool Equals(With<T> other)
        {
            // Two instances are equal only when both have no value or both hold equal values. A
            // stored null is therefore not equal to the default instance.
            return hasValue == other.hasValue &&
                object.Equals(value, other.value);
        }

        public override bool Equals(object obj)
        {
            return obj is With<T> && Equals((With<T>)obj);
        }

        public override int GetHashCode()
        {
            // Instances with no value and instances holding null both hash to 0. This is allowed
            // because Equals still tells them apart.
            if (value != null) return value.GetHashCode();
            return 0;
        }
    }
}
