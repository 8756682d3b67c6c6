/*
 * Registers and unregisters Action handlers; each call returns the observer for chaining.
 */
namespace Telvonex.UI.Mvvm
{
    public interface ICommandManagerObserver
    {
        ICommandManagerObserver RegisterHandler(Action handler);
        ICommandManagerObserver UnregisterHandler(Action handler);
    }
}
