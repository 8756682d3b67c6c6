namespace Telvonex.Aiv.Windows.PdfGenerator.PageObjects
{
    /// <summary>
    /// A device setting and whether a consideration was raised about it.
    /// </summary>
    public class ConsiderationProperty
    {
        public ConsiderationProperty(string value, bool hasConsideration)
        {
            Value = value;
            HasConsideration = hasConsideration;
        }

        public string Value { get; }

        public bool HasConsideration { get; }
    }
}
