/*
 * Takes media time mappings and exposes the output filter that media frames go to.
 */
namespace Telvonex.MediaStreaming.TimeMapping;

public interface IWallclockTimeMapper
{
    IWriteFilter<MediaFrame> OutputFilter { get; }

    void HandleMediaTimeMapping(MediaTimeMapping mapping);
}
