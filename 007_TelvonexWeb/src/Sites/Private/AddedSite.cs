namespace Telvonex.Web.Sites.Private
{
    /// <summary>
    /// The id and first version the site service gave a new site.
    /// </summary>
    internal class AddedSite
    {
        public AddedSite(string id, int version)
        {
            Id = id;
            Version = version;
        }

        public string Id { get; private set; }

        public int Version { get; private set; }
    }
}
