/*
 * Holds an error value with its Type kept separately, so the type is known even when the value is
 * null.
 */
using System;

namespace Telvonex.Remoting.Connection.Common
{
	internal class MobileError
	{
		public MobileError(Type valueType, object value)
		{
			ValueType = valueType;
			Value = value;
		}

		public Type ValueType { get; private set; }

		public object Value { get; private set; }
	}
}
