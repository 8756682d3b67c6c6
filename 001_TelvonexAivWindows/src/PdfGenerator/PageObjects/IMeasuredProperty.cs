/*
 * Holds one measurable value per condition string under an id, with lookup, add and an emptiness
 * check.
 */
namespace Telvonex.Aiv.Windows.PdfGenerator.PageObjects
{
    public interface IMeasuredProperty
    {
        string Id { get; set; }

        bool HasCondition(string condition);

        IMeasurableType Get(string condition);

        void Add(string condition, IMeasurableType val);

        bool IsNull();
    }
}
