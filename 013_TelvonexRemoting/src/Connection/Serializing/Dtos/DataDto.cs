/*
 * Pairs a runtime Type with an object value so that both travel together, and both are set once in
 * the constructor.
 */
using System;

namespace Telvonex.Remoting.Connection.Serializing.Dtos
{
    internal class DataDto
    {
        public DataDto(Type type, object value)
        {
            Type = type;
            Value = value;
        }
        public Type Type { get; private set; }
        public object Value { get; private set; }
    }
}
