/*
 * Converts message objects, which are classes with parameterless constructors, to byte arrays and
 * back.
 */
namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Converters;

internal interface IObjectByteConverter
{
    byte[] ToBytes<TIn>(TIn @object) where TIn : class, new();

    TOut ToObject<TOut>(byte[] bytes) where TOut : class, new();
}
