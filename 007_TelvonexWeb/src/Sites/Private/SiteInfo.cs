namespace Telvonex.Web.Sites.Private
{
    /// <summary>
    /// A site as the site list names it: id, version and name.
    /// </summary>
    internal class SiteInfo
    {
        public SiteInfo(string id, int version, string name)
        {
            Id = id;
            Version = version;
            Name = name;
        }

        public string Id { get; private set; }

        public int Version { get; private set; }

        public string Name { get; private set; }
    }
}
