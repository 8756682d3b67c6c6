using System.Collections.Generic;

namespace Telvonex.Web.Sites.Private
{
    /// <summary>
    /// A site with its cameras, as it is saved over the stored version.
    /// </summary>
    internal class Site : SiteInfo
    {
        public Site(string id, int version, string name, IEnumerable<Camera> cameras)
            : base(id, version, name)
        {
            Cameras = cameras;
        }

        public IEnumerable<Camera> Cameras { get; private set; }
    }
}
