/*
 * Turns a JSON response string into a typed version 1 decoder result.
 */
namespace IxtaLin.Decoder.Private
{
    internal interface IResponseParserV1
    {
        DecoderResultV1<T> ParseResponse<T>(string responseAsJsonString);
    }
}
