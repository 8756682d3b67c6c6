/*
 * Wraps System.IO file and directory calls behind IFileSystemOperations so they can be replaced in
 * tests. Expected I/O failures are turned into logged messages and false, empty or string.Empty
 * results, while most methods rethrow other non-fatal exceptions. The copy helpers build on the
 * enumeration helpers and CopyFileAsync: files are listed, filtered by name with an optional
 * Regex, and copied one at a time without overwriting. A failed copy is only logged, so the loop
 * continues. The class holds no fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.SystemReport.Utilities;

namespace Telvonex.SystemReport.Private.Adapters
{
    // We can't mock IOperationsWrapper because it uses static methods. This is a non-static wrapper around IOperationsWrapper that allows us to mock it in unit tests.
    internal class FileSystemOperations : IFileSystemOperations
    {
        /// <summary>
        /// Builds prefix_timestamp followed by the extension, which is appended as given, so it
        /// should carry its own dot. The default pattern has invalid file-name characters turned
        /// into '-', which also makes the separator specifiers '/' and ':' literal dashes; a
        /// caller-supplied timestampFormat is used untouched. Example on Windows with en-US
        /// patterns: "M/d/yyyy_h:mm:ss tt" becomes "M-d-yyyy_h-mm-ss tt".
        /// </summary>
        public string GetTimestampedFileName(string prefix, DateTime timestamp, string extension, string? timestampFormat = null, bool includeMilliseconds = false)
        {
            Parameter.RequiresNotNullOrWhiteSpace(prefix);
            Parameter.RequiresNotNullOrWhiteSpace(extension);

            var format = GetDateTimeFormat(includeMilliseconds);

            foreach (var c in Path.GetInvalidFileNameChars())
            {
                prefix = prefix.Replace(c, '-');
                format = format.Replace(c, '-');
            }

            return string.Format(CultureInfo.InvariantCulture, "{0}_{1}{2}", prefix, timestamp.ToString(timestampFormat ?? format, CultureInfo.InvariantCulture), extension);
        }

        /// <summary>
        /// CreateDirectory also succeeds when the directory already exists, so true means it is
        /// present afterwards. Access and I/O errors give false, and other non-fatal exceptions are
        /// rethrown.
        /// </summary>
        public bool CreateDirectoryIfNotExists(string directoryPath)
        {
            Parameter.RequiresNotNullOrWhiteSpace(directoryPath);
            try
            {
                Directory.CreateDirectory(directoryPath);
                return true;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                switch (e)
                {
                    case UnauthorizedAccessException or IOException:
                        Log.Warn("Failed to create directory '{0}'. Error: {1}", directoryPath, e.Message);
                        break;
                    default:
                        throw;
                }
            }

            return false;
        }

        public bool DirectoryExists(string directoryPath)
        {
            return Directory.Exists(directoryPath);
        }

        public bool FileExists(string filePath)
        {
            return File.Exists(filePath);
        }

        /// <summary>
        /// A listed I/O error from TryEnumerateFiles yields an empty sequence instead of an
        /// exception, and a null pattern means "*".
        /// </summary>
        public IEnumerable<string> EnumerateFiles(string directoryPath, string? searchPattern = null, SearchOption search = SearchOption.TopDirectoryOnly)
        {
            Parameter.RequiresNotNullOrWhiteSpace(directoryPath);
            return TryEnumerateFiles(directoryPath, search, searchPattern);
        }

        public IEnumerable<string> EnumerateDirectories(string directoryPath, string? searchPattern = null, SearchOption search = SearchOption.TopDirectoryOnly)
        {
            Parameter.RequiresNotNullOrWhiteSpace(directoryPath);
            return TryEnumerateDirectories(directoryPath, search, searchPattern);
        }

        /// <summary>
        /// An existing file is deleted first, then CreateText writes the content as UTF-8; null
        /// content leaves an empty file. Any non-fatal exception, including one from the delete,
        /// gives false.
        /// </summary>
        public bool TryCreateTextFile(string filePath, string? fileContent)
        {
            try
            {
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }

                using var fileStream = File.CreateText(filePath);
                fileStream.Write(fileContent);
                return true;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Error("Failed to create file: {0}", e);
            }

            return false;
        }

        /// <summary>
        /// AppendAllText creates the file if it is missing, but its directory must already exist.
        /// </summary>
        public bool TryAppendToTextFile(string filePath, string? fileContent)
        {
            try
            {
                File.AppendAllText(filePath, fileContent);
                return true;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Error("Failed to append to file: {0}", e);
            }

            return false;
        }

        /// <summary>
        /// No error handling here, and the caller must dispose the returned stream.
        /// </summary>
        public Stream OpenFile(string fileName, FileMode mode)
        {
            Parameter.RequiresNotNullOrWhiteSpace(fileName);
            return File.Open(fileName, mode);
        }

        public Stream OpenFile(string fileName, FileMode mode, FileAccess access, FileShare share)
        {
            Parameter.RequiresNotNullOrWhiteSpace(fileName);
            return File.Open(fileName, mode, access, share);
        }

        /// <summary>
        /// File.Delete does not throw for a missing file, so that case returns true.
        /// </summary>
        public bool DeleteFile(string fileName)
        {
            Parameter.RequiresNotNullOrWhiteSpace(fileName);
            try
            {
                File.Delete(fileName);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// A missing directory raises DirectoryNotFoundException, which is an IOException, so it
        /// returns false.
        /// </summary>
        public bool DeleteDirectory(string directoryPath)
        {
            Parameter.RequiresNotNullOrWhiteSpace(directoryPath);
            try
            {
                Directory.Delete(directoryPath, recursive: true);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// The new name is combined with the source's directory and the copy overwrites any
        /// existing target. A missing source gives false. If the delete fails after the copy, both
        /// files remain and false is returned.
        /// </summary>
        public async Task<bool> RenameFileAsync(string filePath, string newFileName)
        {
            Parameter.RequiresNotNullOrWhiteSpace(filePath);
            Parameter.RequiresNotNullOrWhiteSpace(newFileName);

            Log.Info("Renaming file: {0} -> {1}", filePath, newFileName);

            if (File.Exists(filePath))
            {
                try
                {
                    await TaskEx.Run(() =>
                    {
                        File.Copy(filePath, Path.Combine(Path.GetDirectoryName(filePath)!, newFileName), true);
                        File.Delete(filePath);
                    });
                    return true;
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    switch (ex)
                    {
                        case IOException or UnauthorizedAccessException:
                            Log.Warn("Could not rename file '{0}' to '{1}'. Error: {2}", filePath, newFileName, ex.Message);
                            break;
                        default:
                            throw;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Exceptions outside the three listed types are rethrown, including any raised for the
        /// cancelled token. A missing source gives false.
        /// </summary>
        public async Task<bool> CopyFileAsync(string filePath, string newFilePath, bool overwrite, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(filePath);
            Parameter.RequiresNotNullOrWhiteSpace(newFilePath);

            Log.Info("Copying file: {0} -> {1}", filePath, newFilePath);

            if (File.Exists(filePath))
            {
                try
                {
                    await TaskEx.Run(() =>
                    {
                        File.Copy(filePath, newFilePath, overwrite);
                    }, ct);
                    return true;
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    switch (ex)
                    {
                        case IOException or UnauthorizedAccessException or NotSupportedException:
                            Log.Warn("Could not copy file '{0}' to '{1}'. Error: {2}", filePath, newFilePath, ex.Message);
                            break;
                        default:
                            throw;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Because overwrite is false, a name already in the destination is logged and skipped.
        /// </summary>
        public async Task CopyFilesAsync(string sourceDirectory, string destinationDirectory, Regex filter, CancellationToken ct)
        {
            var sourceFilePaths = EnumerateFiles(sourceDirectory, search: SearchOption.TopDirectoryOnly);
            var filesToCopy = sourceFilePaths.Where(f => IsMatchingFile(f, filter)).ToList();

            foreach (var sourceFilePath in filesToCopy)
            {
                var sourceFilename = Path.GetFileName(sourceFilePath);
                var destinationFilePath = Path.Combine(destinationDirectory, sourceFilename);
                await CopyFileAsync(sourceFilePath, destinationFilePath, false, ct);
            }
        }

        public async Task CopyFilesIncludingSubfoldersAsync(string sourceDirectory, string destinationDirectory, Regex? filter, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(sourceDirectory);

            var sourceFilePaths = TryEnumerateFilesRecursively(sourceDirectory);
            var filesToCopy = sourceFilePaths.Where(f => IsMatchingFile(f, filter)).ToList();

            // Each file's relative folder is recreated under the destination before the copy, so
            // nested files land at matching paths.
            foreach (var sourceFilePath in filesToCopy)
            {
                var destinationFilePath = BuildDestinationFilePath(sourceDirectory, sourceFilePath, destinationDirectory);
                CreateDirectoryIfNotExists(Path.GetDirectoryName(destinationFilePath)!);
                await CopyFileAsync(sourceFilePath, destinationFilePath, false, ct);
            }
        }

        /// <summary>
        /// The buffer takes the smaller of file length and maxLength. For example, a 5000-byte file
        /// read with maxLength 1024 yields the UTF-8 text of its first 1024 bytes. A missing file
        /// throws from FileInfo.Length and is rethrown.
        /// </summary>
        public async Task<string> ReadFileAsync(string fileName, long maxLength = long.MaxValue)
        {
            Parameter.RequiresNotNullOrWhiteSpace(fileName);
            try
            {
                var fileInfo = new FileInfo(fileName);
                var data = fileInfo.Length < maxLength
                               ? new byte[fileInfo.Length]
                               : new byte[maxLength];

                using (var fileStream = OpenFile(fileName, FileMode.Open))
                {
                    await ReadAsync(fileStream, data);
                    return Encoding.UTF8.GetString(data);
                }
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                switch (e)
                {
                    case SecurityException or UnauthorizedAccessException or PathTooLongException:
                        Log.Warn("Could not read file '{0}'. Error: {1}", fileName, e.Message);
                        break;
                    default:
                        throw;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// GetFullPath resolves ".." first, and a separator is appended to both paths, so a path
        /// equal to the base passes. Example: C:\Data passes for base C:\Data, while C:\DataX fails
        /// because "C:\DataX\" does not start with "C:\Data\".
        /// </summary>
        public void EnsurePathIsInsideBaseDirectory(string fullPath, string baseDirectory)
        {
            var resolvedBase = Path.GetFullPath(baseDirectory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;

            var resolvedPath = Path.GetFullPath(fullPath);
            if (!(resolvedPath + Path.DirectorySeparatorChar).StartsWith(resolvedBase, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException($"The directory {fullPath} is outside of {baseDirectory}");
            }
        }

        /// <summary>
        /// The try covers only creating the lazy sequence; later items are produced while the
        /// caller iterates.
        /// </summary>
        private static IEnumerable<string> TryEnumerateFiles(string directoryPath, SearchOption searchOption, string? searchPattern = null)
        {
            try
            {
                return Directory.EnumerateFiles(directoryPath, searchPattern ?? "*", searchOption);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                switch (e)
                {
                    case DirectoryNotFoundException or UnauthorizedAccessException or IOException or SecurityException:
                        Log.Warn("Failed to read files in directory '{0}'. Error: {1}", directoryPath, e.Message);
                        break;
                    default:
                        throw;
                }
            }

            return Enumerable.Empty<string>();
        }

        private static List<string> TryEnumerateFilesRecursively(string directoryPath)
        {
            // Each folder is listed on its own, so a folder that cannot be read is skipped.
            var files = TryEnumerateFiles(directoryPath, SearchOption.TopDirectoryOnly).ToList();
            // Subdirectories are listed in full before recursing, so the files come out
            // depth-first, each folder before its subfolders.
            foreach (var subdirectory in TryEnumerateDirectories(directoryPath, SearchOption.TopDirectoryOnly).ToList())
            {
                files.AddRange(TryEnumerateFilesRecursively(subdirectory));
            }

            return files;
        }

        private static IEnumerable<string> TryEnumerateDirectories(string directoryPath, SearchOption searchOption, string? searchPattern = null)
        {
            try
            {
                return Directory.EnumerateDirectories(directoryPath, searchPattern ?? "*", searchOption);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                switch (e)
                {
                    case DirectoryNotFoundException or UnauthorizedAccessException or IOException or SecurityException:
                        Log.Warn("Failed to read directories in path '{0}'. Error: {1}", directoryPath, e.Message);
                        break;
                    default:
                        throw;
                }
            }

            return Enumerable.Empty<string>();
        }

        /// <summary>
        /// The regex is tested on the file name only, and IsMatch finds it anywhere in the name
        /// unless the pattern is anchored. A null filter accepts any non-blank name.
        /// </summary>
        private static bool IsMatchingFile(string filePath, Regex? filter)
        {
            var filename = Path.GetFileName(filePath);

            return !string.IsNullOrWhiteSpace(filename)
                   && (filter == null
                       || filter.IsMatch(filename));
        }

        /// <summary>
        /// The task's result is the byte count read into the buffer from offset 0.
        /// </summary>
        private static Task<int> ReadAsync(Stream fileStream, byte[] data)
        {
            return Task<int>.Factory.FromAsync(fileStream.BeginRead, fileStream.EndRead, data, 0, data.Length, null);
        }

        private static string GetDateTimeFormat(bool includeMilliseconds)
        {
            // ShortDate + LongTime
            var format = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + '_' + CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern;
            // Inserts ".fff" after the first "ss": "h:mm:ss tt" becomes "h:mm:ss.fff tt".
            if (includeMilliseconds)
            {
                var split = format.Split(new[] { "ss" }, StringSplitOptions.None);
                format = split[0] + "ss.fff" + split[1];
            }

            return format;
        }

        /// <summary>
        /// Example: source C:\Logs, file C:\Logs\App\a.txt and destination D:\Out give
        /// "\App\a.txt", which is trimmed to App\a.txt and becomes D:\Out\App\a.txt.
        /// </summary>
        private static string BuildDestinationFilePath(string sourceDirectoryPath, string sourceFilePath, string destinationDirectoryPath)
        {
            var indexAfterStart = sourceFilePath.IndexOf(sourceDirectoryPath, StringComparison.Ordinal);
            var destinationFilePath = sourceFilePath.Remove(indexAfterStart, sourceDirectoryPath.Length);
            destinationFilePath = destinationFilePath.TrimStart('\\');
            destinationFilePath = Path.Combine(destinationDirectoryPath, destinationFilePath);
            return destinationFilePath;
        }
    }
}
