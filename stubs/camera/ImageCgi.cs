// Camera stand-in: telvonex-cgi/jpg/image.cgi: a JPEG it draws at the requested (or configured)
// resolution; its brightness follows ImageSource.I0.Sensor.Brightness (0-100), scaled by the exposure
// value (ExposureValue 50 = as set, 0 = dark), as the program's low-light test sets it.
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using SkiaSharp;

namespace Telvonex.Stubs.Camera;

/// <summary>
/// Handle takes the size from the query, else the configured resolution parameter, else 640x480,
/// and answers 400 unless both sides are 1 to 4096. It then hands Draw the brightness scaled by
/// exposure: Brightness 60 with ExposureValue 25 gives 60*25/50 = 30.
/// </summary>
public static class ImageCgi
{
    public static void Map(WebApplication app) => app.MapGet("/telvonex-cgi/jpg/image.cgi", Handle);

    private static IResult Handle(HttpContext context, CameraState state)
    {
        string resolution = context.Request.Query["resolution"].FirstOrDefault() ?? state.Parameters.Get("root.Image.I0.Appearance.Resolution") ?? "640x480";
        string[] size = resolution.ToLowerInvariant().Split('x');
        if (size.Length != 2 || !int.TryParse(size[0], out int width) || !int.TryParse(size[1], out int height) || width <= 0 || height <= 0 || width > 4096 || height > 4096)
        {
            return Results.Text("Error: invalid resolution " + resolution + "\n", statusCode: 400);
        }

        int brightness = int.TryParse(state.Parameters.Get("root.ImageSource.I0.Sensor.Brightness"), out int b) ? Math.Clamp(b, 0, 100) : 50;
        brightness = Math.Min(100, brightness * (int.TryParse(state.Parameters.Get("root.ImageSource.I0.Sensor.ExposureValue"), out int e) ? Math.Clamp(e, 0, 100) : 50) / 50);
        return Results.Bytes(Draw(width, height, brightness), "image/jpeg");
    }

    public static byte[] Draw(int width, int height, int brightness)
    {
        byte level = (byte)(brightness * 255 / 100);
        using var bitmap = new SKBitmap(width, height);
        using (var canvas = new SKCanvas(bitmap))
        {
            canvas.Clear(new SKColor(level, level, level));
            using var paint = new SKPaint { Color = new SKColor((byte)(level / 2), (byte)(level / 2), level) };
            canvas.DrawRect(width / 8f, height / 8f, width / 4f, height / 4f, paint);
            canvas.DrawCircle(width * 0.7f, height * 0.6f, Math.Min(width, height) / 6f, paint);
        }

        using var image = SKImage.FromBitmap(bitmap);
        using var data = image.Encode(SKEncodedImageFormat.Jpeg, 80);
        return data.ToArray();
    }
}
