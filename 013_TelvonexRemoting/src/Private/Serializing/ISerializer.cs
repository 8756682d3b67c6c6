/*
 * Converts objects by declared Type within a DataContext. It serializes to a string or to bytes
 * and deserializes from either. It can also recast a single value, or an object array using a
 * matching array of types.
 */
using Telvonex.Remoting.Common;
using System;

namespace Telvonex.Remoting.Private.Serializing
{
    interface ISerializer
    {
        string SerializeToString(Type type, object obj, DataContext context);
        byte[] SerializeToBytes(Type type, object obj, DataContext context);
        object Deserialize(Type type, string serializedValue, DataContext context);
        object Deserialize(Type type, byte[] bytes, DataContext context);
        object RecastObject(Type type, object value, DataContext context);
        void RecastObjectArray(Type[] types, object[] array, DataContext context);
    }
}
