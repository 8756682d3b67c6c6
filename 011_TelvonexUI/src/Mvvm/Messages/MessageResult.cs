/*
 * Yes shares value 0 with Confirm; Deny is 1 and Cancel 2.
 */
namespace Telvonex.UI.Mvvm.Messages;

internal enum MessageResult
{
    Confirm = 0,
    Deny,
    Cancel,
    Yes = Confirm,
}
