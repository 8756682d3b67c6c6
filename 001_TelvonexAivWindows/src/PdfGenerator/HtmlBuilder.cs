/*
 * Turns a report into an HTML file. A document is built from the report and system information,
 * rendered to text through ReportHtmlView, and written to the requested path. The Context is
 * created first and shared with the view, and Render returns it on every path. Every handled
 * failure is logged and ends the method early without throwing, so the caller sees failure only as
 * a missing or stale file.
 */
namespace Telvonex.Aiv.Windows.PdfGenerator
{
    using System;
    using System.IO;
    using System.Runtime.CompilerServices;
    using Telvonex.Aiv.Windows.Facades;
    using Telvonex.Aiv.Windows.PdfGenerator.PageObjects;
    using Telvonex.Aiv.Windows.PdfGenerator.Templates;
    using Telvonex.Core.Logging;

    public static class HtmlBuilder
    {
        public static Context Render(Report report, string htmlFile, ISystemInformation systemInfo)
        {
            Log.Info("Starting rendering HTML {0}", htmlFile);

            Context context = new Context();

            Document document;
            try
            {
                Log.Debug("Creating document");
                document = new TestResultDocumentBuilder(report, systemInfo).Create();
            }
            catch (InvalidOperationException ex)
            {
                Log.Error("Failed to create document: {0}", ex.Message);
                return context;
            }

            ReportHtmlView htmlView = new ReportHtmlView(
                document,
                context,
                false);

            Log.Debug("Start htmlView Transform text");
            string pageContent = htmlView.TransformText();
            Log.Debug("Finished htmlView Transform text");

            // Nothing is written when rendering yields empty text, so no empty report file is
            // produced.
            if (string.IsNullOrEmpty(pageContent))
            {
                Log.Error("Failed to generate HTML file, pageContent is null or empty");
                return context;
            }

            string destinationDir;
            try
            {
                destinationDir = Path.GetDirectoryName(htmlFile);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Error($"Failed to get directory name. {ex}");
                return context;
            }

            // A bare file name such as "report.html" has an empty directory part and ends here; a
            // root path gives null and also ends here.
            if (string.IsNullOrEmpty(destinationDir))
            {
                Log.Error("Failed to generate HTML file, Missing directory in destination path");
                return context;
            }

            try
            {
                // Does nothing if the directory already exists.
                Directory.CreateDirectory(destinationDir);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Error($"Failed to create directory. {ex}");
                return context;
            }

            try
            {
                // Overwrites any existing file at htmlFile.
                File.WriteAllText(htmlFile, pageContent);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Error("Failed to write HTML file: {0}", ex.Message);
                return context;
            }

            Log.Debug(htmlFile + " was created.");
            return context;
        }
    }
}
