/*
 * JSON wrapper holding the id of one media file under fileId.
 */
namespace IxtaLin.Decoder
{
    public class MediaFile
    {
        public MediaFile(long fileId)
        {
            FileId = fileId;
        }

        [Newtonsoft.Json.JsonProperty("fileId")]
        public long FileId { get; }
    }
}
