namespace IxtaLin.ZipStream
{
    /// <summary>
    /// Zipstream strength: off or 10 to 100.
    /// </summary>
    public enum Strength
    {
        Unknown,
        None,
        Off,
        S10,
        S20,
        S25,
        S30,
        S40,
        S50,
        S60,
        S70,
        S80,
        S90,
        S100
    }
}
