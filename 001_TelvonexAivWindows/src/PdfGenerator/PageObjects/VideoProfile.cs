/*
 * Copies resolution, frame rate, codec and compression from a camera configuration's named info
 * entries into string properties.
 */
using System.Linq;
using Telvonex.Aiv.Windows.Facades;

namespace Telvonex.Aiv.Windows.PdfGenerator.PageObjects
{
    public class VideoProfile
    {
        public VideoProfile(Configuration cameraConfig)
        {
            // First throws if no entry has the exact, case-sensitive name, so a configuration
            // missing any of the four entries cannot produce a profile.
            this.Resolution = cameraConfig.Info.First(i => i.Name == "resolution").Value;
            this.FramesPerSecond = cameraConfig.Info.First(i => i.Name == "fps").Value;
            this.VideoCodec = cameraConfig.Info.First(i => i.Name == "videoCodec").Value;
            this.Compression = cameraConfig.Info.First(i => i.Name == "compression").Value;
        }

        public string Resolution { get; set; }
        public string FramesPerSecond { get; set; }
        public string VideoCodec { get; set; }
        public string Compression { get; set; }
    }
}
