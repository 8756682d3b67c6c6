namespace IxtaLin.ActionRules.Events
{
    /// <summary>
    /// The topic namespace an event topic belongs to.
    /// </summary>
    public enum Namespace
    {
        Unknown,
        Onvif,
        Telvonex
    }
}
