/*
 * Declares one async step that adds content to a report, cancellable.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.SystemReport
{
    public interface ISystemReportPlugin
    {
        Task AddToReportAsync(ReportParameters reportParameters, CancellationToken ct);
    }
}
