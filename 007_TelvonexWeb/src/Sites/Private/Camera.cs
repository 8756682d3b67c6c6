namespace Telvonex.Web.Sites.Private
{
    /// <summary>
    /// A camera as it is saved on a site: its name, serial number, video source and the address
    /// it is reached on.
    /// </summary>
    internal class Camera
    {
        public Camera(string serialNumber, string name, int videoSource, string manualAddress, int manualPort)
        {
            SerialNumber = serialNumber;
            Name = name;
            VideoSource = videoSource;
            ManualAddress = manualAddress;
            ManualPort = manualPort;
        }

        public string SerialNumber { get; private set; }

        public string Name { get; private set; }

        public int VideoSource { get; private set; }

        public string ManualAddress { get; private set; }

        public int ManualPort { get; private set; }
    }
}
