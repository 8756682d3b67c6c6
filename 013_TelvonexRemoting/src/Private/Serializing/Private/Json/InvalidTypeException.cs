/*
 * Reports a type refused for deserialization, keeping both names as properties and formatting the
 * message with invariant culture.
 */
using System;

namespace Telvonex.Remoting.Private.Serializing.Private.Json
{
    internal class InvalidTypeException : Exception
    {
        public InvalidTypeException(string assemblyName, string typeName) : 
            base(FormattableString.Invariant($"Type is not valid for deserialization: {typeName}, {assemblyName}"))
        {
            AssemblyName = assemblyName;
            TypeName = typeName;
        }

        public string AssemblyName { get; }

        public string TypeName { get; }
    }
}
