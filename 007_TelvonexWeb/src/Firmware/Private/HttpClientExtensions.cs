namespace Telvonex.Web.Firmware.Private;

using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;

/// <summary>
/// Streams a download to the destination stream, enforcing maxSize and reporting progress as a
/// fraction from 0 to 1.
/// </summary>
internal static class HttpClientExtensions {
	public static async Task DownloadAsync(
		this HttpClient client,
		string path,
		Stream destination,
		IProgress<double> progress,
		long? maxSize,
		CancellationToken ct
	) {
		try {
			// ResponseHeadersRead lets the Content-Length be checked before the body is read.
			using var response = await client.GetAsync(path, HttpCompletionOption.ResponseHeadersRead, ct);
			var length = response.Content.Headers.ContentLength;
			// This rejects the download early when the declared length is too big; an unknown
			// length passes here.
			if(maxSize.HasValue && !IsFileSizeWithinLimit(length, maxSize.Value)) {
				throw new ServerErrorException("File size is too large.");
			}

			using var source = await response.Content.ReadAsStreamAsync(CancellationToken.None);

			// Without a known length, the copy enforces maxSize while reading. With progress and a
			// length, the copy has no size check, so the header check above is the only limit.
			if(progress == null || !length.HasValue) {
				await source.CopyToAsync(destination, maxSize, ct);
			} else {
				// Example: 500 of 2000 bytes reports 0.25.
				var relative = new Progress<long>(b => progress.Report((double)b / length.Value));
				await source.CopyToAsync(destination, relative, ct);
			}
		}
		finally {
			// Reports 1 even when the download fails or is cancelled.
			progress?.Report(1);
		}
	}

	/// <summary>
	/// If the file size is known, it checks whether or not it is within the allowed size.
	/// If the file size is unknown, it returns true.
	/// </summary>
	internal static bool IsFileSizeWithinLimit(long? fileSize, long maxSize) {
		if(fileSize.HasValue) {
			return fileSize <= maxSize;
		} else {
			return true;
		}
	}
}
