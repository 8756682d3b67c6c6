using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.Jpeg;

/// <summary>
/// What the part reads from a JPEG image's markers: the frame size (from the first SOFn
/// segment) and the pixel aspect ratio (from a JFIF APP0 segment whose units are 0, i.e. an
/// aspect ratio). Images carry no timestamp the part knows of, so <see cref="Timestamp"/> is
/// DateTime.MinValue ("none"), as the callers treat it.
/// </summary>
internal class TelvonexJpegImage
{
    private TelvonexJpegImage(int width, int height, AspectRatio? aspectRatio)
    {
        Width = width;
        Height = height;
        AspectRatio = aspectRatio;
    }

    public int Width { get; }

    public int Height { get; }

    public AspectRatio? AspectRatio { get; }

    public DateTime Timestamp => DateTime.MinValue;

    public static TelvonexJpegImage Parse(byte[] data)
    {
        if (data == null || data.Length < 4 || data[0] != 0xFF || data[1] != (byte)JpegMarker.Soi)
        {
            throw new ParseMediaException("Not a JPEG image (no start of image marker).");
        }

        AspectRatio? aspectRatio = null;
        var position = 2;
        while (position + 4 <= data.Length)
        {
            if (data[position] != 0xFF)
            {
                throw new ParseMediaException($"Expected a JPEG marker at {position}.");
            }

            var marker = data[position + 1];
            if (marker == 0xFF)
            {
                position++; // fill byte
                continue;
            }

            var length = data[position + 2] << 8 | data[position + 3];
            var segmentStart = position + 4;
            if (marker == (byte)JpegMarker.App0 && JfifData.TryParse(data, segmentStart, out var jfif) &&
                jfif.Units == JfifData.UnitsAspectRatio && jfif.XDensity > 0 && jfif.YDensity > 0)
            {
                aspectRatio = new AspectRatio(jfif.XDensity, jfif.YDensity);
            }

            // SOF0..SOF15 except DHT (C4), JPG (C8) and DAC (CC) carry the frame size.
            if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
            {
                if (segmentStart + 5 > data.Length)
                {
                    break;
                }

                var height = data[segmentStart + 1] << 8 | data[segmentStart + 2];
                var width = data[segmentStart + 3] << 8 | data[segmentStart + 4];
                return new TelvonexJpegImage(width, height, aspectRatio);
            }

            if (marker == (byte)JpegMarker.Sos || marker == (byte)JpegMarker.Eoi)
            {
                break;
            }

            position = segmentStart + length - 2;
        }

        throw new ParseMediaException("No frame header found in JPEG image.");
    }
}
