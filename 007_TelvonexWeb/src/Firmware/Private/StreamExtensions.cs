/*
 * Copies one stream to another in 4000-byte chunks, with either a byte limit or progress reporting
 * but not both. Both overloads require a readable source and a writable destination, and stop when
 * a read returns zero bytes.
 */
using System.IO;
using System.Threading;
using Telvonex.Core.Contracts;
using System;
using System.Threading.Tasks;

namespace Telvonex.Web.Firmware.Private;

internal static class StreamExtensions {
	private const int BufferSize = 4000;

	public static async Task CopyToAsync(
		this Stream source,
		Stream destination,
		long? maxSize,
		CancellationToken ct
	) {
		Parameter.RequiresNotNull(source);
		Parameter.Requires(source.CanRead);
		Parameter.RequiresNotNull(destination);
		Parameter.Requires(destination.CanWrite);

		// This is similar to the default implementation used by .Net.
		var buffer = new byte[BufferSize];

		var total = 0L;
		int bytes;
		while((bytes = await source.ReadAsync(buffer, ct).ConfigureAwait(false)) != 0) {
			total += bytes;
			// A null maxSize makes this lifted comparison false, so there is no limit. With
			// maxSize 10000 and full reads, totals run 4000, 8000, 12000. The third chunk throws
			// before it is written, leaving 8000 bytes in the destination.
			if(total > maxSize) {
				throw new ServerErrorException("File size is too large.");
			}

			await destination.WriteAsync(buffer.AsMemory(0, bytes), ct).ConfigureAwait(false);
		}
	}

	public static async Task CopyToAsync(
		this Stream source,
		Stream destination,
		IProgress<long> progress,
		CancellationToken ct
	) {
		Parameter.RequiresNotNull(source);
		Parameter.Requires(source.CanRead);
		Parameter.RequiresNotNull(destination);
		Parameter.Requires(destination.CanWrite);

		// This is similar to the default implementation used by .Net.
		var buffer = new byte[BufferSize];
		var total = 0L;
		int bytes;

		while((bytes = await source.ReadAsync(buffer, ct).ConfigureAwait(false)) != 0) {
			await destination.WriteAsync(buffer.AsMemory(0, bytes), ct).ConfigureAwait(false);
			total += bytes;
			// Reports the running byte total after each write, not a fraction.
			progress?.Report(total);
		}
	}
}
