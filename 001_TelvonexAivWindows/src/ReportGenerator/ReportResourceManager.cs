/*
 * Stages the report assets. The constructor copies the Resources folder found beside the running
 * assembly into a fixed subfolder of the given parent path, mirroring its tree, and creates a
 * Result folder. It throws DirectoryNotFoundException if the source folder is absent. The path
 * properties point into that staged copy, and CleanUp removes the whole copy unless a KeepAssets
 * registry value says otherwise.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using Telvonex.Core.Logging;
using Microsoft.Win32;

namespace Telvonex.Aiv.Windows.ReportGenerator;

public class ReportResourceManager
{
    private readonly string temporaryReportBasePath;
    private readonly string resultsPath;

    public ReportResourceManager(string reportAssetsParentPath)
    {
        temporaryReportBasePath = Path.Combine(reportAssetsParentPath, "Telvonex Installation Verifier");

        resultsPath = Path.Combine(temporaryReportBasePath, "Result");

        if (!InitializeTemporaryDirectory())
        {
            throw new DirectoryNotFoundException("Resource folder could not be located");
        }
    }

    public string HtmlFilePath => Path.Combine(temporaryReportBasePath, "PdfGenerator\\Project\\Source\\html\\report.html");

    public string ResourceBasePath => Path.Combine(temporaryReportBasePath, "PdfGenerator\\Project\\Source\\html\\");

    public string OutputPath => Path.Combine(resultsPath, "aiv_report.html");

    public void CleanUp()
    {
        // Registry.GetValue yields null for a missing key and 0 for a missing value. Both convert
        // to false, so assets are deleted unless KeepAssets holds a nonzero value.
        if (!Convert.ToBoolean(Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Telvonex Communications\\TELVONEX Camera Station Server\\TELVONEX Installation Verifier", "KeepAssets", 0), CultureInfo.InvariantCulture))
        {
            Directory.Delete(temporaryReportBasePath, true);
        }
    }

    private bool InitializeTemporaryDirectory()
    {
        Directory.CreateDirectory(temporaryReportBasePath);
        var resourceFolderPath = Path.Combine(GetCurrentDirectory(), "Resources");

        if (!Directory.Exists(resourceFolderPath))
        {
            Log.Error("Resource folder missing from installation path.");
            return false;
        }

        Log.Debug("Resource folder found");

        //Copy folder structure
        foreach (var dirPath in Directory.GetDirectories(resourceFolderPath, "*.*", SearchOption.AllDirectories))
        {
            // The source prefix is cut off and the remainder appended, so
            // Resources\PdfGenerator\Project becomes the staging base plus \PdfGenerator\Project.
            // Folders are made before files so that each copy target's directory exists.
            var currentFolderPath = temporaryReportBasePath + dirPath.Substring(resourceFolderPath.Length);
            Directory.CreateDirectory(currentFolderPath);
            Log.Debug(@"{0} created", currentFolderPath);
        }

        //Copy all the files & Replaces any files with the same name
        foreach (var currentFilePath in Directory.GetFiles(resourceFolderPath, "*.*", SearchOption.AllDirectories))
        {
            var newFilePath = temporaryReportBasePath + currentFilePath.Substring(resourceFolderPath.Length);
            // Overwrite is allowed, so assets left from an earlier run are refreshed.
            File.Copy(currentFilePath, temporaryReportBasePath + currentFilePath.Substring(resourceFolderPath.Length), true);
            Log.Debug(@"{0} copied to {1}", currentFilePath, newFilePath);
        }

        Directory.CreateDirectory(resultsPath);

        return true;
    }

    private static string GetCurrentDirectory()
    {
        return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
    }
}
