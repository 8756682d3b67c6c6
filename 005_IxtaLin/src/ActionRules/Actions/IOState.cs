namespace IxtaLin.ActionRules.Actions
{
    /// <summary>
    /// The state an output port is toggled to.
    /// </summary>
    public enum IOState
    {
        High,
        Low
    }
}
