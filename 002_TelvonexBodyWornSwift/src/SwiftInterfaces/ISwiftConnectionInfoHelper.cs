/*
 * Renders an ISwiftConnectionFileInfo into the connection file contents as one string.
 */
namespace Telvonex.BodyWorn.Swift.SwiftInterfaces
{
    public interface ISwiftConnectionInfoHelper
    {
        string GetConnectionInfoFile(ISwiftConnectionFileInfo connectionFileInfo);
    }
}
