/*
 * Resolves type names read from JSON with the default binder, then returns the type only if the
 * whitelist accepts it. Otherwise it logs a warning and returns null.
 */
using Telvonex.Core.Logging;
using System;
using Newtonsoft.Json.Serialization;

namespace Telvonex.Remoting.Connection.Serializing.Private.Json
{

	public class CustomSerializationBinder : DefaultSerializationBinder
	{
		private readonly SerializationWhiteList serializationWhiteList;

		public CustomSerializationBinder(ISerializerConfiguration serializerConfiguration)
		{
			// Each binder builds its own whitelist, and that adds the configured assemblies to the
			// whitelist's shared static set.
			serializationWhiteList = new SerializationWhiteList(serializerConfiguration);
		}

		public override Type BindToType(string assemblyName, string typeName)
		{
			var type = base.BindToType(assemblyName, typeName);
			var whiteListType = serializationWhiteList.ValidateType(type) ? type : null;

			if (whiteListType == null)
			{
				Log.Warn($"{typeName} is not whitelisted");
			}

			return whiteListType;
		}
	}
}
