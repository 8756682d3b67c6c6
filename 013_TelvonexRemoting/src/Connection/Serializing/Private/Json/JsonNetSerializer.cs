/*
 * Turns values to and from indented JSON text or UTF-8 bytes. It also recasts loosely typed values
 * already parsed by Json.NET into the types a call expects. Two serializers are built once with
 * the same converters and whitelist binder; they differ only in type-name handling, and
 * GetJsonSerializer picks the one without type names for mobile sync connections. Every path into
 * Json.NET goes through a private helper that sets the static DataContext.Current for
 * CustomTypeConverter and clears it in a finally block.
 */
using System;
using System.Dynamic;
using System.Globalization;
using System.IO;
using System.Text;

using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Connection.Common;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Telvonex.Remoting.Connection.Serializing.Private.Json
{

	[SingleInstance]
	internal class JsonNetSerializer : ISerializer
	{
		/// <summary>
		/// Returned for a null object, so the byte form of null is an empty array, which
		/// Deserialize(bytes) maps back to null.
		/// </summary>
		private static readonly byte[] EmptyBytes = new byte[0];
		/// <summary>
		/// Shared by the settings of both serializers; it only changes how values declared as
		/// object are read.
		/// </summary>
		private static readonly ToObjectConverter Int32Converter = new ToObjectConverter();

		private readonly JsonSerializer jsonSerializerWithTypeNameHandlingNone;
		private readonly JsonSerializer jsonSerializerWithTypeNameHandlingAuto;
		private readonly IDtoConverterService dtoConverterServiceService;
		private readonly ISerializerConfiguration serializerConfiguration;
		private readonly SerializationWhiteList serializationWhiteList;

		public JsonNetSerializer(IDtoConverterService dtoConverterServiceService, ISerializerConfiguration serializerConfiguration)
		{
			this.dtoConverterServiceService = dtoConverterServiceService;
			this.serializerConfiguration = serializerConfiguration;
			this.serializationWhiteList = new SerializationWhiteList(serializerConfiguration);
			jsonSerializerWithTypeNameHandlingNone = JsonSerializer.Create(GetSerializerSettings(TypeNameHandling.None));
			jsonSerializerWithTypeNameHandlingAuto = JsonSerializer.Create(GetSerializerSettings(TypeNameHandling.Auto));
		}

		public string SerializeToString(Type type, object obj, DataContext context)
		{
			try
			{
				if (obj == null)
				{
					return null;
				}

				return SerializeObject(type, obj, context);
			}
			catch (Exception exception)
			{
				Log.Error("Failed to serialize data {0}\n{1}", type, exception);
				throw;
			}
		}

		public byte[] SerializeToBytes(Type type, object obj, DataContext context)
		{
			try
			{
				if (obj == null)
				{
					return EmptyBytes;
				}

				var jsonString = SerializeToString(type, obj, context);
				var bytes = Encoding.UTF8.GetBytes(jsonString);

				return bytes;
			}
			catch (Exception exception)
			{
				Log.Error("Failed to serialize data {0}\n{1}", type, exception);
				throw;
			}
		}

		public object Deserialize(Type type, string serializedValue, DataContext context)
		{
			try
			{
				if (serializedValue == null)
				{
					return null;
				}

				// Traces the incoming JSON before parsing; the catch below also logs it together
				// with the error.
				Telvonex.Remoting.Connection.Common.Trace.Log.Trace("\n" + serializedValue);
				return DeserializeObject(type, serializedValue, context);
			}
			catch (Exception exception)
			{
				Log.Error("Failed to deserialize data {0}\n{1}\nJson:\n{2}", type, exception, serializedValue);
				throw;
			}
		}

		public object Deserialize(Type type, byte[] bytes, DataContext context)
		{
			// Empty input is treated as null, matching what SerializeToBytes writes for a null
			// object.
			if (bytes.Length == 0)
			{
				return null;
			}

			try
			{
				var jsonString = Encoding.UTF8.GetString(bytes);
				return Deserialize(type, jsonString, context);
			}
			catch (Exception exception)
			{
				Log.Error("Failed to serialize data {0}\n{1}", type, exception);
				throw;
			}
		}

		public object RecastObject(Type type, object value, DataContext context)
		{
			if (value == null)
			{
				return null;
			}

			return Recast(type, value, context);
		}

		/// <summary>
		/// Recasts in place: each entry of array is replaced by its value recast to the type at the
		/// same index. The loop runs over types, so array must be at least that long.
		/// </summary>
		public void RecastObjectArray(Type[] types, object[] array, DataContext context)
		{
			for (var index = 0; index < types.Length; index++)
			{
				var parameterType = types[index];
				array[index] = Recast(parameterType, array[index], context);
			}
		}

		/// <summary>
		/// Picks a path by the runtime shape of value, and the first match wins. A type the
		/// whitelist rejects yields null with a warning before any conversion is tried.
		/// </summary>
		private object Recast(Type type, object value, DataContext context)
		{
			try
			{
				if (!serializationWhiteList.ValidateType(type))
				{
					Log.Warn($"Invalid type found during deserialization, {type} in assembly " +
						type.Assembly.GetName().FullName + $" is not a valid type");
					return null;
				}

				// Raw JSON is parsed again from its text as the target type.
				if (value is JRaw jValue)
				{
					var jsonString = jValue.ToString(CultureInfo.InvariantCulture);
					return DeserializeObject(type, jsonString, context);
				}

				if (value is JObject jsonObject)
				{
					return ToObject(type, jsonObject, context);
				}

				if (value is JArray jsonArray)
				{
					return ToObject(type, jsonArray, context);
				}

				// A plain string bound for another type, such as a Guid or DateTime, is wrapped in
				// quotes with each backslash doubled so it parses as a JSON string. For example,
				// the text C:\temp becomes the JSON literal "C:\\temp".
				if (value is string stringValue && type != typeof(string))
				{
					var deserializable = "\"" + stringValue.Replace("\\", "\\\\") + "\"";
					return DeserializeObject(type, deserializable, context);
				}
				// A number left in another numeric type, such as the long Json.NET reads for
				// integers, is converted to int. A value out of int range throws and is logged
				// below.
				if (type == typeof(int) && value != null)
				{
					return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
				}

				// Any other value, null included, is returned unchanged.
				return value;
			}
			catch (Exception exception)
			{
				Log.Error("Failed to recast data {0}\n{1}\nJson:\n{2}", type, exception, value);
				throw;
			}
		}

		private object ToObject(Type type, JObject jsonObject, DataContext context)
		{

			try
			{
				// Set before the call and cleared in finally, so CustomTypeConverter sees this
				// context only during this conversion, even when it fails.
				DataContext.Current = context;
				return jsonObject.ToObject(type, GetJsonSerializer(context));
			}
			finally
			{
				DataContext.Current = null;
			}
		}

		private object ToObject(Type type, JArray jsonArray, DataContext context)
		{
			try
			{
				DataContext.Current = context;
				return jsonArray.ToObject(type, GetJsonSerializer(context));
			}
			finally
			{
				DataContext.Current = null;
			}
		}

		private object DeserializeObject(Type type, string jsonText, DataContext context)
		{
			try
			{
				DataContext.Current = context;
				using (var reader = new JsonTextReader(new StringReader(jsonText)))
				{
					return GetJsonSerializer(context).Deserialize(reader, type);
				}
			}
			finally
			{
				DataContext.Current = null;
			}
		}

		private string SerializeObject(Type type, object obj, DataContext context)
		{
			try
			{
				DataContext.Current = context;
				// The JSON is built in memory with invariant culture. The text is read only after
				// the writer is disposed, so all output has been flushed.
				var stringWriter = new StringWriter(new StringBuilder(256), CultureInfo.InvariantCulture);
				using (var jsonTextWriter = new JsonTextWriter(stringWriter))
				{
					var jsonSerializer = GetJsonSerializer(context);
					jsonTextWriter.Formatting = jsonSerializer.Formatting;
					jsonSerializer.Serialize(jsonTextWriter, obj, type);
				}

				return stringWriter.ToString();
			}
			finally
			{
				DataContext.Current = null;
			}
		}

		/// <summary>
		/// Both serializers are made here. Each call makes its own CustomTypeConverter and
		/// CustomSerializationBinder, while the ToObjectConverter instance is shared.
		/// </summary>
		private JsonSerializerSettings GetSerializerSettings(TypeNameHandling typeNameHandling)
		{
			CustomTypeConverter converter = new CustomTypeConverter(dtoConverterServiceService);
			// Nulls are left out of the output, reference loops are skipped instead of throwing,
			// and non-public default constructors may be used. Type names in the JSON are resolved
			// through the whitelist binder.
			var settings = new JsonSerializerSettings()
			{
				NullValueHandling = NullValueHandling.Ignore,
				Formatting = Formatting.Indented,
				Converters = new JsonConverter[]
				{
					Int32Converter,
					converter
				},
				ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
				TypeNameHandling = typeNameHandling,
				ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
				SerializationBinder = new CustomSerializationBinder(serializerConfiguration)
			};
			return settings;
		}

		private JsonSerializer GetJsonSerializer(DataContext context)
		{
			// Only the two mobile sync connection types get the serializer without type names.
			// Every other type gets Auto, which writes a type name only where an object's runtime
			// type differs from its declared type.
			if (context.ConnectionType == ConnectionType.MobileSyncGet || context.ConnectionType == ConnectionType.MobileSyncPost)
			{
				return jsonSerializerWithTypeNameHandlingNone;
			}

			return jsonSerializerWithTypeNameHandlingAuto;
		}
	}
}
