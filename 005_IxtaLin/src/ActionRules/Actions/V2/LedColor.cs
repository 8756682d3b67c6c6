namespace IxtaLin.ActionRules.Actions.V2
{
    /// <summary>
    /// The colour an LED action shows.
    /// </summary>
    public enum LedColor
    {
        None,
        Red,
        Green,
        Amber
    }
}
