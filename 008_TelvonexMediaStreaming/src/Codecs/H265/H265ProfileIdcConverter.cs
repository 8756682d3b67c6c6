namespace Telvonex.MediaStreaming.Codecs.H265
{
    using Telvonex.Core.Contracts;

    /// <summary>
    /// Every named profile has a text form; any other profile value throws rather than yielding a name.
    /// </summary>
    internal static class H265ProfileIdcConverter
    {
        public static string ToText(this H265ProfileIdc value)
        {
            // Adding a profile to the enum needs a case here, or ToText will throw for it.
            return value switch
            {
                H265ProfileIdc.Main => nameof(H265ProfileIdc.Main),
                H265ProfileIdc.Main10 => nameof(H265ProfileIdc.Main10),
                H265ProfileIdc.MainStillPicture => nameof(H265ProfileIdc.MainStillPicture),
                _ => throw Asserter.FailException("Unknown profile: {0}", value),
            };
        }
    }
}
