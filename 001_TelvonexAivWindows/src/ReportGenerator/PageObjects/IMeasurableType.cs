/*
 * A measured value with its unit and limit, a flag for whether the limit was exceeded, and an
 * IsNull flag.
 */
namespace Telvonex.Aiv.Windows.ReportGenerator.PageObjects
{
    public interface IMeasurableType
    {
        float Value { get; set; }

        bool LimitExceeded { get; set; }

        string Unit { get; set; }

        float Limit { get; set; }

        bool IsNull { get; }
    }
}
