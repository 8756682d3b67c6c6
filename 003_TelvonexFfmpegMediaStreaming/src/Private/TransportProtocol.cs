/*
 * Transport choices for a stream connection: HTTP, TCP or UDP.
 */
namespace Telvonex.FfmpegMediaStreaming.Private
{
	internal enum TransportProtocol
	{
		Http,
		Tcp,
		Udp
	}
}
