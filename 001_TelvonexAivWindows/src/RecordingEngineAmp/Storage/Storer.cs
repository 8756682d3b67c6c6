namespace Telvonex.Aiv.RecordingEngineAmp.Storage
{
    /// <summary>
    /// A storage folder the engine writes recordings into.
    /// </summary>
    public class Storer
    {
        public Storer(string id, string directory, int maxUsagePercent)
        {
            Id = id;
            Directory = directory;
            MaxUsagePercent = maxUsagePercent;
        }

        public string Id { get; }

        public string Directory { get; }

        public int MaxUsagePercent { get; }
    }
}
