/*
 * Groups the video and audio descriptions of one media item under the keys "video" and "audio".
 */
using Newtonsoft.Json;

namespace IxtaLin.NetworkStorage
{
	public class MediaInformation
	{
		public MediaInformation(MediaVideo video, MediaAudio audio)
		{
			this.Video = video;
			this.Audio = audio;
		}

		[JsonProperty("video")]
		public MediaVideo Video { get; }

		[JsonProperty("audio")]
		public MediaAudio Audio { get; }
	}
}
