/*
 * Prepares a temporary working tree for one report under a given parent folder. The Resources
 * folder next to the executing assembly is copied into a "Telvonex Installation Verifier"
 * subfolder, and a Result folder is created beside the copy. The class exposes fixed file paths
 * inside that tree and removes the tree on CleanUp. The paths are recomputed from the two fields
 * on each access.
 */
namespace Telvonex.Aiv.Windows.PdfGenerator
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using Telvonex.Core.Logging;
    using Microsoft.Win32;

    public class ReportResourceManager
    {
        private readonly string temporaryReportBasePath;
        private readonly string resultsPath;

        public ReportResourceManager(string reportAssetsParentPath)
        {
            temporaryReportBasePath = Path.Combine(reportAssetsParentPath, "Telvonex Installation Verifier");
            resultsPath = Path.Combine(temporaryReportBasePath, "Result");

            // The constructor fails when the installed Resources folder is absent; the empty base
            // folder created before the check is left behind.
            if (!this.InitializeTemporaryDirectory())
            {
                throw new DirectoryNotFoundException("Resource folder could not be located");
            }
        }

        /// <summary>
        /// Lies inside the copied resources, so the HTML sits beside the css and images copied from
        /// Resources.
        /// </summary>
        public string HtmlFilePath => Path.Combine(this.temporaryReportBasePath, "PdfGenerator", "Project", "Source", "html", "report.html");

        /// <summary>
        /// The folder of the HTML and its css and images.
        /// </summary>
        public string ResourceBasePath => Path.Combine(this.temporaryReportBasePath, "PdfGenerator", "Project", "Source", "html");

        public string OutputPath => Path.Combine(this.resultsPath, "aiv_report.html");

        public string XmlFilePath => Path.Combine(this.resultsPath, "report.xml");

        public string PdfFilePath => Path.Combine(this.resultsPath, "aiv_report.pdf");

        public void CleanUp()
        {
            // Assets are kept only when the KeepAssets registry value converts to true. A missing
            // key or value defaults to 0 and the whole temporary tree, including the PDF, is
            // deleted. Only Windows has the registry; elsewhere the tree is always deleted.
            if (!(OperatingSystem.IsWindows() && Convert.ToBoolean(Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Telvonex Communications\TELVONEX Camera Station Server\TELVONEX Installation Verifier", "KeepAssets", 0), CultureInfo.InvariantCulture)))
            {
                // Recursive delete of the whole tree; it throws if the tree is already gone, so a
                // second CleanUp call fails.
                Directory.Delete(this.temporaryReportBasePath, true);
            }
        }

        private bool InitializeTemporaryDirectory()
        {
            Directory.CreateDirectory(this.temporaryReportBasePath);
            string resourceFolder = Path.Combine(GetCurrentDirectory(), "Resources");

            if (!Directory.Exists(resourceFolder))
            {
                Log.Error("Resource folder missing from installation path.");
                return false;
            }

            Log.Debug("Resource folder found");

            // Create all of the directories
            string[] subdirs = Directory.GetDirectories(resourceFolder, "*.*", SearchOption.AllDirectories);

            foreach (string dirPath in subdirs)
            {
                // Strips the resource folder prefix and keeps the leading separator. For example,
                // "D:\App\Resources\PdfGenerator" gives "\PdfGenerator", which is appended to the
                // base path by plain concatenation.
                string dest = this.temporaryReportBasePath + dirPath.Substring(resourceFolder.Length);
                Directory.CreateDirectory(dest);
                Log.Debug("{0} created", dest);
            }

            // Copy all the files & Replaces any files with the same name
            string[] files = Directory.GetFiles(resourceFolder, "*.*", SearchOption.AllDirectories);
            foreach (string file in files)
            {
                string dest = this.temporaryReportBasePath + file.Substring(resourceFolder.Length);
                // Overwrites files left in the tree by an earlier run.
                File.Copy(file, this.temporaryReportBasePath + file.Substring(resourceFolder.Length), true);
                Log.Debug("{0} copied to {1}", file, dest);
            }

            // Created last; every path that reaches this point returns true.
            Directory.CreateDirectory(this.resultsPath);

            return true;
        }

        private static string GetCurrentDirectory()
        {
            // Uses the folder of the executing assembly, not the process working directory, so
            // Resources is found next to the installed binaries.
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }
    }
}
