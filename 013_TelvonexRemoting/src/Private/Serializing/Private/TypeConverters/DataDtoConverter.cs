/*
 * Converts Data values to DataDto for the wire and back. On the way out, the DTO records a type
 * only when the payload's runtime type differs from Data.Type or the payload is null. On the way
 * in, a missing type is taken from the value itself, checked against the whitelist and recast
 * before Data is rebuilt.
 */
using System;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Private.Serializing.Dtos;
using Telvonex.Remoting.Plugins;
using System.Runtime.CompilerServices;
using Telvonex.Remoting.Private.Serializing.Private.Json;
using Telvonex.Core.Logging;

namespace Telvonex.Remoting.Private.Serializing.Private.TypeConverters
{
	internal class DataDtoConverter : IDtoConverter
	{
		private readonly ISerializer serializer;
		private readonly IRemotingTelemetryHandler remotingTelemetry;
		private readonly ITypeSerializationWhitelist typeSerializationWhitelist;

		public DataDtoConverter(ISerializer serializer, IRemotingTelemetryHandler remotingTelemetry, ITypeSerializationWhitelist typeSerializationWhitelist)
		{
			this.serializer = serializer;
			this.remotingTelemetry = remotingTelemetry;
			this.typeSerializationWhitelist = typeSerializationWhitelist;
		}

		public Type TryGetDtoType(Type originalType)
		{
			if (originalType == typeof(Data))
				return typeof(DataDto);

			return null;
		}

		public object ToDto(object originalObject, Type originalType, DataContext context)
		{
			if (originalObject == null)
				return null;

			var data = (Data)originalObject;

			// Stays null when the object's runtime type equals Data.Type, so no type is sent; e.g.
			// Data.Type object holding a string sends string.
			Type type = null;
			if (data.Object != null)
			{
				if (data.Object.GetType() != data.Type)
					type = data.Object.GetType();
			}
			else
			{
				// With no object to inspect, the declared type is the only type information left,
				// so it is sent.
				type = data.Type;
			}

			var value = data.Object;

			return new DataDto(type, value);
		}

		public object FromDto(object dtoObject, Type originalType, DataContext context)
		{
			if (dtoObject == null)
				return null;

			var dto = (DataDto)dtoObject;
			Type type = dto.Type;
			var value = dto.Value;

			// A null type means the runtime type matched the declared one on the sending side, so
			// the value's own type is used.
			if (type == null)
				type = value.GetType();
			try
			{
				// Validation comes before RecastObject, so a type outside the whitelist is never
				// recast.
				this.typeSerializationWhitelist.ValidateType(type);
				value = this.serializer.RecastObject(type, value, context);
				return Data.From(type, value);
			}
			catch(InvalidTypeException ex)
			{
				Log.Error($"Invalid type found during deserialization: {ex.TypeName}, {ex.AssemblyName}");
				this.remotingTelemetry.MissingTypeDuringDeserialization(ex.AssemblyName, ex.TypeName);
				// Rethrows after logging and telemetry, so the caller still sees the failure.
				throw;
			}
		}
	}
}
