/*
 * Pairs a string id with a value of any type, both fixed by the constructor.
 */
namespace Telvonex.Remoting.Private.Serializing.Dtos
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
