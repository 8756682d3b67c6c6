namespace Telvonex.UI.Controls.HelpViewer
{
    /// <summary>
    /// What a help dialog loads: the Contents.xml file and the folder its pages are found in.
    /// </summary>
    public class HelpDialogParameters
    {
        public HelpDialogParameters(string contentsPath, string resourcePath)
        {
            ContentsPath = contentsPath;
            ResourcePath = resourcePath;
        }

        public string ContentsPath { get; }

        public string ResourcePath { get; }
    }
}
