/*
 * Serializes and deserializes values as JSON text or bytes with System.Text.Json, taking the type
 * explicitly on every call.
 */
using Telvonex.Core.Contracts;
using System;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace Telvonex.Remoting.Common.Serialization
{
    public interface IJsonTypeSerializer
    {
        JsonSerializerOptions SerializerOptions { get; }

        string SerializeToString(Type type, object obj);

        byte[] SerializeToBytes(Type type, object obj);

        object Deserialize(Type type, string serializedValue);

        object Deserialize(Type type, byte[] bytes);
    }
}
