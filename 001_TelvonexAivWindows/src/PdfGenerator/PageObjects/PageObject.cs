/*
 * Stores the Context given at construction, and callers can later replace it through the public
 * setter.
 */
namespace Telvonex.Aiv.Windows.PdfGenerator.PageObjects
{
    public class PageObject
    {
        public PageObject(Context ctxt)
        {
            this.Ctxt = ctxt;
        }

        public Context Ctxt { get; set; }
    }
}
