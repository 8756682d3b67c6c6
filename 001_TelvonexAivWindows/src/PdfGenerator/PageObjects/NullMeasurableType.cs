/*
 * Placeholder measurable whose only change from its base is IsNull set to true.
 */
namespace Telvonex.Aiv.Windows.PdfGenerator.PageObjects
{
    public class NullMeasurableType : BasicMeasurableType
    {

        public NullMeasurableType()
        {
            this.IsNull = true;
        }
    }
}
