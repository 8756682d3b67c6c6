/*
 * One measured value with its unit, a limit and an exceeded flag, plus a flag marking missing
 * data.
 */
namespace Telvonex.Aiv.Windows.PdfGenerator.PageObjects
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
