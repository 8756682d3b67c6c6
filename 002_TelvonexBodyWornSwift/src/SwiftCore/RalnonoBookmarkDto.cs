/*
 * Plain data holder for a named, described bookmark at one point in time on one camera.
 */
namespace Telvonex.BodyWorn.Swift.SwiftCore
{
    using System;

    public class RalnonoBookmarkDto
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public DateTime Time { get; set; }

        public string CameraId { get; set; }
    }
}
