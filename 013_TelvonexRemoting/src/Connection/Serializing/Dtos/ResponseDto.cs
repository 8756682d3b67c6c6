/*
 * Pairs a response id with its untyped value, and both are set only through the constructor.
 */
namespace Telvonex.Remoting.Connection.Serializing.Dtos
{
    internal class ResponseDto
    {
        public ResponseDto(string id, object value)
        {
            Id = id;
            Value = value;
        }

        public string Id { get; private set; }
        public object Value { get; private set; }
    }
}
