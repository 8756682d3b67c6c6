/*
 * Optional-value wrapper: a Maybe<T> holds a value only when a non-null one was given, and the
 * non-generic Maybe.None converts implicitly to an empty Maybe<T> of any T.
 */
using System;

namespace Telvonex.Remoting.Connection.Common
{
	internal struct Maybe<T>
	{
		public static Maybe<T> None = new Maybe<T>();
	    private readonly T value;
	    private readonly bool hasValue;

	    public Maybe(T value)
        {
            this.value = value;
            // A null argument gives an empty Maybe, the same as None, so HasValue is false.
            hasValue = value != null;
        }

        public bool HasValue => hasValue;

        public T Value
        {
            get
            {
                // Reading Value on an empty Maybe throws; OrNull and Or read it without throwing.
                if (!HasValue)
                    throw new InvalidOperationException("Has no value");
                return value;
            }
        }

	    public T OrNull => value;

        public static implicit operator Maybe<T>(Maybe none)
		{
			return new Maybe<T>();
		}

		public static implicit operator Maybe<T>(T value)
		{
			return new Maybe<T>(value);
		}

	    public T Or(T defaultValue)
        {
            return HasValue ? value : defaultValue;
        }

	    public override string ToString()
	    {
		    return hasValue ? value.ToString() : "none";
	    }
    }

	internal class Maybe
	{
		public static readonly Maybe None = new Maybe();

        private Maybe()
        {
        }
    }
}
