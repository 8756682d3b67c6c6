namespace IxtaLin.PrivacyMasks.Parameters
{
    /// <summary>
    /// The image resolution a privacy mask's coordinates refer to.
    /// </summary>
    public class ResolutionParameter
    {
        public ResolutionParameter(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }

        public int Height { get; }
    }
}
