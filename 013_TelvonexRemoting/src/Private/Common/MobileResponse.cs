/*
 * Immutable result value for mobile connections, stored together with its Type.
 */
using System;

namespace Telvonex.Remoting.Private.Common
{
    internal class MobileResponse
    {
        public MobileResponse(Type valueType, Object value)
        {
            ValueType = valueType;
            Value = value;
        }

        public Type ValueType { get; private set; }
        public Object Value { get; private set; }
    }
}
