namespace IxtaLin.ActionRules.Events
{
    /// <summary>
    /// The value type of an event's simple item.
    /// </summary>
    public enum SimpleItemType
    {
        Boolean,
        Integer,
        String
    }
}
