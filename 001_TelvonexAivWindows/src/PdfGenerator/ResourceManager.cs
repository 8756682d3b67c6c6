using Telvonex.Core.Logging;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Telvonex.Aiv.Windows.PdfGenerator
{
    /// <summary>
    /// The ResourceManager manages all resources placed embedded
    /// 
    /// The resources are first "registered" and copied to the root directory. The root directory is determined by a custom root directory, at a default location.
    /// During copy, the resources can be overwritten or kept untouched.
    /// 
    /// During normal operation you will want to delete the source directory, when you are done in order to restore it to default. Set AutoClean for this.
    /// </summary>
    public class ResourceManager
    {
        private readonly string rootDir;

        /// <summary>
        /// Instantiate the ResourceManager with default type as determined by the derrived class, and default root location
        /// </summary>
        public ResourceManager()
        {
            // With no type subfolder, the root is the PdfGenerator folder itself, next to the
            // executing assembly.
            rootDir = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Resources", "PdfGenerator");
        }
        /// <summary>
        /// Instantiation of the ResourceManager with a custom type and default root directory.
        /// </summary>
        /// <param name="assemblySrcPath">The sub directory of Resources that holds the type of resources this manager is to manage.</param>
        public ResourceManager(params string[] assemblySrcPath)
        {
            rootDir = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Resources", "PdfGenerator", Path.Combine(assemblySrcPath));
        }
        /// <summary>
        /// Instantiation of the ResourceManager at a custom root location
        /// The root location is alwayss:  %rootDir%/assemblySrcPath
        /// </summary>
        /// <param name="rootDir"></param>
        /// <param name="overwrite">Set to true to overwrite existing resource files at the location</param>
        /// <param name="assemblySrcPath"></param>
        public ResourceManager(string rootDir, bool overwrite, params string[] assemblySrcPath)
        {
            // The custom root is used directly. The bundled subfolder's contents are copied into
            // rootDir, not into rootDir plus assemblySrcPath.
            this.rootDir = rootDir;
            // With overwrite false nothing is copied, so rootDir must already hold the resources.
            if (overwrite)
                FileUtils.Copy(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Resources", "PdfGenerator",
                        Path.Combine(assemblySrcPath)), rootDir);
        }

        /// <summary>
        /// If Autoclean is set to true it will cause the rootDir to be deleted when ~ResourceManager is called.
        /// Use this during normal operation to keep it tidy
        /// </summary>
        public bool AutoClean { get; set; }

        /// <summary>
        /// Returns the Root location of this ResourceManager
        /// </summary>
        public string RootPath => Loc(new string[] { });

        /// <summary>
        /// Returns the full path to the file described by args.
        /// </summary>
        /// <param name="args">The path to the file relative to rootDir.</param>
        /// <returns></returns>
        public string Loc(List<string> args)
        {
            // rootDir is inserted at index 0 of the caller's list, so a list passed twice would
            // carry the root twice. Example: ["Result", "aiv_report.pdf"] gives
            // rootDir\Result\aiv_report.pdf.
            args.Insert(0, rootDir);
            return Path.Combine(args.ToArray());
        }

        /// <summary>
        /// Returns the full path to the file described by args.
        /// </summary>
        /// <param name="args">The path to the file relative to rootDir.</param>
        /// <returns></returns>
        public string Loc(params string[] args)
        {
            // Copying into a new list leaves the readonly path arrays of derived classes unchanged
            // across calls.
            var d = new List<string>(args);
            return Loc(d);
        }

        ~ResourceManager()
        {
            // This runs whenever garbage collection finalizes the object, not when the manager
            // goes out of use. It deletes the whole root, including Result output.
            if (AutoClean)
            {
                Log.Trace("AutoClean of ResourceManager rootDir: " + rootDir);
                try
                {
                    Directory.Delete(rootDir, true);
                }
                catch (System.Exception e) when (e is IOException || e is System.UnauthorizedAccessException)
                {
                    Log.Trace("AutoClean of ResourceManager rootDir failed: " + e.Message);
                }
            }
        }
    }
}
