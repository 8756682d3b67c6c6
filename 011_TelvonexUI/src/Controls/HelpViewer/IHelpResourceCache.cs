/*
 * Extends the general resource cache with the fixed set of images the help window draws, each
 * exposed as a read-only WPF image source.
 */
using System.Windows.Media;
using Telvonex.UI.ResourceCache;

namespace Telvonex.UI.Controls.HelpViewer
{
    /// <summary>
    /// The images the help window shows.
    /// </summary>
    public interface IHelpResourceCache : IResourceCache
    {
        ImageSource HelpIcon { get; }

        ImageSource ZoomInLarge { get; }

        ImageSource Warning { get; }

        ImageSource Error { get; }

        ImageSource Print { get; }
    }
}
