using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core;

namespace Telvonex.SystemReport.Utilities
{
    // We can't mock IOperationsWrapper because it uses static methods.
    // This is a non-static wrapper around IOperationsWrapper that allows us to mock it in unit tests.
    // Methods here are to be added as needed.
    public interface IFileSystemOperations
    {
        /// <summary>
        /// Returns a file name composed of the prefix, timestamp and file extension.
        /// </summary>
        /// <remarks>
        /// Since we use a standard date time format string, do not attempt to escape any allowed format specifiers, 
        /// else timestamp.ToString() will attempt to interpret the format specifier.
        /// </remarks>
        /// <example>
        /// Example file name: azsitesvc_0303_2014-14-57-61.csv
        /// </example>
        string GetTimestampedFileName(string prefix, DateTime timestamp, string extension, string? timestampFormat = null, bool includeMilliseconds = false);
        /// <summary>
        /// True if the directory exists afterwards, including when it already existed.
        /// </summary>
        bool CreateDirectoryIfNotExists(string directoryPath);
        bool TryCreateTextFile(string filePath, string? fileContent);
        bool DirectoryExists(string directoryPath);
        bool FileExists(string filePath);

        /// <returns>Files, or an empty array if the given directory or subdirectories doesn't exist.</returns>
        IEnumerable<string> EnumerateFiles(string directoryPath, string? searchPattern = null, SearchOption search = SearchOption.TopDirectoryOnly);

        /// <returns>Directories, or an empty array if the given directory or subdirectories doesn't exist.</returns>
        IEnumerable<string> EnumerateDirectories(string directoryPath, string? searchPattern = null, SearchOption search = SearchOption.TopDirectoryOnly);

        /// <summary>
        /// Throws InvalidOperationException if fullPath resolves outside baseDirectory.
        /// </summary>
        void EnsurePathIsInsideBaseDirectory(string fullPath, string baseDirectory);

        Stream OpenFile(string fileName, FileMode mode);
        Stream OpenFile(string fileName, FileMode mode, FileAccess access, FileShare share);

        /// <summary>
        /// Forcebly delete an existing file
        /// </summary>
        /// <param name="fileName">File path</param>
        /// <returns>true if the file was successfully deleted, false if an exception occured</returns>
        bool DeleteFile(string fileName);
        /// <summary>
        /// Deletes recursively; returns false on I/O or access errors.
        /// </summary>
        bool DeleteDirectory(string directoryPath);

        /// <summary>
        /// Reads at most maxLength bytes and decodes them as UTF-8.
        /// </summary>
        Task<string> ReadFileAsync(string fileName, long maxLength = long.MaxValue);

        /// <summary>
        /// Makes a copy of the file with the specified name, then deletes the original file.
        /// </summary>
        /// <returns>true if the file was successfully renamed, false if an exception occured</returns>
        Task<bool> RenameFileAsync(string filePath, string newFileName);

        /// <summary>
        /// Copies an existing file to a new file, overwriting a file of the same name if <paramref name="overwrite"/> is true.
        /// </summary>
        /// <seealso cref="File.Copy(string,string,bool)"/>
        Task<bool> CopyFileAsync(string filePath, string newFilePath, bool overwrite, CancellationToken ct);

        /// <summary>
        /// Copies multiple files from source directory to dest.
        /// </summary>
        Task CopyFilesAsync(string sourceDirectory, string destinationDirectory, Regex filter, CancellationToken ct);
        /// <summary>
        /// Keeps the subfolder layout under the destination and never overwrites existing files.
        /// </summary>
        Task CopyFilesIncludingSubfoldersAsync(string sourceDirectory, string destinationDirectory, Regex? filter, CancellationToken ct);

        /// <summary>
        /// Creates the file if it is missing; returns false instead of throwing on failure.
        /// </summary>
        bool TryAppendToTextFile(string filePath, string? fileContent);
    }
}
