/*
 * Turns a report into an HTML file on disk. A document is built from the report and system
 * information, rendered through a view that shares the new Context, and written to the given path
 * after its directory is created. Every failure is logged and the same Context is still returned.
 * The caller can therefore always clean it up, but cannot tell from the result whether the file
 * was written.
 */
using System;
using System.IO;
using Telvonex.Aiv.Windows.Facades;
using Telvonex.Aiv.Windows.ReportGenerator.PageObjects;
using Telvonex.Aiv.Windows.ReportGenerator.Templates;
using Telvonex.Core.Logging;

namespace Telvonex.Aiv.Windows.ReportGenerator;

public static class HtmlBuilder
{
    public static Context Render(Report report, string htmlFile, ISystemInformation systemInfo)
    {
        Log.Info("Starting rendering HTML {0}", htmlFile);
        var context = new Context();
        Document document;
        
        try
        {
            Log.Debug("Creating document");
            document = new TestResultDocumentBuilder(report, systemInfo).Create();
        }
        catch (InvalidOperationException e)
        {
            // Only InvalidOperationException is handled here; other exceptions from building the
            // document reach the caller.
            Log.Error("Failed to create document: {0}", e.Message);
            return context;
        }

        var htmlView = new ReportHtmlView(document, context, false);

        Log.Debug("Start htmlView Transform text");
        var pageContent = htmlView.TransformText();
        Log.Debug("Finished htmlView Transform text");

        if (string.IsNullOrEmpty(pageContent))
        {
            Log.Error("Failed to generate HTML file, pageContent is null or empty");
            return context;
        }

        string directory;
        try
        {
            directory = Path.GetDirectoryName(htmlFile);
        }
        catch (Exception exception) when (exception.IsNotFatal())
        {
            Log.Error($"Failed to get directory name. {exception}");
            return context;
        }

        if (string.IsNullOrEmpty(directory))
        {
            // A bare file name has no directory part: for example, report.html alone gives an
            // empty directory and ends the render here.
            Log.Error("Failed to generate HTML file, Missing directory in destination path");
            return context;
        }

        try
        {
            Directory.CreateDirectory(directory);
        }
        catch (Exception exception) when (exception.IsNotFatal())
        {
            Log.Error($"Failed to create directory. {exception}");
            return context;
        }

        try
        {
            // Overwrites any existing file at the path.
            File.WriteAllText(htmlFile, pageContent);
        }
        catch (Exception e) when (e.IsNotFatal())
        {
            Log.Error("Failed to write HTML file: {0}", e.Message);
            return context;
        }

        Log.Debug(htmlFile + " was created.");
        return context;
    }
}
