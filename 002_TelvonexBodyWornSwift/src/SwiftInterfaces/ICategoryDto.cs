/*
 * A category as a pair of string id and name.
 */
namespace Telvonex.BodyWorn.Swift.SwiftInterfaces
{
    public interface ICategoryDto
    {
        string Id { get; set; }
        string Name { get; set; }
    }
}
