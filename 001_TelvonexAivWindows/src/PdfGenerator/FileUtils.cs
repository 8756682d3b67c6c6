/*
 * Static file-system helpers used by the PDF pipeline: deleting a file or emptying a directory,
 * preparing directories, recursive copying, SHA-1 hashing and byte-by-byte file comparison. Delete
 * sends directories to ClearDir, and InitializeDirectories builds on Delete. Copy wraps CopyAll,
 * and CalculateFileSha1 wraps CalculateStreamSha1.
 */
namespace Telvonex.Aiv.Windows.PdfGenerator
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using Telvonex.Core.Logging;

    public static class FileUtils
    {
        /// <summary>
        /// Deletes a file, or empties a directory. Does nothing if it is not present.
        /// </summary>
        /// <param name="path">The full path to the file or directory</param>
        public static void Delete(string path)
        {
            // A file is checked first; a directory is emptied but not removed, and a path that is
            // neither is ignored.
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
            try
            {
                // Matches the pattern against immediate subdirectories only; the query is
                // deferred, so Count and the loop each enumerate the directory.
                var items = from dir in Directory.EnumerateDirectories(path, pattern) select dir;

                // The warning is printed only when two or more matches exist; a single match is
                // deleted with just its own message.
                if (items.Count() > 1)
                {
                    Console.WriteLine("Orphan pdfgen temp dirs found. RALNONO crashed during Pdfgen previously?");
                }

                foreach (string subdir in items)
                {
                    Console.WriteLine("Delete {0}", subdir);
                    Directory.Delete(subdir, true);
                }
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // ignore
            }
        }

        /// <summary>
        /// With clean set, an existing directory is emptied and kept, then recreated only if
        /// missing; without it, existing contents stay. Each entry in dirs is handled on its own.
        /// </summary>
        public static void InitializeDirectories(bool clean, params string[] dirs)
        {
            foreach (string dir in dirs)
            {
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

        /// <summary>
        /// Calculates hash of a file.
        /// </summary>
        /// <param name="path">Path to the file to be hashed.</param>
        /// <returns>Returns the file's hash code.</returns>
        public static string CalculateFileSha1(string path)
        {
            string result;
            // FileMode.Open throws if the file is missing. The stream is opened for reading only.
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                result = CalculateStreamSha1(stream);
            }

            return result;
        }

        /// <summary>
        /// Calculates hash of stream.
        /// </summary>
        /// <param name="stream">Stream to be hashed.</param>
        /// <returns>Returns the stream's hash code.</returns>
        public static string CalculateStreamSha1(Stream stream)
        {
            string result;
            using (SHA1Managed sha1 = new SHA1Managed())
            {
                byte[] data = sha1.ComputeHash(stream);
                var sb = new StringBuilder(2 * data.Length);
                foreach (byte b in data)
                {
                    sb.AppendFormat(CultureInfo.InvariantCulture, "{0:X2}", b);
                }

                result = sb.ToString();
            }

            return result;
        }

        /// <summary>
        /// Copies directory 'sourceDirectory' and its all its files and subdirectories'
        /// to directory 'targetDirectory'
        /// </summary>
        public static void Copy(string sourceDirectory, string targetDirectory)
        {
            DirectoryInfo source = new DirectoryInfo(sourceDirectory);
            DirectoryInfo target = new DirectoryInfo(targetDirectory);

            CopyAll(source, target);
        }

        /// <summary>
        /// Recursively copies all files and folders from a directory to another
        /// </summary>
        public static void CopyAll(DirectoryInfo source, DirectoryInfo target)
        {
            // CreateDirectory does nothing if the target already exists, so copying into an
            // existing folder works.
            Directory.CreateDirectory(target.FullName);

            // Copy file
            foreach (FileInfo fileInfo in source.GetFiles())
            {
                Console.WriteLine(@"Copying {0}\{1}", target.FullName, fileInfo.Name);
                // Existing files of the same name in the target are overwritten.
                fileInfo.CopyTo(Path.Combine(target.FullName, fileInfo.Name), true);
            }

            // Copy subdirectories recursively
            foreach (DirectoryInfo diSourceSubDir in source.GetDirectories())
            {
                // CreateSubdirectory also succeeds when the subdirectory already exists; recursion
                // depth equals the depth of the source tree.
                DirectoryInfo nextTargetSubDir = target.CreateSubdirectory(diSourceSubDir.Name);
                CopyAll(diSourceSubDir, nextTargetSubDir);
            }
        }

        /// <summary>
        /// Removes the directory's contents but leaves the directory itself. A failed file deletion
        /// throws out of the method, while a subdirectory denied by UnauthorizedAccessException is
        /// printed and skipped.
        /// </summary>
        public static void ClearDir(string directory)
        {
            DirectoryInfo taskImageTempDirInfo = new DirectoryInfo(directory);
            // Delete all files in the directory
            foreach (FileInfo file in taskImageTempDirInfo.GetFiles())
            {
                file.Delete();
            }

            // Delete all sub-directories
            foreach (DirectoryInfo subDir in taskImageTempDirInfo.GetDirectories())
            {
                try
                {
                    subDir.Delete(true);
                }
                catch (UnauthorizedAccessException ex)
                {
                    Console.WriteLine(ex);
                }
            }
        }

        public static bool FilesAreEqual(string first, string second)
        {
            string notIdenticalMessage = string.Format(CultureInfo.InvariantCulture, "Files {0} and {1} are NOT identical", first, second);
            using (var fileStream1 = new FileStream(first, FileMode.Open, FileAccess.Read))
            {
                using (var fileStream2 = new FileStream(second, FileMode.Open, FileAccess.Read))
                {
                    // A length mismatch settles the result without reading. Two empty files make
                    // zero iterations and compare equal.
                    if (fileStream1.Length != fileStream2.Length)
                    {
                        Log.Debug(notIdenticalMessage);
                        return false;
                    }

                    byte[] one = new byte[8];
                    byte[] two = new byte[8];

                    // Compares 8-byte blocks as Int64 values. For 20 bytes this gives 3
                    // iterations; the last read fills bytes 0 to 3 with bytes 16 to 19, and bytes
                    // 4 to 7 keep bytes 12 to 15, which already matched in both files.
                    int iterations = (int)Math.Ceiling((double)fileStream1.Length / 8);
                    for (int i = 0; i < iterations; i++)
                    {
                        fileStream1.Read(one, 0, 8);
                        fileStream2.Read(two, 0, 8);
                        if (BitConverter.ToInt64(one, 0) != BitConverter.ToInt64(two, 0))
                        {
                            Log.Debug(notIdenticalMessage);
                            return false;
                        }
                    }
                }
            }

            Log.Debug("Files {0} and {1} are identical!", first, second);
            return true;
        }
    }
}
