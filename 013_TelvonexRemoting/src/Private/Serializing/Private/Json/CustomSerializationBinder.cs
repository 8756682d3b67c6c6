/*
 * Resolves each type name read from JSON with Newtonsoft's default binder, then hands the resolved
 * type to the whitelist before returning it. The binder rejects nothing by itself: a type is
 * refused only if ValidateType throws, and otherwise the resolved type comes back unchanged.
 */
using Telvonex.Remoting.Private.Common;
using Newtonsoft.Json.Serialization;
using System;

namespace Telvonex.Remoting.Private.Serializing.Private.Json
{
    internal class CustomSerializationBinder : DefaultSerializationBinder
    {
        private readonly ITypeSerializationWhitelist typeSerializationWhitelist;

        public CustomSerializationBinder(ITypeSerializationWhitelist typeSerializationWhitelist)
        {
            this.typeSerializationWhitelist = typeSerializationWhitelist;
        }

        public override System.Type BindToType(string assemblyName, string typeName)
        {
            var type = base.BindToType(assemblyName, typeName);

            typeSerializationWhitelist.ValidateType(type);

            return type;
        }
    }
}
