/*
 * Static file-system helpers for report generation: deleting or emptying paths, preparing
 * directories, recursive copying, SHA-1 digests and byte comparison of two files. Delete and
 * InitializeDirectories both route directory removal through ClearDir, which empties a folder but
 * leaves the folder itself in place.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Telvonex.Core.Logging;

namespace Telvonex.Aiv.Windows.ReportGenerator;

public static class FileUtils
{
    /// <summary>
    /// A file is removed outright, a directory only has its contents cleared, and a path that is
    /// neither is ignored.
    /// </summary>
    public static void Delete(string path)
    {
        if (File.Exists(path))
        {
            File.Delete(path);
        }
        else if (Directory.Exists(path))
        {
            ClearDir(path);
        }
    }

    public static void DeleteSubdirs(string path, string pattern)
    {
        // Every non-fatal error, including a missing parent path, is swallowed, so a failed delete
        // silently leaves directories behind.
        try
        {
            var subdirs = Directory.EnumerateDirectories(path, pattern).Select(dir => dir);

            if (subdirs.Count() > 1)
            {
                Console.WriteLine("Orphan pdfgen temp dirs found. RALNONO crashed during Pdfgen previously?");
            }

            foreach (var subdir in subdirs)
            {
                Console.WriteLine("Delete {0}", subdir);
                Directory.Delete(subdir, true);
            }
        }
        catch (Exception e) when (e.IsNotFatal())
        {
        }
    }

    public static void InitializeDirectories(bool clean, params string[] dirs)
    {
        foreach (var dir in dirs)
        {
            // With clean set, existing contents go first. The directory is then created if absent,
            // so each listed path exists on return.
            if (clean)
            {
                Delete(dir);
            }

            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
        }
    }

    public static string CalculateFileSha1(string path)
    {
        string digest;
        using (var file = new FileStream(path, FileMode.Open, FileAccess.Read))
        {
            digest = CalculateStreamSha1(file);
        }

        return digest;
    }

    /// <summary>
    /// Hashes from the stream's current position to its end and renders the 20-byte digest as 40
    /// uppercase hex digits; for example, a byte of 10 becomes 0A.
    /// </summary>
    public static string CalculateStreamSha1(Stream stream)
    {
        string digest;
        using (var sha1 = SHA1.Create())
        {
            var hash = sha1.ComputeHash(stream);
            var builder = new StringBuilder(2 * hash.Length);

            foreach (var b in hash)
            {
                builder.AppendFormat(CultureInfo.InvariantCulture, "{0:X2}", b);
            }

            digest = builder.ToString();
        }

        return digest;
    }

    public static void Copy(string sourceDirectory, string targetDirectory)
    {
        var source = new DirectoryInfo(sourceDirectory);
        var target = new DirectoryInfo(targetDirectory);

        CopyAll(source, target);
    }

    public static void CopyAll(DirectoryInfo source, DirectoryInfo target)
    {
        Directory.CreateDirectory(target.FullName);

        foreach (var fileInfo in source.GetFiles())
        {
            Console.WriteLine(@"Copying {0}\{1}", target.FullName, fileInfo.Name);
            // Existing target files with the same name are overwritten. Subdirectories are then
            // copied depth-first by recursion.
            fileInfo.CopyTo(Path.Combine(target.FullName, fileInfo.Name), true);
        }

        foreach (var subDir in source.GetDirectories())
        {
            var nextTargetSubDir = target.CreateSubdirectory(subDir.Name);
            CopyAll(subDir, nextTargetSubDir);
        }
    }

    public static void ClearDir(string directory)
    {
        var directoryInfo = new DirectoryInfo(directory);
        foreach (var file in directoryInfo.GetFiles())
        {
            file.Delete();
        }

        foreach (var subDirectory in directoryInfo.GetDirectories())
        {
            try
            {
                // A subdirectory that cannot be removed for lack of access is written to the
                // console and skipped, so clearing continues with the rest; a failing file delete
                // above is not caught.
                subDirectory.Delete(true);
            }
            catch (UnauthorizedAccessException e)
            {
                Console.WriteLine(e);
            }
        }
    }

    public static bool FilesAreEqual(string first, string second)
    {
        var debugText = string.Format(CultureInfo.InvariantCulture, "Files {0} and {1} are NOT identical", first, second);
        using (var firstStream = new FileStream(first, FileMode.Open, FileAccess.Read))
        {
            using (var secondStream = new FileStream(second, FileMode.Open, FileAccess.Read))
            {
                // Unequal lengths settle the answer without reading any content.
                if (firstStream.Length != secondStream.Length)
                {
                    Log.Debug(debugText);
                    return false;
                }

                var firstBytes = new byte[8];
                var secondBytes = new byte[8];
                // Number of 8-byte blocks to compare, rounded up: a 20-byte file gives 3 reads.
                var numberOfBytesToBeRead = (int)Math.Ceiling(firstStream.Length / (double)8);
                for (var i = 0; i < numberOfBytesToBeRead; i++)
                {
                    firstStream.Read(firstBytes, 0, 8);
                    secondStream.Read(secondBytes, 0, 8);

                    // Each block is compared as one 64-bit value, and the first mismatch returns
                    // false.
                    if (BitConverter.ToInt64(firstBytes, 0) != BitConverter.ToInt64(secondBytes, 0))
                    {
                        Log.Debug(debugText);
                        return false;
                    }
                }
            }
        }

        Log.Debug("Files {0} and {1} are identical!", first, second);
        return true;
    }
}
