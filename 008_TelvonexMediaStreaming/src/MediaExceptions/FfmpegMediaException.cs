/*
 * Unsealed MediaException that keeps an integer result code in Result alongside its message.
 */
using System.Diagnostics.CodeAnalysis;


namespace Telvonex.MediaStreaming.MediaExceptions;

[ExcludeFromCodeCoverage]
public class FfmpegMediaException : MediaException
{
	public FfmpegMediaException(int result, string message) : base(message) => Result = result;

	public int Result { get; }
}
