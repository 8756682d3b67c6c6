/*
 * Builds each report in a new folder under the temporary path, named by a fresh GUID, so reports
 * never share files. That folder is deleted whether the report succeeds, fails or is cancelled.
 * Plugins run one after another in list order, and progress is posted after each one. Progress
 * reaches 100 only after the zip is written. The second overload only fills in a default file path
 * and folder name, then calls the first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.SystemReport.Utilities;

namespace Telvonex.SystemReport.Private.Service
{
    /// <summary>
    /// Runs the report plugins, each into the working folder, then packs that folder as a zip at the report's
    /// path, under <c>pathInReport</c>. A plugin that fails is logged and the others go on.
    /// </summary>
    internal class SystemReportService : ISystemReportService
    {
        private const int CompletedProgress = 100;

        private readonly IReadOnlyList<ISystemReportPlugin> plugins;
        private readonly IFileSystemOperations fileSystemOperations;

        public SystemReportService(IEnumerable<ISystemReportPlugin> plugins, IFileSystemOperations fileSystemOperations)
        {
            this.plugins = plugins.ToList();
            this.fileSystemOperations = fileSystemOperations;
        }

        public async Task GenerateReportAsync(string filePath, string pathInReport, IReadOnlyCollection<Type>? includeFilter, IResults<int>? progress, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(filePath, nameof(filePath));
            // pathInReport may be empty, which puts the plugins' files at the root of the zip, but
            // it must not be null.
            Parameter.RequiresNotNull(pathInReport, nameof(pathInReport));

            // A null filter selects every plugin; otherwise a plugin is selected only if its exact
            // runtime type is listed, so subclasses of a listed type are left out.
            var selectedPlugins = plugins.Where(plugin => includeFilter == null || includeFilter.Contains(plugin.GetType())).ToList();
            var workingFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            var destinationFolder = Path.Combine(workingFolder, pathInReport);
            fileSystemOperations.EnsurePathIsInsideBaseDirectory(destinationFolder, workingFolder);
            fileSystemOperations.CreateDirectoryIfNotExists(destinationFolder);

            try
            {
                for (var index = 0; index < selectedPlugins.Count; index++)
                {
                    ct.ThrowIfCancellationRequested();
                    try
                    {
                        await selectedPlugins[index].AddToReportAsync(new ReportParameters(destinationFolder), ct);
                    }
                    catch (Exception e) when (!(e is OperationCanceledException))
                    {
                        Log.Warn("The plugin {0} failed to add to the report: {1}", selectedPlugins[index].GetType().Name, e);
                    }

                    // The count is one larger than the number of plugins so the zip step has its
                    // own share; with 3 plugins this posts 25, 50 and 75, then 100.
                    progress?.Post((index + 1) * CompletedProgress / (selectedPlugins.Count + 1));
                }

                ct.ThrowIfCancellationRequested();
                // An existing file is removed first, because ZipFile.CreateFromDirectory throws
                // when the destination already exists.
                fileSystemOperations.DeleteFile(filePath);
                ZipFile.CreateFromDirectory(workingFolder, filePath);
                progress?.Post(CompletedProgress);
            }
            finally
            {
                fileSystemOperations.DeleteDirectory(workingFolder);
            }
        }

        public Task GenerateReportAsync(Guid serverId, string? filePath, string? pathInReport, IReadOnlyCollection<Type>? includeFilter, IResults<int>? progress, CancellationToken ct)
        {
            // With no path given, the zip goes in the temporary folder under a name built from the
            // server id and local time; the folder inside the report defaults to the server id.
            var reportPath = filePath ?? Path.Combine(Path.GetTempPath(), fileSystemOperations.GetTimestampedFileName($"SystemReport_{serverId}", DateTime.Now, ".zip"));

            return GenerateReportAsync(reportPath, pathInReport ?? serverId.ToString(), includeFilter, progress, ct);
        }
    }
}
