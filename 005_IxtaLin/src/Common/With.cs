/*
 * Wraps an optional value: converting a T implicitly marks the value as present, whereas the
 * default struct has no value, so Or returns the fallback. Equality compares both presence and
 * value.
 */
namespace IxtaLin.Common
{
    using System;

    using Telvonex.Core.Contracts;

    public struct With<T>
        : IEquatable<With<T>>
    {
        private readonly Boolean hasValue;
        private readonly T value;

        private With(T value)
        {
            this.value = value;
            this.hasValue = true;
        }

        public static implicit operator With<T>(T value)
        {
            return new With<T>(value);
        }

        public T Or(T otherValue)
        {
            if (!this.hasValue)
            {
                return otherValue;
            }

            return this.value;
        }

        public Boolean Equals(With<T> other)
        {
            // Presence is part of equality, so a present null or default value is not equal to an
            // absent one.
            return this.hasValue == other.hasValue && Object.Equals(this.value, other.value);
        }

        public override Boolean Equals(Object obj)
        {
            return obj is With<T> && this.Equals((With<T>)obj);
        }

        public override Int32 GetHashCode()
        {
            unchecked
            {
                // The hash ignores hasValue, so an absent value and a present default both hash to
                // 0, and Equals still tells them apart.
                return ((Object)this.value)?.GetHashCode() ?? 0;
            }
        }

        public static Boolean operator ==(With<T> left, With<T> right)
        {
            return left.Equals(right);
        }

        public static Boolean operator !=(With<T> left, With<T> right)
        {
            return !(left == right);
        }
    }
}
