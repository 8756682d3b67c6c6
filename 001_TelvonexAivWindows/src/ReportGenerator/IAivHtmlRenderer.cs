/*
 * Renders a Report, with its resource manager and system information, into an HTML document
 * returned in a MemoryStream.
 */
using System.IO;
using System.Threading.Tasks;
using Telvonex.Aiv.Windows.Facades;
using Telvonex.Aiv.Windows.PdfGenerator;
using Telvonex.Aiv.Windows.PdfGenerator.PageObjects;

namespace Telvonex.Aiv.Windows.ReportGenerator
{
    public interface IAivHtmlRenderer
    {
        Task<MemoryStream> TransformXMLToHtmlAsync(
             Report report, ReportResourceManager reportResources, ISystemInformation systemInfo);
    }
}
