using Telvonex.Core.Contracts;
using System;
using System.Runtime.CompilerServices;

namespace Telvonex.Core.Logging
{
    /// <summary>
    /// Use this attribute to enable logging to a specific file.
    /// <para>
    ///     <para>If no file is specified, Properties\AssemblyInfo.cs is used as the sub-path.</para>
    /// </para>
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class LogFilePathAttribute: Attribute
    {
        /// <summary>
        /// Creates the attribute for the given <see cref="Subpath"/>.
        /// <para>
        ///     <list type="bullet">
        ///         <item>1.) <see cref="Subpath"/> must be a sub-path of the source file declaring this attribute.</item>
        ///         <item>2.) <see cref="ProjectParentPath"/> is computed from the part of the source file path that precedes <see cref="Subpath"/>.</item>
        ///     </list>
        /// </para>
        /// </summary>
        public LogFilePathAttribute(string subpath = @"Properties\AssemblyInfo.cs", [CallerFilePath]string sourceFilePath = "")
        {
            // The default value assumes a backslash-separated path.
            Subpath = subpath;

            //Get complete log path.

            //1. Get the index where the subpath starts.
            int mainSubpathIndex = sourceFilePath.LastIndexOf(subpath, StringComparison.Ordinal);
            // The match is ordinal and case-sensitive, and the last occurrence is used. A
            // declaration whose source path does not contain subpath is rejected here.
            Parameter.Requires(mainSubpathIndex != -1, "{0} is not a sub-path of {1}", subpath, sourceFilePath);

            //2. Get the project path prior to the root directory
            var rootPath = sourceFilePath.Substring(0, mainSubpathIndex - 1);
            // The +1 keeps the trailing backslash. If rootPath has no backslash, this is 0 and
            // ProjectParentPath becomes empty. Only backslash separators are recognised. For
            // example, C:\src\Proj\Properties\AssemblyInfo.cs gives rootPath C:\src\Proj and
            // ProjectParentPath C:\src\.
            var rootDirIndex = rootPath.LastIndexOf("\\", StringComparison.Ordinal) + 1;
            ProjectParentPath = rootPath.Substring(0, rootDirIndex);
        }

        /// <summary>
        /// Path to the parent directory of the project containing the declaration of this attribute.
        /// </summary>
        public string ProjectParentPath { get; }

        /// <summary>
        /// Gets the log path
        /// </summary>
        public string Subpath { get; }
    }
}
