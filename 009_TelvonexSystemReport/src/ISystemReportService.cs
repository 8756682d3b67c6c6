/*
 * Declares report generation in two overloads, both with an optional type filter, an optional
 * IResults<int> progress and a cancellation token. The first takes a required file path and path
 * in report.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core;

namespace Telvonex.SystemReport
{
    public interface ISystemReportService
    {
        Task GenerateReportAsync(string filePath,
                                 string pathInReport,
                                 IReadOnlyCollection<Type>? includeFilter,
                                 IResults<int>? progress,
                                 CancellationToken ct);

        /// <summary>
        /// This overload adds a server Guid, and here the file path and path in report may be null.
        /// </summary>
        Task GenerateReportAsync(Guid serverId,
                                 string? filePath,
                                 string? pathInReport,
                                 IReadOnlyCollection<Type>? includeFilter,
                                 IResults<int>? progress,
                                 CancellationToken ct);
    }
}
