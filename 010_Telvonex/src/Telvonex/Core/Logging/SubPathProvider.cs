using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace Telvonex.Core.Logging
{
    /// <summary>
    /// Caches shortened source paths by full path. The first caller to resolve a path fixes its
    /// shortened form for the rest of the process.
    /// </summary>
    static class SubPathProvider
    {
        private static readonly ConcurrentDictionary<string, string> SubFilePathDictionary = new ConcurrentDictionary<string, string>();
        /// <summary>
        /// Counts the frames of GetSourceAssembly, ResolveSubFilePath and GetSubFilePath, so that
        /// frame 3 is the first candidate caller.
        /// </summary>
        private const int DefaultSkipFramesForSourceAssembly = 3;

        public static string GetSubFilePath(string fullPath)
        {
            if (SubFilePathDictionary.TryGetValue(fullPath, out var path))
            {
                return path;
            }
            else
            {
                path = ResolveSubFilePath(fullPath);
                // If two threads resolve the same path at once, both compute it and whichever adds
                // first is kept; the value returned here may differ from the cached one only if
                // their results differ.
                SubFilePathDictionary.TryAdd(fullPath, path);
                return path;
            }
        }

        /// <summary>
        /// Get Subfile path, the intent is to simplify the full path
        /// in the log file and show only the path after project name
        /// eg - Config.cs instead of E:\Code\Main\src\Client\Config.cs
        /// </summary>
        private static string ResolveSubFilePath(string fullPath)
        {
            var sourceAssembly = GetSourceAssembly();

            if (sourceAssembly == null)
            {
                return fullPath;
            }

            // Only an attribute declared on the calling assembly itself is read, because inherit
            // is false.
            var attribute = sourceAssembly.GetCustomAttributes(typeof(LogFilePathAttribute), false);

            if (attribute.Any())
            {
                var projectName = ((LogFilePathAttribute)attribute.First()).ProjectParentPath;

                // Trims only an exact ordinal prefix. With a parent path of "C:\src\App\",
                // "C:\src\App\Client\Config.cs" becomes "Client\Config.cs"; a path not starting
                // with it is kept whole.
                return fullPath.IndexOf(projectName, StringComparison.Ordinal) == 0 ? fullPath.Substring(projectName.Length) : fullPath;
            }
            else
            {
                return fullPath;
            } 
        }

        /// <summary>
        /// Source assembly will be calculated from the predefined 
        /// Stack level. The frame where reflected type is login or 
        /// one of its wrapper types are not considered
        /// </summary>
        private static Assembly GetSourceAssembly()
        {
            var assemblyFrameLevel = DefaultSkipFramesForSourceAssembly;
            // Frame 3 is only a starting point; frames belonging to the wrapper types are skipped
            // below.
            var stackFrame = new StackFrame(assemblyFrameLevel, true);
            var method = stackFrame.GetMethod();                       
            var reflectedType = method?.ReflectedType;

            if (reflectedType == null) return null;

            // Walks up past frames of Log and LogWrapper until the first frame from another type,
            // whose assembly is taken as the source.
            while (reflectedType == typeof(Log) || reflectedType == typeof(LogWrapper))
            {
                ++assemblyFrameLevel;
                method = new StackFrame(assemblyFrameLevel, true).GetMethod();

                // Running out of frames yields null, and the caller then keeps the full path
                // unshortened.
                if (method == null) return null;

                reflectedType = method.ReflectedType;

                if (reflectedType == null) return null;                    
            }

            return reflectedType.Assembly;
        }
    }
}
