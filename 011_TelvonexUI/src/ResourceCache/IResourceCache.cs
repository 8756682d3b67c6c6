/*
 * Image cache lookup; GetResourceImage defaults name to the calling member's name.
 */
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace Telvonex.UI.ResourceCache;
public interface IResourceCache
{
    void BuildCache();
    ImageSource? GetImage(string name);
    ImageSource? GetResourceImage([CallerMemberName]string name = "");
}
