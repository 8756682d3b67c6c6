using System.Collections.Generic;

namespace Telvonex.Web.Sites.Private
{
    /// <summary>
    /// A site as the site service returns it, with its cameras.
    /// </summary>
    internal class InternetSite : SiteInfo
    {
        public InternetSite(string id, int version, string name, IEnumerable<InternetCamera> cameras)
            : base(id, version, name)
        {
            Cameras = cameras;
        }

        public IEnumerable<InternetCamera> Cameras { get; private set; }
    }
}
