/*
 * Exposes a RequerySuggested event and a method that asks for command re-querying.
 */
namespace Telvonex.UI.Mvvm
{
    public interface ICommandManagerService
    {
        event EventHandler RequerySuggested;
        void InvalidateRequerySuggested();
    }
}
