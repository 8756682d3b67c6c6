using System.Globalization;

namespace Telvonex.MediaStreaming;

/// <summary>
/// This class holds information about the streaming video. It contains resolution, frame rate, etc.
/// </summary>
public class VideoInformation
{
    /// <summary>
    /// Constructor. Note that herein is no validity checking of the video configuration data. Use a videoConfigurationData
    /// of type null if fourCC is RGB24.
    /// </summary>
    /// <param name="videoEncoding">Video encoding used for the stream.</param>
    /// <param name="resolution">Video resolution.</param>
    /// <param name="pictureAspectRatio">Video aspect ratio of the picture.</param>
    /// <param name="frameRate">Video frame rate.</param>
    /// <param name="fourCC">FourCC code for the video encoding.</param>
    /// <param name="configurationData">Extra configuration data used by H.264/265 video. Use null for MJPEG or RGB24.</param>
    public VideoInformation(VideoEncoding videoEncoding, Resolution resolution, AspectRatio pictureAspectRatio,
        double? frameRate, FourCC fourCC, IVideoConfigurationData? configurationData)
    {
        VideoEncoding = videoEncoding;
        Resolution = resolution;
        PictureAspectRatio = pictureAspectRatio;
        FrameRate = frameRate;
        FourCC = fourCC;
        ConfigurationData = configurationData;
    }

    public VideoEncoding VideoEncoding { get; }

    public Resolution Resolution { get; }

    /// <summary>
    /// Gets the picture aspect ratio (e.g. 4:3, 16:9).
    /// </summary>
    public AspectRatio PictureAspectRatio { get; }

    /// <summary>
    /// If available the frame rate - the number of frames per second
    /// </summary>
    public double? FrameRate { get; }

    /// <summary>
    /// Gets the DirectShow media sub type associated with the FourCC code.
    /// </summary>
    public DirectShowMediaSubtype DirectShowMediaSubtype
    {
        // Derived on each read from FourCC, so it always matches the current FourCC value.
        get { return FourCCConverter.ToDirectShowMediaSubtype(this.FourCC); }
    }

    /// <summary>
    /// Fourcc
    /// </summary>
    public FourCC FourCC { get; }

    public IVideoConfigurationData? ConfigurationData { get; }

    public override string ToString()
    {
        // Frame rate is optional; when present it is shown with one decimal, e.g. 29.97 becomes ",
        // 30.0 fps".
        string frameRateAsText = FrameRate.HasValue ? string.Format(CultureInfo.InvariantCulture, ", {0:F1} fps", FrameRate.Value) : "";
        return string.Format(CultureInfo.InvariantCulture, "Video: {0} (DirectShow {1}), {2}, aspect ratio: {3}{4}",
            this.VideoEncoding.ToText(), this.DirectShowMediaSubtype.ToText(), this.Resolution, PictureAspectRatio, frameRateAsText);
    }
}
