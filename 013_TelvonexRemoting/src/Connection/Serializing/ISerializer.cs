/*
 * Converts objects of a given Type to strings or bytes and back, and recasts a single value or an
 * array of values to given types, each call under a DataContext.
 */
using Telvonex.Remoting.Common;
using System;

namespace Telvonex.Remoting.Connection.Serializing
{
	internal interface ISerializer
	{
		string SerializeToString(Type type, object obj, DataContext context);

		byte[] SerializeToBytes(Type type, object obj, DataContext context);

		object Deserialize(Type type, string serializedValue, DataContext context);

		object Deserialize(Type type, byte[] bytes, DataContext context);

		object RecastObject(Type type, object value, DataContext context);

		void RecastObjectArray(Type[] types, object[] array, DataContext context);
	}
}
