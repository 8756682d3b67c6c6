/*
 * Builds one self-contained HTML report and returns it in memory. HtmlBuilder writes the page from
 * the report. Every image from the resource images folder and from the render context's temp
 * directory is then inlined as a base64 data URI, and all resource stylesheets are folded into one
 * style block. The result is written to the output path and copied into a stream. Cleanup of the
 * context and the resource tree runs in every case, which is why the file is copied into memory
 * before returning.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Aiv.Windows.Facades;
using Telvonex.Aiv.Windows.PdfGenerator;
using Telvonex.Aiv.Windows.PdfGenerator.PageObjects;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

namespace Telvonex.Aiv.Windows.ReportGenerator;

[SingleInstance]
public class AivHtmlRenderer : IAivHtmlRenderer
{
    public Task<MemoryStream> TransformXMLToHtmlAsync(Report report, ReportResourceManager reportResources, ISystemInformation systemInfo)
    {
        // Output and HTML left from an earlier run are removed first; for a directory path, Delete
        // only empties it.
        FileUtils.Delete(reportResources.OutputPath);
        FileUtils.Delete(reportResources.HtmlFilePath);
        var context = HtmlBuilder.Render(report, reportResources.HtmlFilePath, systemInfo);

        // On success the stream's position is left at the end of the copied bytes, because CopyTo
        // advances it.
        var finalReportAsStream = new MemoryStream();
        try
        {
            CombineIntoOneFile(reportResources.ResourceBasePath, reportResources.HtmlFilePath, reportResources.OutputPath, context);
            using (var fileStream = new FileStream(reportResources.OutputPath, FileMode.Open, FileAccess.Read))
            {
                fileStream.CopyTo(finalReportAsStream);
            }
        }
        catch (Exception e) when (e.IsNotFatal())
        {
            // Any non-fatal failure, such as a missing HTML file, yields an empty stream instead
            // of an exception.
            Log.Error($"Error when generating Aiv report: {e.Message}");
            return Task.FromResult(new MemoryStream());
        }
        finally
        {
            context.CleanUp();
            reportResources.CleanUp();
        }

        return Task.FromResult(finalReportAsStream);
    }

    private void CombineIntoOneFile(string baseResourcePath, string htmlFilePath, string outputPath, Context context)
    {
        var base64Images = new Dictionary<string, string>();
        var htmlImagesPath = Path.Combine(baseResourcePath, "images");
        var imagesTempDir = context.TmpDir;

        var cssFilePaths = Directory.GetFiles(baseResourcePath, "*.css");
        var htmlResourceImages = Directory.GetFiles(htmlImagesPath);
        var tempImages = Directory.GetFiles(imagesTempDir);
        var imageFilePaths = htmlResourceImages.Concat(tempImages);

        var html = File.ReadAllText(htmlFilePath);

        foreach (var filePath in imageFilePaths)
        {
            var imageAsText = Convert.ToBase64String(File.ReadAllBytes(filePath));
            // Keys are bare file names, so a name present in both folders makes Add throw, and the
            // caller's catch turns the whole render into an empty stream.
            base64Images.Add(Path.GetFileName(filePath), imageAsText);
        }

        foreach (var imageKeyValuePair in base64Images)
        {
            var extension = GetFileExtension(imageKeyValuePair.Key);

            // For chart.png this gives "data:image/png;base64, " followed by the encoded bytes.
            // Both the absolute file URI into the temp dir and the relative images/ reference are
            // replaced, ignoring case.
            var base64ImageData = $"data:image/{extension};base64, {imageKeyValuePair.Value}";

            html = html.Replace($"file:///{imagesTempDir}{Path.DirectorySeparatorChar}{imageKeyValuePair.Key}", base64ImageData, StringComparison.OrdinalIgnoreCase);
            html = html.Replace($"images/{imageKeyValuePair.Key}", base64ImageData, StringComparison.OrdinalIgnoreCase);
        }

        // Make all the files to one html file
        var cssStyleSheets = string.Empty;

        foreach (var path in cssFilePaths)
        {
            var text = File.ReadAllText(path);
            cssStyleSheets += text;
        }

        cssStyleSheets = "<style>\n" + cssStyleSheets + "\n</style>";
        var index = html.IndexOf("</head>", StringComparison.InvariantCulture);
        html = html.Insert(index - 1, cssStyleSheets);

        File.WriteAllText(outputPath, html);
    }

    private string GetFileExtension(string fileName)
    {
        var extension = Path.GetExtension(fileName).Remove(0,1);
        if (extension == "svg")
        {
            extension += "+xml";
        }

        return extension;
    }
}
