/*
 * Default DirectShow subtypes for the media type service's H.264 and H.265 parameters; H.265 uses
 * Hevc.
 */
namespace Telvonex.MediaStreaming;

internal static class DefaultDirectShowMediaSubtype
{
  public const DirectShowMediaSubtype H264 = DirectShowMediaSubtype.H264;
  public const DirectShowMediaSubtype H265 = DirectShowMediaSubtype.Hevc;
}
