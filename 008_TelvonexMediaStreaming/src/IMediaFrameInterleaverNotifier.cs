/*
 * Receives interleaver notices when one format's full buffer forces another format's buffer out,
 * and when a buffer is restored.
 */
namespace Telvonex.MediaStreaming;

public interface IMediaFrameInterleaverNotifier
{
    void NotifyInterleaverBufferRemove(MajorFormat fullBufferType, MajorFormat removedBufferType);

    void NotifyInterleaverBufferRestored(MajorFormat restoredBufferType);
}
