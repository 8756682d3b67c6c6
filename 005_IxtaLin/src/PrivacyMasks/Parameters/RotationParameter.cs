namespace IxtaLin.PrivacyMasks.Parameters
{
    /// <summary>
    /// The rotation a privacy mask's coordinates refer to; Undefined sends none.
    /// </summary>
    public enum RotationParameter
    {
        Undefined,
        Degree0,
        Degree90,
        Degree180,
        Degree270
    }
}
