/*
 * A validation rule: a check on an object plus its error message.
 */
namespace Telvonex.UI.Mvvm.Validation
{
    public interface IValidationRule
    {
        string ErrorMessage { get; }
        bool Validate(object value);
    }
}
