/*
 * Decoder priority levels, where a lower number means higher priority.
 */
namespace IxtaLin.Decoder.Properties
{
    public enum DecoderPriority
    {
        High = 0,
        Medium = 1,
        Low = 2
    }
}
