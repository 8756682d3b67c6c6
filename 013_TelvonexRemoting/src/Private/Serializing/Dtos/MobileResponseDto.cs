/*
 * Wraps one response value of any type, set only by the constructor.
 */
namespace Telvonex.Remoting.Private.Serializing.Dtos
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
