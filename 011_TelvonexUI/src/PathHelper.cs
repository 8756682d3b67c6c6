using System;
using System.IO;

namespace Telvonex.UI
{
    public static class PathHelper
    {
        /// <summary>
        /// If the specified path exists, this method simply returns it. If it doesn't
        /// exist, this method gets the parent directory of the specified directory/file
        /// and returns it instead. If the parent of a file or directory couldn't be found
        /// (which should never happen, since if you pass a file, the parent is
        /// the containing folder and if you pass a directory the parent is the folder
        /// containing that directory) then the method gets an alternate root folder to return.
        /// </summary>
        /// <param name="path">The directory, or file, to get a path for.</param>
        /// <returns>A path that exists and can safely be used as a starting point for file or directory selection.</returns>
        public static String GetSafePath(String path)
        {
            //  The path is null or has no length.
            //  Return the my documents folder.
            if (String.IsNullOrWhiteSpace(path))
                return GetMyDocumentsPath();

            //  If the path is valid, just return it.
            if (IsPathValid(path))
                return path;

            //  The path is invalid. If it has no parent, or the parent doesn't exist,
            //  return the my documents path. Else, return the parent so we at least
            //  go to a directory close to the originally intended directory.
            DirectoryInfo parent = Directory.GetParent(path);
            // Only one level up is tried; if the parent is missing too, the caller gets the
            // documents folder instead of a search further up the tree.
            if (parent != null && parent.Exists)
                return parent.FullName;

            // Also reached when the path is a root such as "C:\", since a root has no parent.
            return GetMyDocumentsPath();
        }

        /// <summary>
        /// Gets the path to the current user's directory in my documents as a way to find a fallback directory.
        /// </summary>
        /// <returns>A valid path to the my documents folder, or the system drive, if a path to the my documents folder cannot be found.</returns>
        public static String GetMyDocumentsPath()
        {
            //  Get a path to the user's my documents folder.
            String myDocuments = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

            //  If the path isn't valid, it's possible the user's
            //  my documents folder got moved. In these cases, just return the system drive.
            if (!IsPathValid(myDocuments))
                return Environment.GetEnvironmentVariable("SystemDrive") + @"\";

            //  The path is valid, return it.
            return myDocuments;
        }

        /// <summary>
        /// As a helper method, checks the specified path to determine whether or not it exists.
        /// </summary>
        /// <param name="path">The path to check.</param>
        /// <returns>True if the specified path exists, meaning it is a valid file or valid directory.</returns>
        private static Boolean IsPathValid(String path)
        {
            // A path counts as valid when it names an existing directory or an existing file, so
            // GetSafePath can return a file path unchanged.
            return
                !String.IsNullOrWhiteSpace(path) && // Not null and has length.
                    (Directory // Exists or
                      .Exists(path) ||
                     File // Exists.
                       .Exists(path));
        }
    }
}
