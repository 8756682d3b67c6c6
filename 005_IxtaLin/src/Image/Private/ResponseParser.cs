/*
 * Returns the image bytes unchanged, but throws a protocol exception when they are null or empty.
 */
namespace IxtaLin.Image.Private
{
	internal class ResponseParser : IResponseParser
	{
		public byte[] ParseGetImageResponse(byte[] image)
		{
			if (image == null || image.Length == 0)
			{
				throw new BranenorProtocolException("Stream was empty", default);
			}

			return image;
		}
	}
}
