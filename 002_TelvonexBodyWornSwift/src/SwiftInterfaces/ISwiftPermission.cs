/*
 * Declares two single-flag permission interfaces, one for reading categories and one for storing
 * bookmarks.
 */
namespace Telvonex.BodyWorn.Swift.SwiftInterfaces
{
    public interface IRead
    {
        bool ReadCategories { get; set; }
    }
    public interface IStoreAndRead
    {
        bool StoreBookmarks { get; set; }
    }
}
