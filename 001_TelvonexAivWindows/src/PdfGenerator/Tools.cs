using Telvonex.Core.Logging;
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;

namespace Telvonex.Aiv.Windows.PdfGenerator
{
    /// <summary>
    /// Manager for PdfGenerator Tool resources
    /// </summary>
    public class Tools : ResourceManager
    {
        /// <summary>
        /// Every path under installation exists only after Unpack extracts wp.zip into that folder.
        /// </summary>
        private readonly string[] toolsDistributionFile = { "wp.zip" };
        private readonly string[] pythonScriptDir = { "installation", "Scripts" };
        private readonly string[] weasyPrintScript = { "installation", "Scripts", "weasyprint-script.py" };
        private readonly string[] gtkDir = { "installation", "gtk" };
        private readonly string[] installationDir = { "installation" };
        private readonly string[] pythonExe = { "installation", "python.exe" };
        private readonly string[] selfTestHtml = { "self_test", "self_test.html" };
        private readonly string[] selfTestPdf = { "self_test", "self_test.pdf" };
        private readonly string[] selfTestShaFile = { "installation", "test_sha1.txt" };
        private readonly string[] referencePdf = { "installation", "test.pdf" };
        /// <summary>
        /// Default type of ResourceManager
        /// </summary>
        public Tools() : base("Tools")
        {

        }
        /// <summary>
        /// Instantiates a ResourceManager of type "Tools" at a custom root location
        /// </summary>
        /// <param name="rootDir"></param>
        /// <param name="overwrite">Set to true to overwrite resource files at the rootDir</param>
        public Tools(string rootDir, bool overwrite) : base(rootDir, overwrite, "Tools")
        {            
        }
        /// <summary>
        /// Instantiates a ResourceManager of a custom type from a custom root location.
        /// </summary>
        /// <param name="rootDir"></param>
        /// <param name="overwrite">Set to true to overwrite resource files at the rootDir</param>
        /// <param name="toolsSrcPath"></param>
        public Tools(string rootDir, bool overwrite, params string[] toolsSrcPath) : base(rootDir, overwrite, toolsSrcPath)
        {
        }

        /// <summary>
        /// Path to the Zipped Tools resources
        /// </summary>
        public string ToolsDistributionFile => Loc(toolsDistributionFile);
        /// <summary>
        /// Path to the directory holding the Python scripts
        /// </summary>
        public string PythonScriptDir => Loc(pythonScriptDir);
        /// <summary>
        /// Path to the main Python script used to run WeasyPrint
        /// </summary>
        public string WeasyPrintScript => Loc(weasyPrintScript);
        /// <summary>
        /// Path to the GTK dependencies folder for running WeasyPrint
        /// </summary>
        public string GtkDir => Loc(gtkDir);
        /// <summary>
        /// Path to the Installation directory. This holds all the Tool resources required to run WeasyPrint
        /// </summary>
        public string InstallationDir => Loc(installationDir);
        /// <summary>
        /// Path to the Python.exe that is included with the WeasyPrint tools.
        /// </summary>
        public string PythonExe => Loc(pythonExe);
        /// <summary>
        /// Path to the self tests HTML
        /// </summary>
        public string SelfTestHtml => Loc(selfTestHtml);
        /// <summary>
        /// Path to the self test PDF
        /// </summary>
        public string SelfTestPdf => Loc(selfTestPdf);
        /// <summary>
        /// Path to the Reference PDF
        /// </summary>
        public string ReferencePdf => Loc(referencePdf);
        /// <summary>
        /// The SHA1 of the self test PDF, as read from the installation
        /// </summary>
        public string SelfTestPdfSha1 => File.ReadAllText(Loc(selfTestShaFile));
        /// <summary>
        /// Runs the WeasyPrint script using the local Python.exe
        /// </summary>
        /// <param name="args">Arguments to pass as a string. ex \"%source% %target%\"</param>
        public void RunWeasyPrint(params string[] args)
        {
            Log.Debug(args.Aggregate("Arguments: ", (current, arg) => current + (arg + "\n")));

            var psi = new ProcessStartInfo();
            // ProcessStartInfo starts with a copy of this process's environment. The bundled
            // folders go before the inherited PATH, so their DLLs and executables are found first.
            string environmentpath = string.Format("{0};{1};{2};{3};{4}", GtkDir, RootPath, InstallationDir, PythonScriptDir, psi.EnvironmentVariables["PATH"]);
            psi.EnvironmentVariables["PATH"] = environmentpath;
            // Shell execute must be off for the changed environment and the redirected streams to
            // take effect.
            psi.UseShellExecute = false;
            psi.FileName = PythonExe;
            // The script path is quoted for spaces. ConcatArgs passes each argument unquoted, so
            // callers quote their own paths.
            psi.Arguments = "\"" + WeasyPrintScript + "\"" + ConcatArgs(args);

            string envString = "--Environment Variables--\n";
            foreach (System.Collections.DictionaryEntry data in psi.EnvironmentVariables)
            {
                envString += $"Key: {data.Key} Value: {data.Value} " + "\n";
            }

            Log.Debug(envString);
            Log.Debug(string.Format("GtkDir: {0}\nRootPath: {1}\nInstallationDir: {2}\nPythonScriptDir: {3}\npsi.EnvironmentVariables: {4}",
                                        GtkDir, RootPath, InstallationDir, PythonScriptDir, psi.EnvironmentVariables));

            Log.Trace(string.Format("REM {0}\nsetlocal\nset PATH={1}\n{2} {3}\nendlocal\n",
                "Will now run process with this setup:",
                environmentpath,
                psi.FileName,
                psi.Arguments));
            using (var weasyBuild = new Process())
            {
                // Link file to process startup info and configure process                
                weasyBuild.StartInfo = psi;
                weasyBuild.StartInfo.RedirectStandardOutput = true;
                weasyBuild.StartInfo.RedirectStandardError = true;
                // Standard input is closed right after start, so the child reads end of input
                // instead of waiting on a console.
                weasyBuild.StartInfo.RedirectStandardInput = true;
                weasyBuild.StartInfo.CreateNoWindow = true;
                weasyBuild.StartInfo.ErrorDialog = false;
                // Data is null when a stream ends, so each handler also logs one final line with
                // no text.
                weasyBuild.OutputDataReceived += (proc, line) => { Log.Trace("WeasyPrint stdout: " + line.Data); };
                weasyBuild.ErrorDataReceived += (proc, line) => { Log.Warn("WeasyPrint stderr: " + line.Data); };

                // Start process
                weasyBuild.Start();
                StreamWriter sIn = weasyBuild.StandardInput;
                // Both streams are read asynchronously, so neither pipe can fill and block the
                // child while this method waits.
                weasyBuild.BeginErrorReadLine();
                weasyBuild.BeginOutputReadLine();

                Log.Debug("Before Close");
                sIn.Close();
                Log.Debug("Before WaitForExit");

                // With no timeout this blocks for as long as the process runs. This overload also
                // waits until the redirected output is drained.
                weasyBuild.WaitForExit();
                Log.Debug("After WaitForExit. ExitCode: {0}", weasyBuild.ExitCode);
                if (weasyBuild.ExitCode != 0)
                    throw new InvalidOperationException("Weasyprint PDF generation failed with code " + weasyBuild.ExitCode.ToString() + ". Check log.");
            }

        }
        /// <summary>
        /// Unpacks the files held by ToolsDistributionFile to InstallationDir.
        /// </summary>
        public void Unpack()
        {
            // Only the folder's existence is checked, so a partially extracted installation counts
            // as unpacked.
            if (IsUnPacked())
                return;
            ZipFile.ExtractToDirectory(ToolsDistributionFile, InstallationDir);
        }
        /// <summary>
        /// Returns true if the Tools have been unpacked.. Returns false otherwise
        /// </summary>
        /// <returns></returns>
        public bool IsUnPacked()
        {
            return Directory.Exists(InstallationDir);
        }
        /// <summary>
        /// Runs the self test for Python and Weasyprint
        /// </summary>
        /// <returns>True if test succeeded.</returns>
        public Task<bool> RunSelfTestAsync()
        {
            // All the work is synchronous, so the returned task is already completed.
            bool testPass = true;
            // Removing the previous output keeps a leftover PDF from being compared as if it were
            // new.
            FileUtils.Delete(SelfTestPdf);
            try
            {
                RunWeasyPrint(string.Format("\"{0}\" \"{1}\" ", SelfTestHtml, SelfTestPdf));
                testPass = FileUtils.FilesAreEqual(ReferencePdf, SelfTestPdf);
                if (!testPass)
                {
                    // On a mismatch both files stay in the temp folder for inspection.
                    CopyPdfToTemp(ReferencePdf, "reference");
                    CopyPdfToTemp(SelfTestPdf, "generated");
                }
            }
            catch
            {
                testPass = false;
            }

            return Task.FromResult(testPass);
        }
        /// <summary>
        /// Copies a PDF file to Temp and gives it a file name with a unique ID
        /// </summary>
        /// <param name="sourceFileName">The source pdf file to copy</param>
        /// <param name="name">Name of the file.</param>
        /// <remarks>We use the following format : name_SecondsOfCurrentTime.pdf stored at %temp%</remarks>
        public static void CopyPdfToTemp(string sourceFileName, string name)
        {
            // Dividing ticks by ten million gives whole seconds since 0001-01-01 in local time.
            // For example, 638,000,000,123,456,789 ticks give 63800000012. A second copy with the
            // same name within one second throws, because File.Copy does not overwrite.
            var ticksSinceEpoc = string.Format("{0}", (long)(DateTime.Now.Ticks / 10000000.0));
            var tmpFilePath = Path.Combine(Path.GetTempPath(), name + "_" + ticksSinceEpoc + ".pdf");
            File.Copy(sourceFileName, tmpFilePath);
        }

        private static string ConcatArgs(string[] args)
        {
            // Empty args give an empty string, and ["a", "b"] gives " a b".
            string result = "";
            foreach (string item in args)
            {
                result = result + " " + item;
            }
            return result;
        }
    }
}
