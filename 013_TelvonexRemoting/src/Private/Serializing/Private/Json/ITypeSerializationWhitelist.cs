/*
 * Lists the types and assemblies allowed for JSON serialization. It checks a type against supplied
 * type and assembly sets, and validates a single type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Telvonex.Remoting.Private.Serializing.Private.Json 
{
    interface ITypeSerializationWhitelist
    {
        IEnumerable<Type> ValidTypes { get; }
        IEnumerable<Assembly> ValidAssemblies { get; }

        bool TypeIsValid(Type type, HashSet<Type> validTypes, HashSet<Assembly> validAssemblies);

        void ValidateType(Type type);
    }
}
