namespace IxtaLin.VideoOutput
{
    /// <summary>
    /// A video output feature the device reports as supported (element names of its supported-features reply).
    /// </summary>
    public enum VideoOutputCapabilityKey
    {
        VideoSource,
        Sequence,
        QuadView,
        Rotation,
        Mirroring,
        TextOverlay,
        ImageOverlay,
        SourceSettings,
        ActiveMode
    }
}
