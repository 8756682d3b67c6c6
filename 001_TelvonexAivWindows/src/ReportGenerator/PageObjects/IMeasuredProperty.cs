/*
 * A measured property identified by Id, holding IMeasurableType values keyed by a condition
 * string.
 */
namespace Telvonex.Aiv.Windows.ReportGenerator.PageObjects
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
