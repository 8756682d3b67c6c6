/*
 * Checks that a TransferDataChannel ended with EndChannel still delivers the bytes written before
 * the end. It reads through the count-based ReadAsync and the buffer-based Read and ReadAsync, and
 * only then reports the end.
 */
using Telvonex.MediaStreaming.DataStreaming;
using Telvonex.MediaStreaming.MediaExceptions;
using Xunit;

namespace Telvonex.Tests.MediaStreaming;

public class TransferDataChannelTests
{
    [Fact]
    public async Task Bytes_written_before_EndChannel_are_read_before_the_end_is_reported()
    {
        using var channel = new TransferDataChannel();
        channel.Write(new byte[] { 1, 2, 3, 4, 5 }, 0, 5, CancellationToken.None);
        channel.EndChannel();

        var buffer = new byte[3];
        Assert.Equal(new byte[] { 1, 2 }, await channel.ReadAsync(2, CancellationToken.None));
        Assert.Equal(2, channel.Read(buffer, 0, 2, CancellationToken.None));
        Assert.Equal(new byte[] { 3, 4 }, buffer[..2]);
        // A count read that cannot be filled after the end throws, yet leaves the last byte in
        // place. The buffer read then returns that byte (1), and the next returns 0.
        await Assert.ThrowsAsync<NetworkMediaException>(() => channel.ReadAsync(2, CancellationToken.None));
        Assert.Equal(1, await channel.ReadAsync(buffer, 0, 3, CancellationToken.None));
        Assert.Equal(5, buffer[0]);
        Assert.Equal(0, await channel.ReadAsync(buffer, 0, 3, CancellationToken.None));
    }
}
