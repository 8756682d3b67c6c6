namespace Telvonex.Aiv.Windows.PdfGenerator.PageObjects
{
    /// <summary>
    /// A measured value with unit and limit; the base of the simple, sampled and null values.
    /// </summary>
    public class BasicMeasurableType : IMeasurableType
    {
        public float Value { get; set; }

        public bool LimitExceeded { get; set; }

        public string Unit { get; set; }

        public float Limit { get; set; }

        public bool IsNull { get; protected set; }
    }
}
