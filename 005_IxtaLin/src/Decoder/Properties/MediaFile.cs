/*
 * Wraps the file identifier written under "fileId" for file-based media sources.
 */
using Newtonsoft.Json;

namespace IxtaLin.Decoder.Properties
{
    public class MediaFile
    {
        public MediaFile(string fileId)
        {
            FileId = fileId;
        }

        [JsonProperty("fileId")]
        public string FileId { get; }
    }
}
