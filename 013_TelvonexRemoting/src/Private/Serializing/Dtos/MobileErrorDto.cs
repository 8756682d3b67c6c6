/*
 * Wraps one error value of any type, set only by the constructor.
 */
namespace Telvonex.Remoting.Private.Serializing.Dtos
{
    internal class MobileErrorDto
    {
        public MobileErrorDto(object value)
        {
            Value = value;
        }

        public object Value { get; private set; }
    }
}
