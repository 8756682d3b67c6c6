/*
 * Holds the stream address returned for a media lookup. Newtonsoft.Json parses the
 * "mediaStreamUrl" string into a Uri.
 */
using System;
using Newtonsoft.Json;

namespace IxtaLin.NetworkStorage
{
	public class FindMediaStreamResponse
	{
		public FindMediaStreamResponse(Uri mediaStreamUrl)
		{
			this.MediaStreamUrl = mediaStreamUrl;
		}

		[JsonProperty("mediaStreamUrl")]
		public Uri MediaStreamUrl { get; }
	}
}
