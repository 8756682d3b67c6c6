namespace Telvonex.Aiv.Windows.PdfGenerator.PageObjects
{
    /// <summary>
    /// A note about one device's configuration, listed on the considerations page.
    /// </summary>
    public class Consideration
    {
        public Consideration(string deviceName, string considerationText)
        {
            DeviceName = deviceName;
            ConsiderationText = considerationText;
        }

        public string DeviceName { get; }

        public string ConsiderationText { get; }
    }
}
