namespace Telvonex.MediaStreaming.RtspClient
{
	/// <summary>
	/// All supported RTSP transports.
	/// </summary>
	public enum RtspTransport
	{
		/// <summary>
		/// RTP over the RTSP tunnel.
		/// </summary>
		Tcp = 0,
		/// <summary>
		/// RTSP encapsulated by HTTP (also known as RTSP tunneling.)
		/// </summary>
		Http = 1,
		/// <summary>
		/// RTSP encapsulated by HTTPS.
		/// </summary>
		Https = 2,
	}
}
