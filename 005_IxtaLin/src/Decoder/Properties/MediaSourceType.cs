/*
 * Media source kinds: Stream is 0 and File implicitly 1.
 */
namespace IxtaLin.Decoder.Properties
{
    public enum MediaSourceType
    {
        Stream = 0,
        File
    }
}
