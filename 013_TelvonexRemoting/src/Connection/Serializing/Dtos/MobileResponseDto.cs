/*
 * Wraps one untyped response value that is fixed at construction.
 */
namespace Telvonex.Remoting.Connection.Serializing.Dtos
{
    internal class MobileResponseDto
    {
        public MobileResponseDto(object value)
        {
            Value = value;
        }
        public object Value { get; private set; }
    }
}
