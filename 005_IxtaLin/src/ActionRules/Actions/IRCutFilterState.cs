namespace IxtaLin.ActionRules.Actions
{
    /// <summary>
    /// The state an IR cut filter action sets.
    /// </summary>
    public enum IRCutFilterState
    {
        Auto,
        On,
        Off
    }
}
