/*
 * Declares asynchronous generation of a report into an in-memory stream from report data, report
 * resources and machine details.
 */
using System.IO;
using System.Threading.Tasks;
using Telvonex.Aiv.Windows.Facades;
using Telvonex.Aiv.Windows.PdfGenerator.PageObjects;

namespace Telvonex.Aiv.Windows.PdfGenerator
{
    public interface IAivPdfGenerator
    {
        Task<MemoryStream> GenerateReportAsync(Report report, ReportResourceManager reportResources, ISystemInformation systemInfo);
    }
}
