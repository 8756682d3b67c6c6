/*
 * Wraps one untyped error value that is fixed at construction.
 */
namespace Telvonex.Remoting.Connection.Serializing.Dtos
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
