/*
 * Lets an item return the objects a filter should inspect.
 */
namespace Telvonex.UI.Mvvm
{
    public interface IFilterable
    {
        object[] GetFilterableObjects();
    }
}
