/*
 * Lists wired link modes: Auto (0, the default) or a fixed 10BASE-T or 100BASE-TX duplex.
 */
namespace IxtaLin.NetworkSettings.Responses.Types
{
    public enum WiredLinkModeType
    {
        Auto,
        BaseT10HalfDuplex,
        BaseT10FullDuplex,
        BaseTX100HalfDuplex,
        BaseTX100FullDuplex
    }
}
