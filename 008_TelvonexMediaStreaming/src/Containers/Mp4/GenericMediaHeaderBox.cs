namespace Telvonex.MediaStreaming.Containers.Mp4
{
    /// <summary>
    /// A "virtual" box for storing version and flags for a <see cref="FullBox"/>. These boxes contains no timing stuff, just version and flags.
    /// These boxes are <see cref="VideoMediaHeaderBox"/>, <see cref="SoundMediaHeaderBox"/> and <see cref="SubtitleMediaHeaderBox"/>.
    /// </summary>
    /// <remarks>
    /// http://mp4ra.org/#/atoms : nmhd
    /// ISO/IEC 14496-12:2008(E) : 8.29 Video Media Header Box
    /// ISO/IEC 14496-12:2008(E) : 8.30 Sound Media Header Box
    /// ISO/IEC 14496-12:2008(E) : 8.31 Null Media Header Box
    /// </remarks>
    internal abstract class GenericMediaHeaderBox : FullBox
    {
        /// <summary>
        /// Version and flags only; no fields are added here.
        /// </summary>
        protected GenericMediaHeaderBox(byte version, uint flags)
            : base(version, flags)
        {
        }
    }
}
